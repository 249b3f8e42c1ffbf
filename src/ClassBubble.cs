/*
 * Models one bubble with corner coordinates, two radii, a type string, a ClassLines segment chain
 * and a ClassCycle. tostring, cycletostring and linestostring give three separate strings, and
 * fromstring takes those same three back. get_param pulls one comma-separated field out of the
 * first string. Both the copy constructor and fromstring give the bubble its own lines object
 * rather than sharing one.
 */
using System;

namespace FractalDiagram
{
	public class ClassBubble
	{
		public long x1;
		public long y1;
		public long x2;
		public long y2;
		public long r;
		public long r2;
		public int arrow_src_index;
		public int arrow_dst_index;

		private ClassLines src;
		private ClassCycle cycle;
		private string typ;
		private fractal_text frac_status;

		private string Format(long x)
		{
			return x.ToString();
		}

		/// <summary>
		/// A new bubble starts with all coordinates at zero and an empty type. It gets a default
		/// ClassLines chain and a default ClassCycle.
		/// </summary>
		public ClassBubble(fractal_text status)
			: base()
		{
			frac_status = status;
			x1 = 0;
			y1 = 0;
			x2 = 0;
			y2 = 0;
			r = 0;
			r2 = 0;
			typ = "";
			arrow_src_index = 0;
			arrow_dst_index = 0;
			src = new ClassLines(frac_status);
			cycle = new ClassCycle();
		}

		/// <summary>
		/// The copy constructor clones the segment chain and the cycle, so the copy can be edited
		/// without changing the original.
		/// </summary>
		public ClassBubble(ClassBubble bubble)
			: base()
		{
			frac_status = bubble.frac_status;
			x1 = bubble.x1;
			y1 = bubble.y1;
			x2 = bubble.x2;
			y2 = bubble.y2;
			r = bubble.r;
			r2 = bubble.r2;
			arrow_src_index = bubble.arrow_src_index;
			arrow_dst_index = bubble.arrow_dst_index;
			typ = bubble.typ;

			set_src(bubble.src.get_clone());
			set_cycle(bubble.cycle.get_clone());
		}

		public string get_type()
		{
			return typ;
		}
		public void set_type(string type)
		{
			typ = type;
		}

		/// <summary>
		/// get_exp builds the expression only from segments flagged draw or repeat, plus a "dl"
		/// term. get_allexp chains every segment whatever its flags.
		/// </summary>
		public string get_exp()
		{
			return src.get_draw_tree_str();
		}
		public string get_allexp()
		{
			return src.get_all_str();
		}

		public ClassLines get_src()
		{
			return src;
		}

		public void set_src(ClassLines srclines)
		{
			src = srclines;
		}

		public ClassCycle get_cycle()
		{
			return cycle;
		}
		public void set_cycle(ClassCycle srccycle)
		{
			cycle = srccycle;
		}

		/// <summary>
		/// Writes seven comma fields in the order x1,y1,x2,y2,r,r2,typ; the arrow indices are not
		/// part of this string.
		/// </summary>
		public string tostring()
		{
			return Format(x1)+","+Format(y1)+","+Format(x2)+","+Format(y2)+","+Format(r)+","+Format(r2)+","+typ;
		}

		public string cycletostring()
		{
			return cycle.tostring();
		}
		public void cyclefromstring(string str)
		{
			cycle.fromstring(str);
		}

		public string linestostring()
		{
			return src.tostring();
		}

		public void linesfromstring(string str)
		{
			src.fromstring(str);
		}

		/// <summary>
		/// Returns the n-th comma field, counting from 1, with p as a 1-based position. For
		/// "10,20,30" and n=2, the loop finds the comma at 2, so p becomes 4; the next comma gives
		/// j=6, and Substring(3,2) returns "20". A field past the last comma returns "", and the
		/// last field runs to the end of the string.
		/// </summary>
		public string get_param(string str,long n)
		{
			long i,j;
			long p;

			p = 1;
			for(i=1;i<=n-1;i++)
			{
				p = str.IndexOf(",",(int)(p-1))+1;

				if(p==0)
				{
					return "";
				}
				p = p + 1;
			}

			j = str.IndexOf(",",(int)(p - 1)) + 1;

			if(j==0)
			{
				return str.Substring((int)(p-1));
			}
			return str.Substring((int) (p-1),(int)(j-p));
		}

		/// <summary>
		/// Uses Convert.ToInt32, so non-numeric text, an empty field or a value outside the int
		/// range all give 0.
		/// </summary>
		private long atol(string s)
		{
			try
			{
				return Convert.ToInt32(s);
			}
			catch(Exception e)
			{
				return 0;
			}
		}

		/// <summary>
		/// The cycle is parsed into the existing object, but the lines go into a new ClassLines.
		/// Because ClassLines.fromstring ignores an empty string, an empty strlines leaves that new
		/// chain at its default single segment.
		/// </summary>
		public void fromstring(string str,string strcyc,string strlines)
		{
			x1 = atol(get_param(str,1));
			y1 = atol(get_param(str,2));
			x2 = atol(get_param(str,3));
			y2 = atol(get_param(str,4));
			r = atol(get_param(str,5));
			r2 = atol(get_param(str,6));
			typ = get_param(str,7);
			cycle.fromstring(strcyc);
			ClassLines strline = new ClassLines(frac_status);
			strline.fromstring(strlines);
			set_src(strline);
		}
	}
}
