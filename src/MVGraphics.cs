using System.Drawing;

namespace FractalDiagram
{
	/// <summary>
	/// Draws over System.Drawing.Graphics, each shape in the colour last given to setColor.
	/// </summary>
	public class MVGraphics
	{
		private Graphics grap;
		private Color color;

		/// <summary>
		/// The font is taken for text, which no caller draws; it is not kept.
		/// </summary>
		public MVGraphics(Graphics g, Font f)
		{
			grap = g;
			color = Color.Black;
		}

		public void setColor(MVColor c)
		{
			color = c.get_color();
		}

		public void fillRect(int x, int y, int w, int h)
		{
			using(SolidBrush brush = new SolidBrush(color))
			{
				grap.FillRectangle(brush, x, y, w, h);
			}
		}

		public void drawLine(int x1, int y1, int x2, int y2)
		{
			using(Pen pen = new Pen(color))
			{
				grap.DrawLine(pen, x1, y1, x2, y2);
			}
		}

		public void drawOval(int x, int y, int w, int h)
		{
			using(Pen pen = new Pen(color))
			{
				grap.DrawEllipse(pen, x, y, w, h);
			}
		}
	}
}
