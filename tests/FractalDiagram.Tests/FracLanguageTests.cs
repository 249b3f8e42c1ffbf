/*
 * Tests the expression language. run evaluates one expression against a set holding a single unit
 * segment and returns the figure set, whose type tells a number, figures or an error. type() goes
 * through the same parse and type-check steps as the draw button. FractalEditTests.draw paints
 * whole programs so that chosen model points can be checked. The theories list each operator and
 * built-in with its value, error status, figure count, type message or parse message.
 */
using System;
using System.Drawing;
using Xunit;

namespace FractalDiagram.Tests
{
	public class FracLanguageTests
	{
		static string type(string program)
		{
			// The parse message is not looked at here. A parse mistake shows up as a type result.
			return new frac_string(program, new fractal_text()).get_explist().get_type(new frac_typeenv(), new fractal_text());
		}

		[Fact]
		public void Tilde_AppliesTheFunctionToItsArgumentThenToTheLeft()
		{
			string log;
			// The segment is scaled by 2 and turned by 1.57, so it runs from (0,0) up to (0,2) and
			// never along the x axis.
			using(Bitmap bmp = FractalEditTests.draw("2 ~ ((x tx) * (y tr) : x : y) 1.57 * dl", out log))
			{
				Assert.True(FractalEditTests.dark(bmp, 0, 1));
				Assert.True(FractalEditTests.dark(bmp, 0, 1.9));
				Assert.False(FractalEditTests.dark(bmp, 0.5, 0));
			}
			Assert.Contains("Type: OK", log);
			Assert.Contains("Draw: OK", log);
		}

		[Fact]
		public void TypeError_NamesTheFailingExpressionFromOne()
		{
			// Expressions are counted from 1 across ';', so the x in the second expression is
			// reported "at 2".
			Assert.Equal("Error: x is not defined at 1", type("x tx"));
			Assert.Equal("Error: x is not defined at 2", type("0.5 = h; x tx"));
		}

		[Fact]
		public void ColourShift_WrapsAnyShiftInto0To255()
		{
			string log;
			using(Bitmap bmp = FractalEditTests.draw("(-300 cr) * dl", out log))
				Assert.Equal(Color.FromArgb(212, 0, 0), FractalEditTests.at(bmp, 0.5, 0));
			Assert.Contains("Draw: OK", log);
		}

		/// <summary>
		/// Parses one expression and draws it on a set of one unit segment, as frac_explist does.
		/// </summary>
		static frac_figset run(string program)
		{
			fractal_text log = new fractal_text();
			frac_figset set = new frac_figset();
			// The starting set is one black segment from (0,0) to (1,0), which each expression
			// draws onto.
			set.add(new frac_fig(0, 0, 1, 0, MVColor.black));
			using(Bitmap bmp = new Bitmap(8, 8))
			using(Graphics g = Graphics.FromImage(bmp))
				return new frac_string(program, log).get_exp().draw(set, new frac_env(), new frac_graphics(new MVGraphics(g, null), log, 4, 4, 2, -2));
		}

		[Theory]
		[InlineData("1 + 2 * 3", 9)]
		[InlineData("7 - 2 / 5", 1)]
		[InlineData("2 ^ 3", 8)]
		[InlineData("7 // 2", 3)]
		[InlineData("-7 % 3", 2)]
		[InlineData("2 == 2", 1)]
		[InlineData("2 <> 2", 0)]
		[InlineData("2 < 3", 1)]
		[InlineData("2 > 3", 0)]
		[InlineData("3 <= 3", 1)]
		[InlineData("2 >= 3", 0)]
		[InlineData("-2 + 5", 3)]
		[InlineData("3 --", -3)]
		[InlineData("(1 .. 3) ? 0", 3)]
		[InlineData("(1 .. 3) ? 2", 1)]
		[InlineData("5 ? 0", 5)]
		[InlineData("(2 ! 2.7) ++", 4)]
		[InlineData("(1 .. 4) ++", 10)]
		[InlineData("(1 .. 4) **", 24)]
		[InlineData("(2 .. 2) ? 0", 2)]
		[InlineData("(2 .. 2) (x * 3 : x)", 6)]
		[InlineData("(2 ! 1.5) **", 2)]
		[InlineData("3 ((x * 2 : x) ! 1)", 6)]
		[InlineData("((1 .. 1) | (x / 4 : x)) ? 0", 0.25)]
		[InlineData("(1 .. 3) ~~ (x - y : x : y)", -4)]
		[InlineData("3 (x * x : x)", 9)]
		[InlineData("2 pr", 2)]
		[InlineData("0 cos", 1)]
		[InlineData("0 sin", 0)]
		[InlineData("0 tan", 0)]
		[InlineData("1 acos", 0)]
		[InlineData("0 asin", 0)]
		[InlineData("1 atan", Math.PI / 4)]
		[InlineData("pi", Math.PI)]
		public void Numbers_EachOperatorAndBuiltInGroupsToTheLeft(string program, double value)
		{
			// Operators have no precedence and group to the left. "1 + 2 * 3" is (1+2)*3 = 9 and
			// "7 - 2 / 5" is 5/5 = 1. "-7 % 3" gives 2, and postfix "--" negates.
			frac_figset r = run(program);
			Assert.Equal("real", r.type());
			Assert.Equal(value, r.value(), 9);
		}

		[Theory]
		[InlineData("(1 .. 3) ? 3", "operator ? : no more list")]
		[InlineData("(1 ! 0) ? 0", "operator ? : list null")]
		[InlineData("(ti ! ti) ? 0", "operator ! type: trans")]
		[InlineData("(3 .. 1) ++", "operator ++ : list null")]
		[InlineData("(1 ! 0) **", "operator ** : list null")]
		[InlineData("ti + 1", "operator + type: trans and real")]
		[InlineData("1 * ti", "operator * type: real and trans")]
		[InlineData("ti - 1", "type of - :trans")]
		[InlineData("- ti", "no unary operator: --")]
		[InlineData("foo", "foo is not defined")]
		[InlineData("2 3", "can't apply number")]
		[InlineData("2 dl", "dl: can't apply")]
		[InlineData("(0 cr) cg", "cg: arg type trans : (0 cr)")]
		public void Errors_StopTheDrawWithTheirMessage(string program, string status)
		{
			// A failing evaluation returns a set of type "error" whose status holds the message.
			frac_figset r = run(program);
			Assert.Equal("error", r.type());
			Assert.Equal(status, r.get_status());
		}

		[Theory]
		[InlineData("(0.5 tx) + ti", 2)]
		[InlineData("to + ti", 1)]
		[InlineData("(0.5 tx) * (2 tr) * (1 tm)", 1)]
		[InlineData("ti * dl", 0)]
		public void Figures_PlusJoinsTimesFeedsDlEnds(string program, int count)
		{
			// "+" keeps the figures of both sides, giving 2. "*" composes them into 1. "* dl"
			// draws and leaves none.
			frac_figset r = run(program);
			Assert.Equal("trans", r.type());
			Assert.Equal(count, r.size());
		}

		[Fact]
		public void Figures_AreScaledTurnedMovedAndColouredWhereTheyAreDrawn()
		{
			string log;
			using(Bitmap bmp = FractalEditTests.draw("(2 tx) * (0.5 tm) * (pi / 2 tr) * dl + (-1 tx) * (255 cg) * (255 cb) * dl", out log))
			{
				Assert.True(FractalEditTests.dark(bmp, 1, 1.5));
				Assert.False(FractalEditTests.dark(bmp, 0.5, 0));
				// (-1 tx) mirrors the segment onto negative x, and adding 255 to green and blue on
				// black gives cyan.
				Assert.Equal(Color.FromArgb(0, 255, 255), FractalEditTests.at(bmp, -0.5, 0));
			}
			Assert.Contains("Draw: OK", log);
		}

		[Fact]
		public void Definitions_NameAFunctionForTheExpressionsAfterIt()
		{
			string log;
			// "expr : x = seg;" names a function of x usable on the next line. "2 seg" stretches
			// the segment to (2,0), so (1.5,0) is dark and (0,0.5) is not.
			using(Bitmap bmp = FractalEditTests.draw("(x tx) * dl : x = seg;\r\n2 seg", out log))
			{
				Assert.True(FractalEditTests.dark(bmp, 1.5, 0));
				Assert.False(FractalEditTests.dark(bmp, 0, 0.5));
			}
			Assert.Contains("Type: OK", log);
			Assert.Contains("Draw: OK", log);
		}

		[Theory]
		[InlineData("((1 .. 3) ! 2) ? 0", "OK")]
		[InlineData("2 3", "Error: apply: real (2 3) at 1")]
		[InlineData("(0 cr) cg", "Error: apply: real and trans ((0 cr) cg) at 1")]
		[InlineData("(x foo) : x", "Error: foo is not defined at 1")]
		public void Types_AreCheckedBeforeDrawing(string program, string result)
		{
			// Type errors quote the failing expression in parentheses and give its number, counted
			// from 1.
			Assert.Equal(result, type(program));
		}

		[Theory]
		[InlineData("(1 + 2", "no ')' at line 1 char 6\r\n")]
		[InlineData("1 +", "no word at line 1 char 3\r\n")]
		[InlineData("# note\n1 + )", "no primary at line 2 char 5\r\n")]
		[InlineData("x @ Q", "type name at line 1 char 5\r\n")]
		[InlineData("x @ R; 1 .. 2;", "OK")]
		public void Parser_NamesTheLineAndCharOfAMistake(string program, string msg)
		{
			Assert.Equal(msg, new frac_string(program, new fractal_text()).get_explist().get_msg());
		}
	}
}
