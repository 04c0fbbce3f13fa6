using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MinDSensor5
{
    /// <summary>
    /// 測定時間全体を表す帯と、キーを押した秒のマーク
    /// </summary>
    public class Frm_ALPHA : Form
    {
        private static Frm_ALPHA _instance;
        private Panel panel1;
        private List<Marking> _markings = new List<Marking>();

        private Frm_ALPHA()
        {
            InitializeComponent();
        }

        public static Frm_ALPHA GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Frm_ALPHA();
            }
            return _instance;
        }

        /// <summary>
        /// 指定した秒の位置にマークを付ける
        /// </summary>
        public void AddMarking(int index)
        {
            Marking marking = new Marking(index);
            marking.Line.Location = new Point((int)(index * Frm_MAINWIND.GetInstance().GetOneSecMemWidth()), 0);
            marking.Line.Height = this.panel1.Height;
            this.panel1.Controls.Add(marking.Line);
            this._markings.Add(marking);
        }

        /// <summary>
        /// マークをすべて消す
        /// </summary>
        public void ClearMarkings()
        {
            foreach (Marking marking in this._markings)
            {
                marking.Enabled = false;
                this.panel1.Controls.Remove(marking.Line);
            }
            this._markings.Clear();
        }

        /// <summary>
        /// 帯の左端の秒
        /// </summary>
        public int PanelLocationIndex()
        {
            return 0;
        }

        /// <summary>
        /// 帯の右端（最新）の秒
        /// </summary>
        public int PanelRightLocationIndex()
        {
            return DataManager.GetInstance(Channel.Ch1).NowIndex;
        }

        private void Frm_ALPHA_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Visible = false;
                e.Cancel = true;
            }
        }

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.SuspendLayout();
            this.panel1.BackColor = Color.White;
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(668, 40);
            this.ClientSize = new Size(668, 40);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "Frm_ALPHA";
            this.ShowInTaskbar = false;
            this.Text = "α";
            this.FormClosing += new FormClosingEventHandler(this.Frm_ALPHA_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
