/*
 * Evaluates, applies and type-checks expressions made of a binary operator and two operand
 * expressions. draw turns an operator into a frac_figset. Transforms either join their figures (+)
 * or feed the left result into the right (*). Numbers combine arithmetically. The list operators
 * index, map or fold over lists that getlist expands from comma, repeat (!) and range (..) forms.
 * Those lists are left-nested comma chains, so right() is the last element and left() the rest.
 * apply lets lambdas (:), comma pairs and repeats act as functions and returns an expression plus
 * environment for the caller to continue with, while get_type checks the same operators against a
 * frac_typeenv and logs failures to a fractal_text.
 */
using System;

namespace FractalDiagram
{
	/// <summary>
	/// Operator node: type holds the operator text and exp1, exp2 the left and right operands; the
	/// operator text "null" marks an empty list.
	/// </summary>
	public class frac_bin: frac_exp{
		string type;
		frac_exp exp1;
		frac_exp exp2;
		public frac_bin(string t, frac_exp e1, frac_exp e2){
			type = t; exp1 = e1; exp2 = e2;
		}
		public override string get_msg(){
			return "OK";
		}
		public override bool iserror(){
			return false;
		}
		public override bool islist(){
			// The four list forms are explicit comma pairs, repeats, ranges and the empty list; a
			// true result says nothing about whether expansion will succeed.
			return type.Equals(",")||type.Equals("!")||type.Equals("..")||type.Equals("null");
		}
		public override bool isnull(){
			return type.Equals("null");
		}
		/// <summary>
		/// Expands a list form into its comma chain, evaluating counts and bounds on a fresh figure
		/// set; a "," node is already a chain and returns itself.
		/// </summary>
		public override frac_exp getlist(frac_env env, frac_graphics g){
			if(type.Equals(",")) return this;
			else if(type.Equals("!")){
				frac_figset res = exp2.draw(new frac_figset(), env, g);
				if(!res.type().Equals("real"))
					return new frac_error("operator ! type: "+res.type());
				double n = res.value();
				if(n<1) return new frac_bin("null", exp1, exp2);
				frac_exp r = exp1;
				// Builds floor(n) copies nested to the left: n = 3.7 gives ((exp1 , exp1) , exp1),
				// while any n from 1 up to just below 2 returns exp1 alone, which is not a list.
				for(int i=2;i<=Math.Floor(n);i++)
					r = new frac_bin(",", r, this.exp1);
				return r;
			}
			else if(type.Equals("..")){
				frac_figset res1 = exp1.draw(new frac_figset(), env, g);
				if(!res1.type().Equals("real"))
					return new frac_error("operator .. type: "+res1.type());
				double n1 = res1.value();
				frac_figset res2 = exp2.draw(new frac_figset(), env, g);
				if(!res2.type().Equals("real"))
					return new frac_error("operator .. type: "+res2.type());
				double n2 = res2.value();
				// A descending range such as 3 .. 1 gives the empty list.
				if(n2<n1) return new frac_bin("null", exp1, exp2);
				frac_exp r = new frac_num(n1);
				// Steps by 1 from n1 while not past n2: 1 .. 3.5 gives ((1 , 2) , 3), and 0.5 .. 2
				// gives (0.5 , 1.5).
				for(double i=n1+1.0;i<=n2;i=i+1.0)
					r = new frac_bin(",", r, new frac_num(i));
				return r;
			}
			else
				return new frac_error("not a list");
		}		
		public override frac_exp left(){
			return this.exp1;
		}
		public override frac_exp right(){
			return this.exp2;
		}
		public override string getname(){
			return "";
		}
		public override string gettype(){
			return "";
		}
		/// <summary>
		/// set is the figure set the expression acts on; each branch returns a new set tagged
		/// trans, real, any or error, and an operand's error set is passed up unchanged rather than
		/// wrapped.
		/// </summary>
		public override frac_figset draw(frac_figset set, frac_env env, frac_graphics g){
			if(type.Equals("+")){
				frac_figset res1 = exp1.draw(set, env, g);
				if(res1.type().Equals("trans")){
					// Both operands transform the same incoming set and their segments are
					// concatenated, so the two results are drawn together.
					frac_figset res2 = exp2.draw(set, env, g);
					if(res2.type().Equals("trans"))
						return res1.append(res2);
					else if(res2.type().Equals("error"))
						return res2;
					else
						return new frac_figset("error", "operator + type: trans and "+res2.type());				
				}
				else if(res1.type().Equals("real")){
					frac_figset res2 = exp2.draw(set, env, g);
					if(res2.type().Equals("real")){
						double v1 = res1.value(), v2 = res2.value();
						return new frac_figset(v1+v2);
					}
					else if(res2.type().Equals("error"))
						return res2;
					else
						return new frac_figset("error", "operator + type: real and "+res2.type());				
				}
				else if(res1.type().Equals("error"))
					return res1;
				else
					return new frac_figset("error", "operator + type: "+res1.type());
			}
			else if(type.Equals("*")){
				frac_figset res1 = exp1.draw(set, env, g);
				if(res1.type().Equals("trans")){
					// The right operand acts on the left operand's output, so the two transforms
					// compose from left to right.
					frac_figset res2 = exp2.draw(res1, env, g);
					if(res2.type().Equals("trans"))
						return res2;
					else if(res2.type().Equals("error"))
						return res2;
					else
						return new frac_figset("error", "operator * type: trans and "+res2.type());				
				}
				else if(res1.type().Equals("real")){
					frac_figset res2 = exp2.draw(set, env, g);
					if(res2.type().Equals("real")){
						double v1 = res1.value(), v2 = res2.value();
						return new frac_figset(v1*v2);
					}
					else if(res2.type().Equals("error"))
						return res2;
					else
						return new frac_figset("error", "operator * type: real and "+res2.type());				
				}
				else if(res1.type().Equals("error"))
					return res1;
				else
					return new frac_figset("error", "operator * type: "+res1.type());
			}
			else if(type.Equals("-")||type.Equals("/")||type.Equals("^")||
				type.Equals("//")||type.Equals("%")||type.Equals("==")||
				type.Equals("<>")||type.Equals("<")||type.Equals(">")||
				type.Equals("<=")||type.Equals(">=")){
				frac_figset res1 = exp1.draw(set, env, g);
				if(res1.type().Equals("real")){
					frac_figset res2 = exp2.draw(set, env, g);
					if(res2.type().Equals("real")){
						// Modulo is floored and takes the sign of v2: 7 % 3 gives 1, and -7 % 3
						// gives 2 because floor(-7/3) is -3. Comparisons return 1 for true and 0
						// for false as reals.
						double v1 = res1.value(), v2 = res2.value();
						if(type.Equals("-")) return new frac_figset(v1-v2);
						else if(type.Equals("/")) return new frac_figset(v1/v2);
						else if(type.Equals("^")) return new frac_figset(Math.Pow(v1,v2));
						else if(type.Equals("//")) return new frac_figset(Math.Floor(v1/v2));
						else if(type.Equals("%")) return new frac_figset(v1-v2*Math.Floor(v1/v2));
						else if(type.Equals("==")) return new frac_figset((v1==v2)?1:0);
						else if(type.Equals("<>")) return new frac_figset((v1!=v2)?1:0);
						else if(type.Equals("<")) return new frac_figset((v1<v2)?1:0);
						else if(type.Equals(">")) return new frac_figset((v1>v2)?1:0);
						else if(type.Equals("<=")) return new frac_figset((v1<=v2)?1:0);
						else if(type.Equals(">=")) return new frac_figset((v1>=v2)?1:0);
					}
					else if(res2.type().Equals("error"))
						return res2;
					else
						return new frac_figset("error", "operator "+type+" type:"+res1.type()+"and "+res2.type());				
				}
				else if(res1.type().Equals("error"))
					return res1;
				return new frac_figset("error", "type of "+type+" :"+res1.type());
			}
			else if(type.Equals("?")){
				// Indexes from the end of the list: exp2 must evaluate to a real n, and n = 0
				// selects the last element.
				frac_figset res2 = exp2.draw(new frac_figset(), env, g);
				if(!res2.type().Equals("real"))
					return new frac_figset("error","operator ? type: "+res2.type());
				double n = res2.value();
				if(exp1.islist()){
					frac_exp list = exp1.getlist(env ,g);
					if(list.iserror())
						return new frac_figset("error", list.get_msg());
					if(list.isnull())
						return new frac_figset("error", "operator ? : list null");
					// An expansion that yields a single non-list expression, such as a repeat with
					// count 1, is retried with that expression in place of exp1.
					if(!list.islist())
						return new frac_bin(type, list, exp2).draw(set, env, g);
					frac_exp left = list.left(), right = list.right();
					// Because the chain nests to the left, right is the last element and a nonzero
					// index recurses into left with n - 1: for ((a , b) , c), index 0 gives c, 1
					// gives b and 2 gives a.
					if(n==0) return right.draw(set, env, g);
					else
						return new frac_bin("?", left, new frac_num(n-1.0)).draw(set, env, g);						
				}
				else{
					// A non-list counts as a one-element list, so only index 0 reaches it; an
					// index that never lands exactly on 0, such as a negative or fractional one,
					// ends in the error below.
					if(n==0)
						return exp1.draw(set, env, g);
				}
				return new frac_figset("error", "operator ? : no more list");
			}
			else if(type.Equals("|")){
				// With a list, the leading part is mapped recursively through a new | node and the
				// last element is wrapped with exp2 in a frac_apply, the two rejoined by a comma;
				// a single value becomes one frac_apply of exp1 and exp2.
				if(exp1.islist()){
					frac_exp list = exp1.getlist(env ,g);
					if(list.iserror())
						return new frac_figset("error", list.get_msg());
					if(list.isnull())
						return new frac_figset("error", "operator | : list null");
					if(!list.islist())
						return new frac_bin(type, list, exp2).draw(set, env, g);
					frac_exp left = list.left(), right = list.right();
					return new frac_bin(",", new frac_bin(type, left, exp2), new frac_apply(right, exp2)).draw(set, env, g);
				}
				else
					return new frac_apply(exp1, exp2).draw(set, env, g);
			}
			else if(type.Equals("~~")){
				if(exp1.islist()){
					frac_exp list = exp1.getlist(env ,g);
					if(list.iserror())
						return new frac_figset("error", list.get_msg());
					if(list.isnull())
						return new frac_figset("error", "operator ~~ : list null");
					if(!list.islist())
						return new frac_bin(type, list, exp2).draw(set, env, g);
					frac_exp left = list.left(), right = list.right();
					// Recurses into the leading part with a new ~~ node and nests it in a
					// frac_apply with the frac_apply of the last element and exp2; a non-list
					// operand draws as itself.
					return new frac_apply(new frac_bin(type, left, exp2), new frac_apply(right, exp2)).draw(set, env, g);
				}
				else
					return exp1.draw(set, env, g);			
			}
			else if(type.Equals("=")){
				// Definitions read as value = name: the unevaluated exp1 is bound in env and
				// re-evaluated wherever the name is drawn; a right side that is not a name falls
				// through to the error below.
				string name = exp2.getname();
				if(!name.Equals("")){
					env.define(name, exp1);
					return new frac_figset("any");
				}
			}
			return new frac_figset("error","no binary operator: '"+type+"'("+exp1.get_print()+" "+type+" "+exp2.get_print()+")");				
		}
		public override frac_expenv apply(frac_exp arg, frac_env env, frac_graphics g){
			// "body : name" is a lambda. A list argument is applied one element at a time, the last
			// first, as frac_apply.draw does.
			if(type.Equals(":")){
				if(arg.islist()){
					frac_exp list = arg.getlist(env ,g);
					if(list.iserror())
						return new frac_expenv(list, env);
					if(list.isnull())
						return new frac_expenv(new frac_error("apply: arg list null"), env);
					if(!list.islist())
						return apply(list, env, g);
					frac_exp left = list.left(), right = list.right();
					// The pair is returned unevaluated for the caller to run, with env unchanged.
					return new frac_expenv(new frac_apply(left, new frac_apply(right, this)), env);
				}
				else{
					string name = exp2.getname();
					if(!name.Equals("")){
						// Binds the parameter to the unevaluated argument in a copied environment,
						// renaming it in the body when the name is already bound.
						return env.newdefine(name, arg, exp1);
					}
				}
				return new frac_expenv(new frac_error("operator : : no name"), env);
			}
			if(type.Equals(",")){
				// A comma pair nests arg with exp1 in one frac_apply and that with exp2 in
				// another, so both halves act in order.
				return new frac_expenv(new frac_apply(new frac_apply(arg, exp1), exp2), env);
			}
			if(type.Equals("!")){
				frac_exp eval = this.getlist(env, g);
				if(eval.iserror())
					return new frac_expenv(eval, env);//error
				// An empty repeat leaves the argument as it is.
				if(eval.isnull())
					return new frac_expenv(arg, env);//null
				if(!eval.islist())
					return new frac_expenv(new frac_apply(arg, eval), env);
				frac_exp left = eval.left(), right = eval.right();
				return new frac_expenv(new frac_apply(new frac_apply(arg, left), right), env);
			}
			return new frac_expenv(new frac_error("can't apply binary operator: "+type), env);
		}
		public override frac_exp replace(string name, string newname){
			// Renames in both operands, including the parameter and body of a : node.
			return new frac_bin(type, exp1.replace(name, newname), exp2.replace(name, newname));
		}
		public override string get_print(){
			return "("+exp1.get_print()+" "+type+" "+exp2.get_print()+")";
		}
		/// <summary>
		/// Mirrors draw without evaluating anything: operand types are named trans, real or any,
		/// and any matches either of the other two.
		/// </summary>
		public override frac_type get_type(frac_typeenv env, fractal_text text){
			if(type.Equals(":")){
				string name = exp2.getname();
				if(!name.Equals("")){
					// The parameter's declared type (any unless given) becomes the argument side
					// of the map type, and the body is checked in the environment newdefine
					// returns rather than in env.
					frac_type narg = new frac_typename(exp2.gettype());
					frac_typeenv env2 = env.newdefine(name, narg);
					frac_type res = exp1.get_type(env2, text);
					if(res.iserror()){
						text.append("bin:get_type op : exp1 error: ");
						text.append(exp1.get_print());
						text.append("\r\n");
						return res;
					}
					return new frac_typemap(narg, res);
				}
				return new frac_typeerror("operator ':' : no name");
			}
			if(type.Equals("=")){
				frac_type deftype = exp1.get_type(env, text);
				if(deftype.iserror())
					return deftype;
				string name = exp2.getname();
				if(!name.Equals("")){
					// Unlike :, the definition goes into env itself, so later expressions checked
					// in the same environment see it.
					env.define(name, deftype);
					return deftype;
				}
				return new frac_typeerror("operator '=' : no name");
			}
			// Both operands are typed before either is checked for an error, so a definition
			// inside the right operand is recorded even when the left fails.
			frac_type exp1type = exp1.get_type(env, text);
			frac_type exp2type = exp2.get_type(env, text);
			if(exp1type.iserror())
				return exp1type;
			if(exp2type.iserror())
				return exp2type;
			string name1 = exp1type.get_name();
			string name2 = exp2type.get_name();
			if(type.Equals("+")||type.Equals("*")){
				if((name1.Equals("trans")&&name2.Equals("trans"))
				 ||(name1.Equals("trans")&&name2.Equals("any"))
				 ||(name1.Equals("any")&&name2.Equals("trans")))
					return new frac_typename("trans");
				else if((name1.Equals("real")&&name2.Equals("real"))
				 ||(name1.Equals("real")&&name2.Equals("any"))
				 ||(name1.Equals("any")&&name2.Equals("real")))
					return new frac_typename("real");
				else if(name1.Equals("any")&&name2.Equals("any"))
					return new frac_typename("any");
				else
					return new frac_typename("operator "+type+" type: "+name1+" and "+name2);
			}
			else if(type.Equals("-")||type.Equals("/")||type.Equals("^")||
				type.Equals("//")||type.Equals("%")||type.Equals("==")||
				type.Equals("<>")||type.Equals("<")||type.Equals(">")||
				type.Equals("<=")||type.Equals(">=")){
				// Unlike + and *, two unknown operands type as real, since draw accepts only
				// numbers for these operators.
				if((name1.Equals("real")&&name2.Equals("real"))
				 ||(name1.Equals("real")&&name2.Equals("any"))
				 ||(name1.Equals("any")&&name2.Equals("real")))
					return new frac_typename("real");
				else if(name1.Equals("any")&&name2.Equals("any"))
					return new frac_typename("real");
				else
					return new frac_typename("operator "+type+" type: "+name1+" and "+name2);
			}
			else if(type.Equals("..")){
				if((name1.Equals("real")&&name2.Equals("real"))
				 ||(name1.Equals("real")&&name2.Equals("any"))
				 ||(name1.Equals("any")&&name2.Equals("real")))
					return new frac_typelist(new frac_typename("real"));
				else if(name1.Equals("any")&&name2.Equals("any"))
					return new frac_typelist(new frac_typename("real"));
				else
					return new frac_typename("operator "+type+" type: "+name1+" and "+name2);
			}
			else if(type.Equals("!")){
				// The count must be numeric, and the list holds copies of the left operand's type.
				if(name2.Equals("real")||name2.Equals("any"))
					return new frac_typelist(exp1type);
				else
					return new frac_typename("operator "+type+" type: "+name1+" and "+name2);
			}
			else if(type.Equals(",")){
				// A left operand that already has a list type is extended by addtype, matching the
				// left-nested chain that getlist builds.
				if(exp1type.islist()){
					frac_type res = exp1type.addtype(exp2type, text);
					return res;
				}
				else
					return new frac_typelist(exp1type, exp2type);
			}
			else if(type.Equals("?")){
				if(!exp1type.islist())
					return new frac_typename("operator "+type+" not list");
				else if(name2.Equals("real")||name2.Equals("any")){
					return exp1type.conttype();
				}
				else
					return new frac_typename("operator "+type+" type: "+name2);
			}	
			else if(type.Equals("|")){
				if(!exp1type.islist())
					return new frac_typename("operator "+type+" not list");
				frac_type res1 = exp1type.conttype();
				if(res1.iserror()) return res1;
				// The element type is pushed through the mapped function's type; exp2 and exp1 are
				// passed along for the error messages only.
				frac_type res = exp2type.apply(res1, exp2, exp1);
				if(res.iserror()) return res;
				return new frac_typelist(res);
			}
			else if(type.Equals("~~")){
				if(!exp1type.islist())
					return new frac_typename("operator "+type+" not list");
				frac_type res1 = exp1type.conttype();
				if(res1.iserror()) return res1;
				frac_type res2 = exp2type.apply(res1, exp2, exp1);
				if(res2.iserror()) return res2;
				// The function type is applied to the element type and its result applied to the
				// element type again, so exp2 is typed as taking two element-typed arguments in
				// turn; the result is not wrapped in a list.
				return res2.apply(res1, exp2, exp1);
			}		
			else
				return new frac_typename("operator "+type+" type: "+name1+" and "+name2);
		}
	}
}
