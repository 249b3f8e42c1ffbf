/*
 * Holds an operator string, a start and end value, and three colour differences. The operator
 * defaults to "*" and every other field to 0. tostring writes the six values as comma fields in
 * the order op,istart,iend,red,green,blue, and fromstring reads them back in that order. get_clone
 * copies all six into a new instance.
 */
using System;

namespace FractalDiagram
{
	public class ClassCycle
	{
		public string op;
		public long istart;
		public long iend;

		private int color_diff_red;
		private int color_diff_green;
		private int color_diff_blue;

		private string Format(long x)
		{
			return x.ToString();
		}

		public ClassCycle()
			: base()
		{
			op = "*";
			istart=0;
			iend=0;

			color_diff_red=0;
			color_diff_green=0;
			color_diff_blue=0;
		}

		public ClassCycle get_clone()
		{
			ClassCycle x = new ClassCycle();
			x.op = op;
			x.istart = istart;
			x.iend = iend;
			x.setRed(color_diff_red);
			x.setGreen(color_diff_green);
			x.setBlue(color_diff_blue);
			return x;
		}

		public string tostring()
		{
			return op+","+Format(istart)+","+Format(iend)+","+color_diff_red+","+color_diff_green+","+color_diff_blue;
		}

		/// <summary>
		/// Field extraction is the same as ClassBubble.get_param: it takes 1-based comma fields and
		/// returns "" for a missing one.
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
		/// Parses through Convert.ToInt32, so istart and iend hold only int-range values; anything
		/// larger or non-numeric becomes 0.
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

		private int atoi(string s)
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

		private int xtoi(string s)
		{
			try
			{
				return Convert.ToInt32(s,16);
			}
			catch(Exception e)
			{
				return 0;
			}
		}

		/// <summary>
		/// Missing fields leave op as "" and the numbers at 0. The colours are written with plain
		/// decimal ToString and read back in decimal, so negative differences such as -5
		/// round-trip.
		/// </summary>
		public void fromstring(string str)
		{
			op = get_param(str,1);
			istart = atol(get_param(str,2));
			iend = atol(get_param(str,3));
			color_diff_red=atoi(get_param(str,4));
			color_diff_green=atoi(get_param(str,5));
			color_diff_blue=atoi(get_param(str,6));
		}
		public int getRed()
		{
			return color_diff_red;
		}
		public int getGreen()
		{
			return color_diff_green;
		}
		public int getBlue()
		{
			return color_diff_blue;
		}
		public void setRed(int a)
		{
			color_diff_red = a;
		}
		public void setGreen(int a)
		{
			color_diff_green = a;
		}
		public void setBlue(int a)
		{
			color_diff_blue = a;
		}
	}
}
