/*
 * Shows a Tapjoy form in one of two modes. In reward mode it reads the Tapjoy balance, loads
 * billing sprites and plays a frame-timed reveal, then subtracts the shown balance when the player
 * dismisses it. In offerwall mode it opens the offer wall and checks its state each Update until
 * it closes or fails. Init picks the mode, Update advances frame_, Draw reads frame_ to time each
 * animation, and Finish disposes the static resource manager. AcquireBalance and ShowOfferwall
 * push a new instance only when no form of the same mode is already on the FormManager stack.
 */
using form;
using bririlin.unity.io;
using main;
using surface;
using system;
using system.tapjoy;

using bririlin.unity.graph;
using bririlin.unity.form;
namespace system.form
{
	using FormBase = bririlin.unity.form.FormBase;
	using Graphics = bririlin.unity.ui.Graphics;
	using TextLayout = bririlin.unity.ui.TextLayout;
	public class TapjoyForm:MyFormBase
	{
		/// <summary>
		/// Assigns the sprite indices 0 through 9, which Draw uses to index resBilling_.seb or to
		/// pass to DrawSeb.
		/// </summary>
		static TapjoyForm()
		{
			RESBILLING_OWNER_L = 0;
			RESBILLING_OWNER_R = 1;
			RESBILLING_TICKET = 2;
			RESBILLING_TALK_ASSIST00R = 3;
			RESBILLING_TALK_ASSIST01R = 4;
			RESBILLING_FOUNDATION = 5;
			RESBILLING_JUMP_ASSIST00 = 6;
			RESBILLING_JUMP_ASSIST01 = 7;
			RESBILLING_GET = 8;
			RESBILLING_EFFECT00 = 9;
		}
		public const int FORMID_TAPJOY = 907;
		public const int TYPE_GET_TAP_JOY = 0;
		public const int TYPE_OFFERWALL = 1;
		/// <summary>
		/// Frame at which the message reveal starts; Draw also subtracts it from the ticket label's
		/// y position.
		/// </summary>
		private const int MAKET_ITEM_GET_END_FRAME = 25;
		/// <summary>
		/// From this frame on, the push prompt is drawn and animated, and OK closes the form
		/// instead of skipping ahead.
		/// </summary>
		private const int MAKET_ITEM_GET_END_FRAME2 = 50;
		 private static readonly int[][] configData_ = new int[][]
		 { 
			 new int[]{ AppData.SOFT_NONE , AppData.SOFT_NONE } ,
			 new int[]{ AppData.SOFT_NONE , AppData.SOFT_NONE } 
		 };
		public int type_;
		private MyTapjoy tapjoy_;
		/// <summary>
		/// Captured once in Init and passed to SubBalance on dismissal, so the amount subtracted is
		/// the amount that was displayed.
		/// </summary>
		private int balance_;
		/// <summary>
		/// Counts Update calls in reward mode; Draw only reads it.
		/// </summary>
		private int frame_;
		// Resource
		internal static bririlin.unity.ui.ResourceManager resBilling_;
		internal static int RESBILLING_OWNER_L;
		internal static int RESBILLING_OWNER_R;
		internal static int RESBILLING_TICKET;
		internal static int RESBILLING_TALK_ASSIST00R;
		internal static int RESBILLING_TALK_ASSIST01R;
		internal static int RESBILLING_FOUNDATION;
		internal static int RESBILLING_JUMP_ASSIST00;
		internal static int RESBILLING_JUMP_ASSIST01;
		internal static int RESBILLING_GET;
		internal static int RESBILLING_EFFECT00;
		public TapjoyForm(int type):base(FORMID_TAPJOY)
		{
			type_ = type;
		}
		
		public override string ToString()
		{
			return "TapjoyForm";
		}
		
		public override bool Init()
		{
			base.Init();
			
			tapjoy_ = MyTapjoy.GetInstance();
			
			if(type_ == TYPE_GET_TAP_JOY)
			{
				balance_ = tapjoy_.GetBalance();
				// With no positive balance, Init returns Pop's result before any resources are
				// loaded.
				if(balance_ <= 0)
				{	
					return Pop();
				}
				
				resBilling_ = new bririlin.unity.ui.ResourceManager(null, null, null,null, null, null, null).SetRecordNameBits(0);
				resBilling_.Load(Storage.Read(3,false,"billing.dat"), 3);
			}
			else if(type_ == TYPE_OFFERWALL)
			{
				tapjoy_.ShowOffers();
			}

			return true;
		}
		
		public override void Draw(Graphics g)
		{
			base.Draw(g);
			// Centres a 240x240 area and shifts it 13 pixels down; for example, a 480x320 game
			// gives the origin (120, 53).
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2 + 13);
			// The finally block resets the origin even if a draw call throws.
			try {
				if(type_ == TYPE_GET_TAP_JOY)
				{ 
				// Get TAP JOY
					string title = BririlinText.LT("報告");
					int wd = WNDFLAG_BOX;
					int[] pos = DrawWindow(g,214,118,title , 6,4,7,wd);
					
					
				
				
				
				resBilling_.DrawSeb(g, (float)(pos[WNDRET_BOX_LEFT] + 4), (float)(pos[WNDRET_BOX_TOP] + 6), RESBILLING_FOUNDATION, 0);
				
				int ASSIST_BEFORE_MAX = 20 ;
				int dx = pos[WNDRET_BOX_LEFT] + 46 ;
				int dy = pos[WNDRET_BOX_TOP] + 70 ; 
				int animFrame = 0 ;
				// The jump animation stays on frame 0 for the first 20 frames and then loops; for
				// example, with 8 frames, frame_ 27 draws frame 3.
				if(frame_ >= ASSIST_BEFORE_MAX)
				{
					animFrame = frame_ ;
				}
				int jumpFrameMax = resBilling_.seb[RESBILLING_JUMP_ASSIST01].GetMaxFrame() ;
				resBilling_.seb[RESBILLING_JUMP_ASSIST01].DrawFrame(g ,(float) dx , (float) dy , resBilling_.img ,((int) (animFrame % (int)jumpFrameMax )), -1);
				
				dx = pos[WNDRET_BOX_LEFT] + 14 + 10;
				dy = pos[WNDRET_BOX_TOP] + 15;
				resBilling_.DrawSeb(g, (float)dx, (float)dy, RESBILLING_TICKET);
				resBilling_.DrawSeb(g,(float)dx + 20, (float)dy + 3, RESBILLING_GET);
				
				//なんかピカッってやりたい
				if(frame_ >= 4 && frame_ < 20 ){
					animFrame = (frame_ - 4) / 4;
					resBilling_.DrawSeb(g,(float)dx + 8,(float)dy + 8, RESBILLING_EFFECT00 , (int)animFrame);
				
					if(frame_ == 4) {
						apdat_.PlaySe(AppData.RESSOUND_SND_SE01);
					}
				}
				//資料金数値演出
				int dMoveX = 0;
				dy = pos[WNDRET_BOX_TOP] + 41 - MAKET_ITEM_GET_END_FRAME;
				g.SetColor(0, 128, 255);
				// For the first 10 frames the offset comes from Graph.Easing, called with -80, 0
				// and a span of 10; from frame 10 on it stays 0.
				if(frame_ < 10){
					dMoveX = Graph.Easing(-80,0,10,frame_, -80);
					
				}
				// The 100x16 clip hides the label while it sits to the left of the box.
				g.SetClip(117, dy, 100, 16);
				g.DrawString("ﾁｹｯﾄ " + balance_ + "枚", 167 + dMoveX,dy , Graphics.POS_HORZ_CENTER);
				g.ClearClip();
				//メッセージ演出
				if(frame_ >= MAKET_ITEM_GET_END_FRAME){
					dy = pos[WNDRET_BOX_TOP] + 41;
					// The clip height grows by one pixel per frame after frame 25, capped at the
					// space left below dy, so the message is revealed from the top down.
					int diff1 = frame_ - MAKET_ITEM_GET_END_FRAME;
					if(diff1 > (view_.GetGameHeight() - dy )){
						diff1 = view_.GetGameHeight() - dy ;
						
					}
					g.SetClip(0, dy, view_.GetGameWidth(), diff1);
					string text = BririlinText.LT("アイテムが無事に\n届きました");
					TextLayout.Draw(g,text, pos[WNDRET_BOX_LEFT] + 102 - 4,dy ,100,30,
									Graphics.GetColorOfRGB(55,55,55) ,4, 1);
					g.ClearClip();
				}
				
				if(frame_ >= MAKET_ITEM_GET_END_FRAME2 ){

					apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 
													(float)(pos[WNDRET_RIGHT] - 17), 
													(float)(pos[WNDRET_BOTTOM] - 14), 
													apdat_.resCom_.img, -1);
				}
				
				global::surface.GameView.AddTouch(2);
				}
				else if(type_ == TYPE_OFFERWALL)
				{
					// Display offerwall
				}
			}
			finally
			{
				g.SetOrigin(0, 0);
			}

		}
		
		public override bool Update()
		{
			base.Update();
			
			if(type_ == TYPE_GET_TAP_JOY)
			{
			// Get TAP JOY
				
				if(frame_ == 0) {
					// frame_ is still 0 only on the first Update, so this sound plays once at the
					// start.
					apdat_.PlaySe(AppData.RESSOUND_SND_SE01);
				}
				// The modulo wraps frame_ back to 0 instead of overflowing.
				frame_ =(frame_ + 1 )% int.MaxValue;
				
				if(frame_ >= MAKET_ITEM_GET_END_FRAME2 ){
					apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Frame();
				}
				// The first OK before frame 50 jumps to the end of the animation; an OK after that
				// subtracts the balance and closes the form.
				if( canvas_.CheckKeyPulse(bririlin.unity.ui.Canvas.KEY_OK) ){
					if(frame_ < MAKET_ITEM_GET_END_FRAME2){
						frame_ = MAKET_ITEM_GET_END_FRAME2;
					}else{
						tapjoy_.SubBalance(balance_);

						return Pop();
					}
				}
			}
			else if(type_ == TYPE_OFFERWALL)
			{
			// Display offerwall
				system.tapjoy.ui.Tapjoy.OfferState offerState = tapjoy_.GetOfferState();
				if(offerState == system.tapjoy.ui.Tapjoy.OfferState.Failed)
				{
					// Pops itself first, so the error dialog is pushed in its place.
					Pop();
					return Push(global::form.SubForm.MakeDialog(global::form.MyFormBase.LT("通信に失敗しました")));
				}
				else if(offerState == system.tapjoy.ui.Tapjoy.OfferState.Closed)
				{
					return Pop();
				}
			}

			return true;
		}
		
		public override bool Finish()
		{
			base.Finish();
			if(resBilling_ != null)
			{
				resBilling_.Dispose();
			}
			resBilling_ = null;
			
			return true;
		}

		/// <summary>
		/// Returns true only when a new reward form was pushed; it returns false for a non-positive
		/// balance or when one is already open.
		/// </summary>
		public static bool AcquireBalance()
		{
			MyTapjoy tapjoy = MyTapjoy.GetInstance();
			if(tapjoy.GetBalance() <= 0)
			{	
				return false;
			}
			FormManager formManager = FormManager.GetInstance();
			for(int i=0;i < formManager.GetFormsNum() ; i++)
			{
				FormBase form = formManager.GetForm(i);
				if(form is TapjoyForm && ((TapjoyForm)form).type_ == TapjoyForm.TYPE_GET_TAP_JOY)
				{
					return false;
				}
			}
			
			formManager.Push(new TapjoyForm(TYPE_GET_TAP_JOY));
			return true;
		}
		
		
		public static void ShowOfferwall()
		{
			MyTapjoy tapjoy = MyTapjoy.GetInstance();

			FormManager formManager = FormManager.GetInstance();
			for(int i=0;i < formManager.GetFormsNum() ; i++)
			{
				FormBase form = formManager.GetForm(i);
				if(form is TapjoyForm && ((TapjoyForm)form).type_ == TapjoyForm.TYPE_OFFERWALL)
				{
					return;
				}
			}
			formManager.Push(new TapjoyForm(TYPE_OFFERWALL));
		}
		
		
		
		public override bool CheckMainWindow()
		{
			return false;
		}
	}
}
