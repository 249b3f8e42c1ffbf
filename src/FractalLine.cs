/*
 * A dialog that edits a polyline through the embedded lineedit control, and nearly every method
 * here forwards to that control. Construction builds the controls, stores the owner and status
 * object, hands the status to lineedit, loads the source text as type "line", and then copies the
 * level, draw and repeat settings into the text box and check boxes. Buttons and check boxes
 * change lineedit right away. OK and Cancel only close the form, and getSourceText reads the
 * edited text back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FractalDiagram
{
	/// <summary>
	/// フラクタル図形作成プログラム 折れ線設定ダイアログ
	/// </summary>
	public class FractalLine : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button_ok;
		private System.Windows.Forms.Button CommandAdd;
		private System.Windows.Forms.Button CommandDelete;
		private System.Windows.Forms.Button CommandDown;
		private System.Windows.Forms.Button CommandUp;
		private System.Windows.Forms.Button CommandBaseDown;
		private System.Windows.Forms.Button CommandBaseUp;
		private System.Windows.Forms.Button CommandLeftRight;
		private System.Windows.Forms.Button CommandUpDown;
		private System.Windows.Forms.Button CommandInit;
		private System.Windows.Forms.CheckBox CheckDraw;
		private System.Windows.Forms.CheckBox CheckRepeat;
		private System.Windows.Forms.TextBox TextVal;
		FormLineEdit lineedit;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonCancel;
		fractal_text frac_status;
		FractalEdit app;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must come first, because init calls lineedit and that control is
		/// only created there.
		/// </summary>
		public FractalLine(FractalEdit a, fractal_text status, string src, string cyc)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			init(a, status, src, cyc);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FractalLine));
			this.button_ok = new System.Windows.Forms.Button();
			this.CommandAdd = new System.Windows.Forms.Button();
			this.CommandDelete = new System.Windows.Forms.Button();
			this.CommandDown = new System.Windows.Forms.Button();
			this.CommandUp = new System.Windows.Forms.Button();
			this.CommandBaseDown = new System.Windows.Forms.Button();
			this.CommandBaseUp = new System.Windows.Forms.Button();
			this.CommandLeftRight = new System.Windows.Forms.Button();
			this.CommandUpDown = new System.Windows.Forms.Button();
			this.CommandInit = new System.Windows.Forms.Button();
			this.CheckDraw = new System.Windows.Forms.CheckBox();
			this.CheckRepeat = new System.Windows.Forms.CheckBox();
			this.TextVal = new System.Windows.Forms.TextBox();
			this.lineedit = new FractalDiagram.FormLineEdit();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button_ok
			// 
			this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_ok.Location = new System.Drawing.Point(184, 328);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new System.Drawing.Size(40, 24);
			this.button_ok.TabIndex = 14;
			this.button_ok.Text = "OK";
			this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
			// 
			// CommandAdd
			// 
			this.CommandAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CommandAdd.Location = new System.Drawing.Point(8, 264);
			this.CommandAdd.Name = "CommandAdd";
			this.CommandAdd.Size = new System.Drawing.Size(40, 24);
			this.CommandAdd.TabIndex = 1;
			this.CommandAdd.Text = "追加";
			this.CommandAdd.Click += new System.EventHandler(this.CommandAdd_Click);
			// 
			// CommandDelete
			// 
			this.CommandDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CommandDelete.Location = new System.Drawing.Point(56, 264);
			this.CommandDelete.Name = "CommandDelete";
			this.CommandDelete.Size = new System.Drawing.Size(40, 24);
			this.CommandDelete.TabIndex = 2;
			this.CommandDelete.Text = "削除";
			this.CommandDelete.Click += new System.EventHandler(this.CommandDelete_Click);
			// 
			// CommandDown
			// 
			this.CommandDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CommandDown.Location = new System.Drawing.Point(48, 296);
			this.CommandDown.Name = "CommandDown";
			this.CommandDown.Size = new System.Drawing.Size(24, 24);
			this.CommandDown.TabIndex = 6;
			this.CommandDown.Text = "-";
			this.CommandDown.Click += new System.EventHandler(this.CommandDown_Click);
			// 
			// CommandUp
			// 
			this.CommandUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CommandUp.Location = new System.Drawing.Point(112, 296);
			this.CommandUp.Name = "CommandUp";
			this.CommandUp.Size = new System.Drawing.Size(24, 24);
			this.CommandUp.TabIndex = 8;
			this.CommandUp.Text = "+";
			this.CommandUp.Click += new System.EventHandler(this.CommandUp_Click);
			// 
			// CommandBaseDown
			// 
			this.CommandBaseDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CommandBaseDown.Location = new System.Drawing.Point(56, 328);
			this.CommandBaseDown.Name = "CommandBaseDown";
			this.CommandBaseDown.Size = new System.Drawing.Size(40, 24);
			this.CommandBaseDown.TabIndex = 12;
			this.CommandBaseDown.Text = "拡大";
			this.CommandBaseDown.Click += new System.EventHandler(this.CommandBaseDown_Click);
			// 
			// CommandBaseUp
			// 
			this.CommandBaseUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CommandBaseUp.Location = new System.Drawing.Point(8, 328);
			this.CommandBaseUp.Name = "CommandBaseUp";
			this.CommandBaseUp.Size = new System.Drawing.Size(40, 24);
			this.CommandBaseUp.TabIndex = 11;
			this.CommandBaseUp.Text = "縮小";
			this.CommandBaseUp.Click += new System.EventHandler(this.CommandBaseUp_Click);
			// 
			// CommandLeftRight
			// 
			this.CommandLeftRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CommandLeftRight.Location = new System.Drawing.Point(144, 296);
			this.CommandLeftRight.Name = "CommandLeftRight";
			this.CommandLeftRight.Size = new System.Drawing.Size(64, 24);
			this.CommandLeftRight.TabIndex = 9;
			this.CommandLeftRight.Text = "左右反転";
			this.CommandLeftRight.Click += new System.EventHandler(this.CommandLeftRight_Click);
			// 
			// CommandUpDown
			// 
			this.CommandUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CommandUpDown.Location = new System.Drawing.Point(216, 296);
			this.CommandUpDown.Name = "CommandUpDown";
			this.CommandUpDown.Size = new System.Drawing.Size(64, 24);
			this.CommandUpDown.TabIndex = 10;
			this.CommandUpDown.Text = "上下反転";
			this.CommandUpDown.Click += new System.EventHandler(this.CommandUpDown_Click);
			// 
			// CommandInit
			// 
			this.CommandInit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CommandInit.Location = new System.Drawing.Point(104, 328);
			this.CommandInit.Name = "CommandInit";
			this.CommandInit.Size = new System.Drawing.Size(64, 24);
			this.CommandInit.TabIndex = 13;
			this.CommandInit.Text = "初期状態";
			this.CommandInit.Click += new System.EventHandler(this.CommandInit_Click);
			// 
			// CheckDraw
			// 
			this.CheckDraw.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CheckDraw.Location = new System.Drawing.Point(112, 272);
			this.CheckDraw.Name = "CheckDraw";
			this.CheckDraw.Size = new System.Drawing.Size(72, 16);
			this.CheckDraw.TabIndex = 3;
			this.CheckDraw.Text = "描画する";
			this.CheckDraw.CheckedChanged += new System.EventHandler(this.CheckDraw_CheckedChanged);
			// 
			// CheckRepeat
			// 
			this.CheckRepeat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.CheckRepeat.Location = new System.Drawing.Point(192, 272);
			this.CheckRepeat.Name = "CheckRepeat";
			this.CheckRepeat.Size = new System.Drawing.Size(72, 16);
			this.CheckRepeat.TabIndex = 4;
			this.CheckRepeat.Text = "繰り返し";
			this.CheckRepeat.CheckedChanged += new System.EventHandler(this.CheckRepeat_CheckedChanged);
			// 
			// TextVal
			// 
			this.TextVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.TextVal.Location = new System.Drawing.Point(80, 296);
			this.TextVal.Name = "TextVal";
			this.TextVal.Size = new System.Drawing.Size(24, 19);
			this.TextVal.TabIndex = 7;
			this.TextVal.Text = "";
			// 
			// lineedit
			// 
			this.lineedit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lineedit.Location = new System.Drawing.Point(0, 0);
			this.lineedit.Name = "lineedit";
			this.lineedit.Size = new System.Drawing.Size(288, 256);
			this.lineedit.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.label1.Location = new System.Drawing.Point(8, 296);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "階層";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(232, 328);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(48, 24);
			this.buttonCancel.TabIndex = 15;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// FractalLine
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(288, 358);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lineedit);
			this.Controls.Add(this.TextVal);
			this.Controls.Add(this.CheckRepeat);
			this.Controls.Add(this.CheckDraw);
			this.Controls.Add(this.CommandInit);
			this.Controls.Add(this.CommandUpDown);
			this.Controls.Add(this.CommandLeftRight);
			this.Controls.Add(this.CommandBaseUp);
			this.Controls.Add(this.CommandBaseDown);
			this.Controls.Add(this.CommandUp);
			this.Controls.Add(this.CommandDown);
			this.Controls.Add(this.CommandDelete);
			this.Controls.Add(this.CommandAdd);
			this.Controls.Add(this.button_ok);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FractalLine";
			this.Text = "折れ線エディタ";
			this.ResumeLayout(false);

		}
		#endregion

		private void init(FractalEdit a, fractal_text status, string src, string cyc)
		{
			app = a;
			frac_status = status;

			// The form and status object are handed to the editor control before any text is
			// loaded into it.
			lineedit.setParentFormAndStatus(this, status);

			edit_diagram(src, cyc);
		}

		/// <summary>
		/// Public entry point that copies the level, draw and repeat values from lineedit back into
		/// this form's controls.
		/// </summary>
		public void onselectedchange()
		{
			edit_line();
		}

		string getLineType()
		{
			return lineedit.get_type();
		}

		void setLineType(string lpszNewValue)
		{
			lineedit.set_type(lpszNewValue);
		}

		long getMaxValue()
		{
			return lineedit.get_max_value();
		}

		void setMaxValue(long nNewValue)
		{
			// The long value is narrowed to int on its way into lineedit.
			lineedit.set_max_value((int)nNewValue);
		}

		void add()
		{
			lineedit.Add();
		}

		void deleteItem()
		{
			lineedit.Delete();
		}

		void baseUp()
		{
			lineedit.BaseUp();
		}

		void baseDown()
		{
			lineedit.BaseDown();
		}

		void leftRight()
		{
			lineedit.LeftRight();
		}

		void upDown()
		{
			lineedit.UpDown();
		}

		bool isDraw()
		{
			return lineedit.get_draw();
		}
		
		void setDraw(bool bNewValue)

		{
			if(bNewValue)
				lineedit.set_draw(true);
			else
				lineedit.set_draw(false);
		}

		bool isRepeat()
		{
			return lineedit.get_repeat();
		}

		void setRepeat(bool bNewValue)
		{
			if(bNewValue)
				lineedit.set_repeat(true);
			else
				lineedit.set_repeat(false);
		}

		public string getSourceText()
		{
			return lineedit.tostring();
		}

		void setSourceText(string str)
		{
			lineedit.fromstring(str);
		}

		string getExp()
		{
			return lineedit.get_tree_str();
		}

		string getAllExp()
		{
			return lineedit.get_all_str();
		}

		void initLines()
		{
			lineedit.init();
		}

		/// <summary>
		/// This handler also fires when edit_line sets Checked and the value changes, which writes
		/// that same value back to lineedit.
		/// </summary>
		private void CheckDraw_CheckedChanged(object sender, System.EventArgs e)
		{
			if(CheckDraw.Checked)
				setDraw(true);
			else
				setDraw(false);
		}

		private void CheckRepeat_CheckedChanged(object sender, System.EventArgs e)
		{
			if(CheckRepeat.Checked)
				setRepeat(true);
			else
				setRepeat(false);
		}

		private void CommandAdd_Click(object sender, System.EventArgs e)
		{
			add();
		}

		private void CommandDelete_Click(object sender, System.EventArgs e)
		{
			deleteItem();
		}

		/// <summary>
		/// The level never goes below 1: at n = 1 nothing happens and the text box stays as it is,
		/// while at n = 3 it becomes 2.
		/// </summary>
		private void CommandDown_Click(object sender, System.EventArgs e)
		{
			long n;
			n = getMaxValue();
			if(n > 1)
			{
				setMaxValue(n - 1);
				TextVal.Text = Convert.ToString(getMaxValue());
			}
		}

		/// <summary>
		/// There is no upper limit here. The text box is refilled from getMaxValue rather than from
		/// n + 1, so it shows the value lineedit actually kept.
		/// </summary>
		private void CommandUp_Click(object sender, System.EventArgs e)
		{
			long n;
			n = getMaxValue();
			setMaxValue(n + 1);
			TextVal.Text = Convert.ToString(getMaxValue());
		}

		private void CommandBaseDown_Click(object sender, System.EventArgs e)
		{
			baseDown();
		}

		private void CommandBaseUp_Click(object sender, System.EventArgs e)
		{
			baseUp();
		}

		private void CommandLeftRight_Click(object sender, System.EventArgs e)
		{
			leftRight();
		}

		private void CommandUpDown_Click(object sender, System.EventArgs e)
		{
			upDown();
		}

		private void CommandInit_Click(object sender, System.EventArgs e)
		{
			initLines();
		}

		private void edit_line()
		{
			TextVal.Text = Convert.ToString(getMaxValue());
			if(isDraw())
				CheckDraw.Checked = true;
			else
				CheckDraw.Checked = false;
			if(isRepeat())
				CheckRepeat.Checked = true;
			else
				CheckRepeat.Checked = false;
		}


		/// <summary>
		/// The type is set to "line" before the text is parsed, and the controls are synced only
		/// after lineedit holds the new data.
		/// </summary>
		private void edit_diagram(string src, string cyc)
		{
			setLineType("line");
			setSourceText(src);
			edit_line();
		}

		/// <summary>
		/// Returns the n-th comma-separated field, counting from 1, with pos as a 1-based start
		/// index. For "a,bc,d" and n = 2, the loop moves pos to 3, the next comma gives i = 5, and
		/// Substring(2, 2) yields "bc". n = 3 yields "d" through the no-comma branch, n = 4 yields
		/// "", and n ≤ 1 yields the first field.
		/// </summary>
		string get_param(string str, int n)
		{
			int i, pos;
			pos = 1;

			for(i = 1; i <= n - 1; i++)
			{
				pos = str.IndexOf(",", pos-1) + 1;
				if(pos == 0)
					return "";
				pos++;
			}

			i = str.IndexOf(",", pos-1) + 1;
			if(i == 0)
				return str.Substring(pos-1);
			else
				return str.Substring(pos-1, i - pos);
		}

		/// <summary>
		/// Both buttons only close the form. Edits already reached lineedit as they were made, and
		/// the DialogResult set on each button in InitializeComponent tells them apart.
		/// </summary>
		private void button_ok_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		

	}
}
