/*
 * Turns a source string into frac_exp trees by splitting it into tokens and parsing them top-down.
 * get_word is the only method that reads the text: it moves ptr past whitespace and '#' comments
 * and counts lines, so errors can report a line and a column. unget_word steps back one token,
 * which gives the parser one token of lookahead. get_explist calls get_exp for each ';'-separated
 * expression, get_exp calls get_prim for each operand, and get_prim calls back into get_exp for
 * parenthesized input.
 */
using System;

namespace FractalDiagram
{
	public class frac_string
	{
		string str;
		int ptr;
		int linecnt;
		/// <summary>
		/// Start index of the current line, set just after each newline; ptr-linetop is the column
		/// given in error reports.
		/// </summary>
		int linetop;

		fractal_text text;

		public frac_string(string s, fractal_text t)
		{
			str = s;
			ptr = 0;
			linecnt = 1;
			linetop = 0;
			text = t;
		}

		/// <summary>
		/// Stepping back by the token's length lands on the token's first character, because
		/// get_word returns right after a token and never past trailing whitespace. An empty token
		/// leaves ptr unchanged. linecnt needs no rewind, since the step back never crosses a
		/// newline.
		/// </summary>
		public void unget_word(string s)
		{
			ptr -= s.Length;
		}

		public string get_word()
		{
			// A '#' comment runs up to the newline but leaves it in place, so the next pass still
			// counts that line.
			while (ptr<str.Length && (Char.IsWhiteSpace(str[ptr])||str[ptr]=='#'))
			{
				if (str[ptr]=='\n')
				{
					ptr++;
					linecnt++;
					linetop = ptr;
				}
				else if (str[ptr]=='#')
				{
					while (ptr<str.Length && str[ptr]!='\n') ptr++;
				}
				else ptr++;
			}
			if (ptr>=str.Length) return "";

			// Two-character operators are tested before single characters, so "<=" comes back as
			// one token.
			if (ptr<str.Length-1 && str[ptr]=='.' && str[ptr+1]=='.')
			{
				string s = str.Substring(ptr,2);
				ptr += 2;
				return s;
			}
			else if (ptr<str.Length-1 && str[ptr]=='~' && str[ptr+1]=='~')
			{
				string s = str.Substring(ptr,2);
				ptr += 2;
				return s;
			}
			else if (ptr<str.Length-1 && str[ptr]=='+' && str[ptr+1]=='+')
			{
				string s = str.Substring(ptr,2);
				ptr += 2;
				return s;
			}
			else if (ptr<str.Length-1 && str[ptr]=='*' && str[ptr+1]=='*')
			{
				string s = str.Substring(ptr,2);
				ptr += 2;
				return s;
			}
			else if (ptr<str.Length-1 && str[ptr]=='-' && str[ptr+1]=='-')
			{
				string s = str.Substring(ptr,2);
				ptr += 2;
				return s;
			}
			else if (ptr<str.Length-1 && str[ptr]=='/' && str[ptr+1]=='/')
			{
				string s = str.Substring(ptr,2);
				ptr += 2;
				return s;
			}
			else if (ptr<str.Length-1 && str[ptr]=='=' && str[ptr+1]=='=')
			{
				string s = str.Substring(ptr,2);
				ptr += 2;
				return s;
			}
			else if (ptr<str.Length-1 && str[ptr]=='<' && str[ptr+1]=='>')
			{
				string s = str.Substring(ptr,2);
				ptr += 2;
				return s;
			}
			else if (ptr<str.Length-1 && str[ptr]=='<' && str[ptr+1]=='=')
			{
				string s = str.Substring(ptr,2);
				ptr += 2;
				return s;
			}
			else if (ptr<str.Length-1 && str[ptr]=='>' && str[ptr+1]=='=')
			{
				string s = str.Substring(ptr,2);
				ptr += 2;
				return s;
			}
			else if (Char.IsLetter(str[ptr]))
			{
				int ptr_save = ptr;
				while (ptr<str.Length && (Char.IsLetterOrDigit(str[ptr])||str[ptr]=='_')) ptr++;
				string s = str.Substring(ptr_save,ptr-ptr_save);
				return s;
			}
			else if (Char.IsDigit(str[ptr]) || (ptr<str.Length-1 && str[ptr]=='.' && Char.IsDigit(str[ptr+1])))
			{
				// A number may have a fraction and an exponent, so "2.5e-3" and ".5" are each one
				// token.
				int ptr_save = ptr;
				while (ptr<str.Length && Char.IsDigit(str[ptr]))  ptr++;
				if (ptr<str.Length && str[ptr]=='.')
				{
					// A dot followed by another dot is not a decimal point, so "1..5" splits into
					// "1", ".." and "5".
					if (ptr+1>=str.Length || str[ptr+1]!='.')
					{
						ptr++;
						while (ptr<str.Length && Char.IsDigit(str[ptr]))  ptr++;
					}
				}
				if (ptr<str.Length && (str[ptr]=='E'||str[ptr]=='e'))
				{
					ptr ++;
					if (ptr<str.Length && (str[ptr]=='+'||str[ptr]=='-')) ptr++;
					while (ptr<str.Length && Char.IsDigit(str[ptr]))  ptr++;
				}
				string s = str.Substring(ptr_save,ptr-ptr_save);
				return s;
			}
			else
			{
				string s = str.Substring(ptr,1);
				ptr ++;
				return s;
			}
		}

		public frac_exp get_prim ()
		{
			string s = get_word();
			if (s.Equals("")) return new frac_error("no word",linecnt,ptr-linetop);

			if (Char.IsLetter(s[0]))
			{
				// "x@T" gives a name tagged "trans" and "x@R" one tagged "real"; without '@', the
				// lookahead token is pushed back.
				string s2 = get_word();
				if (s2.Equals("@"))
				{
					string s3 = get_word();
					if (s3.Equals("T")) return new frac_name(s,"trans");
					else if (s3.Equals("R")) return new frac_name(s,"real");
					else return new frac_error("type name",linecnt,ptr-linetop);
				}
				else
				{
					unget_word(s2);
					return new frac_name(s);
				}
			}
			else if (Char.IsDigit(s[0])||
				(0<s.Length-1 && s[0]=='.' && Char.IsDigit(s[1])))
			{
				return new frac_num(s);
			}
			else if (s.Equals("("))
			{
				frac_exp e = get_exp();
				if (e.iserror()) return e;
				s = get_word();
				if (!s.Equals(")")) return new frac_error("no ')'",linecnt,ptr-linetop);
				return e;
			}
			else if (s.Equals("-"))
			{
				// Prefix minus builds the same "--" node as postfix "--", so "-x" and "x --" give
				// the same tree.
				frac_exp e = get_prim();
				if (e.iserror()) return e;
				return new frac_un("--",e);
			}
			else return new frac_error("no primary",linecnt,ptr-linetop);
		}

		/// <summary>
		/// Operators have no precedence and group from the left, because each binary operator takes
		/// only the next primary: "1+2*3" parses as (1+2)*3. Any other token starts a further
		/// argument, which gives curried application. The closing token is pushed back so the
		/// caller can check it.
		/// </summary>
		public frac_exp get_exp()
		{
			frac_exp e = get_prim();
			if (e.iserror()) return e;
			while (true)
			{
				string s = get_word();
				if (s.Equals("") || s.Equals(";") || s.Equals(")"))
				{
					unget_word(s);
					return e;
				}
				else if (s.Equals("..") || s.Equals(",") ||
					s.Equals("+")|| s.Equals("-")||
					s.Equals("*")|| s.Equals("/")|| s.Equals("^")||
					s.Equals("!")|| s.Equals("//")|| s.Equals("%")|| s.Equals("|")||
					s.Equals("==")|| s.Equals("<>")|| s.Equals("<")|| s.Equals(">")||
					s.Equals("<=")|| s.Equals(">=")||
					s.Equals("?")|| s.Equals(":")|| s.Equals("="))
				{
					frac_exp e1 = get_prim();
					if (e1.iserror()) return e1;
					e = new frac_bin(s,e,e1);
				}
				else if (s.Equals("++")|| s.Equals("**")|| s.Equals("--"))
				{
					e = new frac_un(s,e);
				}
				else if (s.Equals("~"))
				{
					frac_exp f = get_prim();
					if (f.iserror()) return f;
					frac_exp a = get_prim();
					if (a.iserror()) return a;
					// "e ~ f a" reads two primaries and builds apply(e, apply(a, f)).
					e = new frac_apply(e,new frac_apply(a,f));
				}
				else if (s.Equals("~~"))
				{
					frac_exp f = get_prim();
					if (f.iserror()) return f;
					e = new frac_bin("~~",e,f);
				}
				else // f x y == apply (apply f x) y
				{
					unget_word(s);
					frac_exp e1 = get_prim();
					if (e1.iserror()) return e1;
					e = new frac_apply(e,e1);
				}
			}
		}

		/// <summary>
		/// Error expressions are added like any others. A trailing ';' is accepted, and the loop
		/// stops at the first token after an expression that is not ';', consuming that token.
		/// </summary>
		public frac_explist get_explist()
		{
			frac_explist el = new frac_explist();
			string s = get_word();
			while (!s.Equals(""))
			{
				unget_word(s);
				frac_exp e = get_exp();
				el.add(e);
				s = get_word();
				if (!s.Equals(";")) break;
				s = get_word();
			}
			return el;
		}
	}
}
