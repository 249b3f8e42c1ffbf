/*
 * Provides the leaf expressions: names, which refer to user definitions or to built-in transforms
 * and maths functions, and numeric literals. A name is looked up in the environment first, so a
 * definition shadows a built-in of the same name. Applying a built-in evaluates the argument to a
 * real and returns a new name node holding it in arg1, which draw then uses; a bare built-in sees
 * arg1's default of 0. get_type gives built-ins fixed types: transforms map real to trans and
 * maths functions map real to real.
 */
using System;

namespace FractalDiagram
{
	/// <summary>
	/// type is the declared parameter type, any unless set, read by frac_bin when typing a :
	/// lambda.
	/// </summary>
	public class frac_name: frac_exp{
		string name;
		double arg1;
		string type;
		public frac_name(string n){
			name = n; type = "any";
		}
		public frac_name(string n, double a){
			name = n; arg1 = a; type = "any";
		}
		public frac_name(string n, string t){
			name = n; type = t;
		}
		public override string get_msg(){
			return "OK";
		}
		public override bool iserror(){
			return false;
		}
		public override bool islist(){
			return false;
		}
		public override bool isnull(){
			return false;
		}
		public override frac_exp getlist(frac_env env, frac_graphics g){
			return new frac_error();
		}
		public override frac_exp left(){
			return new frac_error();
		}
		public override frac_exp right(){
			return new frac_error();
		}
		public override string getname(){
			return name;
		}
		public override string gettype(){
			return type;
		}
		public override frac_figset draw(frac_figset set, frac_env env, frac_graphics g){
			if(env.isdefined(name)){
				// The bound expression is drawn in the current environment at each use.
				return env.eval(name).draw(set, env, g);
			}
			else if(name.Equals("tx"))
				return set.trans_expand(arg1);
			else if(name.Equals("tr"))
				return set.trans_rotate(arg1);
			else if(name.Equals("tm"))
				return set.trans_move(arg1);
			else if(name.Equals("ti")){
				// ti passes the incoming set through, retagged as trans in place.
				set.set_type("trans");
				return set;
			}	
			else if(name.Equals("to"))
				return new frac_figset("trans");
			else if(name.Equals("dl")){
				// dl draws every segment of the incoming set and returns an empty set, so anything
				// applied after it acts on no segments.
				set.draw_line(g);
				return new frac_figset("trans");
			}
			else if(name.Equals("pr"))
				return new frac_figset(arg1);
			else if(name.Equals("acos"))
				return new frac_figset(Math.Acos(arg1));
			else if(name.Equals("asin"))
				return new frac_figset(Math.Asin(arg1));
			else if(name.Equals("atan"))
				return new frac_figset(Math.Atan(arg1));
			else if(name.Equals("cos"))
				return new frac_figset(Math.Cos(arg1));
			else if(name.Equals("sin"))
				return new frac_figset(Math.Sin(arg1));
			else if(name.Equals("tan"))
				return new frac_figset(Math.Tan(arg1));
			else if(name.Equals("pi"))
				return new frac_figset(Math.PI);
			else if(name.Equals("cr"))
				return set.color_change(arg1, 0, 0);
			else if(name.Equals("cg"))
				return set.color_change(0, arg1, 0);
			else if(name.Equals("cb"))
				return set.color_change(0, 0, arg1);
			else
				return new frac_figset("error", name+" is not defined");
		}
		public override frac_expenv apply(frac_exp arg, frac_env env, frac_graphics g){
			if(env.isdefined(name)){
				return env.eval(name).apply(arg, env, g);
			}
			else if(name.Equals("tx")||name.Equals("tr")||name.Equals("tm")||
				name.Equals("pr")||name.Equals("cr")||name.Equals("cg")||name.Equals("cb")||
				name.Equals("acos")||name.Equals("asin")||name.Equals("atan")||
				name.Equals("cos")||name.Equals("sin")||name.Equals("tan")){
				// The argument is evaluated now on a fresh set: tx applied to 2 + 1 yields a tx
				// node with arg1 = 3, and applying that node again replaces the number.
				frac_figset lis = arg.draw(new frac_figset(), env, g);
				if(lis.type().Equals("real")){
					double value = lis.value();
					return new frac_expenv(new frac_name(name, value), env);
				}
				else if(lis.type().Equals("error"))
					return new frac_expenv(new frac_error(lis.get_status()), env);
				else
					return new frac_expenv(new frac_error(name+": arg type "+lis.type()+" : "+arg.get_print()), env);
			}
			else
				return new frac_expenv(new frac_error(name+": can't apply"), env);
		}
		public override frac_exp replace(string n, string newname){
			// Only an exact match is renamed; the new node drops arg1 and the declared type.
			if(name.Equals(n))
				return new frac_name(newname);
			else
				return this;
		}
		public override string get_print(){
			return name;
		}
		public override frac_type get_type(frac_typeenv env, fractal_text text){
			// A name bound in the type environment takes its bound type; otherwise the built-in
			// table applies.
			if(env.isdefined(name))
				return env.eval(name);
			else if(name.Equals("tx")||name.Equals("tr")||name.Equals("tm")||
				name.Equals("cr")||name.Equals("cg")||name.Equals("cb"))
				return new frac_typemap(new frac_typename("real"),new frac_typename("trans"));
			else if(name.Equals("ti")||name.Equals("to")||name.Equals("dl"))
				return new frac_typename("trans");
			else if(name.Equals("pr")||
				name.Equals("acos")||name.Equals("asin")||name.Equals("atan")||
				name.Equals("cos")||name.Equals("sin")||name.Equals("tan"))
				return new frac_typemap(new frac_typename("real"), new frac_typename("real"));
			else if(name.Equals("pi"))
				return new frac_typename("real");
			else
				return new frac_typeerror(name+" is not defined");
		}
	}
	/// <summary>
	/// Numeric literal, always of type real.
	/// </summary>
	public class frac_num: frac_exp{
		string type;
		double num;
		public frac_num(string n){
			type = "real";
			// Parses with the invariant culture, so the text must use a dot as decimal separator
			// whatever the machine's locale; text that is not a number throws FormatException.
			num = Convert.ToDouble(n, System.Globalization.CultureInfo.InvariantCulture);
		}	
		public frac_num(double n){
			type = "real";
			num = n;
		}
		public override string get_msg(){
			return "OK";
		}
		public override bool iserror(){
			return false;
		}
		public override bool islist(){
			return false;
		}
		public override bool isnull(){
			return false;
		}
		public override frac_exp getlist(frac_env env, frac_graphics g){
			return new frac_error();
		}
		public override frac_exp left(){
			return new frac_error();
		}
		public override frac_exp right(){
			return new frac_error();
		}
		public override string getname(){
			return "";
		}
		public override string gettype(){
			return "";
		}
		public override frac_figset draw(frac_figset set, frac_env env, frac_graphics g){
			return new frac_figset(num);
		}
		public override frac_expenv apply(frac_exp arg, frac_env env, frac_graphics g){
			return new frac_expenv(new frac_error("can't apply number"), env);
		}
		public override frac_exp replace(string n, string newname){
			return this;
		}
		public override string get_print(){
			return Convert.ToString(num);
		}
		public override frac_type get_type(frac_typeenv env, fractal_text text){
			return new frac_typename(type);
		}
	}
}
