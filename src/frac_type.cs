/*
 * Defines the types that get_type computes, and the unary-operator expression node. A frac_type is
 * an error, a list, a map or a name; a list holds either one element type (onetype) or an ordered
 * tuple of types. In Equals, a name "any" on the argument side matches every type, and
 * frac_typename "any" also matches every argument. frac_typeenv keeps definitions in a list that
 * is searched from the newest, so later definitions shadow earlier ones. frac_un draws negation
 * and list folding, and checks their types through these classes.
 */
using System;

namespace FractalDiagram
{
	public abstract class frac_type
	{
		public abstract string get_name();
		public abstract string get_msg();
		public abstract bool iserror();
		public abstract bool islist();
		public abstract bool isonetype();
		public abstract frac_type conttype();
		public abstract int typelistcount();
		public abstract frac_type gettypelist(int i);
		public abstract void addtypelist(frac_type t);
		public abstract frac_type addtype(frac_type t, fractal_text text);
		public abstract bool isname();
		public abstract bool ismap();
		public abstract frac_type dom();
		public abstract frac_type codom();
		/// <summary>
		/// This overloads object.Equals rather than overriding it, so it is chosen only when the
		/// argument is statically a frac_type.
		/// </summary>
		public abstract bool Equals(frac_type t);
		/// <summary>
		/// Gives the result type of applying this type to an argument of type t. ef and ea are the
		/// function and argument expressions, used for error text.
		/// </summary>
		public abstract frac_type apply(frac_type t, frac_exp ef, frac_exp ea);
		public abstract frac_type act(frac_type oprt, frac_exp ea, frac_exp eo);
	}

	public class frac_typedef
	{
		public string name;
		public frac_type exp;
		public frac_typedef(string n, frac_type e)
		{
			name = n;
			exp = e;
		}
	}

	public class frac_typeenv
	{
		/// <summary>
		/// A redefinition is appended, not replaced, so the older entry is shadowed but still
		/// listed.
		/// </summary>
		Vector env;
		public frac_typeenv()
		{
			env = new Vector();
		}
		public void define(string name, frac_type exp)
		{
			env.addElement(new frac_typedef(name,exp));
		}
		public bool isdefined(string name)
		{
			for (int i=env.size()-1; i>=0; i--)
				if (((frac_typedef)env.elementAt(i)).name.Equals(name)) return true;
			return false;
		}
		/// <summary>
		/// Logs every definition, oldest first, as "Var n : name = type", then answers as
		/// isdefined(name) does.
		/// </summary>
		public bool isdefined(string name, fractal_text text)
		{
			for (int i=0; i<env.size(); i++)
			{
				text.append("Var ");
				text.append(Convert.ToString(i+1));
				text.append(" : ");
				text.append(((frac_typedef)env.elementAt(i)).name);
				text.append(" = ");
				text.append(((frac_typedef)env.elementAt(i)).exp.get_name());
				text.append("\r\n");
			}
			return isdefined(name);
		}
		public frac_type eval(string name)
		{
			for (int i=env.size()-1; i>=0; i--)
				if (((frac_typedef)env.elementAt(i)).name.Equals(name))
					return ((frac_typedef)env.elementAt(i)).exp;
			// An unknown name gives an error type, not null, so callers need only test iserror().
			return new frac_typeerror("not defined");
		}
		/// <summary>
		/// Builds a fresh environment from the entry references and extends that, so this
		/// environment is unchanged.
		/// </summary>
		public frac_typeenv newdefine(string name, frac_type exp)
		{
			frac_typeenv newenv = new frac_typeenv();
			for (int i=0; i<env.size(); i++) newenv.env.addElement(env.elementAt(i));
			newenv.define(name,exp);
			return newenv;
		}
	}

	public class frac_typeerror: frac_type
	{
		string msg;
		public frac_typeerror() {msg = "error";}
		public override string get_name() {return "error";}
		public frac_typeerror (string s) {msg=s;}
		public override string get_msg() {return msg;}
		public override bool iserror() {return true;}
		public override bool islist() {return false;}
		public override bool isonetype() {return false;}
		public override frac_type conttype() {return new frac_typeerror("frac typeerror class");}
		public override int typelistcount() {return 0;}
		public override frac_type gettypelist(int i) {return new frac_typeerror("frac typeerror class: gettypelist");}
		public override void addtypelist(frac_type t) {}
		public override frac_type addtype(frac_type t, fractal_text text) {return new frac_typeerror("frac typeerror class: addtype");}
		public override bool isname() {return false;}
		public override bool ismap() {return false;}
		public override frac_type dom() {return new frac_typeerror("frac typeerror class");}
		public override frac_type codom() {return new frac_typeerror("frac typeerror class");}
		public override bool Equals(frac_type t) {return false;}
		/// <summary>
		/// Applying an error type returns it unchanged, so an earlier error passes through a chain
		/// of applications.
		/// </summary>
		public override frac_type apply(frac_type t, frac_exp ef, frac_exp ea) {return this;}
		public override frac_type act(frac_type oprt, frac_exp ea, frac_exp eo) {return new frac_typeerror("frac typeerror class: act");}
	}

	public class frac_typelist: frac_type
	{
		/// <summary>
		/// Used only when onetype is true; a tuple stores an error type here.
		/// </summary>
		frac_type cont;
		Vector typelist;
		bool onetype;
		public frac_typelist (frac_type t) {cont=t; typelist = new Vector(); onetype = true;}
		public frac_typelist (frac_type t1, frac_type t2) {cont=new frac_typeerror("not one type"); typelist = new Vector();  typelist.addElement(t1); typelist.addElement(t2); onetype = false;}
		public frac_typelist () {cont=new frac_typeerror("not one type"); typelist = new Vector(); onetype = false;}

		public override string get_name ()
		{
			// For example, a list of real prints as "(reallist)" and a tuple of real and any
			// prints as "(real , any)".
			if (onetype) return "("+cont.get_name()+"list)";
			else
			{
				frac_type t = gettypelist(0);
				string s="("+t.get_name();
				for (int i=1; i<typelistcount(); i++) s += " , "+gettypelist(i).get_name();
				s += ")";
				return s;
			}
		}

		public override string get_msg () {return "OK";}
		public override bool iserror() {return false;}
		public override bool islist() {return true;}
		public override bool isonetype() {return onetype;}
		/// <summary>
		/// A tuple counts as homogeneous when every element Equals the first, and that first type
		/// is returned. An empty tuple gives the error from gettypelist(0).
		/// </summary>
		public override frac_type conttype()
		{
			if (onetype) return cont;
			else
			{
				frac_type t = gettypelist(0);
				for (int i=1; i<typelistcount();i++)
					if (!t.Equals(gettypelist(i)))
						return new frac_typeerror("list not one type");
				return t;
			}
		}

		/// <summary>
		/// A homogeneous list reports zero elements, so loops over typelistcount() do nothing for
		/// it.
		/// </summary>
		public override int typelistcount() {if (onetype) return 0; else return typelist.size();}
		public override frac_type gettypelist(int i) 
		{
			if (!onetype && i<typelistcount()) return (frac_type)typelist.elementAt(i);
			else return new frac_typeerror("typelist error");
		}
		
		public override void addtypelist(frac_type t) {if (!onetype) typelist.addElement(t);}

		/// <summary>
		/// Returns a new tuple with t appended and leaves this one unchanged.
		/// </summary>
		public override frac_type addtype(frac_type t, fractal_text text)
		{
			if (onetype) return new frac_typeerror("type list can't add type");
			else
			{
				frac_typelist tl = new frac_typelist();
				for (int i=0; i<typelistcount(); i++)
				{
					frac_type t1 = gettypelist(i);
					if (t1.iserror()) return t1;
					tl.addtypelist(t1);
				}
				tl.addtypelist(t);
				return tl;
			}
		}

		public override bool isname() {return false;}
		public override bool ismap() {return false;}
		public override frac_type dom() {return new frac_typeerror("frac typelist class: dom");}
		public override frac_type codom() {return new frac_typeerror("frac typelist class: codom");}

		public override bool Equals(frac_type t)
		{
			// A homogeneous list never equals a tuple, even if every tuple element matches its
			// element type.
			if (t.isname() && t.get_name().Equals("any")) return true;
			else if (t.islist())
			{
				if (isonetype() && t.isonetype()) return (cont.Equals(t.conttype()));
				else if (!isonetype() && !t.isonetype())
				{
					if (typelistcount()!=t.typelistcount()) return false;
					for (int i=0; i<typelistcount(); i++)
						if (!gettypelist(i).Equals(t.gettypelist(i))) return false;
					return true;
				}
				else return false;
			}
			else return false;
		}

		/// <summary>
		/// A homogeneous list requires its element to map the argument type back to itself: a list
		/// of (real-&gt;real) applied to real gives real. A tuple applies its elements from last to
		/// first: (A-&gt;B , real-&gt;A) applied to real gives A at element 1 and B at element 0.
		/// </summary>
		public override frac_type apply(frac_type arg, frac_exp ef, frac_exp ea)
		{
			if (isonetype())
			{
				frac_type ftype = conttype();
				frac_type ar_type = ftype.apply(arg,ef,ea);
				if (ar_type.iserror()) return ar_type;
				else if (arg.Equals(ar_type)) return ar_type;
				else return new frac_typeerror("list operator type");
			}
			else
			{
				frac_type ar_type = arg;
				for (int i=typelistcount()-1; i>=0; i--)
				{
					frac_type ar2_type = gettypelist(i).apply(ar_type,ef,ea);
					if (ar2_type.iserror()) return ar2_type;
					ar_type = ar2_type;
				}
				return ar_type;
			}
		}

		/// <summary>
		/// Feeds the tuple elements to oprt as curried arguments, last element first. For oprt
		/// A-&gt;(B-&gt;C) and the tuple (B , A), A gives B-&gt;C and then B gives C.
		/// </summary>
		public override frac_type act(frac_type oprt, frac_exp ea , frac_exp eo)
		{
			if (isonetype()) return new frac_typeerror("list operator type");
			frac_type t = oprt;
			for (int i=typelistcount()-1; i>=0; i--)
			{
				t = t.apply(gettypelist(i),eo,ea);
				if (t.iserror()) return t;
			}
			return t;
		}
	}

	public class frac_typemap: frac_type
	{
		frac_type type1;
		frac_type type2;

		public frac_typemap(frac_type t1, frac_type t2) {type1=t1; type2=t2;}
		public override string get_name() {return "("+type1.get_name()+"->"+type2.get_name()+")";}

		public override string get_msg() {return "OK";}
		public override bool iserror() {return false;}
		public override bool islist() {return false;}
		public override bool isonetype() {return false;}
		public override frac_type conttype() {return new frac_typeerror("frac typemap class: conttype");}
		public override int typelistcount() {return 0;}
		public override frac_type gettypelist(int i) {return new frac_typeerror("frac typemap class: gettypelist");}
		public override void addtypelist(frac_type t) {}
		public override frac_type addtype(frac_type t, fractal_text text) {return new frac_typeerror("frac typemap class: addtype");}
		public override bool isname() {return false;}
		public override bool ismap() {return true;}
		public override frac_type dom() {return type1;}
		public override frac_type codom() {return type2;}

		public override bool Equals(frac_type t)
		{
			if (t.isname() && t.get_name().Equals("any")) return true;
			else if (t.ismap() && type1.Equals(t.dom()) && type2.Equals(t.codom())) return true;
			else return false;
		}

		public override frac_type apply(frac_type t, frac_exp ef, frac_exp ea)
		{
			// The domain is compared with Equals, so "any" on either side is accepted.
			if (type1.Equals(t)) return type2;
			else return new frac_typeerror("apply: "+type1.get_name()+" and "+t.get_name()+" ("+ea.get_print()+" "+ef.get_print()+")");
		}

		public override frac_type act(frac_type oprt, frac_exp ea, frac_exp eo)
		{
			return new frac_typeerror("frac typemap class: act");
		}
	}

	public class frac_typename: frac_type
	{
		string name;
		public frac_typename(string n) {name = n;}
		public override string get_name() {return name;}
		public override string get_msg() {return "OK";}
		public override bool iserror() {return false;}
		public override bool islist() {return false;}
		public override bool isonetype() {return false;}
		public override frac_type conttype() {return new frac_typeerror("frac typename class: conttype");}
		public override int typelistcount() {return 0;}
		public override frac_type gettypelist(int i) {return new frac_typeerror("frac typename class: gettypelist");}
		public override void addtypelist(frac_type t) {}
		public override frac_type addtype(frac_type t, fractal_text text) {return new frac_typeerror("frac typename class: addtype");}
		public override bool isname() {return true;}
		public override bool ismap() {return false;}
		public override frac_type dom() {return new frac_typeerror("frac typemap class: dom");}
		public override frac_type codom() {return new frac_typeerror("frac typemap class: codom");}

		public override bool Equals(frac_type t)
		{
			// A name "any" on either side matches every type, maps and lists included; other names
			// must match by spelling.
			if (t.isname() && t.get_name().Equals("any")) return true;
			else if (name.Equals("any")) return true;
			else if (t.isname() && name.Equals(t.get_name())) return true;
			else return false;
		}

		public override frac_type apply(frac_type t, frac_exp ef, frac_exp ea)
		{
			// Only "any" can be applied, and the result is "any" again.
			if (name.Equals("any")) return this;
			else return new frac_typeerror("apply: "+name+" ("+ea.get_print()+" "+ef.get_print()+")");
		}

		public override frac_type act(frac_type oprt, frac_exp ea, frac_exp eo)
		{
			return new frac_typeerror("frac typename class: act");
		}
	}

	public class frac_un: frac_exp
	{
		string type;
		frac_exp exp;

		public frac_un(string t, frac_exp e) {type=t; exp = e;}
		public override string get_msg () {return "OK";}
		public override bool iserror() {return false;}
		public override bool islist() {return false;}
		public override bool isnull() {return false;}
		public override frac_exp getlist(frac_env env, frac_graphics g) {return new frac_error();}
		public override frac_exp left() {return new frac_error();}
		public override frac_exp right() {return new frac_error();}
		public override string getname() {return "";}
		public override string gettype() {return "";}

		public override frac_figset draw(frac_figset set, frac_env env, frac_graphics g)
		{
			// "++" and "**" fold a list by rewriting it to (car ++) + cdr or (car **) * cdr, where
			// car holds every element but the last, and drawing that; a non-list is drawn as is.
			if (type.Equals("++"))
			{
				if (exp.islist())
				{
					frac_exp el = exp.getlist(env,g);
					// A failed list evaluation and an empty list both give error figure sets
					// instead of a drawing.
					if (el.iserror()) return new frac_figset("error",el.get_msg());
					else if (el.isnull()) return new frac_figset("error","operator ++ : list null");
					else if (!el.islist()) return el.draw(set,env,g);
					else
					{
						frac_exp car = el.left();
						frac_exp cdr = el.right();
						return new frac_bin("+",new frac_un(type,car),cdr).draw(set,env,g);
					}
				}
				else return exp.draw(set,env,g);
			}
			else if (type.Equals("**"))
			{
				if (exp.islist())
				{
					frac_exp el = exp.getlist(env,g);
					if (el.iserror()) return new frac_figset("error",el.get_msg());
					else if (el.isnull()) return new frac_figset("error","operator ** : list null");
					else if (!el.islist()) return el.draw(set,env,g);
					else
					{
						frac_exp car = el.left();
						frac_exp cdr = el.right();
						return new frac_bin("*",new frac_un(type,car),cdr).draw(set,env,g);
					}
				}
				else return exp.draw(set,env,g);
			}
			else if (type.Equals("--"))
			{
				// Draws the operand and negates its real value. An error passes through; any other
				// result falls through to the error below.
				frac_figset exp_set = exp.draw(set,env,g);
				if (exp_set.type().Equals("real"))
				{
					double x = exp_set.value();
					return new frac_figset(-x);
				}
				else if (exp_set.type().Equals("error"))
					return exp_set;
			}
			return new frac_figset("error","no unary operator: "+type);
		}
		/// <summary>
		/// A unary node is not a function, so applying it always gives an error with env unchanged.
		/// </summary>
		public override frac_expenv apply(frac_exp arg, frac_env env, frac_graphics g)
		{
			return new frac_expenv(new frac_error("can't apply unary"),env);
		}
		public override frac_exp replace(string name, string newname)
		{
			return new frac_un(type,exp.replace(name,newname));
		}

		/// <summary>
		/// Prints in postfix form: negating x prints "(x --)".
		/// </summary>
		public override string get_print() {return "("+exp.get_print()+" "+type+")";}

		/// <summary>
		/// The ++ and ** complaints are returned as type names, not error types, so callers see
		/// iserror() false for them: draw takes a non-list, or a list of figures, as well.
		/// </summary>
		public override frac_type get_type (frac_typeenv env, fractal_text text)
		{
			frac_type t = exp.get_type(env,text);
			if (t.iserror()) return t;
			string tname = t.get_name();

			if (type.Equals("++") || type.Equals("**"))
			{
				if (!t.islist())
					return new frac_typename("operator "+type+" not list");
				else
				{
					// conttype also accepts a tuple whose elements all match, so "++" over a tuple
					// of reals is typed real.
					frac_type et = t.conttype();
					if (et.iserror()) return et;
					string etname = et.get_name();
					if (etname.Equals("real") || etname.Equals("any"))
						return new frac_typename("real");
					else return new frac_typename("operator "+type+" type: list of "+etname);
				}
			}
			else if (type.Equals("--"))
			{
				if (tname.Equals("real") || tname.Equals("any"))
					return new frac_typename("real");
				else return new frac_typeerror("operator "+type+" type: "+tname);
			}
			else return new frac_typeerror("operator "+type+" type: "+tname);
		}
	}
}
