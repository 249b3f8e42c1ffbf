/*
 * A Windows Forms control that shows a parsed expression list once drawfractal has stored it along
 * with the message log. On each Paint after that, it clears to white, draws from a fresh
 * environment and a one-figure set, and logs the string that draw returns.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FractalDiagram
{
	public class fractal_canvas : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		bool draw_exp;
		frac_explist exp;
		fractal_text status;

		public fractal_canvas()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();

			draw_exp = false;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.Name = "fractal_canvas";
			this.Paint += new PaintEventHandler(this.OnPaint);
		}

		public void paint (MVGraphics g)
		{
			if (draw_exp)
			{
				Size s = this.Size;
				long d;
				// d is a quarter of the shorter side and the origin is the centre: an 800x600
				// control gives d = 150 at (400,300).
				if (s.Width>s.Height) d = s.Height/4;
				else d = s.Width/4;

				g.setColor(MVColor.white);
				g.fillRect(0,0,s.Width,s.Height);
				g.setColor(MVColor.black);

				frac_graphics fg = new frac_graphics(g,status,s.Width/2,s.Height/2,d,-d);
				frac_fig fig = new frac_fig(0,0,1,0,MVColor.black);
				frac_figset fs = new frac_figset();
				fs.add(fig);
				frac_env env = new frac_env();
				string r = exp.draw(fs,env,fg);
				status.append("Draw: ");
				status.append(r);
				status.append("\r\n");
			}
		}

		public void drawfractal(frac_explist e, fractal_text s)
		{
			// The control does not repaint here; the list is drawn on the next Paint event.
			draw_exp = true;
			exp = e;
			status = s;
		}

		private void OnPaint(object sender, PaintEventArgs e)
		{
			paint(new MVGraphics(e.Graphics,this.Font));
		}
	}
}
