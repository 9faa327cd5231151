using bririlin.unity.ui;
using bririlin.unity.surface;

namespace bririlin.unity.form {

	/**
	 * FormManagerBase のスタックに積まれて処理される画面の基底です。
	 */
	public abstract class FormBase : TouchValueAccessor
	{
		/** 処理モード (FormManagerBase.MODE_*) */
		public int formProcMode_ = FormManagerBase.MODE_INIT;
		/** 管理しているマネージャ */
		public FormManagerBase formManager_;
		/** ソフトラベル (左, 右, 3, 4) */
		public string leftSoftLabel_ = string.Empty, rightSoftLabel_ = string.Empty, softLabel3_, softLabel4_;
		/** 描画フレームレート (-1:マネージャの値) */
		public int frameRate_ = -1;
		/** 更新フレームレート (-1:描画と同じ) */
		public int updateFrameRate_ = -1;
		/** 連続して Update() した回数 */
		public int continuousUpdate_;
		/** コマ落ちした分を Update() で取り戻す */
		public bool frameSkip_;

		private int id_;

		protected FormBase(int id)
		{
			id_ = id;
		}

		public int GetId()
		{
			return id_;
		}

		public int GetProcessMode()
		{
			return formProcMode_;
		}

		/** スタックにあって終了していない */
		public bool IsAlive()
		{
			return formManager_ != null && formManager_.GetFormIndex(this) != -1 && formProcMode_ != FormManagerBase.MODE_FINISH;
		}

		/** ソフトラベルを設定し、最上部ならすぐ表示します。 */
		public void SetSoftLabel(string left, string right, string label3, string label4)
		{
			leftSoftLabel_ = left;
			rightSoftLabel_ = right;
			softLabel3_ = label3;
			softLabel4_ = label4;
			if (formManager_ != null && formManager_.GetTopForm() == this)
			{
				Canvas.GetInstance().SetSoftLabel(left, right, label3, label4);
			}
		}

		public virtual bool Init()
		{
			return true;
		}

		/** true を返すと描画に進みます。 */
		public virtual bool Update()
		{
			return true;
		}

		public virtual void Draw(Graphics g)
		{
		}

		public virtual bool Finish()
		{
			return true;
		}

		public virtual bool Resume()
		{
			return true;
		}

		/** 下に積まれていても描画されるメイン画面かどうか */
		public virtual bool CheckMainWindow()
		{
			return false;
		}

		/** アプリのイベントを処理したら true */
		public virtual bool ProcessEvent(AppEvent evt)
		{
			return false;
		}

		/** 戻るキーを処理したら true */
		public virtual bool ProcessBackKey()
		{
			return false;
		}

		public virtual int GetTouchValue(int type, int index)
		{
			return 0;
		}

		public virtual void SetTouchValue(int type, int value)
		{
		}
	}
}
