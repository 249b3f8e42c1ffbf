using System;
using System.Drawing;
using Xunit;

namespace FractalDiagram.Tests
{
	public class FracLanguageTests
	{
		/// <summary>
		/// The pixel at the model point (x, y), placed as fractal_canvas places it.
		/// </summary>
		static Color at(Bitmap bmp, double x, double y)
		{
			int d = Math.Min(bmp.Width, bmp.Height) / 4;
			return bmp.GetPixel(bmp.Width / 2 + (int)Math.Floor(x * d), bmp.Height / 2 + (int)Math.Floor(-y * d));
		}

		static string type(string program)
		{
			return new frac_string(program, new fractal_text()).get_explist().get_type(new frac_typeenv(), new fractal_text());
		}

		[Fact]
		public void Tilde_AppliesTheFunctionToItsArgumentThenToTheLeft()
		{
			string log;
			using(Bitmap bmp = FractalEditTests.draw("2 ~ ((x tx) * (y tr) : x : y) 1.57 * dl", out log))
			{
				Assert.True(FractalEditTests.dark(at(bmp, 0, 1)));
				Assert.True(FractalEditTests.dark(at(bmp, 0, 1.9)));
				Assert.False(FractalEditTests.dark(at(bmp, 0.5, 0)));
			}
			Assert.Contains("Type: OK", log);
			Assert.Contains("Draw: OK", log);
		}

		[Fact]
		public void TypeError_NamesTheFailingExpressionFromOne()
		{
			Assert.Equal("Error: x is not defined at 1", type("x tx"));
			Assert.Equal("Error: x is not defined at 2", type("0.5 = h; x tx"));
		}

		[Fact]
		public void ColourShift_WrapsAnyShiftInto0To255()
		{
			string log;
			using(Bitmap bmp = FractalEditTests.draw("(-300 cr) * dl", out log))
				Assert.Equal(Color.FromArgb(212, 0, 0), at(bmp, 0.5, 0));
			Assert.Contains("Draw: OK", log);
		}
	}
}
