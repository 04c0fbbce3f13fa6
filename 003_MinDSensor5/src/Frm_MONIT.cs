/*
 * Shows a small always-on-top monitor for one sample: a face image picked from the sample's PEAK
 * value and two color bars for its HUM (EL) and KINDEN (EMG) values. DrawAndChangeForm looks the
 * sample up by index in the chosen channel's DataManager and colors the bars through Common.
 * UpdateMonit(UnitData) instead takes the sample directly, colors the bars with its own thresholds
 * and then updates the face as well. Closing always hides the window and only lets it close when
 * the main window's CanKill is true.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MinDSensor5
{
    /// <summary>
    /// 計測画面で顔、EL、EMGを表すフォーム
    /// </summary>
    public class Frm_MONIT : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox picFace1;
        private System.Windows.Forms.PictureBox picEl;
        private System.Windows.Forms.PictureBox picEmg;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Frm_MONIT()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 読み込み時にPictureを最前面に移動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Frm_MONIT_Load(object sender, EventArgs e)
        {
            // picEl and picEmg sit in panel1 with the two labels; bringing them forward puts the
            // color bars on top within that panel.
            picEl.BringToFront();
            this.picEmg.BringToFront();
        }

        /// <summary>
        /// FORMを描画し、モニター画面を更新
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="channelNumber">ch番号</param>
        internal void DrawAndChangeForm(int index,int channelNumber)
        {
            // Both steps read the same index from the same channel, so the face and the bars
            // describe one sample.
            this.ChangeIdle(index,channelNumber);
            this.UpdateMonit(index,channelNumber);
        }
        /// <summary>
        /// 顔をIdleをもとに表示の切り替え
        /// </summary>
        private void ChangeIdle(int index,int channelNumber)
        {
            DataManager dm = null;
            // Any channel number other than Ch1 falls through to Ch2.
            if (channelNumber == Channel.Ch1)
            {
                dm = DataManager.GetInstance(Channel.Ch1);
            }
            else
            {
                dm = DataManager.GetInstance(Channel.Ch2);
            }

           
            // index must be a valid position in ReceiveDataArray; no bounds check is made here.
            UnitData ud =  dm.ReceiveDataArray[index];
            int peak = ud.PEAK;

            // The bands cover 4 to 23 without gaps, so PEAK 8 is light blue and 9 is green.
            if (peak >= 4 && peak <= 6)
            {
                /* IDLEが４－６は青顔にする */
                this.picFace1.Image = Properties.Resources.R_IDLE_BLUE;
                    
            }
            else if (peak >= 7 && peak <= 8)
            {
                    /* IDLEが７－８は水色にする*/
                    this.picFace1.Image = Properties.Resources.R_IDLE_LBLUE;
            }
            else if (peak >= 9 && peak <= 11)
            {
                    /* IDLEが９－１１は緑にする*/
                    this.picFace1.Image = Properties.Resources.R_IDLE_GREEN;
            }
            else if (peak >= 12 && peak <= 14)
            {
                    /* IDLEが１２－１４は黄色にする*/
                    this.picFace1.Image = Properties.Resources.R_IDLE_YELLOW;
            }
            else if (peak >= 15 && peak <= 23)
            {
                    /* IDLEが１５－２３はピンクにする*/
                    this.picFace1.Image = Properties.Resources.R_IDLE_PINK;
            }
            else
            {
                /* それ以外は灰色にする*/
                this.picFace1.Image = Properties.Resources.R_IDLE_GRAY;
            }

            // Repeats the ordering done in Load after the face image changes.
            this.picEl.BringToFront();
            this.picEmg.BringToFront();
        }

        /// <summary>
        /// ELとEMG部分の更新
        /// </summary>
        private void UpdateMonit(int index,int channelNumber)
        {

            DataManager dm = null;
            if (channelNumber == Channel.Ch1)
            {
                dm = DataManager.GetInstance(Channel.Ch1);
            }
            else
            {
                dm = DataManager.GetInstance(Channel.Ch2);
            }


            // Only the bars change here; the face is updated by ChangeIdle, which
            // DrawAndChangeForm calls first.
            UnitData ud = dm.ReceiveDataArray[index];

            this.picEl.BackColor = Common.GetELColor(ud.HUM);
            this.picEmg.BackColor = Common.GetEMGColor(ud.KINDEN);
          

        }


        private void Frm_MONIT_FormClosing(object sender, FormClosingEventArgs e)
        {
         
                // The window is hidden before the check, so even a cancelled close removes it from
                // view; with CanKill true the close then proceeds.
                this.Visible = false;

                if (Frm_MAINWIND.GetInstance().CanKill == false)
                {
                    e.Cancel = true;
                }


            
        }

       
        /// <summary>
        /// 顔をIdleをもとに表示の切り替え
        /// </summary>
        private void ChangeIdle(UnitData data)
        {
            // Uses the same PEAK bands as the index-based overload, applied to a sample passed in
            // directly.
            int peak = data.PEAK;

            if (peak >= 4 && peak <= 6)
            {
                /* IDLEが４－６は青顔にする */
                this.picFace1.Image = Properties.Resources.R_IDLE_BLUE;

            }
            else if (peak >= 7 && peak <= 8)
            {
                /* IDLEが７－８は水色にする*/
                this.picFace1.Image = Properties.Resources.R_IDLE_LBLUE;
            }
            else if (peak >= 9 && peak <= 11)
            {
                /* IDLEが９－１１は緑にする*/
                this.picFace1.Image = Properties.Resources.R_IDLE_GREEN;
            }
            else if (peak >= 12 && peak <= 14)
            {
                /* IDLEが１２－１４は黄色にする*/
                this.picFace1.Image = Properties.Resources.R_IDLE_YELLOW;
            }
            else if (peak >= 15 && peak <= 23)
            {
                /* IDLEが１５－２３はピンクにする*/
                this.picFace1.Image = Properties.Resources.R_IDLE_PINK;
            }
            else
            {
                /* それ以外は灰色にする*/
                this.picFace1.Image = Properties.Resources.R_IDLE_GRAY;
            }

            this.picEl.BringToFront();
            this.picEmg.BringToFront();
        }
        /// <summary>
        /// ELとEMG部分の更新
        /// </summary>
        internal void UpdateMonit(UnitData ud)
        {

            // The thresholds are strict: HUM 34 is orange, not red, and HUM 30 is green, not
            // yellow.
            Color clr;
            if (ud.HUM >34 )
            {
                clr = Color.Red;
            }
            else if (ud.HUM > 32)
            {
                clr = Color.Orange;
            }
            else if (ud.HUM > 30)
            {
                clr = Color.Yellow;
            }
            else
            {
                clr = Color.Green;

            }
            this.picEl.BackColor = clr;

            // Likewise, KINDEN 50 is orange and 45 is yellow; only values above 30 leave green.
            if (ud.KINDEN > 50)
            {
                clr = Color.Red;
            }
            else if (ud.KINDEN > 45)
            {
                clr = Color.Orange;
            }
            else if (ud.KINDEN > 30)
            {
                clr = Color.Yellow;
            }
            else
            {
                clr = Color.Green;

            }

            this.picEmg.BackColor = clr;

         
            // Unlike the index-based UpdateMonit, this path also refreshes the face, after the
            // bars.
            this.ChangeIdle(ud);


       

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both bars start red and the face gray until the first update; the window stays on top,
        /// is kept out of the taskbar and is titled Ch1.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picEl = new System.Windows.Forms.PictureBox();
            this.picEmg = new System.Windows.Forms.PictureBox();
            this.picFace1 = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picEl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picEmg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFace1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(3, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 11);
            this.label1.TabIndex = 3;
            this.label1.Text = "EL";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label2.Location = new System.Drawing.Point(3, 29);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(26, 11);
            this.label2.TabIndex = 4;
            this.label2.Text = "EMG";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.picEl);
            this.panel1.Controls.Add(this.picEmg);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(72, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(33, 58);
            this.panel1.TabIndex = 5;
            // 
            // picEl
            // 
            this.picEl.BackColor = System.Drawing.Color.Red;
            this.picEl.Location = new System.Drawing.Point(3, 16);
            this.picEl.Name = "picEl";
            this.picEl.Size = new System.Drawing.Size(25, 10);
            this.picEl.TabIndex = 1;
            this.picEl.TabStop = false;
            // 
            // picEmg
            // 
            this.picEmg.BackColor = System.Drawing.Color.Red;
            this.picEmg.Location = new System.Drawing.Point(3, 39);
            this.picEmg.Name = "picEmg";
            this.picEmg.Size = new System.Drawing.Size(25, 10);
            this.picEmg.TabIndex = 2;
            this.picEmg.TabStop = false;
            // 
            // picFace1
            // 
            this.picFace1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.picFace1.Image = Properties.Resources.R_IDLE_GRAY;
            this.picFace1.Location = new System.Drawing.Point(-8, -7);
            this.picFace1.Name = "picFace1";
            this.picFace1.Size = new System.Drawing.Size(81, 70);
            this.picFace1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picFace1.TabIndex = 0;
            this.picFace1.TabStop = false;
            // 
            // Frm_MONIT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.ClientSize = new System.Drawing.Size(105, 58);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.picFace1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Frm_MONIT";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Ch1";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Frm_MONIT_FormClosing);
            this.Load += new System.EventHandler(this.Frm_MONIT_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picEl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picEmg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFace1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
