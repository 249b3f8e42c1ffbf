/*
 * Tests the main window and holds the helpers the other test classes use: find, draw, dark and at,
 * plus answer for the dialogs. The assembly attribute runs test classes one after another, because
 * the culture test changes the thread culture and answer looks for dialogs through
 * Application.OpenForms.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FractalDiagram.Tests
{
	public class FractalEditTests
	{
		internal static T find<T>(Control owner, string name) where T : Control
		{
			// Searches nested controls. A missing name throws on [0], and a wrong type throws on
			// the cast.
			return (T)owner.Controls.Find(name, true)[0];
		}

		[Fact]
		public void Start_HoldsCanvasLogProgramButtonsAndFigureList()
		{
			using(FractalEdit edit = new FractalEdit())
			{
				Assert.IsType<fractal_canvas>(find<Control>(edit, "canvas"));
				Assert.True(find<fractal_text>(edit, "frac_status").ReadOnly);
				Assert.True(find<TextBox>(edit, "TextProgram").Multiline);
				Assert.Equal("描画", find<Button>(edit, "CommandDraw").Text);
				Assert.Equal("折れ線", find<Button>(edit, "CommandLine").Text);
				Assert.Equal("繰り返し", find<Button>(edit, "CommandCycle").Text);
				Assert.Empty(find<ListBox>(edit, "ListFigure").Items);
			}
		}

		/// <summary>
		/// Clicks 描画 on the program and paints the canvas into a bitmap, as its paint event
		/// does; gives the bitmap and the log.
		/// </summary>
		internal static Bitmap draw(string program, out string log)
		{
			using(FractalEdit edit = new FractalEdit())
			{
				// Shown so the controls are visible, since PerformClick does nothing on a button
				// that can't be selected.
				edit.Show();
				find<TextBox>(edit, "TextProgram").Text = program;
				find<Button>(edit, "CommandDraw").PerformClick();
				fractal_canvas canvas = find<fractal_canvas>(edit, "canvas");
				Bitmap bmp = new Bitmap(canvas.Width, canvas.Height);
				using(Graphics g = Graphics.FromImage(bmp))
					canvas.paint(new MVGraphics(g, canvas.Font));
				// Read while the form still exists, before the using block disposes it.
				log = find<fractal_text>(edit, "frac_status").Text;
				return bmp;
			}
		}

		internal static bool dark(Color c)
		{
			// A new Bitmap starts as transparent black, so pixels that were never painted (alpha
			// 0) don't count as dark.
			return c.A == 255 && c.GetBrightness() < 0.5;
		}

		/// <summary>
		/// The colour of the model point (x, y), placed as fractal_canvas places it, or of the
		/// pixel i across and j down from it.
		/// </summary>
		internal static Color at(Bitmap bmp, double x, double y, int i = 0, int j = 0)
		{
			// d is a quarter of the shorter side. On a 400×480 bitmap d = 100, so model (1,0) is
			// pixel (300,240). y is negated because pixel rows grow downward.
			int d = Math.Min(bmp.Width, bmp.Height) / 4;
			return bmp.GetPixel(bmp.Width / 2 + (int)Math.Floor(x * d) + i, bmp.Height / 2 + (int)Math.Floor(-y * d) + j);
		}

		/// <summary>
		/// Whether the model point (x, y), or a pixel beside it, is dark: figures from a polyline
		/// round their numbers to two places.
		/// </summary>
		internal static bool dark(Bitmap bmp, double x, double y)
		{
			// Checks the 3×3 block around the point.
			for(int i = -1; i <= 1; i++)
				for(int j = -1; j <= 1; j++)
					if(dark(at(bmp, x, y, i, j)))
						return true;
			return false;
		}

		static int dark(Bitmap bmp)
		{
			int n = 0;
			for(int x = 0; x < bmp.Width; x++)
				for(int y = 0; y < bmp.Height; y++)
					if(dark(bmp.GetPixel(x, y)))
						n++;
			return n;
		}

		[Fact]
		public void Draw_TypeChecksThenPaintsTheFigure()
		{
			string log;
			using(Bitmap bmp = draw("(0.5 tx) * dl + (1 tm) * (0.5 tx) * (1.57 tr) * dl", out log))
				Assert.True(dark(bmp) > 0);
			Assert.Contains("Type: OK", log);
			Assert.Contains("Draw: OK", log);
		}

		[Fact]
		public void Draw_ParseMistakeIsLoggedAndNothingDrawn()
		{
			string log;
			using(Bitmap bmp = draw("(", out log))
				Assert.Equal(0, dark(bmp));
			Assert.Contains("no word at line 1 char 1", log);
			Assert.DoesNotContain("Type:", log);
		}

		/// <summary>
		/// Waits for the dialog T to open, acts on it, then clicks its button.
		/// </summary>
		static void answer<T>(Action<T> act, string button) where T : Form
		{
			// A Windows Forms timer ticks on the UI thread inside ShowDialog's modal loop. That
			// lets it act on the dialog while the click that opened it is still blocked.
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				T dialog = null;
				foreach(Form f in Application.OpenForms)
					if(f is T && f.Visible)
						dialog = (T)f;
				if(dialog == null)
					return;
				// Stopped before acting so that it handles one dialog only.
				timer.Stop();
				act(dialog);
				// The chosen button decides how the dialog ends, and so whether the figure is
				// kept.
				find<Button>(dialog, button).PerformClick();
			};
			timer.Start();
		}

		[Fact]
		public void LineFigure_OkAddsItAndInsertsItsExpressionAtTheCaret()
		{
			using(FractalEdit edit = new FractalEdit())
			{
				edit.Show();
				TextBox program = find<TextBox>(edit, "TextProgram");
				program.Text = " ! 6 **";
				// The caret sits at 0, so the expression goes in before " ! 6 **".
				program.Select(0, 0);
				answer<FractalLine>(f => find<Button>(f, "CommandAdd").PerformClick(), "button_ok");
				find<Button>(edit, "CommandLine").PerformClick();
				Assert.Equal("(0.5 tx)*(ti+((1 tm)))*dl+((0.5 tx)*(ti+((1 tm)))) ! 6 **", program.Text);
				Assert.Equal("line *,0,0,0,0,0", Assert.Single(find<ListBox>(edit, "ListFigure").Items));
			}
		}

		[Fact]
		public void CycleFigure_CancelKeepsAllOkAddsItAndADoubleClickEditsItAgain()
		{
			using(FractalEdit edit = new FractalEdit())
			{
				edit.Show();
				TextBox program = find<TextBox>(edit, "TextProgram");
				ListBox figures = find<ListBox>(edit, "ListFigure");
				// On Cancel the program text and the figure list stay empty.
				answer<FractalCycle>(f => find<Button>(f, "CommandMaxUp").PerformClick(), "buttonCancel");
				find<Button>(edit, "CommandCycle").PerformClick();
				Assert.Equal("", program.Text);
				Assert.Empty(figures.Items);

				answer<FractalCycle>(f => find<Button>(f, "CommandMaxUp").PerformClick(), "button_ok");
				find<Button>(edit, "CommandCycle").PerformClick();
				Assert.Equal("dl+ti", program.Text);
				Assert.Equal("cycle *,0,1,0,0,0", Assert.Single(figures.Items));

				figures.SelectedIndex = 0;
				answer<FractalCycle>(f => find<CheckBox>(f, "CheckBranch").Checked = true, "button_ok");
				// OnDoubleClick is protected, so it is called by reflection. It raises
				// DoubleClick, which FractalEdit handles for the selected row 0.
				typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(figures, new object[] { EventArgs.Empty });
				// The second insertion lands where the caret was left after the first, and the row
				// text shows the branch '+'.
				Assert.Equal("dl+tidl+ti", program.Text);
				Assert.Equal("cycle +,0,1,0,0,0", Assert.Single(figures.Items));
			}
		}
	}
}
