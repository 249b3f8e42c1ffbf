/*
 * Checks ClassBubble's text forms and the expressions it builds. A polyline text is a
 * ';'-separated list of segments, each "x,y,draw,repeat", running from the origin to (100,0). Its
 * expressions are drawn through FractalEditTests.draw, and the tests check chosen points. Other
 * tests check that a copy owns its own data and how bad or empty fields are read.
 */
using System.Drawing;
using Xunit;

namespace FractalDiagram.Tests
{
	public class FigureTests
	{
		[Fact]
		public void Polyline_BecomesAnExpressionThatDrawsTheDrawnAndRepeatsTheRepeatedSegments()
		{
			// Segment 1 to (50,50) is drawn, 2 to (100,50) repeated, 3 to (100,0) skipped.
			ClassBubble bubble = new ClassBubble(new fractal_text());
			bubble.linesfromstring("50,50,1,0;100,50,0,1;100,0,0,0");
			// Segment 1 has length sqrt(50²+50²)/100 = 0.707 and angle atan2(50,50) = 0.785 rad,
			// shown as 0.71 and 0.79. Segment 2 turns back by -0.79 after a move of 1. The last
			// factor, 4.71 ≈ 3π/2, appears only in get_allexp, which also carries segment 3.
			Assert.Equal("(0.71 tx)*(0.79 tr)*dl+((0.71 tx)*(0.79 tr)*((1 tm)*((0.71 tx)*(-0.79 tr))))", bubble.get_exp());
			Assert.Equal("(0.71 tx)*(0.79 tr)*(ti+((1 tm)*((0.71 tx)*(-0.79 tr))*(ti+((1 tm)*(4.71 tr)))))", bubble.get_allexp());
			string log;
			// get_exp followed by " ! 2 **" gives a second level. The repeated segment, which
			// starts at (0.5,0.5), carries a half-size copy whose first segment has its midpoint
			// at (0.625,0.625).
			using(Bitmap bmp = FractalEditTests.draw(bubble.get_exp() + " ! 2 **", out log))
			{
				Assert.True(FractalEditTests.dark(bmp, 0.25, 0.25));
				Assert.True(FractalEditTests.dark(bmp, 0.625, 0.625));
				// (0.75,0.5) lies on segment 2, which is repeated but not drawn, and (1,0.25) lies
				// on segment 3, which is skipped.
				Assert.False(FractalEditTests.dark(bmp, 0.75, 0.5));
				Assert.False(FractalEditTests.dark(bmp, 1, 0.25));
			}
			Assert.Contains("Draw: OK", log);
			// get_allexp followed by "* dl" draws every segment, so the points left blank above
			// are now dark.
			using(Bitmap bmp = FractalEditTests.draw(bubble.get_allexp() + " * dl", out log))
			{
				Assert.True(FractalEditTests.dark(bmp, 0.75, 0.5));
				Assert.True(FractalEditTests.dark(bmp, 1, 0.25));
			}
			Assert.Contains("Draw: OK", log);
		}

		[Fact]
		public void Polyline_WritesAndDrawsItsNumbersWithAPointUnderACommaCulture()
		{
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// de-DE writes decimals with a comma. The asserted "0.71" shows that the expression
			// text keeps a point.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				ClassBubble bubble = new ClassBubble(new fractal_text());
				bubble.linesfromstring("50,50,1,0;100,0,1,0");
				Assert.StartsWith("(0.71 tx)*(0.79 tr)*", bubble.get_exp());
				string log;
				using(Bitmap bmp = FractalEditTests.draw(bubble.get_exp(), out log))
				{
					Assert.True(FractalEditTests.dark(bmp, 0.25, 0.25));
					Assert.True(FractalEditTests.dark(bmp, 0.75, 0.25));
					// (1.5,0) lies beyond the polyline's end at (1,0).
					Assert.False(FractalEditTests.dark(bmp, 1.5, 0));
				}
				Assert.Contains("Draw: OK", log);
			}
			finally
			{
				// Restored so that later tests, which run one after another, keep the original
				// culture.
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void Copy_HasItsOwnSegmentsAndCycle()
		{
			ClassBubble bubble = new ClassBubble(new fractal_text());
			// The arguments are the bubble text, then the cycle text, then the segment text.
			bubble.fromstring("1,2,3,4,5,6,cycle", "+,1,3,10,-20,30", "50,-50,1,0;100,0,0,1");
			ClassBubble copy = new ClassBubble(bubble);
			copy.linesfromstring("100,0,1,1");
			copy.cyclefromstring("*,2,4,0,0,0");
			// After the copy's segments and cycle are changed, the original still reads as it was
			// set.
			Assert.Equal("50,-50,1,0;100,0,0,1", bubble.linestostring());
			Assert.Equal("+,1,3,10,-20,30", bubble.cycletostring());
			Assert.Equal("100,0,1,1", copy.linestostring());
		}

		[Fact]
		public void TextForms_ReadBackAsWritten()
		{
			ClassBubble bubble = new ClassBubble(new fractal_text());
			bubble.fromstring("1,2,3,4,5,6,cycle", "+,1,3,10,-20,30", "50,-50,1,0;100,0,0,1");
			Assert.Equal("1,2,3,4,5,6,cycle", bubble.tostring());
			Assert.Equal("+,1,3,10,-20,30", bubble.cycletostring());
			Assert.Equal("50,-50,1,0;100,0,0,1", bubble.linestostring());
		}

		[Fact]
		public void TextForms_ReadBadFieldsAsZeroAndEmptyOnesAsTheirRule()
		{
			ClassBubble bubble = new ClassBubble(new fractal_text());
			bubble.linesfromstring("50,50,1,1;100,0,1,1");
			bubble.fromstring("x,2", "", "");
			// "x" reads as 0, missing fields become 0, and the last field stays empty. An empty
			// cycle text gives an empty first field and zeros, and an empty segment text leaves
			// only the segment to (100,0).
			Assert.Equal("0,2,0,0,0,0,", bubble.tostring());
			Assert.Equal(",0,0,0,0,0", bubble.cycletostring());
			Assert.Equal("100,0,1,1", bubble.linestostring());
			bubble.linesfromstring("99999999999,0,2,1;;100,0,1,1");
			// The overflowing x reads as 0 and the flag 2 reads as 0, and only one segment is
			// left.
			Assert.Equal("0,0,0,1", bubble.linestostring());
			bubble.linesfromstring("");
			Assert.Equal("0,0,0,1", bubble.linestostring());
		}
	}
}
