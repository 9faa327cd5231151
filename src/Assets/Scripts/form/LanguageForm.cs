namespace form
{
    using System.Threading;
    using bririlin.unity.surface;
    using bririlin.unity.ui;
    using bririlin.unity.util;
    using surface;

    /// <summary>
    /// 言語切り替えボタン（タイトル画面の右上）
    /// </summary>
    public class LanguageForm
    {
        private static int VALUE_LANGUAGE = 0x00ff0000;
        private static ThreadStart changed_;

        public static void DrawButton(Graphics g, ThreadStart changed, int y)
        {
            changed_ = changed;
            string[][] files = Language.GetSystemLanguagePackFiles();
            string title = files[GetCurrent(files)][0];
            g.SetColor(Graphics.GetColorOfRGB(0x33, 0x23, 0x12));
            g.FillRect(178f, (float)y, 60f, 16f);
            g.SetColor(Graphics.GetColorOfRGB(0xff, 0xff, 0xff));
            g.DrawString(title, 208f, (float)(y + 2), Graphics.POS_HORZ_CENTER);
            GameView.AddTouch(g, GameView.ID_KEYCLICK, 178, y, 60, 16, VALUE_LANGUAGE);
        }

        public static bool OnTouchEvent(TouchEvent e)
        {
            if (e.component.id != GameView.ID_KEYCLICK || e.component.value != VALUE_LANGUAGE)
            {
                return true;
            }
            if (e.type == TouchEvent.TYPE_CLICK)
            {
                string[][] files = Language.GetSystemLanguagePackFiles();
                Language.SetLanguagePack(files[(GetCurrent(files) + 1) % files.Length][1]);
                if (changed_ != null)
                {
                    changed_();
                }
            }
            return false;
        }

        private static int GetCurrent(string[][] files)
        {
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i][1] == Language.GetLanguagePackFile())
                {
                    return i;
                }
            }
            return 0;
        }
    }
}
