/*
 * Holds doubles in a Vector, addressed by 1-based positions. Each method subtracts one from idx
 * before touching the Vector.
 */
namespace FractalDiagram
{
	public class DoubleCollection
	{
		private Vector array;
		public DoubleCollection()
		{
			array = new Vector();
		}

		/// <summary>
		/// The stored object is cast back to double. Every write in this class passes a double,
		/// including the 0.0 padding.
		/// </summary>
		public double get_value(int idx)
		{
			return (double)array.elementAt(idx-1);
		}

		public void set_value(int idx, double val)
		{
			// Setting past the end grows the Vector and fills the unset slots with 0.
			while(idx > array.size())
			{
				array.addElement(0.0);
			}
			array.setElementAt(val, idx-1);
		}

		public void insert(int idx, double val)
		{
			array.insertElementAt(val, idx-1);
		}

		public void add(double val)
		{
			array.addElement(val);
		}

		public void remove(int idx)
		{
			array.removeElementAt(idx-1);
		}

		public void removeall()
		{
			array.removeAllElements();
		}

		public int count()
		{
			return array.size();
		}
	}
}
