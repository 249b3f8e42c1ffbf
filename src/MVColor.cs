using System.Drawing;

namespace FractalDiagram
{
	/// <summary>
	/// A colour over System.Drawing.Color, made from and read as its red, green and blue channels.
	/// </summary>
	public class MVColor
	{
		public static MVColor white = new MVColor(255, 255, 255);
		public static MVColor black = new MVColor(0, 0, 0);

		private Color color;

		/// <summary>
		/// Each channel must lie in 0..255; Color.FromArgb throws otherwise.
		/// </summary>
		public MVColor(int r, int g, int b)
		{
			color = Color.FromArgb(r, g, b);
		}

		public MVColor(Color c)
		{
			color = c;
		}

		public Color get_color()
		{
			return color;
		}

		public int getRed()
		{
			return color.R;
		}

		public int getGreen()
		{
			return color.G;
		}

		public int getBlue()
		{
			return color.B;
		}
	}
}
