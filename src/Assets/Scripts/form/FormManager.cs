/*
 * Runs the app's form loop at a target of 20 frames per second through one lazily created shared
 * instance. Before each update it checks the top form and compares it with the top form, type and
 * character saved on the previous frame. This lets it delay a talk sub form whose character
 * changed and stamp when touch was blocked on arriving from the game form. Each update advances a
 * wrapping loop counter, and the quit request goes to the SDK or to a confirmation dialog.
 */
using UnityEngine;

using java.lang;

using bririlin;
using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.util;
using bririlin.unity.ui;
using Dialog = bririlin.unity.native.util.Dialog;

using main;

namespace form {
	public class FormManager : FormManagerBase {

//---------------------[private変数]---------------------

		private static FormManager instance_ = null;







		private int lastTopFormId_ = -1;			//直近のTopフォーム
		private int lastTopFormType_ = -1;			//[talk用]直近のTopフォーム・タイプ
		private int lastTopFormChara_ = -1;		//[talk用]直近のTopフォーム・キャラ



		public int loopCounter_ = 0;			//パス個数カウンタ
		private int selectKeyWait_ = 0;			//キー入力抑止の時間

//---------------------[public 関数]---------------------

		internal	FormManager() : base() {
			SetTargetFps(20);
			this.lastTopFormId_ = -1;
			this.lastTopFormType_ = -1;
		}

		public static FormManager GetInstance() {

			if (instance_ == null) {
				instance_ = new FormManager();
			}
			return instance_;
		}

		public override void		Resume() {
			base.Resume();
		}

		protected override void	PreUpdate() {
			base.PreUpdate();

			//[TOPフォーム・チェック・サブ]
			FormBase		top		= this.GetTopForm();
			if (top.GetId() == AppData.FORMID_SUB) {
				SubForm	sform	= (SubForm)top;

				//会話中の「人物違い」を検出する
				if (top.GetId() == this.lastTopFormId_ && sform.type_ == SubForm.TYPE_TALK && sform.type_ == this.lastTopFormType_ && sform.humanCharaIndex_ != this.lastTopFormChara_) {
					sform.wait_ = 5;
				}
				//[talk-touch可能]
				if (this.lastTopFormId_ == AppData.FORMID_GAME && sform.type_ == SubForm.TYPE_TALK) {
					sform.touchInvalidTime_	= JSystem.CurrentTimeMillis();
				}

				// Type and character are saved only while a sub form is on top.
				this.lastTopFormType_ = sform.type_;
				this.lastTopFormChara_ = sform.humanCharaIndex_;
			}

			//---------------[履歴記録]------------
			this.lastTopFormId_	= top.GetId();
		}


		protected override void	Updated() {
			AppData	appData	= AppData.GetInstance();

			// The counter wraps before overflow: at int.MaxValue - 1, adding 1 gives int.MaxValue,
			// and the modulo turns that into 0.
			loopCounter_ = (loopCounter_ + 1) % int.MaxValue;

			base.Updated();
		}

		protected override void	PreDraw() {
			base.PreDraw();
		}

		protected override void	Drawn() {
			base.Drawn();
		}




		protected override bool	DoTerminationDialog() {
			Debug.LogWarning("DoTerminationDialog");
			// With the SDK quit flag set, the dialog is skipped and false is returned.
			if (GameDefines.B_NeedCallSDKQuit) {
				TalkingDataGA.DoSDKCallQuit();
				return false;
			}

			Dialog	dialog	= new Dialog(
					3
					, "確認");

			dialog.SetText("ゲームを終了します");

			
			// Only a Show() result of 4 returns true; any other result returns false.
			if (dialog.Show() == 4) {
				return true;
			}
			return false;
		}


	}
}
