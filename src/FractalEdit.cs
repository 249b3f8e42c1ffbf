/*
 * Main editor window: a left panel holds the program text, three buttons, a figure list and a
 * read-only log, and the canvas fills the rest. Drawing parses the program text, logs the parse
 * message unless it is "OK", then type-checks and logs "Type: " with the result, and hands the
 * list to the canvas only when that result is "OK". The two figure buttons build a ClassBubble of
 * type "line" or "cycle" and open its dialog through edit_figure. A figure joins bubbles and gets
 * a list row only when its dialog ends with OK, so rows and bubbles grow in step. A double-click
 * reopens the bubble paired with the selected row.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FractalDiagram
{
	/// <summary>
	/// フラクタル図形作成プログラム メインウインドウ
	/// </summary>
	public class FractalEdit : System.Windows.Forms.Form
	{
		private FractalDiagram.MVPanel panel;
		private System.Windows.Forms.TextBox TextProgram;
		private System.Windows.Forms.Button CommandDraw;
		private System.Windows.Forms.Button CommandLine;
		private System.Windows.Forms.Button CommandCycle;
		private System.Windows.Forms.ListBox ListFigure;
		private fractal_text frac_status;
		private fractal_canvas canvas;
		private BubbleCollection bubbles;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FractalEdit()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Filled only by add_figure, which appends here and to ListFigure together, so row idx
			// of the list pairs with bubbles.get(idx + 1).
			bubbles = new BubbleCollection();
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
			this.panel = new FractalDiagram.MVPanel();
			this.TextProgram = new System.Windows.Forms.TextBox();
			this.CommandDraw = new System.Windows.Forms.Button();
			this.CommandLine = new System.Windows.Forms.Button();
			this.CommandCycle = new System.Windows.Forms.Button();
			this.ListFigure = new System.Windows.Forms.ListBox();
			this.frac_status = new FractalDiagram.fractal_text();
			this.canvas = new FractalDiagram.fractal_canvas();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.Controls.Add(this.frac_status);
			this.panel.Controls.Add(this.ListFigure);
			this.panel.Controls.Add(this.CommandCycle);
			this.panel.Controls.Add(this.CommandLine);
			this.panel.Controls.Add(this.CommandDraw);
			this.panel.Controls.Add(this.TextProgram);
			this.panel.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(240, 480);
			this.panel.TabIndex = 0;
			// 
			// TextProgram
			// 
			this.TextProgram.Location = new System.Drawing.Point(8, 8);
			this.TextProgram.Multiline = true;
			this.TextProgram.Name = "TextProgram";
			this.TextProgram.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.TextProgram.Size = new System.Drawing.Size(224, 160);
			this.TextProgram.TabIndex = 0;
			this.TextProgram.Text = "";
			// 
			// CommandDraw
			// 
			this.CommandDraw.Location = new System.Drawing.Point(8, 176);
			this.CommandDraw.Name = "CommandDraw";
			this.CommandDraw.Size = new System.Drawing.Size(64, 24);
			this.CommandDraw.TabIndex = 1;
			this.CommandDraw.Text = "描画";
			this.CommandDraw.Click += new System.EventHandler(this.CommandDraw_Click);
			// 
			// CommandLine
			// 
			this.CommandLine.Location = new System.Drawing.Point(88, 176);
			this.CommandLine.Name = "CommandLine";
			this.CommandLine.Size = new System.Drawing.Size(64, 24);
			this.CommandLine.TabIndex = 2;
			this.CommandLine.Text = "折れ線";
			this.CommandLine.Click += new System.EventHandler(this.CommandLine_Click);
			// 
			// CommandCycle
			// 
			this.CommandCycle.Location = new System.Drawing.Point(168, 176);
			this.CommandCycle.Name = "CommandCycle";
			this.CommandCycle.Size = new System.Drawing.Size(64, 24);
			this.CommandCycle.TabIndex = 3;
			this.CommandCycle.Text = "繰り返し";
			this.CommandCycle.Click += new System.EventHandler(this.CommandCycle_Click);
			// 
			// ListFigure
			// 
			this.ListFigure.ItemHeight = 12;
			this.ListFigure.Location = new System.Drawing.Point(8, 208);
			this.ListFigure.Name = "ListFigure";
			this.ListFigure.Size = new System.Drawing.Size(224, 88);
			this.ListFigure.TabIndex = 4;
			this.ListFigure.DoubleClick += new System.EventHandler(this.ListFigure_DoubleClick);
			// 
			// frac_status
			// 
			this.frac_status.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.frac_status.Location = new System.Drawing.Point(8, 304);
			this.frac_status.Name = "frac_status";
			this.frac_status.ReadOnly = true;
			this.frac_status.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.frac_status.Size = new System.Drawing.Size(224, 168);
			this.frac_status.TabIndex = 5;
			this.frac_status.Text = "";
			// 
			// canvas
			// 
			this.canvas.Dock = System.Windows.Forms.DockStyle.Fill;
			this.canvas.Location = new System.Drawing.Point(240, 0);
			this.canvas.Name = "canvas";
			this.canvas.Size = new System.Drawing.Size(400, 480);
			this.canvas.TabIndex = 1;
			// 
			// FractalEdit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Controls.Add(this.canvas);
			this.Controls.Add(this.panel);
			this.Name = "FractalEdit";
			this.Text = "フラクタル図形エディタ";
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Parses, type-checks and, only when both are OK, hands the program to the canvas, which
		/// draws it at its next paint.
		/// </summary>
		private void CommandDraw_Click(object sender, System.EventArgs e)
		{
			// get_msg is "OK" or a message naming the line and char of the mistake, which goes to
			// the log in place of a type check.
			frac_explist list = new frac_string(TextProgram.Text, frac_status).get_explist();
			string msg = list.get_msg();
			if(!msg.Equals("OK"))
			{
				frac_status.append(msg);
				return;
			}
			// A new type environment is made on each click, so no environment object carries over
			// from one click to the next.
			string type = list.get_type(new frac_typeenv(), frac_status);
			frac_status.append("Type: ");
			frac_status.append(type);
			frac_status.append("\r\n");
			// On a type error the canvas is neither given the list nor invalidated, so it keeps
			// whatever it drew before.
			if(type.Equals("OK"))
			{
				canvas.drawfractal(list, frac_status);
				canvas.Invalidate();
			}
		}

		private void CommandLine_Click(object sender, System.EventArgs e)
		{
			add_figure("line");
		}

		private void CommandCycle_Click(object sender, System.EventArgs e)
		{
			add_figure("cycle");
		}

		private void ListFigure_DoubleClick(object sender, System.EventArgs e)
		{
			int idx = ListFigure.SelectedIndex;
			// SelectedIndex is -1 when no row is selected.
			if(idx < 0)
				return;
			// Row 0 pairs with bubbles.get(1). The bubble is edited in place, so only the row text
			// is refreshed.
			ClassBubble bubble = bubbles.get(idx + 1);
			if(edit_figure(bubble))
				ListFigure.Items[idx] = figure_text(bubble);
		}

		private void add_figure(string type)
		{
			// Created before its dialog opens. On Cancel it is dropped, so neither bubbles nor the
			// list change.
			ClassBubble bubble = new ClassBubble(frac_status);
			bubble.set_type(type);
			if(edit_figure(bubble))
			{
				bubbles.add(bubble);
				ListFigure.Items.Add(figure_text(bubble));
			}
		}

		/// <summary>
		/// Opens the figure's dialog by its type; on OK the figure takes the dialog's text back and
		/// its expression goes into the program at the caret.
		/// </summary>
		private bool edit_figure(ClassBubble bubble)
		{
			// Any type other than "line" opens the cycle dialog.
			if(bubble.get_type().Equals("line"))
			{
				using(FractalLine dialog = new FractalLine(this, frac_status, bubble.linestostring(), bubble.cycletostring()))
				{
					if(dialog.ShowDialog(this) != DialogResult.OK)
						return false;
					// The line dialog gives back only the segment text, so the bubble's cycle text
					// is left as it was.
					bubble.linesfromstring(dialog.getSourceText());
				}
			}
			else
			{
				using(FractalCycle dialog = new FractalCycle(this, frac_status, bubble.linestostring(), bubble.cycletostring()))
				{
					if(dialog.ShowDialog(this) != DialogResult.OK)
						return false;
					bubble.linesfromstring(dialog.getSourceText());
					bubble.cyclefromstring(dialog.getCycleText());
				}
			}
			// Replaces the selected text or inserts at the caret. Reopening a figure through a
			// double-click inserts another copy rather than updating the earlier one.
			TextProgram.SelectedText = bubble.get_exp();
			return true;
		}

		private string figure_text(ClassBubble bubble)
		{
			// A new line figure gives a row such as "line *,0,0,0,0,0".
			return bubble.get_type()+" "+bubble.cycletostring();
		}
	}
}
