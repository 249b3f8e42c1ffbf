using System.Windows.Forms;
using Xunit;

namespace FractalDiagram.Tests
{
	public class FractalLineTests
	{
		/// <summary>
		/// Opens the polyline editor on a line text, as FractalEdit opens it.
		/// </summary>
		static FractalLine open(string src)
		{
			FractalLine dialog = new FractalLine(new FractalEdit(), new fractal_text(), src, "*,0,0,0,0,0");
			dialog.Show();
			return dialog;
		}

		static void click(Form dialog, string name)
		{
			FractalEditTests.find<Button>(dialog, name).PerformClick();
		}

		[Fact]
		public void LeftRight_MirrorsEveryPointAboutTheMiddleAndSwapsTheFlags()
		{
			using(FractalLine dialog = open("40,30,1,0;100,0,0,1"))
			{
				click(dialog, "CommandLeftRight");
				Assert.Equal("60,30,0,1;100,0,1,0", dialog.getSourceText());
			}
		}
	}
}
