/*
 * Drives the cycle dialog the way FractalEdit opens it, with a segment text and a cycle text. The
 * editor is set to 400 pixels so that FractalLineTests' pixel mapping holds. The tests check the
 * count buttons, the branch box, the reset to one segment, the one-level preview and dragging the
 * last point.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace FractalDiagram.Tests
{
	public class FractalCycleTests
	{
		static FractalCycle open(string src, string cyc)
		{
			FractalCycle dialog = new FractalCycle(new FractalEdit(), new fractal_text(), src, cyc);
			dialog.Show();
			FractalLineTests.editor(dialog).Size = new Size(400, 400);
			return dialog;
		}

		[Fact]
		public void Counts_NeverBelowZeroAndBranchWritesPlus()
		{
			using(FractalCycle dialog = open("50,50,1,1;100,0,1,1", "*,0,1,10,20,30"))
			{
				// Trace: min is 0 and stays 0 on a down click, then two up clicks make it 2. Max
				// is 1, falls to 0 and stays there on the second down click, then an up click
				// makes it 1, giving "*,2,1,...".
				Assert.Equal("*,0,1,10,20,30", dialog.getCycleText());
				FractalLineTests.click(dialog, "CommandMinDown");
				FractalLineTests.click(dialog, "CommandMinUp");
				FractalLineTests.click(dialog, "CommandMinUp");
				FractalLineTests.click(dialog, "CommandMaxDown");
				FractalLineTests.click(dialog, "CommandMaxDown");
				FractalLineTests.click(dialog, "CommandMaxUp");
				Assert.Equal("*,2,1,10,20,30", dialog.getCycleText());
				FractalEditTests.find<CheckBox>(dialog, "CheckBranch").Checked = true;
				// Checking branch changes only the leading '*' to '+'.
				Assert.Equal("+,2,1,10,20,30", dialog.getCycleText());
				Assert.Equal("50,50,1,1;100,0,1,1", dialog.getSourceText());
				FractalLineTests.click(dialog, "CommandInit");
				// Init leaves the single segment "100,0,1,1".
				Assert.Equal("100,0,1,1", dialog.getSourceText());
			}
		}

		[Fact]
		public void Preview_DrawsOneLevelAndItsLastPointDrags()
		{
			using(FractalCycle dialog = open("50,50,1,1;100,0,1,1", "*,0,3,0,0,0"))
			{
				FormLineEdit edit = FractalLineTests.editor(dialog);
				using(Bitmap bmp = FractalLineTests.paint(edit))
				{
					// With max 3 the preview still shows one level: both points are segment
					// midpoints, (0,0)-(50,50) and (50,50)-(100,0).
					Assert.True(FractalLineTests.dark(bmp, 25, 25));
					Assert.True(FractalLineTests.dark(bmp, 75, 25));
				}
				FractalLineTests.drag(edit, 100, 0, 80, 20);
				// Unlike the line dialog, here the last point moves with the drag.
				Assert.Equal("50,50,1,1;80,20,1,1", dialog.getSourceText());
			}
		}
	}
}
