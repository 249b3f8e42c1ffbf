/*
 * Drives the polyline dialog directly. Buttons are clicked by name, mouse and paint events are
 * raised by reflection, and the editor is painted into bitmaps. World points map to editor pixels
 * at two pixels per unit. The tests check mirroring, splitting and joining, dragging, the segment
 * flags, the depth preview and zoom bounds, each through getSourceText or painted pixels.
 * DoubleCollection's growth is checked last.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace FractalDiagram.Tests
{
	public class FractalLineTests
	{
		/// <summary>
		/// Opens the polyline editor on a line text, as FractalEdit opens it, with its editor
		/// 400 pixels square, so one world unit is two pixels.
		/// </summary>
		static FractalLine open(string src)
		{
			// The cycle text matches the one a new line figure carries.
			FractalLine dialog = new FractalLine(new FractalEdit(), new fractal_text(), src, "*,0,0,0,0,0");
			dialog.Show();
			editor(dialog).Size = new Size(400, 400);
			return dialog;
		}

		internal static FormLineEdit editor(Form dialog)
		{
			return FractalEditTests.find<FormLineEdit>(dialog, "lineedit");
		}

		internal static void click(Form dialog, string name)
		{
			FractalEditTests.find<Button>(dialog, name).PerformClick();
		}

		static void raise(Control c, string method, EventArgs e)
		{
			// The On* methods are protected, so they are invoked by reflection to raise events as
			// the window would.
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
		}

		/// <summary>
		/// Paints the editor into a bitmap through its paint event, which also places the handles.
		/// </summary>
		internal static Bitmap paint(FormLineEdit edit)
		{
			Bitmap bmp = new Bitmap(edit.Width, edit.Height);
			using(Graphics g = Graphics.FromImage(bmp))
				raise(edit, "OnPaint", new PaintEventArgs(g, edit.ClientRectangle));
			return bmp;
		}

		/// <summary>
		/// Whether the world point (x, y) of a 400 pixel editor at zoom 1 is painted dark.
		/// </summary>
		internal static bool dark(Bitmap bmp, int x, int y)
		{
			// World (0,0) is pixel (100,200) and (100,0) is pixel (300,200), with y growing
			// upward.
			return FractalEditTests.dark(bmp.GetPixel((50 + x) * 2, 200 - y * 2));
		}

		/// <summary>
		/// After a paint, presses the mouse on the handle at world (x, y), drags it to (tx, ty)
		/// and lets go.
		/// </summary>
		internal static void drag(FormLineEdit edit, int x, int y, int tx, int ty)
		{
			paint(edit).Dispose();
			raise(edit, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, (50 + x) * 2, 200 - y * 2, 0));
			// The move lands 3 pixels right of the target, while the release is on it. The
			// asserted points equal the target.
			raise(edit, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, (50 + tx) * 2 + 3, 200 - ty * 2, 0));
			raise(edit, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, (50 + tx) * 2, 200 - ty * 2, 0));
		}

		[Fact]
		public void LeftRight_MirrorsEveryPointAboutTheMiddleAndSwapsTheFlags()
		{
			using(FractalLine dialog = open("40,30,1,0;100,0,0,1"))
			{
				click(dialog, "CommandLeftRight");
				// Mirroring about x = 50 maps 40 to 60 and reverses the segment order. The new
				// first segment is the mirror of the old second one, so it takes that segment's
				// flags 0,1.
				Assert.Equal("60,30,0,1;100,0,1,0", dialog.getSourceText());
			}
		}

		[Fact]
		public void AddAndDelete_SplitTheSelectedSegmentAndJoinItAgain()
		{
			using(FractalLine dialog = open("100,0,1,1"))
			{
				click(dialog, "CommandAdd");
				// Add splits the selected segment at its midpoint (50,0). Delete joins it back,
				// and with one segment left Delete does nothing.
				Assert.Equal("50,0,1,1;100,0,1,1", dialog.getSourceText());
				click(dialog, "CommandDelete");
				Assert.Equal("100,0,1,1", dialog.getSourceText());
				click(dialog, "CommandDelete");
				Assert.Equal("100,0,1,1", dialog.getSourceText());
			}
		}

		[Fact]
		public void Drag_MovesAPointButNeitherDragNorDeleteMovesTheFixedEnd()
		{
			using(FractalLine dialog = open("50,50,1,1;100,0,1,1"))
			{
				FormLineEdit edit = editor(dialog);
				drag(edit, 50, 50, 30, 20);
				Assert.Equal("30,20,1,1;100,0,1,1", dialog.getSourceText());
				// Dragging the end at (100,0) leaves it in place, and the Delete that follows
				// keeps both segments.
				drag(edit, 100, 0, 80, 20);
				click(dialog, "CommandDelete");
				Assert.Equal("30,20,1,1;100,0,1,1", dialog.getSourceText());
			}
		}

		[Fact]
		public void DrawAndRepeat_ShowAndSetTheSelectedSegmentsFlags()
		{
			using(FractalLine dialog = open("50,50,1,0;100,0,0,1"))
			{
				CheckBox draw = FractalEditTests.find<CheckBox>(dialog, "CheckDraw");
				CheckBox repeat = FractalEditTests.find<CheckBox>(dialog, "CheckRepeat");
				Assert.True(draw.Checked);
				Assert.False(repeat.Checked);
				// Pressing on the end handle without moving selects segment 2, whose flags 0,1 the
				// boxes now show.
				drag(editor(dialog), 100, 0, 100, 0);
				Assert.False(draw.Checked);
				Assert.True(repeat.Checked);
				draw.Checked = true;
				repeat.Checked = false;
				// The boxes write into the selected segment, segment 2.
				Assert.Equal("50,50,1,0;100,0,1,0", dialog.getSourceText());
			}
		}

		[Fact]
		public void Depth_NeverBelowOneAndPreviewsThatManyLevels()
		{
			using(FractalLine dialog = open("50,50,1,1;100,0,1,1"))
			{
				TextBox depth = FractalEditTests.find<TextBox>(dialog, "TextVal");
				// Depth is 1 and stays 1 on a down click. One level draws segment 1, through
				// (25,25).
				click(dialog, "CommandDown");
				Assert.Equal("1", depth.Text);
				using(Bitmap bmp = paint(editor(dialog)))
					Assert.True(dark(bmp, 25, 25));
				click(dialog, "CommandUp");
				Assert.Equal("2", depth.Text);
				using(Bitmap bmp = paint(editor(dialog)))
				{
					Assert.False(dark(bmp, 25, 25));
					// At depth 2 segment 1 becomes a 0.707-scaled copy turned 45°, whose first
					// part runs from (0,0) to (0,50) through (0,25).
					Assert.True(dark(bmp, 0, 25));
				}
				click(dialog, "CommandDown");
				Assert.Equal("1", depth.Text);
				// Depth changes only the preview, never the segment text.
				Assert.Equal("50,50,1,1;100,0,1,1", dialog.getSourceText());
			}
		}

		[Fact]
		public void UpDownAndInit_MirrorTheFigureThenStartAgain()
		{
			using(FractalLine dialog = open("50,50,1,1;100,0,1,1"))
			{
				click(dialog, "CommandUpDown");
				// UpDown negates each y.
				Assert.Equal("50,-50,1,1;100,0,1,1", dialog.getSourceText());
				click(dialog, "CommandInit");
				Assert.Equal("100,0,1,1", dialog.getSourceText());
			}
		}

		[Fact]
		public void Zoom_StaysWithinItsBounds()
		{
			using(FractalLine dialog = open("100,0,1,1"))
			{
				FormLineEdit edit = editor(dialog);
				// Ten clicks go past the bound either way, so the single opposite click shows the
				// zoom stopped at its bound.
				for(int i = 0; i < 10; i++)
					click(dialog, "CommandBaseUp");
				click(dialog, "CommandBaseDown");
				// At zoom 4 the segment spans pixels 175 to 225 of row 200.
				using(Bitmap bmp = paint(edit))
				{
					Assert.True(FractalEditTests.dark(bmp.GetPixel(185, 200)));
					Assert.False(FractalEditTests.dark(bmp.GetPixel(240, 200)));
				}
				for(int i = 0; i < 10; i++)
					click(dialog, "CommandBaseDown");
				click(dialog, "CommandBaseUp");
				// At zoom 2 it spans pixels 150 to 250.
				using(Bitmap bmp = paint(edit))
				{
					Assert.True(FractalEditTests.dark(bmp.GetPixel(160, 200)));
					Assert.False(FractalEditTests.dark(bmp.GetPixel(270, 200)));
				}
				Assert.Equal("100,0,1,1", dialog.getSourceText());
			}
		}

		[Fact]
		public void HandlePositions_SetPastTheEndLeaveZeroesBetween()
		{
			DoubleCollection list = new DoubleCollection();
			// Setting index 3 on an empty list fills indices 0 to 2 with zeros.
			list.set_value(3, 2.5);
			Assert.Equal(0, list.get_value(2));
			Assert.Equal(2.5, list.get_value(3));
		}
	}
}
