using System.Drawing;
using System.Windows.Forms;

namespace MinDSensor5
{
    /// <summary>
    /// 前・中・後それぞれの帯域の割合の棒グラフ（チャンネルごと）
    /// </summary>
    public class Frm_RESULT1 : Form
    {
        public Bitmap picBefore = new Bitmap(90, 120);
        public Bitmap picDuring = new Bitmap(90, 120);
        public Bitmap picAfter = new Bitmap(90, 120);
        private int _channelNumber;
        private PictureBox[] _pictureBoxes = new PictureBox[3];

        public Frm_RESULT1(int channelNumber)
        {
            _channelNumber = channelNumber;
            Bitmap[] bitmaps = { picBefore, picDuring, picAfter };
            for (int i = 0; i < 3; i++)
            {
                _pictureBoxes[i] = new PictureBox();
                _pictureBoxes[i].Location = new Point(i * 94, 0);
                _pictureBoxes[i].Size = bitmaps[i].Size;
                _pictureBoxes[i].Image = bitmaps[i];
                this.Controls.Add(_pictureBoxes[i]);
            }
            this.ClientSize = new Size(278, 120);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.Text = "Ch" + channelNumber;
            this.FormClosing += new FormClosingEventHandler(this.Frm_RESULT1_FormClosing);
            UpdateData();
        }

        /// <summary>
        /// グラフを描き直す
        /// </summary>
        public void UpdateData()
        {
            SettingManager sm = SettingManager.GetInstance();
            int before = sm.BeforeTime;
            int during = sm.BeforeTime + sm.DuringTime;
            DrawPhase(picBefore, "Before", 0, before);
            DrawPhase(picDuring, "During", before, during);
            DrawPhase(picAfter, "After", during, during + sm.AfterTime);
            foreach (PictureBox pictureBox in _pictureBoxes)
            {
                pictureBox.Invalidate();
            }
        }

        /// <summary>
        /// 印刷の評価１のVALUEと同じ範囲の θ～β の割合を描く。まだ始まっていない区間は空白。
        /// </summary>
        private void DrawPhase(Bitmap bmp, string title, int start, int end)
        {
            int nowIndex = DataManager.GetInstance(Channel.Ch1).NowIndex;
            DataManager dm = DataManager.GetInstance(_channelNumber);
            Color[] colors = { SettingManager.BLUE, SettingManager.LIGHT_BLUE, SettingManager.GREEN, SettingManager.YELLOW, SettingManager.PINK };
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.DrawString(title, SystemFonts.DefaultFont, Brushes.Black, 2, 2);
                g.DrawLine(Pens.Black, 5, 115, 85, 115);
                if (nowIndex <= start || dm.GetDataCount() <= start)
                {
                    return;
                }
                int last = end - 1;
                if (last > nowIndex - 1)
                {
                    last = nowIndex - 1;
                }
                for (int type = 0; type < 5; type++)
                {
                    int height = (int)(dm.GetValue(start, last, type) * 0.95f);
                    using (SolidBrush brush = new SolidBrush(colors[type]))
                    {
                        g.FillRectangle(brush, 8 + type * 15, 115 - height, 12, height);
                    }
                    g.DrawRectangle(Pens.Black, 8 + type * 15, 115 - height, 12, height);
                }
            }
        }

        private void Frm_RESULT1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Visible = false;
                e.Cancel = true;
            }
        }
    }
}
