/*
 * A mutable double box that lets ClassLines methods share the running length and angle.
 */
namespace FractalDiagram
{
	public class DoubleRef
	{
		public double val;

		public DoubleRef(double d)
		{
			val = d;
		}
	}
}
