namespace FractalDiagram
{
		/// <summary>
		/// 
		/// The frac_exp class delares functions abstract that are 
		/// implemented in derived classes like frac_const, frac_unit and so on.
		/// The frac_const return frac_figset ,the figure set are to be made of 
		/// combination of the frac_graphics object.
		/// </summary>
		public abstract class frac_exp
		{
			//printしたいときはfrac_const ,frac_unit,frac_map2
			public abstract string get_msg();
			public abstract bool iserror();
			public abstract bool islist();
			public abstract bool isnull();
			public abstract frac_exp getlist(frac_env env , frac_graphics g);
			public abstract frac_exp left();
			public abstract frac_exp right();
			public abstract string getname();
			public abstract string gettype();
			public abstract frac_figset draw(frac_figset set , frac_env env ,  frac_graphics g);

			public abstract frac_expenv apply(frac_exp arg , frac_env env ,  frac_graphics g);
			public abstract frac_exp replace(string name , string newname);
			public abstract string get_print();
			public abstract frac_type get_type(frac_typeenv env , fractal_text text);

			/// <summary>
			/// Initializes a new instance of the <see cref="FractalDiagram.frac_exp"/> class.
			/// </summary>
			protected frac_exp()
			{
			}
		}

		/// <summary>
		/// 
		/// A frac_apply instance has two frac_exp exp1 exp2 as argument
		/// In case of normal pattern,
		/// A first we get exp1 of the type of frac_unit
		/// Then exp1 is apllyed to exp2 === exp2.apply(exp1)
		/// and exp2 is replaced with exp1 to get exp1' 
		/// e.g exp2 is frac_const("axs cross" ,fig) and 
		/// exp1 is frac_unit("zoom" , x,y,exp1) after 
		/// exp2.apply(exp1) 
		/// returns exp2' that is frac_unit("axs cross",fig).zoom(x,y,exp1).
		/// 
		/// In case of left and right ,
		/// frac_error is returned.
		/// 
		/// </summary>
		public class frac_apply:frac_exp
		{
			private frac_exp exp1;
			private frac_exp exp2;
			public frac_apply(frac_exp e1 , frac_exp e2)
			{
				this.exp1=e1;
				this.exp2=e2;
			}
			public override string get_msg()
			{
				return("OK");
			}
			public override bool iserror()
			{
				return false;
			}
			public override bool islist()
			{
				return(false);
			}
			public override bool isnull()
			{
				return(false);
			}
			public override frac_exp getlist(frac_env env , frac_graphics g)
			{
				return(new frac_error());
			}
			public override frac_exp left()
			{
				return(new frac_error());
			}
			public override frac_exp right()
			{
				return(new frac_error());
			}
			public override string getname()
			{
				return "";
			}
			public override string gettype()
			{
  				return("");
			}

			/// <summary>
			/// A list argument is unfolded right-to-left: applying the list (l r) to exp2 becomes
			/// apply(l, apply(r, exp2)), so r acts on exp2 first.
			/// </summary>
			public override frac_figset draw(frac_figset set , frac_env env ,  frac_graphics g)
			{
				if(this.exp1.islist()){   //exp1がリスト
					frac_exp lst,l,r;
					lst = this.exp1.getlist(env , g);
					if(lst.iserror()){
						return(new frac_figset("error",lst.get_msg()));
					}
					// An empty list is an error, not a no-op.
					if(lst.isnull()){
						return(new frac_figset("error","apply: arg list null"));
					}else if(!lst.islist()){
						return(new frac_apply(lst , this.exp2).draw(set,env,g));
					}else{
						l = lst.left();
						r = lst.right();
						return(new frac_apply(l , new frac_apply(r,this.exp2) ).draw(set,env,g));
					}
				}else{
					// Otherwise exp2 receives exp1 and produces the transformed expression, which
					// is drawn in the environment that apply returns.
					frac_expenv ee = this.exp2.apply(this.exp1 , env , g);
					frac_exp    e  = ee.exp;
					if(e.iserror()){
						return(new frac_figset("error",e.get_msg()));
					}
					return(e.draw(set , ee.env , g));
				}
			}

			public override frac_expenv apply(frac_exp arg , frac_env env ,  frac_graphics g)
			{
				// The inner application is resolved first, and its result then receives arg, so
				// applications chain left to right in the returned environment.
				frac_expenv ee = this.exp2.apply(this.exp1 , env , g);
				if(ee.exp.iserror()){
					// On error the original environment is kept, not the one from the failed
					// apply.
					return(new frac_expenv(ee.exp , env));
				}else{
					return(ee.exp.apply(arg , ee.env , g));
				}
			}
			public override frac_exp replace(string name , string newname)
			{
				return(new frac_apply(exp1.replace(name , newname) ,exp2.replace(name , newname) ));
			}
			public override string get_print()
			{
				return("("+exp1.get_print()+" "+exp2.get_print()+")");
			}
			public override frac_type get_type(frac_typeenv env , fractal_text text)
			{
				frac_type t1 = exp1.get_type(env , text);
				frac_type t2 = exp2.get_type(env , text);
				if(t1.iserror()){ return(t1);}
				if(t2.iserror()){ return(t2);}
				// Typing mirrors draw: a list type acts on exp2's type, otherwise exp2's type is
				// applied to exp1's.
				if(t1.islist()){  return(t1.act(t2,exp1,exp2));}
				else           {  return(t2.apply(t1,exp2,exp1));}
			}
		}
}
