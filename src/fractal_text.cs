using System;
using System.Windows.Forms;

namespace FractalDiagram
{
	/// <summary>
	/// Message log that, as written, discards every appended string.
	/// </summary>
	public class fractal_text
	{
		public fractal_text ()
		{
		}
		public void append(String str) {}
	}
}
