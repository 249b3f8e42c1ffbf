/*
 * A Panel subclass that adds no members or behavior of its own.
 */
using System.Windows.Forms;

namespace FractalDiagram
{
	public class MVPanel : System.Windows.Forms.Panel
	{
		public MVPanel()
		{
		}
	}
}
