/*
 * Stores one endpoint of a segment with its draw and repeat flags. tostring writes
 * "x,y,draw,repeat", with each flag as 1 or 0, and fromstring reads that format back.
 */
using System;

namespace FractalDiagram
{
	public class ClassLine
	{
		public long x;
		public long y;
		public bool draw;
		public bool repeat;
        
		private string Format(long x)
		{
			return x.ToString();
		}

		/// <summary>
		/// Writing the flags as "1" or "0" is what lets fromstring restore them by comparing the
		/// parsed number to 1.
		/// </summary>
		private string Format(bool x)
		{
            string s;
			if(x)
			{
				s = "1";
			}
			else
			{
				s = "0";
			}
			return s;
		}

		public ClassLine()
		{
			x = 0;
			y = 0;
			draw = false;
			repeat = false;
		}

		public ClassLine get_clone()
		{
			ClassLine line = new ClassLine();
			line.x = x;
			line.y = y;
			line.draw = draw;
			line.repeat = repeat;
			return line;
		}

		public string tostring()
		{
			return Format(x)+","+Format(y)+","+Format(draw)+","+Format(repeat);
		}

		/// <summary>
		/// Returns the n-th comma field, counting from 1. It gives "" when there are fewer fields,
		/// and the rest of the string for the last field.
		/// </summary>
		public string get_param(string str,long n)
		{
			long i,j;
			long p;

			p = 1;
			for(i=1;i<=n-1;i++)
			{
				p = str.IndexOf(",",(int) (p-1)) + 1;

				if(p==0)
				{
					return "";
				}
				p = p + 1;
			}

			j = str.IndexOf(",",(int) (p-1)) + 1;

			if(j==0)
			{
				return str.Substring((int)(p-1));
			}
			return str.Substring((int)(p-1),(int)(j-p));
		}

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
		/// Any flag value other than 1, including a missing or non-numeric one, reads back as
		/// false. Coordinates outside the int range become 0.
		/// </summary>
		public void fromstring(string str)
		{
			x = atol(get_param(str,1));
			y = atol(get_param(str,2));
			draw = (atol(get_param(str,3)) == 1);
			repeat = (atol(get_param(str,4)) == 1);
		}
	}
}
