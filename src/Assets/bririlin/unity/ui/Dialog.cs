namespace bririlin.unity.ui
{
	/// <summary>
	/// 端末のダイアログ（表示は native.util.Dialog に任せる）.
	/// 種類 0:情報 1:警告 2:エラー 3:はい/いいえ 4:はい/いいえ/取消、結果 1:OK 2:取消 4:はい 8:いいえ
	/// </summary>
	public class Dialog
	{
		private int type_;
		private string title_;
		private string text_ = string.Empty;
		private string[] buttons_ = new string[0];

		public Dialog(int type, string title)
		{
			type_ = type;
			title_ = title;
		}

		public void SetText(string text)
		{
			text_ = text;
		}

		public void SetButtons(string[] buttons)
		{
			buttons_ = buttons;
		}

		/// <summary>
		/// 表示して押されたボタンを返します。答えがなければ否定側 (OK/いいえ/取消) を返します.
		/// </summary>
		public int Show()
		{
			object[] args = new object[3 + buttons_.Length];
			args[0] = type_;
			args[1] = title_;
			args[2] = text_;
			System.Array.Copy(buttons_, 0, args, 3, buttons_.Length);
			string[] result = bririlin.unity.native.util.Dialog.ShowUnityDialog(args);
			if (result == null || result.Length == 0 || result[0] == null) {
				return type_ == 3 ? 8 : type_ == 4 ? 2 : 1;
			}
			return int.Parse(result[0]);
		}
	}
}
