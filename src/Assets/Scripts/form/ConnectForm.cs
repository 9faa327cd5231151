namespace form
{
    using bririlin.unity.ui;

    /// <summary>
    /// 購入のための通信中に画面へ重ねる表示
    /// </summary>
    public class ConnectForm
    {
        public static void DrawConnect(Graphics g)
        {
            g.SetRenderMode(1, 0x80);
            g.SetColor(0, 0, 0);
            g.FillRect(0f, 0f, 240f, 400f);
            g.SetRenderMode();
            g.SetColor(Graphics.GetColorOfRGB(0xff, 0xff, 0xff));
            g.DrawString(MyFormBase.LT("通信中..."), 120f, 120f, Graphics.POS_HORZ_CENTER);
        }
    }
}
