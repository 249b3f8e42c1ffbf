/*
 * Keeps an ordered, 1-based chain of segment endpoints and turns it into an expression string.
 * Each segment becomes a scale term "(k tx)" and a rotation term "(a tr)", both measured against
 * the previous segment. The running length and angle are threaded through DoubleRef objects,
 * starting from the default segment length 100 and angle 0. apply joins terms with "*" and "+",
 * treating "ti" as the identity for "*" and "to" as the empty result. The draw and repeat flags
 * pick which segments close a term. The chain is also serialised as semicolon-separated ClassLine
 * strings.
 */
using System;

namespace FractalDiagram
{
	public class ClassLines
	{
		private LineCollection src_lines;
		private fractal_text frac_status;

		/// <summary>
		/// Rounds half up to two decimals and formats with the invariant culture, so the decimal
		/// point is always '.'; for example, 1.41421 gives Floor(141.921)/100 = 1.41.
		/// </summary>
		private string Format(double x)
		{
			return (Math.Floor(x * 100 + 0.5) / 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public ClassLines(fractal_text status)
			: base()
		{
			frac_status = status;
			init();
		}
		/// <summary>
		/// The default chain is one endpoint at (100,0), flagged both draw and repeat. Starting
		/// from the origin, its length 100 and angle 0 match the starting values, so both its terms
		/// are "ti".
		/// </summary>
		public void init()
		{
			src_lines = new LineCollection();
			ClassLine line = new ClassLine();
			line.draw = true;
			line.repeat = true;
			line.x = 100;
			line.y = 0;
			src_lines.add(line);
		}
		/// <summary>
		/// Every ClassLine is cloned, so the new chain shares no segment objects with the source.
		/// </summary>
		public ClassLines(ClassLines lines)
			: base()
		{
			frac_status = lines.frac_status;
			src_lines = new LineCollection();
			for(int i=1; i<=lines.Count(); i++)
			{
				src_lines.add(lines.src_lines.get(i).get_clone());
			}
		}

		public ClassLines get_clone()
		{
			return new ClassLines(this);
		}

		/// <summary>
		/// An idx at or below the count inserts at that position and shifts later segments up; any
		/// larger idx appends.
		/// </summary>
		public void Add(ClassLine lin, int idx)
		{
			if(idx <= src_lines.count())
			{
				src_lines.insert(idx,lin);
			}
			else
			{
				src_lines.add(lin);
			}
		}

		public void Remove(int idx)
		{
			src_lines.remove(idx);
		}

		public void RemoveAll()
		{
			src_lines.removeall();
		}

		public bool isdraw(int idx) 
		{
			return src_lines.get(idx).draw;
		}

		public void set_draw(int idx, bool b) 
		{
			ClassLine lin = src_lines.get(idx);
			lin.draw = b;
			src_lines.set(idx,lin);
		}

		public bool isrepeat(int idx)
		{
			return src_lines.get(idx).repeat;
		}

		public void set_repeat(int idx, bool b)
		{
			ClassLine lin = src_lines.get(idx) ;   
			lin.repeat = b;   
			src_lines.set(idx,lin);  
		}

		public int Count()
		{
			return src_lines.count();
		}

		/// <summary>
		/// Decides whether apply may use y without adding parentheses. A string wrapped in "(" and
		/// ")" counts as closed only if the inner depth never drops below zero. For example,
		/// "(a)*(b)" fails at the first ')', so it is not one group. Otherwise only a string made
		/// entirely of letters and digits, such as "ti", is closed; "2 tx" is not.
		/// </summary>
		public bool isclosed(string s)
		{
			int n = s.Length-1;
			if(s.Substring(0,1).Equals("(") && s.Substring(n,1).Equals(")"))
			{
				int p = 0;
				for(int i=1; i<n; i++)
				{
					if(s.Substring(i,1).Equals("("))
					{
						p++;
					}
					else if(s.Substring(i,1).Equals(")"))
					{
						p--;
						if(p<0) return false;
					}
				}
				return true;
			}
			else
			{
				for(int i=0; i<=n; i++)
				{
					if(!char.IsLetterOrDigit(s[i]))
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// For "*", "ti" returns the other side and "to" wins over anything. For any other op, "to"
		/// returns the other side. Otherwise x is kept as it is and y is wrapped unless it is
		/// closed. For example, "(1 tm)" * "(2 tx)*(0.5 tr)" becomes "(1 tm)*((2 tx)*(0.5 tr))".
		/// </summary>
		public string apply(string op, string x, string y)
		{
			if(op.Equals("*"))
			{
				if(x.Equals("ti") || x.Equals("(ti)"))
				{
					return y;
				}
				else if(y.Equals("ti") || y.Equals("(ti)"))
				{
					return x;
				}
				else if(x.Equals("to") || x.Equals("(to)"))
				{
					return "to";
				}
				else if(y.Equals("to") || y.Equals("(to)"))
				{
					return "to";
				}
				else
				{
					if(isclosed(y))
					{
						return x+op+y;
					}
					else
					{
						return x+op+"("+y+")";
					}
				}
			}
			else
			{
				if(x.Equals("to") || x.Equals("(to)"))
				{
					return y;
				}
				else if(y.Equals("to") || y.Equals("(to)"))
				{
					return x;
				}
				else
				{
					if(isclosed(y))
					{
						return x+op+y;
					}
					else
					{
						return x+op+"("+y+")";
					}
				}
			}
		}

		public string get_tree_str()
		{
			return apply("+",get_draw_str(),get_repeat_str());
		}

		/// <summary>
		/// The draw expression is multiplied by "dl" and then added to the repeat expression. The
		/// default chain gives "dl+ti".
		/// </summary>
		public string get_draw_tree_str()
		{
			string dr = get_draw_str();
			string rp = get_repeat_str();
			return apply("+",apply("*",dr,"dl"),rp);
		}

		/// <summary>
		/// Divides this segment's length by siz, then stores the new length in siz, so the next
		/// segment is measured against this one. For example, after length 100, a segment of length
		/// 50 gives "(0.5 tx)". An exact ratio of 1 gives "ti".
		/// </summary>
		public string get_ext_str(int idx, DoubleRef siz)
		{
			long x0 = get_x(idx-1);
			long y0 = get_y(idx-1);
			long x1 = get_x(idx);
			long y1 = get_y(idx);
			double sub_x = x1 - x0;
			double sub_y = y1 - y0;
			double ext = Math.Sqrt(sub_x * sub_x + sub_y * sub_y)/siz.val;
			siz.val = Math.Sqrt(sub_x * sub_x + sub_y * sub_y);

			if(ext==1.0)
			{
				return "ti";
			}
			else
			{
				return "("+Format(ext)+" tx)";
			}
		}

		/// <summary>
		/// The rotation is this segment's angle minus the previous angle in radians, with no
		/// wrapping, and the new angle is stored in arg. For example, after angle 0, a segment from
		/// (100,0) to (100,100) has angle π/2, which gives "(1.57 tr)".
		/// </summary>
		public string get_rot_str(int idx, DoubleRef arg)
		{
			long x0 = get_x(idx-1);
			long y0 = get_y(idx-1);
			long x1 = get_x(idx);
			long y1 = get_y(idx);
			double sub_x = x1 - x0;
			double sub_y = y1 - y0;
			double rot = atan2(sub_x, sub_y)-arg.val;
			arg.val = atan2(sub_x, sub_y);
			if(rot==0.0)
			{
				return "ti";
			}
			else
			{
				return "("+Format(rot)+" tr)";
			}
		}

		/// <summary>
		/// The scale term must be computed before the rotation term because both calls advance the
		/// shared state. Every segment after the first is prefixed with "(1 tm)".
		/// </summary>
		public string get_ext_rot_str(int idx, DoubleRef siz, DoubleRef arg)
		{
			string ext_str = get_ext_str(idx,siz);
			string rot_str = get_rot_str(idx,arg);
			if(idx==1)
			{
				return apply("*",ext_str,rot_str);
			}
			else
			{
				return apply("*","(1 tm)",apply("*",ext_str,rot_str));
			}
		}

		/// <summary>
		/// Uses the last segment flagged draw as the end of the chain, and returns "to" when no
		/// segment is drawn.
		/// </summary>
		public string get_draw_str()
		{
			double siz = 100.0;
			double arg = 0.0;
			int last = -1;
	
			for(int i=1; i<=src_lines.count(); i++) 
			{
				if(src_lines.get(i).draw) 
				{
					last = i;
				}
			}
	
			if(last == -1) 
			{
				return "to";
			}
			else 
			{
				DoubleRef sizref = new DoubleRef(siz);
				DoubleRef argref = new DoubleRef(arg);
				return get_draw_str(1, last, sizref, argref);
			}
		}

		/// <summary>
		/// Every segment up to lastidx contributes, in order, because siz and arg must advance
		/// through each one. A drawn segment ends a term as ext_rot*(ti+(rest)). An undrawn segment
		/// only multiplies the rest.
		/// </summary>
		public string get_draw_str(int idx, int lastidx, DoubleRef sizref, DoubleRef argref)
		{
			string ext_rot = get_ext_rot_str(idx,sizref,argref);
			if(src_lines.get(idx).draw) 
			{
				if(idx == lastidx)
				{
					return ext_rot;
				}
				else
				{
					return apply("*", ext_rot, "ti+("+get_draw_str(idx+1, lastidx, sizref, argref)+")");
				}
			}
			else
			{
				return apply("*", ext_rot, get_draw_str(idx+1, lastidx, sizref, argref));
			}
		}

		/// <summary>
		/// Mirrors get_draw_str but ends the chain at the last segment flagged repeat.
		/// </summary>
		public string get_repeat_str()
		{
			double siz = 100.0;
			double arg = 0.0;
			int last = -1;
	
			for(int i=1; i<=src_lines.count(); i++) 
			{
				if(src_lines.get(i).repeat)
				{
					last = i;
				}
			}
	
			if(last == -1) 
			{
				return "to";
			}
			else 
			{
				DoubleRef sizref = new DoubleRef(siz);
				DoubleRef argref = new DoubleRef(arg);
				return get_repeat_str(1, last, sizref, argref);
			}
		}

		/// <summary>
		/// This is the same recursion as the draw version, with the repeat flag deciding where
		/// terms close.
		/// </summary>
		public string get_repeat_str(int idx, int lastidx, DoubleRef sizref, DoubleRef argref)
		{
			string ext_rot = get_ext_rot_str(idx,sizref,argref);
			if(src_lines.get(idx).repeat) 
			{
				if(idx == lastidx)
				{
					return ext_rot;
				}
				else
				{
					return apply("*", ext_rot, "ti+("+get_repeat_str(idx+1, lastidx, sizref, argref)+")");
				}
			}
			else
			{
				return apply("*", ext_rot, get_repeat_str(idx+1, lastidx, sizref, argref));
			}
		}

		/// <summary>
		/// Includes every segment whatever its flags, and gives "to" for an empty chain.
		/// </summary>
		public string get_all_str()
		{
			double siz = 100.0;
			double arg = 0.0;
			int last = src_lines.count();
	
			if(last == 0) 
			{
				return "to";
			}
			else 
			{
				DoubleRef sizref = new DoubleRef(siz);
				DoubleRef argref = new DoubleRef(arg);
				return get_all_str(1, last, sizref, argref);
			}
		}

		/// <summary>
		/// Every segment except the last closes a term, as ext_rot*(ti+(rest)).
		/// </summary>
		public string get_all_str(int idx, int lastidx, DoubleRef sizref, DoubleRef argref)
		{
			string ext_rot = get_ext_rot_str(idx,sizref,argref);
			if(idx == lastidx)
			{
				return ext_rot;
			}
			else
			{
				return apply("*", ext_rot, "ti+("+get_all_str(idx+1, lastidx, sizref, argref)+")");
			}
		}

		/// <summary>
		/// Returns the angle of the vector (x,y), counter-clockwise from the positive x axis, in
		/// the range [0, 2π). Math.Atan(1.0) is π/4, so its multiples give π/2, π and 2π. For
		/// example, (-1,0) gives π and (0,-1) gives 3π/2. The vector (0,0) gives 0.
		/// </summary>
		public double atan2(double x, double y)
		{
			double sx = Math.Abs(x);
			double sy = Math.Abs(y);
	
			if((sx == 0.0) && (sy == 0.0)) 
			{
				return 0.0;
			}
	
			double ret;
			if(sx > sy) 
			{
				ret = Math.Atan(sy/sx);
			}
			else 
			{
				ret = Math.Atan(1.0)*2 - Math.Atan(sx/sy);
			}
	
			if(x<0) 
			{
				ret = Math.Atan(1.0)*4 - ret;
			}
	
			if(y<0) 
			{
				ret = Math.Atan(1.0)*8 - ret;
			}
	
			return ret;
		}

		/// <summary>
		/// Converts radians to degrees (45/atan(1) equals 180/π), wraps the result into [-180, 180]
		/// and truncates toward zero; for example, 3π/2 gives 270, which becomes -90.
		/// </summary>
		public int atodeg(double a)
		{
			double d = a * 45.0 / Math.Atan(1.0);
			while(d < -180.0) 
			{
				d = d + 360.0 ;
			}
	
			while(d > 180.0) 
			{
				d = d - 360.0;
			}
	
			return (int)(d);
		}

		/// <summary>
		/// Position 0 reads as the origin and any position past the end reads as (100,0), so the
		/// first segment is measured from (0,0).
		/// </summary>
		public long get_x(int idx) 
		{
			if(idx < 1) 
			{
				return 0;
			}
			else if(idx > src_lines.count()) 
			{
				return 100;
			}
			else 
			{
				return src_lines.get(idx).x;
			}
		}

		public long get_y(int idx) 
		{
			if(idx < 1) 
			{
				return 0 ;
			}
			else if(idx > src_lines.count()) 
			{
				return 0;
			}
			else 
			{
				return src_lines.get(idx).y;
			}
		}

		/// <summary>
		/// An idx outside 1..count is silently ignored.
		/// </summary>
		public void set_x(int idx, long val)
		{
			if(idx < 1) 
			{
				return ;
			}
			else if(idx > src_lines.count()) 
			{
				return ;
			}
			ClassLine lin = src_lines.get(idx);
			lin.x = val;
			src_lines.set(idx,lin);
		}

		public void set_y(int idx, long val)
		{
			if(idx < 1) 
			{
				return ;
			}
			else if(idx > src_lines.count()) 
			{
				return ;
			}
			ClassLine lin = src_lines.get(idx);
			lin.y = val;
			src_lines.set(idx,lin);
		}

		/// <summary>
		/// Joins the ClassLine strings with ';'. The default chain gives "100,0,1,1", and an empty
		/// chain gives "".
		/// </summary>
		public string tostring()
		{
			if(src_lines.count() == 0)
			{
				return "";
			}

			string s = "";
			for(int i=1;i<=src_lines.count();i++)
			{
				ClassLine l = src_lines.get(i);
				if(s.Equals(""))
				{
					s = l.tostring();
				}
				else
				{
					s = s+";"+l.tostring();
				}
			}
			return s;
		}

		/// <summary>
		/// Works like get_param but splits on ';', so each result is one whole ClassLine string.
		/// </summary>
		public string get_paramline(string str,long n)
		{
			long i,j;
			long p;

			p = 1;
			for(i=1;i<=n-1;i++)
			{
				p = str.IndexOf(";",(int)(p-1))+1;
				if(p==0)
				{
					return "";
				}
				p = p + 1;
			}

			j = str.IndexOf(";",(int)(p-1)) + 1;
			if(j==0)
			{
				return str.Substring((int)(p-1));
			}
			return str.Substring((int)(p-1),(int)(j-p));
		}

		/// <summary>
		/// An empty string leaves the chain unchanged. Otherwise the chain is cleared and segments
		/// are read until a field comes back empty, so "a;;b" stops after "a".
		/// </summary>
		public void fromstring(string strlines)
		{
			if(!strlines.Equals(""))
			{
				src_lines.removeall();
				long idx = 1;
				string str = get_paramline(strlines,idx);
				while(!str.Equals(""))
				{
					ClassLine l = new ClassLine();
					l.fromstring(str);
					src_lines.add(l);
					idx++;
					str = get_paramline(strlines,idx);
				}
			}
		}
	}
}
