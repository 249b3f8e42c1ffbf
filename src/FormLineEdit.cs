/*
 * A WinForms user control that shows and edits one fractal generator: a chain of points kept in a
 * ClassLines object. A world baseline from (0,0) to (100,0) is mapped onto the control, and each
 * segment is drawn with the whole figure rotated and scaled onto it, to a depth of max_value
 * levels. During each paint the top-level handle positions are stored in x_list and y_list.
 * Mouse-down hit-tests against those stored positions. Dragging maps the cursor back into world
 * units and writes it into the figure. setParentFormAndStatus must be called first; until then
 * src_lines is null and most public operations do nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FractalDiagram
{
	/// <summary>
	/// FormLineから呼ばれる図形編集ウインドウ
	/// </summary>
	public class FormLineEdit : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Half-size of the green handle drawn at each point; the mouse hit test uses a square of
		/// this half-width.
		/// </summary>
		private const int dd_radius = 5;
		/// <summary>
		/// Radius of the extra ring drawn around the handle of the selected point.
		/// </summary>
		private const int dd_radius2 = 7;
		/// <summary>
		/// Zoom-out factor, kept between 1 and 5 by BaseUp and BaseDown; larger values shrink the
		/// figure toward the centre.
		/// </summary>
		private int base_length;
		/// <summary>
		/// Index of the point being dragged; 0 means no drag is in progress.
		/// </summary>
		private int list_selected_index;
		/// <summary>
		/// Device coordinates of the handles, indexed from 1 and refilled by draw_repeat at depth
		/// 0, so hit tests use the positions from the most recent draw.
		/// </summary>
		private DoubleCollection x_list;
		private DoubleCollection y_list;
		private ClassLines src_lines;
		/// <summary>
		/// Point that the draw/repeat getters and setters, Add and Delete act on.
		/// </summary>
		private int selected_item_index;
		/// <summary>
		/// Recursion depth for the "line" type; 0 draws nothing and records no handles.
		/// </summary>
		private int max_value;
		private MVColor XForeColor;
		private MVColor XBackColor;
		/// <summary>
		/// Either "line" (last point pinned to the baseline end) or "cycle".
		/// </summary>
		private string type;
		private fractal_text frac_status;
		/// <summary>
		/// Only one of the two parent fields is non-null, depending on which setParentFormAndStatus
		/// overload ran last.
		/// </summary>
		private FractalLine parentLineForm;
		private FractalCycle parentCycleForm;

		private System.ComponentModel.Container components = null;

		public FormLineEdit()
		{
			InitializeComponent();
			init_form();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null){
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// 強制的に作成されたデザイナ サポートのメソッド
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			//
			// FormLineEdit
			//
			this.Name = "FormLineEdit";
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
		}

		private int XWidth()
		{
			return (this.Size.Width);
		}
		private int XHeight()
		{
			return (this.Size.Height);
		}
		private void init_form()
		{
			x_list = new DoubleCollection();
			y_list = new DoubleCollection();
			
			XForeColor = MVColor.black;
			XBackColor = MVColor.white;
			// Selects the first point.
			set_check(1);
			max_value = 1;               //再帰画面表示レベル
			base_length = 1;               //図形の大きさ  ×1/2
			list_selected_index = 0;       //リスト中のﾄﾞﾗｯｸﾞ中の点
			type = "line";
			src_lines = null;
			
			this.BackColor = XBackColor.get_color();

		}
		public void setParentFormAndStatus(FractalLine p, fractal_text status)
		{
			parentLineForm = p;
			parentCycleForm = null;
			frac_status = status;
			src_lines = new ClassLines(status);
		}
		public void setParentFormAndStatus(FractalCycle p, fractal_text status)
		{
			parentLineForm  = null;
			parentCycleForm = p;
			frac_status = status;
			src_lines = new ClassLines(status);
		}
		/// <summary>
		/// Stores the new selection and tells the owning form, chosen by type, that it changed.
		/// </summary>
		private void selected_change(int newindex)
		{
			selected_item_index = newindex;
			if (type.Equals("line")){
				parentLineForm.onselectedchange();
			}else{
				parentCycleForm.onselectedchange();
			}			
		}
		/// <summary>
		/// Clamps the index to the new point count, so that deleting the last movable point selects
		/// the one that took its place.
		/// </summary>
		private void selected_remove(int newindex)
		{
			//削除後はその次を選択
			if(src_lines != null){
				if (newindex > src_lines.Count()){ 
					newindex = src_lines.Count();
				}
				selected_item_index = newindex;
			}
		}
		private void set_src(ClassLines src)
		{
			src_lines = src.get_clone();		//複写にする
		}
		private ClassLines get_src()
		{
			return src_lines;
		}

		//ワールド座標→デバイス座標
		private double transform_x(double x)
		{
			// With base_length 1, world x 0 maps to a quarter of the width and x 100 to three
			// quarters (W=400: 100 and 300); with base_length 2 these become 0.375W and 0.625W.
			return (((base_length*100) - 50 + x ) * XWidth() / base_length / 200.0);
		}
		private double transform_y(double y)
		{
			// World y 0 always lands at half the height, independent of base_length.
			return (((base_length*100) - y ) * XHeight() / base_length / 200.0);
		}
		private double reflect_y(double y)
		{
			// Flips y so that positive world y is drawn upward.
			return  (XHeight() - y);
		}
		//画面座標変換 X = ax-by+tsx;
		//             Y = +bx+ay+tsy;
		private double trans_x(double x , double y, double tsx , double tsy , double tex , double tey)
		{
			// Similarity transform that sends world (0,0) to (tsx,tsy) and (100,0) to (tex,tey); a
			// and b combine scale and rotation, e.g. a segment from (100,100) to (300,100) gives
			// a=2, b=0.
			double a = (tex-tsx)/100.0;
			double b = (tey-tsy)/100.0;
			return ( a*x - b*y + tsx);
		}
		private double trans_y(double x , double y, double tsx , double tsy , double tex , double tey)
		{
			double a = (tex-tsx)/100.0;
			double b = (tey-tsy)/100.0;
			return ( b*x + a*y + tsy);
		}
		//逆変換 
		private double inverse_trans_x(double x , double y, double tsx , double tsy , double tex , double tey)
		{
			double a =  (tex-tsx)/100.0;
			double b =  (tey-tsy)/100.0;
			// Undoes trans_x by dividing by a²+b², so start and end must differ; with equal
			// endpoints the double result is not finite.
			return ((a*(x-tsx)+b*(y-tsy))/(a*a+b*b));
		}
		private double inverse_trans_y(double x , double y, double tsx , double tsy , double tex , double tey)
		{
			double a =  (tex-tsx)/100.0;
			double b =  (tey-tsy)/100.0;
			return ((-b*(x-tsx)+a*(y-tsy))/(a*a+b*b));
		}
		//リスト番目のからにチェックを付ける
		private void set_check(int idx)
		{
			selected_item_index = idx;
		}
	
		//描画する線の数
		private long draw_count()
		{
			// Both branches return the count, so this is the number of segments for either type.
			if(src_lines != null){
				if (type.Equals("line")) {
					return (src_lines.Count() );
				}else {
					return (src_lines.Count());
				}
			}else{
				return 0;
			}
		}
		//ドラッグするための点の数と描画する線の数 区切りのある線では1それ以外は0
		private long dd_count()
		{
			if(src_lines != null){
				if (type.Equals("line")) {
					// In "line" mode the last point is forced onto the segment end, so it is not
					// draggable and is excluded here.
					return (src_lines.Count() -1);
				}else {
					return (src_lines.Count());
				}
			}else{
				return 0;
			}
		}

		private void draw_repeat(MVGraphics pdc , int cnt , double atsx ,double atsy ,double atex ,double atey ,int dep)
		{
			int kk;
			// Depth is spent; with max_value 0 nothing is drawn.
			if(cnt == 0){
				return;
			}
			if(src_lines != null){
				// Segment kk runs from point kk-1 to point kk, and both points are mapped into the
				// current parent segment.
				for(kk=1;kk<=src_lines.Count();kk++){//連続した線の描画を行う
					double sx = src_lines.get_x(kk-1);		// 点１のｘ座標
					double sy = src_lines.get_y(kk-1);		// 点１のｙ座標
					double ex = src_lines.get_x(kk);		// 点２のｘ座標
					double ey = src_lines.get_y(kk);		// 点２のｙ座標
					double sx2,sy2;
					double ex2,ey2;
					sx2 = trans_x(sx , sy ,atsx ,atsy ,atex , atey);
					sy2 = trans_y(sx , sy ,atsx ,atsy ,atex , atey);
					ex2 = trans_x(ex , ey ,atsx ,atsy ,atex , atey);
					ey2 = trans_y(ex , ey ,atsx ,atsy ,atex , atey);
					// Colour encodes the flags: draw+repeat black, draw only blue, repeat only
					// red, neither white.
					if(src_lines.isdraw(kk)){
						if(src_lines.isrepeat(kk)){
							XForeColor = MVColor.black;
						}else{
							XForeColor = new MVColor(0, 0, 255);
						}
					}else{
						if(src_lines.isrepeat(kk)){
							XForeColor = new MVColor(255, 0, 0);
						}else{
							XForeColor = MVColor.white;
						}
					}
					if (type.Equals("line")) {
						// Pins the end of the final segment to the parent segment end, so the
						// figure always spans the whole baseline.
						if ( kk == src_lines.Count()) {
							ex2 = atex;
							ey2 = atey;
						}
					}
					// Lines are drawn only at the deepest level; a segment without the repeat
					// flag, reached while cnt is still above 1, neither recurses nor is drawn.
					if(cnt==1){
						Line(pdc , sx2 ,reflect_y(sy2) ,ex2 , reflect_y(ey2));
					}
					// Handles are drawn and recorded only for the top-level figure, in device
					// coordinates after the y flip.
					if((dep==0) && (kk <= draw_count())){                //最終の分割
						XForeColor = new MVColor(0, 255, 0);
						Circle(pdc , ex2 , reflect_y(ey2) , dd_radius);   //始点から小さい円を描く															
						x_list.set_value(kk , ex2);
						y_list.set_value(kk  , reflect_y(ey2));
						if(kk==selected_item_index){
							Circle(pdc , ex2 , reflect_y(ey2) , dd_radius2);   //始点から大きい円を描く
						}
					}
					// Recursion is skipped when pdc is null, so drag updates refresh only the
					// top-level handle positions.
					if(src_lines.isrepeat(kk) && (pdc != null)){
						draw_repeat(pdc ,cnt-1, sx2,sy2,ex2,ey2,dep+1);
					}
				}
			}
		}
		//基本形と連続描画
		private void draw_dd(MVGraphics pdc , int dd_sel_idx , double dd_x , double dd_y)
		{
			if(src_lines != null){
				double atsx , atsy , atex , atey;
				int cnt;
				// The base segment is world (0,0)–(100,0) mapped to device space.
				atsx = transform_x(0);
				atsy = transform_y(0);
				atex     = transform_x(100);
				atey     = transform_y(0);
				cnt        = max_value;
				
				// Example with W=400, H=200 and base_length 1: the base runs (100,100)–(300,100),
				// so a=2, b=0; the cursor (200,60) flips to y 140 and maps back to world (50,20);
				// the cast to long truncates the result.
				if(dd_sel_idx > 0){                             //ドラッグ中
					double dd_x2,dd_y2;
					dd_y = reflect_y(dd_y);                   //上下反転
					dd_x2 = inverse_trans_x(dd_x,dd_y,atsx,atsy,atex,atey);
					dd_y2 = inverse_trans_y(dd_x,dd_y,atsx,atsy,atex,atey);
					src_lines.set_x(dd_sel_idx , (long)dd_x2);
					src_lines.set_y(dd_sel_idx , (long)dd_y2);
				}
				if (type.Equals("line")) {
					draw_repeat(pdc,cnt,atsx,atsy,atex,atey,0);
				}else if(type.Equals("cycle")){
					// Cycle figures use depth 1 only, so they are never drawn recursively.
					draw_repeat(pdc,1,atsx,atsy,atex,atey,0);
				}
			}
		}

		private void draw(MVGraphics pdc)
		{
			draw_dd(pdc , 0 , 0 , 0);
		}

		public bool get_draw()
		{
			if(src_lines != null){
				return src_lines.isdraw(selected_item_index);
			}else{
				return false;
			}
		}
		public void set_draw(bool val)
		{
			if(src_lines != null){
				src_lines.set_draw(selected_item_index , val);
				this.Refresh();
			}
		}
		public bool get_repeat()
		{
			if(src_lines != null){
				return src_lines.isrepeat(selected_item_index);
			}else{
				return false;
			}
		}
		public void set_repeat(bool val)
		{
			if(src_lines != null){
				src_lines.set_repeat(selected_item_index , val);
				this.Refresh();
			}
		}

		//Add
		public void Add()
		{
			if(src_lines != null){
				if (type.Equals("line")) {			//No Cycle
					int idx;
					long x1,y1,x2,y2;
					ClassLine tmp = new ClassLine();
					idx = selected_item_index;
					// Inserts the integer midpoint of the segment ending at the selected point,
					// e.g. (0,0)–(100,0) gives (50,0); the selected index must be at least 1.
					x1  = src_lines.get_x(idx-1);
					y1  = src_lines.get_y(idx-1);
					x2  = src_lines.get_x(idx);
					y2  = src_lines.get_y(idx);
					tmp.draw   = true;
					tmp.repeat = true;
					tmp.x = (x1 + x2)/2;
					tmp.y = (y1 + y2)/2;
					// The selection keeps index idx, which refers to the new point if Add places
					// it at idx.
					src_lines.Add(tmp , idx);      //tmpの位置にidxを入れる
					set_check(idx);
					this.Refresh();
				}
			}
		}

		//Base Axis Up
		public void BaseDown()
		{
			if(base_length>1){
				base_length--;
				this.Refresh();
			}
		}
		//Base Axis Down
		public void BaseUp()
		{
			if(base_length<5){
				base_length++;
				this.Refresh();
			}
		}
	
		//Delete
		public void Delete()
		{
			int idx;
			if(src_lines != null){
				if (type.Equals("line")) {			//No Cycle
					// Requires at least two segments, and the selected point must be a movable
					// one, so the pinned last point is never removed.
					if(src_lines.Count() > 1 ){                       //一つ以上削除
						if(selected_item_index <= dd_count()){      //最後以外
							idx = selected_item_index;
							src_lines.Remove(idx);                  //一つ削除
							selected_remove(idx);                     //削除後はその次を選択
						}
					}
					this.Refresh();
				}
			}
		}
		
		//LeftRight
		public void LeftRight()
		{
			int kk;
			if(src_lines != null){
				int max_node;
				max_node = src_lines.Count();
				// Mirrors the figure about x=50 and reverses the order of points: point kk swaps
				// with point Count-kk, and a middle point is mirrored in place.
				for(kk=1;kk<=max_node/2;kk++){
					long x1,y1,x2,y2;
					x1 = src_lines.get_x(kk);
					y1 = src_lines.get_y(kk);
					x2 = src_lines.get_x(max_node-kk);
					y2 = src_lines.get_y(max_node-kk);
				
					src_lines.set_x(kk , 100 - x2);
					src_lines.set_y(kk , y2);
					src_lines.set_x(max_node-kk , 100 - x1);
					src_lines.set_y(max_node-kk , y1);
				}
				// Flags belong to segments, and segment kk mirrors onto segment Count+1-kk, e.g.
				// with Count 4 the pairs 1↔4 and 2↔3 are swapped.
				for(kk=1;kk<=(max_node)/2;kk++){
					bool tmpd1,tmpr1,tmpd2,tmpr2;
					tmpd1 = src_lines.isdraw(kk);
					tmpr1 = src_lines.isrepeat(kk);
					tmpd2 = src_lines.isdraw(max_node+1-kk);
					tmpr2 = src_lines.isrepeat(max_node+1-kk);
					src_lines.set_draw(kk , tmpd2);
					src_lines.set_repeat(kk , tmpr2);
					src_lines.set_draw(max_node+1-kk , tmpd1);
					src_lines.set_repeat(max_node+1-kk , tmpr1);
				}
				this.Refresh();
			}
		}

		//UpDown
		public void UpDown()
		{
			int kk;
			if(src_lines != null){
				// Negates y, reflecting the figure across the baseline.
				for(kk=1;kk<=src_lines.Count();kk++){
					long y;
					y = src_lines.get_y(kk);
					src_lines.set_y(kk , -y);
				}
				this.Refresh();
			}
		}

		//MouseDown
		private bool XMouseDown(long nFlags , long x , long y)
		{
			int kk;
			// The first handle whose square contains the cursor starts a drag and becomes the
			// selection.
			for(kk=1;kk<=draw_count();kk++){
				if((x>=x_list.get_value(kk)-dd_radius) 
					&& ( x<= x_list.get_value(kk)+dd_radius)
					&& (y>=y_list.get_value(kk)-dd_radius)
					&& ( y<= y_list.get_value(kk)+dd_radius)){                    //円の中?
					list_selected_index = kk;                  //中なら
					selected_change(kk);
					return(true);
				}
			}
			return(false);
		}

		//MouseMove
		private bool XMouseMove(long nFlags , long x , long y)
		{
			if(list_selected_index > 0){                            //ドラッグ中
				if(list_selected_index <= dd_count()){            //最後以外
					// Moves the point and refreshes the handle positions without painting.
					draw_dd(null , list_selected_index , x , y);    //ドラッグ中のみ再描画する
					// Requests a repaint when the recomputed handle differs from the cursor, as
					// happens when truncation to whole world units moves the point.
					if((x!=x_list.get_value(list_selected_index))
						||(y!=y_list.get_value(list_selected_index))){
						return(true);
					}else{
						return(false);
					}
				}
			}
			return(false);
		}
		//MouseUp
		private bool XMouseUp(long nFlags , long x , long y)
		{
			if(list_selected_index > 0){
				if(list_selected_index <= dd_count()){            //最後以外
					int tmp;
					draw_dd(null , list_selected_index , x , y);    //ドラッグ後を再描画
					tmp = list_selected_index;                           //マウスのアップ
					// Ends the drag; later moves are ignored until the next hit on mouse-down.
					list_selected_index = 0;                      //未ドラッグ中
					
					if((x!=x_list.get_value(tmp))||(y!=y_list.get_value(tmp))){
						return(true);
					}else{
						return(false);
					}
				}
			}
			return(false);
		}

		public long get_max_value()
		{
			return(max_value);
		}
		public void set_max_value(int val)
		{
			max_value=val;
			this.Refresh();
		}

		public string get_type()
		{
			return(type);
		}
		public void set_type(string t)
		{
			// Changing the type discards the figure and starts fresh; setting the same type does
			// nothing.
			if(src_lines != null){
				if(!(type.Equals(t))){
					src_lines.RemoveAll();
					src_lines.init();
					type=t;
					set_check(1);
					this.Refresh();
				}
			}
		}
		public void init()
		{
			if(src_lines != null){
				src_lines.RemoveAll();
				src_lines.init();
				set_check(1);
				this.Refresh();
			}
		}
		public string tostring()
		{
			if(src_lines != null){
				return(src_lines.tostring());
			}else{
				return("");
			}
		}
		public void fromstring(string t)
		{
			if(src_lines != null){
				src_lines.fromstring(t);
				// Resets the selection to the first point, because the old index may not exist in
				// the parsed figure.
				set_check(1);
				this.Refresh();
			}
		}

		public string get_tree_str()
		{
			if(src_lines != null){
				return src_lines.get_tree_str();
			}else{
				return "";
			}
		}
		public string get_all_str()
		{
			if(src_lines != null){
				return src_lines.get_all_str();
			}else{
				return "";
			}
		}
		///////////////////////////////////////////////////////////////////////
		//グラフィック処理
		//////////////////////////////////////////////////////////////////////
		//直線
		private void Line(MVGraphics g , double sx , double sy , double ex , double ey)
		{
			if(g!=null){
				g.setColor(XForeColor);
				g.drawLine((int)sx,(int)sy,(int)ex,(int)ey);
			}
		}
		//円
		private void Circle(MVGraphics g , double x , double y , double r)
		{
			if(g!=null){
				g.setColor(XForeColor);
				// Converts the centre and radius into the top-left bounding box that drawOval
				// expects.
				g.drawOval((int)x-(int)r,(int)y-(int)r,(int)r*2,(int)r*2);
			}
		}
		//消去
		private void Cls(MVGraphics g)
		{
			if(g!=null){
				g.setColor(XBackColor);
				g.fillRect(0,0,this.XWidth(),this.XHeight());
			}
		}
		//描画
		private void paint(MVGraphics g)
		{
			draw(g);
		}

	


		///////////////////////////////////////////////////////////////////////
		//所属フォームへのイベントハンドラ
		//////////////////////////////////////////////////////////////////////
		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			long nFlags = 0;
			long x = e.X;
			long y = e.Y;
			if(XMouseDown(nFlags,x,y)){
				this.Refresh();
			}
		}
		private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e) 
		{
			long nFlags = 0;
			long x = e.X;
			long y = e.Y;
			if(XMouseUp(nFlags,x,y)){
				this.Refresh();
			}
		}
		private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e) 
		{
			long nFlags = 0;
			long x = e.X;
			long y = e.Y;
			if(XMouseMove(nFlags,x,y)){
				this.Refresh();
			}
		}

		//再描画
		private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e) 
		{
			// Wraps the paint Graphics for every draw; the background comes from the control's
			// BackColor set in init_form.
			paint(new MVGraphics(e.Graphics , this.Font));
		}
//class end
	}
//namespace end
}
