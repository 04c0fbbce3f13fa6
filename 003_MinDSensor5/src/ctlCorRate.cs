/*
 * Shows one row of the correlation table: a band-name label followed by six bordered value labels,
 * the Aspect values for before, during and after, then the SameFreq values for the same three
 * phases. InitializeComponent builds every label through NewLabel in one suspended layout pass.
 * SetTitleColor reads Type, so it only gives the right colour once Type is set. AllClear blanks
 * the six value labels and leaves the title as it is.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MinDSensor5
{
    /// <summary>
    /// 相関係数の一行（帯域名と前中後の値）
    /// </summary>
    public class ctlCorRate : UserControl
    {
        public Label LblTitle;
        public Label LblAspectBefore;
        public Label LblAspectDuring;
        public Label LblAspectAfter;
        public Label LblSameFreqBefore;
        public Label LblSameFreqDuring;
        public Label LblSameFreqAfter;

        /// <summary>
        /// 帯域（0:θ 1:Sα 2:Mα 3:Fα 4:β）
        /// </summary>
        public int Type { get; set; }

        public ctlCorRate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 帯域名を帯域の色にする
        /// </summary>
        public void SetTitleColor()
        {
            // The ref parameter is typed Control, so the Label field has to be copied into a
            // Control variable before it can be passed by reference.
            Control ctl = this.LblTitle;
            Common.GetFftTitleColor(this.Type, ref ctl);
        }

        /// <summary>
        /// 値をすべて消す
        /// </summary>
        public void AllClear()
        {
            this.LblAspectBefore.Text = "";
            this.LblAspectDuring.Text = "";
            this.LblAspectAfter.Text = "";
            this.LblSameFreqBefore.Text = "";
            this.LblSameFreqDuring.Text = "";
            this.LblSameFreqAfter.Text = "";
        }

        /// <summary>
        /// Every label sits at y = 0, is 18 pixels high, and is added to Controls here, so callers
        /// only need to keep the returned reference.
        /// </summary>
        private Label NewLabel(int x, int width)
        {
            Label lbl = new Label();
            lbl.BorderStyle = BorderStyle.FixedSingle;
            lbl.Location = new Point(x, 0);
            lbl.Size = new Size(width, 18);
            lbl.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(lbl);
            return lbl;
        }

        /// <summary>
        /// Each value label starts 41 pixels after the one before it but is 42 wide, so neighbours
        /// overlap by one pixel and their single borders coincide. The last label ends at 246 + 42
        /// = 288, which is the control's width.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.LblTitle = NewLabel(0, 41);
            this.LblAspectBefore = NewLabel(41, 42);
            this.LblAspectDuring = NewLabel(82, 42);
            this.LblAspectAfter = NewLabel(123, 42);
            this.LblSameFreqBefore = NewLabel(164, 42);
            this.LblSameFreqDuring = NewLabel(205, 42);
            this.LblSameFreqAfter = NewLabel(246, 42);
            this.Size = new Size(288, 18);
            this.ResumeLayout(false);
        }
    }
}
