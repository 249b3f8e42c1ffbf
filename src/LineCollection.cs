/*
 * Keeps ClassLine objects in a Vector behind 1-based indices: each method subtracts one before it
 * reaches the vector, so get(1) reads element 0.
 */
namespace FractalDiagram
{
	/// <summary>
	/// LineCollection の概要の説明。
	/// </summary>
	internal class LineCollection
	{
		private Vector array;

		public LineCollection()
		{
			this.array = new Vector();
		}

		public ClassLine get(int idx)
		{
			return (ClassLine)this.array.elementAt(idx-1);
		}

		/// <summary>
		/// Grows the vector to exactly idx elements when idx is past the end. With size 2, set(5,
		/// x) grows it to 5 and writes slot 4.
		/// </summary>
		public void set(int idx, ClassLine val)
		{
			if(idx > this.array.size())
				this.array.setSize(idx);
			this.array.setElementAt(val, idx-1);
		}

		public void insert(int idx, ClassLine val)
		{
			this.array.insertElementAt(val, idx-1);
		}

		public void add(ClassLine val)
		{
			this.array.addElement(val);
		}

		public void remove(int idx)
		{
			this.array.removeElementAt(idx-1);
		}

		public void removeall()
		{
			this.array.removeAllElements();
		}

		public int count()
		{
			return this.array.size();
		}

	}
}
