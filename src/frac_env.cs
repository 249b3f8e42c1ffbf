/*
 * Holds the runtime pieces the expression nodes share: a name-binding environment, the error
 * expression, line segments and sets of them, and the drawing context. Bindings sit in a list
 * searched from its end, so newer definitions shadow older ones. newdefine copies that list into a
 * fresh environment, so a lambda parameter binds without touching the caller's. A drawing passes a
 * frac_figset of frac_fig segments through each expression, each transform producing new segments,
 * until they are mapped to pixels through frac_graphics. frac_explist runs a program's expressions
 * in order against one set and environment and stops at the first status that is not OK.
 */
using System;

namespace FractalDiagram
{
	/// <summary>
	/// One binding of a name to an unevaluated expression.
	/// </summary>
	public class frac_def{
		public string name;
		public frac_exp exp;
		public frac_def(string n, frac_exp e){
			name = n; exp = e;
		}
	}
	/// <summary>
	/// Bindings of names to unevaluated expressions; name_cnt is the next number newdefine turns
	/// into a fresh name.
	/// </summary>
	public class frac_env{
		Vector env;
		int name_cnt;
		public frac_env(){
			env = new Vector();
			name_cnt = 0;
		}
		public void define(string name, frac_exp exp){
			// Appends without removing an earlier binding of the same name, which stays hidden
			// behind the new one.
			env.addElement(new frac_def(name, exp));
		}
		public bool isdefined(string name){
			for(int i=env.size()-1;i>=0;i--)
				if(((frac_def)env.elementAt(i)).name.Equals(name))
					return true;
			return false;
		}
		public frac_exp eval(string name){
			for(int i=env.size()-1;i>=0;i--)
				if(((frac_def)env.elementAt(i)).name.Equals(name))
					return ((frac_def)env.elementAt(i)).exp;
			// An unbound name yields a default frac_error; frac_name checks isdefined before
			// calling this.
			return new frac_error();
		}
		public frac_expenv newdefine(string name, frac_exp exp, frac_exp evalexp){
			// The copy shares the frac_def objects but not the list, so definitions added to env2
			// are invisible to this environment.
			frac_env env2 = new frac_env();
			for(int i=0;i<env.size();i++)
				env2.env.addElement(env.elementAt(i));
			if(isdefined(name)){
				// A name already bound would clash, so the new binding gets a name made of the
				// counter's digits ("0", then "1" along a chain of nested copies) and every
				// occurrence in the body is renamed to it; only the copy's counter advances.
				string newname = Convert.ToString(name_cnt);
				frac_exp newevalexp = evalexp.replace(name, newname);
				env2.name_cnt = name_cnt+1;
				env2.define(newname, exp);
				return new frac_expenv(newevalexp, env2);
			}
			else{
				env2.name_cnt = name_cnt;
				env2.define(name, exp);
				return new frac_expenv(evalexp, env2);
			}
		}
	}
	/// <summary>
	/// An expression standing for a failure; every operation on it returns a fresh error with the
	/// default message, so only get_msg and get_print show the stored text.
	/// </summary>
	public class frac_error: frac_exp{
		string msg;
		public frac_error(){
			msg = "error";
		}
		public frac_error(string s){
			msg = s;
		}
		public frac_error(string s, int line, int chr){
			msg = s+" at line "+Convert.ToString(line)+" char "+Convert.ToString(chr);
		}
		public override string get_msg(){
			return msg;
		}
		public override bool iserror(){
			return true;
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
			// The set is marked by its error type alone; its status keeps the default OK.
			return new frac_figset("error");
		}
		public override frac_expenv apply(frac_exp arg, frac_env env, frac_graphics g){
			return new frac_expenv(new frac_error(), env);
		}
		public override frac_exp replace(string name, string newname){
			return new frac_error();
		}
		public override string get_print(){
			return msg;
		}
		public override frac_type get_type(frac_typeenv env, fractal_text text){
			return new frac_typeerror("frac error class");
		}
	}
	/// <summary>
	/// Result of apply: the expression still to be evaluated and the environment to evaluate it in,
	/// which may be a copy made by newdefine.
	/// </summary>
	public class frac_expenv{
		public frac_exp exp;
		public frac_env env;
		public frac_expenv(frac_exp ex, frac_env en){
			exp = ex; env = en;
		}
	}
	/// <summary>
	/// A program's top-level expressions in the order they were added.
	/// </summary>
	public class frac_explist{
		Vector list;
		public frac_explist(){
			list = new Vector();
		}
		public void add(frac_exp exp){
			list.addElement(exp);
		}
		public string draw(frac_figset set, frac_env env, frac_graphics g){
			// Every expression draws on the same set and environment, so a name defined with = is
			// visible to the expressions after it; the first status other than OK, which carries
			// the error message, is returned.
			for(int i=0;i<list.size();i++){
				frac_figset r = ((frac_exp)list.elementAt(i)).draw(set, env, g);
				if(!r.get_status().Equals("OK"))
					return r.get_status();
			}
			return "OK";
		}
		public string get_type(frac_typeenv env, fractal_text stattext){
			// One type environment runs through all expressions, so a name defined earlier is
			// typed in later ones.
			for(int i=0;i<list.size();i++){
				frac_type r = ((frac_exp)list.elementAt(i)).get_type(env, stattext);
				if(r.iserror()){
					// The position counts expressions from 1, as the parser counts lines.
					return "Error: "+r.get_msg()+" at "+Convert.ToString(i+1);
				}
			}
			return "OK";
		}
		public string get_msg(){
			string res = "";
			// Collects the message of each expression that is not OK, each followed by CRLF; with
			// none, the result is OK.
			for(int i=0;i<list.size();i++){
				string m = ((frac_exp)list.elementAt(i)).get_msg();
				if(!m.Equals("OK")){
					res += m;
					res += "\r\n";
				}
			}
			if(res.Equals("")) return "OK";
			return res;
		}
	}
	/// <summary>
	/// A line segment from (cx, cy) along the vector (dx, dy) in drawing units, with its colour;
	/// every transform returns a new segment and leaves this one unchanged.
	/// </summary>
	public class frac_fig{
		double cx;
		double cy;
		double dx;
		double dy;
		MVColor fgcolor;
		public frac_fig(double acx, double acy, double adx, double ady, MVColor col){
			cx = acx; cy = acy; dx = adx; dy = ady; fgcolor = col;
		}
		public frac_fig trans_expand(double a){
			return new frac_fig(cx, cy, a*dx, a*dy, fgcolor);
		}
		public frac_fig trans_rotate(double t){
			double costheta = Math.Cos(t), sintheta = Math.Sin(t);
			// Rotates the direction vector by t radians about the start point; t = pi/2 turns (1,
			// 0) into about (0, 1).
			return new frac_fig(cx, cy, costheta*dx-sintheta*dy, sintheta*dx+costheta*dy, fgcolor);
		}
		public frac_fig trans_move(double a){
			// Moves the start by a lengths of the vector, so a = 1 puts the start at the old end
			// point.
			return new frac_fig(cx+a*dx, cy+a*dy, dx, dy, fgcolor);
		}
		public frac_fig color_change(double r, double g, double b){
			// Channel shifts wrap modulo 256 and the fraction is dropped. For example 250 + 10
			// gives 4, and 5 - 10 gives 251; any shift lands in 0..255.
			int fgr = ((fgcolor.getRed()+(int)r)%256+256)%256;
			int fgg = ((fgcolor.getGreen()+(int)g)%256+256)%256;
			int fgb = ((fgcolor.getBlue()+(int)b)%256+256)%256;
			return new frac_fig(cx, cy, dx, dy, new MVColor(fgr, fgg, fgb));
		}
		public void draw_line(frac_graphics g){
			// Drawing units map to pixels as origin plus floor(coordinate times ratio): orgx 100,
			// ratx 50 and cx 0.5 give ax 125.
			int ax = g.orgx + (int)Math.Floor(cx*g.ratx);
			int ay = g.orgy + (int)Math.Floor(cy*g.raty);
			int bx = g.orgx + (int)Math.Floor((cx+dx)*g.ratx);
			int by = g.orgy + (int)Math.Floor((cy+dy)*g.raty);
			g.grap.setColor(fgcolor);
			g.grap.drawLine(ax, ay, bx, by);
		}
	}
	/// <summary>
	/// Object list over ArrayList; an out-of-range index throws as ArrayList does.
	/// </summary>
	public class Vector{
		System.Collections.ArrayList array;
		public Vector(){
			array = new System.Collections.ArrayList();
		}
		public int size(){
			return array.Count;
		}
		public void setSize(int count){
			// Only grows, padding with null; a count at or below the current size changes nothing.
			for(int i=size();i<count;i++)
				addElement(null);
		}
		public System.Object elementAt(int index){
			return array[index];
		}
		public void setElementAt(System.Object val, int index){
			array[index] = val;
		}
		public void insertElementAt(System.Object val, int index){
			array.Insert(index, val);
		}
		public void addElement(System.Object val){
			array.Add(val);
		}
		public void removeElementAt(int index){
			array.RemoveAt(index);
		}
		public void removeAllElements(){
			array.Clear();
		}
	}
	/// <summary>
	/// The value an expression evaluates to: segments, a type tag (any, trans, real or error), a
	/// number meaningful only when the tag is real, and a status that is OK or an error message.
	/// </summary>
	public class frac_figset: Vector{
		string r_type;
		double r_value;
		string status;
		public frac_figset(): base(){
			// The default set is empty and tagged any; it is the input used when a subexpression
			// such as a count is evaluated on its own.
			r_type = "any";
			status = "OK";
		}
		public frac_figset(string t): base(){
			r_type = t;
			status = "OK";
		}
		public frac_figset(string t, string s): base(){
			r_type = t;
			status = s;
		}
		public frac_figset(double r): base(){
			r_type = "real"; r_value = r;
			status = "OK";
		}
		public void set_type(string t){
			r_type = t;
		}
		public string type(){
			return r_type;
		}
		public double value(){
			return r_value;
		}
		public string get_status(){
			return status;
		}
		/// <summary>
		/// Each transform builds a new set tagged trans from new segments and leaves this set
		/// unchanged.
		/// </summary>
		public frac_figset trans_expand(double a){
			frac_figset res = new frac_figset("trans");
			for(int i=0;i<this.size();i++)
				res.addElement(((frac_fig)elementAt(i)).trans_expand(a));
			return res;
		}
		public frac_figset trans_rotate(double a){
			frac_figset res = new frac_figset("trans");
			for(int i=0;i<this.size();i++)
				res.addElement(((frac_fig)elementAt(i)).trans_rotate(a));
			return res;
		}
		public frac_figset trans_move(double a){
			frac_figset res = new frac_figset("trans");
			for(int i=0;i<this.size();i++)
				res.addElement(((frac_fig)elementAt(i)).trans_move(a));
			return res;
		}
		public frac_figset color_change(double r, double g, double b){
			frac_figset res = new frac_figset("trans");
			for(int i=0;i<this.size();i++)
				res.addElement(((frac_fig)elementAt(i)).color_change(r,g,b));
			return res;
		}
		public void draw_line(frac_graphics g){
			for(int i=0;i<this.size();i++)
				((frac_fig)elementAt(i)).draw_line(g);
		}
		public frac_figset append(frac_figset f){
			// The result shares the segment objects of both inputs, which is harmless because
			// frac_fig exposes no way to change a segment.
			frac_figset res = new frac_figset("trans");
			for(int i=0;i<this.size();i++)
				res.addElement(this.elementAt(i));
			for(int i=0;i<f.size();i++)
				res.addElement(f.elementAt(i));			
			return res;
		}
		public void add(frac_fig fig){
			this.addElement(fig);
		}
	}
	/// <summary>
	/// Drawing context: the target surface, a text sink for status output, the pixel origin and the
	/// scale from drawing units to pixels on each axis.
	/// </summary>
	public class frac_graphics{
		public MVGraphics grap;
		public fractal_text stattext;
		public int orgx;
		public int orgy;
		public double ratx;
		public double raty;
		public frac_graphics(MVGraphics g, fractal_text t, int ox, int oy, double rx, double ry){
			grap = g; stattext = t;
			orgx = ox; orgy = oy; ratx = rx; raty = ry;
		}
	}
}
