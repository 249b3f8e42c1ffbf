/*
 * Holds ClassBubble objects in a Vector, addressed by 1-based positions. Each method subtracts one
 * from idx before touching the Vector.
 */
namespace FractalDiagram
{
	public class BubbleCollection
	{
		private Vector array;

		public BubbleCollection()
		{
			array = new Vector();
		}

		public ClassBubble get(int idx)
		{
			return (ClassBubble)array.elementAt(idx-1);
		}

		public void set(int idx,ClassBubble val)
		{
			// The Vector is resized to idx only when idx lies past its current size, so set can
			// write beyond the end.
			if(idx>array.size())
			{
				array.setSize(idx);
			}
			array.setElementAt(val,idx-1);
		}

		public void insert(int idx,ClassBubble val)
		{
			array.insertElementAt(val,idx-1);
		}

		public void add(ClassBubble val)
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
