/*
 * Builds a text-entry panel with a caption, a text box, and confirm and back buttons, checks the
 * entered text, and hands the result back to the canvas it was opened from. Init sets the limits
 * and layout. One of the two Show methods then makes the panel current: either it loops until end_
 * is set, or it restarts through Start and reports through a callback. ComponentAction does the
 * work. The confirm button checks length, forbidden characters, emptiness and the sequence "';",
 * then either shows a message for the failed check or stores result_ and finishes. Any other
 * action cancels with a null result.
 */
using System;

using bririlin.unity.ui;
using Dialog = bririlin.unity.native.util.Dialog;
using bririlin.unity.panel;
using bririlin.unity.util;

namespace dalviren.panel
{
    public class MainPanel : FepPanel
    {
        /// <summary>
        /// Characters rejected on confirm; SetProhibition replaces this set.
        /// </summary>
        private char[] prohibition_ = { '/', '|', '<', '>' };
        /// <summary>
        /// Name inserted into the message shown for empty input.
        /// </summary>
        private String itemName_ = "名前";
        /// <summary>
        /// Whether a changed, accepted result keeps its trailing '\x0008' mark; Init turns it off
        /// for input modes other than 2.
        /// </summary>
        private bool endMark_ = true;

        private Label lbl1;
        private TextBox txtBox;
        private Button btn;
        private Button btn2;
        private Canvas bkCanvas_;

        private int maxLength_;
        /// <summary>
        /// Pixel width of maxLength_ 'w' characters; outside Japanese this width is the length
        /// limit.
        /// </summary>
        private int maxWidth_;
        private int inputMode_ = 2;
        private bool trim_;
        /// <summary>
        /// Set when input is accepted or cancelled; the blocking Show loops on it, and
        /// ComponentAction uses it to choose between finishing and restarting.
        /// </summary>
        private bool end_;
        /// <summary>入力されたテキスト</summary>
        public String result_;
        /// <summary>入力操作前に表示されていたテキスト</summary>
        public String defaultText_;
        /// <summary>
        /// Default text as passed in, before any width truncation; returned when the user confirms
        /// without changing the text.
        /// </summary>
        public String originalText_;

        /// <summary>
        /// Soft labels of the calling canvas, saved by the callback form of Show and put back when
        /// input ends.
        /// </summary>
        private String[] bkSoftLabels_ = new String[4];

        /// <summary>
        /// Receives the accepted text, or null when input was cancelled.
        /// </summary>
        public delegate void OnFinishMethod(String result);
        private OnFinishMethod onFinishMethod_;

        /// <summary>
        /// Builds no controls; only the other constructor calls Init.
        /// </summary>
        public MainPanel()
        {
        }

        /// <summary>入力枠付きモーダルパネルを生成</summary>
        /// <param name="label">入力フォームの説明(入力フォームの上に表示される文言) </param>
        /// <param name="defaultText">入力フォームの初期値</param>
        /// <param name="maxLength">入力フォームへの入力最大文字数(初期値:14文字) </param>
        /// <param name="inputMode">入力フォームの入力モード(初期値:漢字) </param>
        /// <param name="itemName">未入力時に表示させるメッセージ（「●●を入力して下さい」）に表示させる名称(初期値 名前) </param>
        public MainPanel(String label, String defaultText, int maxLength = 14, int inputMode = 2, String itemName = null) {
            Init(label, defaultText, maxLength, inputMode, itemName);
        }

        /// <summary>入力枠付きモーダルパネルを生成</summary>
        /// <param name="label">入力フォームの説明(入力フォームの上に表示される文言) </param>
        /// <param name="defaultText">入力フォームの初期値</param>
        /// <param name="maxLength">入力フォームへの入力最大文字数(初期値:14文字) </param>
        /// <param name="inputMode">入力フォームの入力モード(初期値:漢字) </param>
        /// <param name="itemName">未入力時に表示させるメッセージ（「●●を入力して下さい」）に表示させる名称(初期値 名前) </param>
        private void Init(String label, String defaultText, int maxLength, int inputMode, String itemName)
        {
            originalText_ = defaultText;
            maxLength_ = maxLength;
            inputMode_ = inputMode;
            if (itemName != null)
                itemName_ = itemName;
            // Modes other than 2 drop the end mark and trim whitespace; SetEndMark and SetTrim
            // called afterwards override this.
            if (inputMode != 2)
            {
                endMark_ = false;
                trim_ = true;
            }

            String tText = "";
            // Example: maxLength 14 measures fourteen 'w' characters to get maxWidth_.
            for (int i = 0; i < maxLength_; i++) tText += "w";
            maxWidth_ = GetStringWidth(tText);
            // Outside Japanese, the default text is cut to the longest prefix that fits maxWidth_,
            // adding one character at a time until the width would be exceeded.
            if (!Language.Japanese())
            {
                String newDefaultText = "";
                for (int i = 0; i < defaultText.Length; i++)
                {
                    tText = newDefaultText + defaultText[i];
                    if (GetStringWidth(tText) > maxWidth_) break;
                    newDefaultText = tText;
                }
                defaultText = newDefaultText;
            }

            lbl1 = new Label(label);
            txtBox = new TextBox(defaultText, 20, 1, 0);
            txtBox.SetInputMode(inputMode);
            txtBox.SetMaxLength(maxLength);
            btn = new Button("決定");
            btn2 = new Button("戻る");
            // Read back from the text box after truncation, so the unchanged-text test on confirm
            // compares against what the box actually held.
            defaultText_ = txtBox.GetText();

            // With no layout manager, controls are placed by absolute coordinates around the panel
            // centre, the two buttons 4 pixels either side of it.
            SetLayoutManager(null);
            lbl1.SetLocation(GetWidth() / 2 - lbl1.GetWidth() / 2, GetHeight() / 2 - lbl1.GetHeight() - 16);
            txtBox.SetLocation(GetWidth() / 2 - txtBox.GetWidth() / 2, GetHeight() / 2 - 16 + 4);
            btn.SetLocation(GetWidth() / 2 - btn.GetWidth() - 4, GetHeight() / 2 + txtBox.GetHeight() - 16 + 8);
            btn2.SetLocation(GetWidth() / 2 + 4, GetHeight() / 2 + txtBox.GetHeight() - 16 + 8);

            Add(lbl1);
            Add(txtBox);
            Add(btn);
            Add(btn2);
            // The panel listens to its own components, so button presses reach ComponentAction.
            SetComponentListener(this);
        }

        /// <summary>
        /// 入力枠付きモーダルパネルをモーダル表示し、入力が終わるまで処理をブロックします。
        /// </summary>
        /// <param name="canvas">入力終了後に戻るキャンバス</param>
        /// <returns>入力された文字列(キャンセルの場合はnull)</returns>
        [Obsolete("入力パネルはiPhone対応に向けて処理をブロックさせず、第二引数にイベントハンドラを指定する方式に書き換えてください。")]
        public virtual String Show(Canvas canvas)
        {
            bkCanvas_ = canvas;
            // Blocks the caller: Show() is called repeatedly with Sleep(1) between rounds until
            // ComponentAction sets end_.
            Display.SetCurrent(this);
            SetSoftLabel(0, "");
            SetSoftLabel(1, "");
            end_ = false;
            while (!end_)
            {
                Show();
                IApplication.Sleep(1);
            }
            return result_;
        }
        public virtual void Show(Canvas canvas, OnFinishMethod onFinishMethod)
        {
            bkCanvas_ = canvas;
            // Saves the canvas's four soft labels and blanks them while the panel is up;
            // ComponentAction restores them when input ends.
            bkSoftLabels_[0] = canvas.GetSoftLabel(0);    
            bkSoftLabels_[1] = canvas.GetSoftLabel(1);
            bkSoftLabels_[2] = canvas.GetSoftLabel(2);
            bkSoftLabels_[3] = canvas.GetSoftLabel(3);
            canvas.SetSoftLabel("", "", null, null);
            canvas.UpdateSoftLabel();
            Display.SetCurrent(this);
            end_ = false;
            this.onFinishMethod_ = onFinishMethod;
            // Returns at once; the result arrives later through onFinishMethod.
            Start();
        }

        #region ComponentListener メンバ

        public override void ComponentAction(Component c, int type, int param)
        {
            int errorType = 0;
            // Only type 1 events are handled: the confirm button checks the text, and any other
            // component sending type 1 cancels.
            if (type == 1)
            {
                if(c == btn){
                    // Newlines become spaces before any check.
                    String str = txtBox.GetText().Replace('\n', ' ');
                    if (trim_) str = str.Trim();
                    errorType = 0;
                    // Japanese compares GetStringLength against maxLength_; other languages
                    // compare pixel width against maxWidth_.
                    if (Language.Japanese())
                    {
                        if (GetStringLength(str) > maxLength_) errorType = 1;
                    }
                    else
                    {
                        if (GetStringWidth(str) > maxWidth_) errorType = 1;
                    }
                    // The checks run in sequence, and a later failing check overwrites an earlier
                    // one, so only the last failure is reported; e.g. "a/';" sets 2, then 4, and
                    // shows the "';" message.
                    for (int i = 0; i < prohibition_.Length; i++)
                    {
                        if (str.IndexOf(prohibition_[i]) != -1)
                        {
                            errorType = 2;
                            break;
                        }
                    }
                    // Text made only of '\x0008' marks and whitespace counts as empty.
                    if (java.lang.StringEx.Length(str.Trim(new char[] { '\x0008' }).Trim()) == 0)
                    {
                        errorType = 3;
                    }
                    if (str.Contains("';")){
                        errorType = 4;
                    }
                    if(errorType == 0){
                        result_ = str;
                        // Unchanged text returns originalText_ with no mark appended; changed text
                        // gets a '\x0008' appended, e.g. "Jiro" becomes "Jiro\x0008".
                        if (result_.Equals(defaultText_)){
                            result_ = originalText_;
                        } else {
                            result_ += "\x0008";
                        }
                        // With the end mark disabled, every trailing '\x0008' is stripped,
                        // including any carried in originalText_.
                        while (!endMark_ && result_.EndsWith("\x0008"))
                        {
                            result_ = java.lang.StringEx.SubstringJ(result_, 0, java.lang.StringEx.Length(result_) - 1);
                        }
                        Display.SetCurrent(bkCanvas_);
                        end_ = true;
                    } else if (errorType == 1){
                        // The Japanese message states half of maxLength_ in full-width characters,
                        // e.g. 14 gives 7. Modes other than 2 state maxLength_ itself, and other
                        // languages get a generic message to shorten the text.
                        int len = maxLength_;
                        if (Language.Japanese()) len /= 2;
                        String text = "全角<0>文字以内にして下さい";
                        if (inputMode_ != 2)
                        {
                            text = "<0>文字以内にして下さい";
                            len = maxLength_;
                        }
                        if (!Language.Japanese()){
                            text = "内容を短くして下さい";
                        }
                        Dialog dialog = new Dialog(1, "ﾒｯｾｰｼﾞ");
                        dialog.SetText(StringUtil.Replace(
                            Language.TranslateText(text, true), 
                            java.lang.JString.ValueOf(len)
                        ));
                        dialog.Show();
                    } else if (errorType == 2){
                        Dialog dialog = new Dialog(1, "ﾒｯｾｰｼﾞ");
                        String tText = "";
                        // Lists the forbidden characters separated by spaces, e.g. "/ | < >" for
                        // the defaults.
                        for (int i = 0; i < prohibition_.Length; i++)
                        {
                            if (java.lang.StringEx.Length(tText) > 0)
                                tText += " ";
                            tText += prohibition_[i];
                        }
                        dialog.SetText(StringUtil.Replace(
                             Language.TranslateText("システムの都合上 <0> は使えません", true),
                             tText
                        ));
                        dialog.Show();
                    }else if (errorType == 3){
                        Dialog dialog = new Dialog(1, "ﾒｯｾｰｼﾞ");
                        dialog.SetText(StringUtil.Replace(
                            Language.TranslateText("<0>を入力して下さい", true),
                            itemName_
                        ));
                        dialog.Show();
                    }else if (errorType == 4){
                        Dialog dialog = new Dialog(1, "ﾒｯｾｰｼﾞ");
                        dialog.SetText(StringUtil.Replace(
                             Language.TranslateText("システムの都合上 <0> は使えません", true),
                             "';"
                        ));
                        dialog.Show();
                    }
                }else{
                    // Cancel: result_ is null, and the calling canvas is made current again.
                    result_ = null;
                    Display.SetCurrent(bkCanvas_);
                    end_ = true;
                }
            }
	        // On finish, the callback, if set, receives result_ and the saved soft labels go back
	        // on the canvas; otherwise Start runs again, so the panel keeps taking input after a
	        // message.
	        if (end_){
                if(this.onFinishMethod_ != null){
                   this.onFinishMethod_(result_);
                }
                bkCanvas_.SetSoftLabel(bkSoftLabels_[0], bkSoftLabels_[1], bkSoftLabels_[2], bkSoftLabels_[3]);
	        }else{
		        Start();
	        }
        }

        #endregion
        #region メソッド・プロパティ定義

        /// <summary>入力チェックの禁止文字を定義した配列を設定する</summary>
        /// <param name="words">入力チェックの禁止文字を定義した配列</param>
        public void SetProhibition(char[] words)
        {
            // Null empties the set, so no character is rejected.
            if (words == null)
            {
                prohibition_ = new char[0];
                return;
            }
            // Copies the array, so later changes to the caller's array do not affect the check.
            prohibition_ = new char[words.Length];
            java.lang.JSystem.Arraycopy(words, 0, prohibition_, 0, words.Length);
        }

        /// <summary>
        /// 入力フォームの種別を設定する
        /// </summary>
        /// <param name="name">未入力時のメッセージに表示させる名称</param>
        public void SetItemName(String name) {
	        this.itemName_ = name;
        }

        /// <summary>
        /// 入力後に終端を示す文字（\b）を付加する設定を行う。<br />
        /// 初期値は付加する設定になっている。
        /// </summary>
        /// <param name="enable">true:付加する設定、false:付加しない設定</param>
        public void SetEndMark(bool enable)
        {
            // Takes effect on the next confirm and overrides the default Init chose from the input
            // mode.
            this.endMark_ = enable;
        }

        /// <summary>
        /// 文字列のトリムする設定を行う。<br />
        /// 初期値はトリムしない。
        /// </summary>
        /// <param name="enable">true:トリムする設定、false:トリムしない設定</param>
        public void SetTrim(bool enable)
        {
            // Overrides the trim setting Init derives from the input mode; it applies to the text
            // checked on confirm.
            this.trim_ = enable;
        }

        private int GetStringWidth(String str)
        {
            // A new Font is created and disposed for every measurement, including each step of the
            // truncation loop in Init.
            Font f = new Font();
            int width = f.StringWidth(str);
            f.Dispose();
            return width;
        }
        #endregion
    }
}
