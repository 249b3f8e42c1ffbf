/*
 * Dialog for editing one repeat step of a fractal: a line shape held in the embedded FormLineEdit,
 * plus a parameter string of six comma-separated fields (branch sign, minimum, maximum, red,
 * green, blue). The constructor builds the controls, then init hands the shape text and the
 * parameter string to edit_diagram, which fills the editor, check box, text boxes and color. The
 * caller reads the results back through getSourceText and getCycleText. The OK and Cancel buttons
 * close the form, and their DialogResult tells ShowDialog which one was pressed.
 */
namespace FractalDiagram
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	/// <summary>
	/// FractalCycle の概要の説明
	/// </summary>
	public class FractalCycle :  System.Windows.Forms.Form
	{
		private FormLineEdit lineedit;
		private MVColor step_color;
		private System.Windows.Forms.TextBox TextMaxVal;
		private System.Windows.Forms.TextBox TextMinVal;
		private System.Windows.Forms.CheckBox CheckBranch;
		private System.Windows.Forms.Button CommandColor;
		private System.Windows.Forms.Button CommandInit;
		private System.Windows.Forms.Button CommandMaxUp;
		private System.Windows.Forms.Button CommandMaxDown;
		private System.Windows.Forms.Button CommandMinUp;
		private System.Windows.Forms.Button CommandMinDown;
		private System.Windows.Forms.Button button_ok;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonCancel;
		private fractal_text frac_status;
		private FractalEdit app;
		private System.ComponentModel.Container components = null;

	
		/// <summary>
		/// InitializeComponent must run first, because init writes into lineedit and the other
		/// controls it creates.
		/// </summary>
		public FractalCycle(FractalEdit a, fractal_text status, string src, string cyc)
		{
			
			InitializeComponent();
			init(a, status, src, cyc);
		}
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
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

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FractalCycle));
			this.lineedit = new FormLineEdit();
			this.TextMaxVal = new System.Windows.Forms.TextBox();
			this.TextMinVal = new System.Windows.Forms.TextBox();
			this.CheckBranch = new System.Windows.Forms.CheckBox();
			this.CommandColor = new System.Windows.Forms.Button();
			this.CommandInit = new System.Windows.Forms.Button();
			this.CommandMaxUp = new System.Windows.Forms.Button();
			this.CommandMaxDown = new System.Windows.Forms.Button();
			this.CommandMinUp = new System.Windows.Forms.Button();
			this.CommandMinDown = new System.Windows.Forms.Button();
			this.button_ok = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lineedit
			// 
			this.lineedit.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.lineedit.Location = new System.Drawing.Point(0, 0);
			this.lineedit.Name = "lineedit";
			this.lineedit.Size = new System.Drawing.Size(280, 256);
			this.lineedit.TabIndex = 0;
			// 
			// TextMaxVal
			// 
			this.TextMaxVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.TextMaxVal.Location = new System.Drawing.Point(216, 264);
			this.TextMaxVal.Name = "TextMaxVal";
			this.TextMaxVal.Size = new System.Drawing.Size(24, 19);
			this.TextMaxVal.TabIndex = 7;
			this.TextMaxVal.Text = "";
			// 
			// TextMinVal
			// 
			this.TextMinVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.TextMinVal.Location = new System.Drawing.Point(96, 264);
			this.TextMinVal.Name = "TextMinVal";
			this.TextMinVal.Size = new System.Drawing.Size(24, 19);
			this.TextMinVal.TabIndex = 3;
			this.TextMinVal.Text = "";
			// 
			// CheckBranch
			// 
			this.CheckBranch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CheckBranch.Location = new System.Drawing.Point(8, 296);
			this.CheckBranch.Name = "CheckBranch";
			this.CheckBranch.Size = new System.Drawing.Size(48, 16);
			this.CheckBranch.TabIndex = 9;
			this.CheckBranch.Text = "分岐";
			// 
			// CommandColor
			// 
			this.CommandColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CommandColor.Location = new System.Drawing.Point(64, 296);
			this.CommandColor.Name = "CommandColor";
			this.CommandColor.Size = new System.Drawing.Size(24, 24);
			this.CommandColor.TabIndex = 10;
			this.CommandColor.Text = "色";
			this.CommandColor.Click += new System.EventHandler(this.CommandColor_Click);
			// 
			// CommandInit
			// 
			this.CommandInit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CommandInit.Location = new System.Drawing.Point(96, 296);
			this.CommandInit.Name = "CommandInit";
			this.CommandInit.Size = new System.Drawing.Size(64, 24);
			this.CommandInit.TabIndex = 11;
			this.CommandInit.Text = "初期状態";
			this.CommandInit.Click += new System.EventHandler(this.CommandInit_Click);
			// 
			// CommandMaxUp
			// 
			this.CommandMaxUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CommandMaxUp.Location = new System.Drawing.Point(248, 264);
			this.CommandMaxUp.Name = "CommandMaxUp";
			this.CommandMaxUp.Size = new System.Drawing.Size(24, 24);
			this.CommandMaxUp.TabIndex = 8;
			this.CommandMaxUp.Text = "+";
			this.CommandMaxUp.Click += new System.EventHandler(this.CommandMaxUp_Click);
			// 
			// CommandMaxDown
			// 
			this.CommandMaxDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CommandMaxDown.Location = new System.Drawing.Point(184, 264);
			this.CommandMaxDown.Name = "CommandMaxDown";
			this.CommandMaxDown.Size = new System.Drawing.Size(24, 24);
			this.CommandMaxDown.TabIndex = 6;
			this.CommandMaxDown.Text = "-";
			this.CommandMaxDown.Click += new System.EventHandler(this.CommandMaxDown_Click);
			// 
			// CommandMinUp
			// 
			this.CommandMinUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CommandMinUp.Location = new System.Drawing.Point(128, 264);
			this.CommandMinUp.Name = "CommandMinUp";
			this.CommandMinUp.Size = new System.Drawing.Size(24, 24);
			this.CommandMinUp.TabIndex = 4;
			this.CommandMinUp.Text = "+";
			this.CommandMinUp.Click += new System.EventHandler(this.CommandMinUp_Click);
			// 
			// CommandMinDown
			// 
			this.CommandMinDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CommandMinDown.Location = new System.Drawing.Point(64, 264);
			this.CommandMinDown.Name = "CommandMinDown";
			this.CommandMinDown.Size = new System.Drawing.Size(24, 24);
			this.CommandMinDown.TabIndex = 2;
			this.CommandMinDown.Text = "-";
			this.CommandMinDown.Click += new System.EventHandler(this.CommandMinDown_Click);
			// 
			// button_ok
			// 
			this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_ok.Location = new System.Drawing.Point(176, 296);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new System.Drawing.Size(40, 24);
			this.button_ok.TabIndex = 12;
			this.button_ok.Text = "OK";
			this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.Location = new System.Drawing.Point(8, 264);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "繰り返し";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.Location = new System.Drawing.Point(160, 264);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(16, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "～";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(224, 296);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(48, 24);
			this.buttonCancel.TabIndex = 13;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// FractalCycle
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(280, 326);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lineedit);
			this.Controls.Add(this.TextMaxVal);
			this.Controls.Add(this.TextMinVal);
			this.Controls.Add(this.CheckBranch);
			this.Controls.Add(this.CommandColor);
			this.Controls.Add(this.CommandInit);
			this.Controls.Add(this.CommandMaxUp);
			this.Controls.Add(this.CommandMaxDown);
			this.Controls.Add(this.CommandMinUp);
			this.Controls.Add(this.CommandMinDown);
			this.Controls.Add(this.button_ok);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FractalCycle";
			this.Text = "繰り返し設定";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Stores the owner and status, links the line editor to this form, then loads the shape
		/// and parameters.
		/// </summary>
		private void init(FractalEdit a, fractal_text status, string src, string cyc)
		{
			app = a;
			frac_status = status;
			lineedit.setParentFormAndStatus(this, status);
			edit_diagram(src, cyc);
		}
		/// <summary>
		/// Keeps step_color and the button's background in step; getCycleText later reads the
		/// channels from step_color, which stays null until this first runs from edit_diagram.
		/// </summary>
		private void setColor(MVColor c)
		{
			step_color = c;
			CommandColor.BackColor = step_color.get_color();
		}
		public void onselectedchange()
		{
		
		}
		private string getLineType()
		{
			return (lineedit.get_type());
		}
		private void setLineType(string lpszNewValue)
		{
			lineedit.set_type(lpszNewValue);

		}

		private long getMaxValue()
		{
			return (lineedit.get_max_value());
		}
		private void setMaxValue(long nNewValue)
		{
			lineedit.set_max_value((int)nNewValue);

		}
		private void  add()
		{
			lineedit.Add();
		}
		private void  deleteItem()
		{
			lineedit.Delete();
		}
		private void baseUp()
		{
			lineedit.BaseUp();
		}
		private void baseDown()
		{
			lineedit.BaseDown();
		}
		private void leftRight()
		{
			lineedit.LeftRight();
		}
		private void  upDown()
		{
			lineedit.UpDown();
		}
		private bool isDraw()
		{
			return (lineedit.get_draw());
		}
	
		private void  setDraw(bool bNewValue)
		{
			if(bNewValue) 
			{
				lineedit.set_draw(true);
			}
			else 
			{
				lineedit.set_draw(false);
			}
		}
		private bool isRepeat()
		{
			return (lineedit.get_repeat());
		}
	
		private void  setRepeat(bool bNewValue)
		{
			if(bNewValue) 
			{
				lineedit.set_repeat(true);
			}
			else 
			{
				lineedit.set_repeat(false);
			}
		}
		public string getSourceText() {
			return(lineedit.tostring());
		}
		private void setSourceText(string str)
		{
			lineedit.fromstring(str);
		}
		private string getExp()
		{
			return(lineedit.get_tree_str());
		}
		private string getAllExp()
		{
			return(lineedit.get_all_str());
		}
		private void  initLines()
		{
			lineedit.init();
		}

		/// <summary>
		/// A failed TryParse leaves count at 0, so non-numeric text is left unchanged; the value
		/// never goes below 0.
		/// </summary>
		private void CommandMaxDown_Click(object sender, System.EventArgs e)
		{
			int.TryParse(TextMaxVal.Text, out int count);
			if (count > 0) {
				TextMaxVal.Text = System.Convert.ToString(count - 1);
			}
		}

		/// <summary>
		/// On non-numeric text, count is 0, so this writes "1"; there is no upper limit.
		/// </summary>
		private void CommandMinUp_Click(object sender, System.EventArgs e)
		{
			int.TryParse(TextMinVal.Text, out int count);
			TextMinVal.Text = System.Convert.ToString(count + 1);
		}

		private void CommandMinDown_Click(object sender, System.EventArgs e)
		{
			int.TryParse(TextMinVal.Text, out int count);
			if (count > 0) {
				TextMinVal.Text = System.Convert.ToString(count - 1);
			}
		}

		private void CommandMaxUp_Click(object sender, System.EventArgs e)
		{
			int.TryParse(TextMaxVal.Text, out int count);
			TextMaxVal.Text = System.Convert.ToString(count + 1);
		}

		private void CommandInit_Click(object sender, System.EventArgs e)
		{
			initLines();
		}

		/// <summary>
		/// The dialog opens on the current color; closing it without OK keeps the old one.
		/// </summary>
		private void CommandColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog cd = new ColorDialog();
			cd.Color = step_color.get_color();
			if(cd.ShowDialog()==DialogResult.OK)		
			{						
				setColor(new MVColor(cd.Color));
			}
		}
		/// <summary>
		/// Inverse of edit_diagram; e.g. branch checked, min "2", max "5", color (255,0,0) gives
		/// "+,2,5,255,0,0". The min and max text is copied unchecked.
		/// </summary>
		public string getCycleText()
		{
			String str1;
			if (CheckBranch.Checked) {
				str1 = "+";
			} else {
				str1 = "*";
			}
			String str2 = TextMinVal.Text;
			String str3 = TextMaxVal.Text;
			int cl1 = step_color.getRed();
			int cl2 = step_color.getGreen();
			int cl3 = step_color.getBlue();
			string str = str1+","+str2+","+str3+","+cl1+","+cl2+","+cl3;
			return(str);
		}
		/// <summary>
		/// The type is set to "cycle" before the shape text is loaded. A first field of "+" checks
		/// the branch box, and any other value clears it. Fields 4 to 6 are read as red, green and
		/// blue.
		/// </summary>
		private void  edit_diagram(string src, string cyc)
		{
			setLineType("cycle");
			setSourceText(src);
			string str1 = get_param(cyc, 1);
			string str2 = get_param(cyc, 2);
			string str3 = get_param(cyc, 3);
			string str4 = get_param(cyc, 4);
			string str5 = get_param(cyc, 5);
			string str6 = get_param(cyc, 6);
			if (str1.Equals("+")) {
				CheckBranch.Checked = true;
			} else {
				CheckBranch.Checked = false;
			}
			TextMinVal.Text = str2;
			TextMaxVal.Text = str3;
			int cl1 = System.Convert.ToInt32(str4);
			int cl2 = System.Convert.ToInt32(str5);
			int cl3 = System.Convert.ToInt32(str6);
			setColor(new MVColor(cl1, cl2, cl3));
		}
		/// <summary>
		/// Returns the nth field (1-based), using 1-based positions internally; e.g.
		/// "+,2,5,255,0,0" with n=3: the loop moves idx1 from 1 to 3, then to 5; the next comma is
		/// at index 5, so idx2=6 and Substring(4,1) gives "5". It returns "" when there are fewer
		/// than n-1 commas, and the last field runs to the end of the string.
		/// </summary>
		private string get_param(string str, int n)
		{
			String param;
			int i, idx1, idx2;
		
			idx1 = 1;
			for (i = 1; i<=(n-1); i++) {
				idx1 = str.IndexOf(",",idx1-1)+1;
				if (idx1 == 0) return("");
				idx1++;
			}
			idx2 = str.IndexOf(",",idx1-1)+1;
			if (idx2 == 0) {
				param = str.Substring(idx1-1);
			} else {
				param = str.Substring(idx1-1, idx2-idx1);
			}
			return param;
		}

		/// <summary>
		/// The button's DialogResult is OK, so after closing, ShowDialog reports OK to the caller.
		/// </summary>
		private void button_ok_Click(object sender, System.EventArgs e)
		{
			Close();

		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
