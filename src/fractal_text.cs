using System;
using System.Windows.Forms;

namespace FractalDiagram
{
	/// <summary>
	/// Message log: a multiline TextBox to whose text append() adds each string.
	/// </summary>
	public class fractal_text : System.Windows.Forms.TextBox
	{
		public fractal_text ()
		{
			Multiline = true;
		}
		public void append(String str) {AppendText(str);}
	}
}
