/*
 * Shows a two-page high-score screen: page 0 holds the best clear points and page 1 the best money
 * up to AppData.ENDING_YEAR, each with the holder's name and score. Init picks a random eligible
 * customer character and loads an event resource set; Draw uses its sprites and Finish disposes
 * it. Update flips pages with left/right and pops the form on the back soft label. Draw moves the
 * origin to centre a 240-square layout and hands off to _draw.
 */
using data;
using game;
using java.lang;
using java.util;
using bririlin.common;
using bririlin.common.cfg;
using bririlin.unity;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using GameView = surface.GameView;

namespace form
{
	public class RankForm : MyFormBase
	{
		private const int STATE_TOP = 0;

		private const int RESEVENT_SEB_BG = 0;

		private const int RESEVENT_SEB_CHARA = 1;

		private const int RESEVENT_SEB_BOX = 1;

		private const int RESEVENT_SEB_MINIHAPPY = 2;

		/// <summary>
		/// frame_ drives the arrows and the walking figure; frame2_ cycles through the frames of
		/// event sprite 2.
		/// </summary>
		private int frame_;

		private int frame2_;

		/// <summary>
		/// 0 for points and 1 for money; Update keeps it in that range.
		/// </summary>
		private int page_;

		/// <summary>
		/// Character index used for the walking figure, or -1 when Init found no candidate.
		/// </summary>
		private int chara_;

		private int state_;

		private ResourceManager resEvent_;

		/// <summary>
		/// Soft label ids indexed by state_; only the STATE_TOP row exists.
		/// </summary>
		private static readonly int[][] softLabels_ = new int[1][]
		{
			new int[2]
			{
				AppData.SOFT_NONE,
				AppData.SOFT_MODORU
			}
		};

		public RankForm()
			: base(AppData.FORMID_RANK)
		{
		}

		public override string ToString()
		{
			return "RankForm:" + state_;
		}

		public override bool Init()
		{
			base.Init();
			Vector vector = new Vector();
			// A character is a candidate when its SYSSAVEB_CHARAS entry is positive, it has the
			// customer flag and it lacks the special flag.
			for (int i = 0; i < apdat_.sysSave_.bins[AppData.SYSSAVEB_CHARAS].Length; i++)
			{
				if (apdat_.sysSave_.bins[AppData.SYSSAVEB_CHARAS][i] <= 0 || !apdat_.characters_[i].Check(Character.FLAG_CUSTOMER) || apdat_.characters_[i].Check(Character.FLAG_SPECIAL))
				{
					continue;
				}
				vector.AddElement(new JInteger(i));
			}
			chara_ = -1;
			if (vector.Size() > 0)
			{
				int index = AppData.Random(vector.Size());
				chara_ = ((JInteger)vector.ElementAt(index)).IntValue();
			}
			resEvent_ = new ResourceManager("img2.inf", "seb2.inf", null, null, null, null, null);
			resEvent_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_EVENT), 3);
			ChangeState(STATE_TOP);
			return true;
		}

		public override bool Update()
		{
			base.Update();
			frame_ = (frame_ + 1) % int.MaxValue;
			if (state_ == STATE_TOP)
			{
				if (canvas_.CheckKeyRepeat(Canvas.KEY_LEFT))
				{
					// Adding 2 keeps the value non-negative, so page 0 goes to 1 and page 1 goes
					// to 0.
					page_ = (page_ - 1 + 2) % 2;
				}
				else if (canvas_.CheckKeyRepeat(Canvas.KEY_RIGHT))
				{
					page_ = (page_ + 1) % 2;
				}
				else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					return formMan_.Pop();
				}
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			int x = 0;
			int y = 13;
			// Centres the 240-square layout in the game view and moves it 13 pixels down; the
			// finally block restores the origin even if drawing throws.
			x += (view_.GetGameWidth() - 240) / 2;
			y += (view_.GetGameHeight() - 240) / 2;
			g.SetOrigin(x, y);
			try
			{
				_draw(g);
			}
			finally
			{
				g.SetOrigin(0, 0);
			}
		}

		private void _draw(Graphics g)
		{
			Font font = g.GetFont(null);
			long netHighScore = apdat_.GetNetHighScore();
			long highScore = apdat_.GetHighScore();
			if (page_ == 1)
			{
				netHighScore = apdat_.GettMoneyNetHighScore();
				highScore = apdat_.GetMoneyHighScore();
			}
			if (state_ == STATE_TOP)
			{
				apdat_.DrawWindow(g, 200, 170, 0, "ハイスコア " + (page_ + 1) + "/" + 2);
				GameView.AddTouch(g, 1, 44 - frame_ % 20 / 5, 42, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 3, GameView.KEYID_LEFT);
				GameView.AddTouch(g, 1, 193 + frame_ % 20 / 5, 42, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 1, GameView.KEYID_RIGHT);
				string text = "最高クリアポイント";
				if (page_ == 1)
				{
					text = AppData.ENDING_YEAR + "年までの最高資金";
				}
				int num3 = -9;
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(text, 120f - font.StringWidthF(text) / 2f, 68 + num3);
				num3 = 76;
				resEvent_.DrawSeb(g, 29f, num3 + 2, 0);
				resEvent_.DrawSeb(g, 29f, num3 + 2, 2, frame2_);
				// Wraps at the sprite's frame count, so the animation loops.
				frame2_ = (frame2_ + 1) % resEvent_.seb[2].GetMaxFrame();
				string text2 = apdat_.sysSave_.strs[AppData.SYSSAVES_HIGHSCORE_NAME + page_];
				// The walking figure and its speech balloon appear only when the saved name
				// differs from its default entry.
				if (!text2.Equals(AppData.defSysSaveS_[AppData.SYSSAVES_HIGHSCORE_NAME + page_]))
				{
					int maxFrame = apdat_.resBody_.seb[AppData.RESBODY_WALK_D].GetMaxFrame();
					// Character 53 is drawn 2 pixels higher than the others.
					if (chara_ == 53)
					{
						num3 = 74;
					}
					apdat_.DrawHuman(g, 120, num3 + 81, AppData.RESBODY_WALK_D, frame_ % maxFrame, Human.TYPE_CUSTOMER, apdat_.characters_[chara_]);
					apdat_.DrawFukidashi(g, 120, num3 + 81 - 30, AppData.FUKIDASHI_MANZOKU5, frame_, 0);
				}
				num3 = 72;
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
				g.DrawString(text2, 120f - font.StringWidthF(text2) / 2f, 94 + num3);
				num3 = 68;
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString("ﾊｲｽｺｱ", 58f, 118 + num3);
				string text3 = string.Empty;
				// Page 0 shows the score with unit P and page 1 shows it through YEN; the number
				// is right-aligned at x 186.
				if (page_ == 0)
				{
					text3 = UNI("P", highScore);
				}
				else if (page_ == 1)
				{
					text3 = YEN(highScore);
				}
				g.SetColor(Graphics.GetColorOfRGB(200, 100, 60));
				g.DrawString(text3, 186f - font.StringWidthF(text3), 118 + num3);
			}
		}

		public override bool Resume()
		{
			base.Resume();
			return true;
		}

		public override bool Finish()
		{
			base.Finish();
			// resEvent_ is disposed and cleared so the resources loaded in Init are released.
			if (resEvent_ != null)
			{
				resEvent_.Dispose();
			}
			resEvent_ = null;
			return true;
		}

		private void ChangeState(int state)
		{
			state_ = state;
			SetSoftLabel();
		}

		private void SetSoftLabel()
		{
			int[] labels = softLabels_[state_];
			if (labels != null)
			{
				int left = labels[0];
				int right = labels[1];
				SetSoftLabel(AppData.softLabels_[left], AppData.softLabels_[right], null, null);
			}
		}

		/// <summary>
		/// Returns 0 for every type, so this form exposes none of the base settings values.
		/// </summary>
		public override int GetTouchValue(int type, int index)
		{
			return 0;
		}

		public override void SetTouchValue(int type, int value)
		{
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
