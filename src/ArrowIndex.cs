/*
 * Pairs two public integers, an index and a position, set together by the constructor.
 */
namespace FractalDiagram
{
	public class ArrowIndex
	{
		public int index;
		public int pos;

		public ArrowIndex(int i,int p)
		{
			index = i;
			pos = p;
		}
	}
}
