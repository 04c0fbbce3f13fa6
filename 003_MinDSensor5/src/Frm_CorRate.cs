/*
 * Shows, for five band rows (β, fast, mid and slow α, θ), percentage averages of per-sample
 * correlation values over three periods: before, during and after, split by the BeforeTime and
 * DuringTime settings. UpdateData first copies each measured corRate up to DataManager.NowIndex
 * into the shared corRateManager.CorRateArray. It then calls GetCorRateArray once per period and
 * writes the ten results into the row controls' labels. GetCorRateArray reads only that array, so
 * it depends on UpdateData having refilled it first. A close by the user hides the form instead of
 * destroying it, so the same instance can be shown and updated again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace MinDSensor5
{
    /// <summary>
    /// 相関係数を表示するフォーム
    /// </summary>
    public class Frm_CorRate : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label9;
        private ctlCorRate ctlBeta;
        private ctlCorRate ctlFastAlpha;
        private ctlCorRate ctlMidAlpha;
        private ctlCorRate ctlSlowAlpha;
        private ctlCorRate ctlTheta;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Frm_CorRate()
        {
            InitializeComponent();

            this.ctlBeta.LblTitle.Text ="β";
            this.ctlFastAlpha.LblTitle.Text = "Fα";
            this.ctlMidAlpha.LblTitle.Text = "Mα";
            this.ctlSlowAlpha.LblTitle.Text = "Sα";
            this.ctlTheta.LblTitle.Text = "θ";

            // These Type values replace the 0 that InitializeComponent gives every row, and they
            // are set before SetTitleColor runs in the loop below.
            this.ctlBeta.Type = 4;
            this.ctlSlowAlpha.Type = 1;
            this.ctlMidAlpha.Type = 2;
            this.ctlFastAlpha.Type = 3;
            this.ctlTheta.Type = 0;

            // The field initializer on _lstCtlCorRate runs before this constructor body, so the
            // list already exists here even though it is declared further down.
            this._lstCtlCorRate.Add(this.ctlBeta);
            this._lstCtlCorRate.Add(this.ctlFastAlpha);
            this._lstCtlCorRate.Add(this.ctlMidAlpha);
            this._lstCtlCorRate.Add(this.ctlSlowAlpha);
            this._lstCtlCorRate.Add(this.ctlTheta);

            foreach (ctlCorRate ctl in this._lstCtlCorRate)
            {
                ctl.SetTitleColor();
                ctl.AllClear();
            }
           
        }


        /// <summary>
        /// Holds the five rows in Beta, FastAlpha, MidAlpha, SlowAlpha, Theta order; only the
        /// constructor iterates it.
        /// </summary>
        private List<ctlCorRate> _lstCtlCorRate = new List<ctlCorRate>();

        /// <summary>
        /// データ更新
        /// </summary>
        public void UpdateData()
        {
            
            int start = 0;
            int during = 0;
            int nowIndex = 0;
            
            SettingManager sm = SettingManager.GetInstance();
            corRateManager crm = corRateManager.GetInstance();
            DataManager dm = DataManager.GetInstance();
            
            // Layout stays suspended while thirty label texts change and resumes once at the end.
            this.SuspendLayout();

            //最新のindex取得
            nowIndex = dm.NowIndex;

            //前中後の秒数取得
            start = sm.BeforeTime;
            during = sm.DuringTime;
            int after = sm.AfterTime;

            //計測済みの相関係数を取得
            crm.CorRateArray.Clear();
            // The array is rebuilt from scratch on each call, so it holds exactly nowIndex
            // entries, indices 0 to nowIndex-1, and GetCorRateArray clamps its loop to that count.
            for (int i = 0; i < nowIndex; i++)
            {
                corRate cor = corRateManager.GetCorRate(i);
                crm.CorRateArray.Add(cor);
            }

            List<double> corArray =null;

            #region "前"
            // Period bounds are inclusive indices: with BeforeTime 10 and DuringTime 20, before is
            // 0..9, during is 10..29, and after runs from 30 to the last index of DataManager's
            // data count.
            corArray = GetCorRateArray(0, start - 1, nowIndex);

            // Result slots 0-4 are the Aspect values and slots 5-9 the SameFreq values, each in
            // Beta, FastAlpha, MidAlpha, SlowAlpha, Theta order; the labels show one decimal
            // place.
            this.ctlBeta.LblAspectBefore.Text = corArray[0].ToString("0.0");
            this.ctlFastAlpha.LblAspectBefore.Text = corArray[1].ToString("0.0");
            this.ctlMidAlpha.LblAspectBefore.Text = corArray[2].ToString("0.0");
            this.ctlSlowAlpha.LblAspectBefore.Text = corArray[3].ToString("0.0");
            this.ctlTheta.LblAspectBefore.Text = corArray[4].ToString("0.0");

            this.ctlBeta.LblSameFreqBefore.Text = corArray[5].ToString("0.0");
            this.ctlFastAlpha.LblSameFreqBefore.Text = corArray[6].ToString("0.0");
            this.ctlMidAlpha.LblSameFreqBefore.Text = corArray[7].ToString("0.0");
            this.ctlSlowAlpha.LblSameFreqBefore.Text = corArray[8].ToString("0.0");
            this.ctlTheta.LblSameFreqBefore.Text = corArray[9].ToString("0.0");

            #endregion

            #region "中"
            corArray =null;
            corArray = GetCorRateArray(start, (start + during - 1), nowIndex);

            this.ctlBeta.LblAspectDuring.Text = corArray[0].ToString("0.0");
            this.ctlFastAlpha.LblAspectDuring.Text = corArray[1].ToString("0.0");
            this.ctlMidAlpha.LblAspectDuring.Text = corArray[2].ToString("0.0");
            this.ctlSlowAlpha.LblAspectDuring.Text = corArray[3].ToString("0.0");
            this.ctlTheta.LblAspectDuring.Text = corArray[4].ToString("0.0");

            this.ctlBeta.LblSameFreqDuring.Text = corArray[5].ToString("0.0");
            this.ctlFastAlpha.LblSameFreqDuring.Text = corArray[6].ToString("0.0");
            this.ctlMidAlpha.LblSameFreqDuring.Text = corArray[7].ToString("0.0");
            this.ctlSlowAlpha.LblSameFreqDuring.Text = corArray[8].ToString("0.0");
            this.ctlTheta.LblSameFreqDuring.Text = corArray[9].ToString("0.0");

            #endregion

            #region "後"
            corArray =null;
            // The after period ends at the total data count rather than at nowIndex, so it keeps
            // its full length while measurement is still running.
            corArray = GetCorRateArray((start + during), dm.GetDataCount()-1, nowIndex);

            this.ctlBeta.LblAspectAfter.Text = corArray[0].ToString("0.0");
            this.ctlFastAlpha.LblAspectAfter.Text = corArray[1].ToString("0.0");
            this.ctlMidAlpha.LblAspectAfter.Text = corArray[2].ToString("0.0");
            this.ctlSlowAlpha.LblAspectAfter.Text = corArray[3].ToString("0.0");
            this.ctlTheta.LblAspectAfter.Text = corArray[4].ToString("0.0");

            this.ctlBeta.LblSameFreqAfter.Text = corArray[5].ToString("0.0");
            this.ctlFastAlpha.LblSameFreqAfter.Text = corArray[6].ToString("0.0");
            this.ctlMidAlpha.LblSameFreqAfter.Text = corArray[7].ToString("0.0");
            this.ctlSlowAlpha.LblSameFreqAfter.Text = corArray[8].ToString("0.0");
            this.ctlTheta.LblSameFreqAfter.Text = corArray[9].ToString("0.0");

            #endregion
            this.ResumeLayout();
           
        }

        /// <summary>
        /// 相関係数の取得
        /// </summary>
        /// <param name="start">開始Index</param>
        /// <param name="end">終了Index</param>
        /// <param name="nowIndex">計測終了Index</param>
        /// <returns></returns>
        private List<double> GetCorRateArray(int start, int end , int nowIndex)
        {
            SettingManager sm = SettingManager.GetInstance();
            corRateManager crm = corRateManager.GetInstance();
            DataManager dm = DataManager.GetInstance();
        

            // Every slot starts at 0.0, which is what an early return or an empty period yields.
            List<double> ret = new List<double>();

            for (int i = 0; i < 10; i++)
            {
                ret.Add(0.0);
            }

            int ind_start = start;
            // The period's end is inclusive; ind_end is the exclusive bound of the loop.
            int ind_end = end + 1;
            // ind_num is the full period length and is not reduced by the clamp below; it is 0
            // when end is start-1, as for the before period when BeforeTime is 0.
            int ind_num = end - start + 1;

            int aspectBeta = 0;
            int aspectFastAlpha = 0;
            int aspectMidAlpha = 0;
            int aspectSlowAlpha = 0;
            int aspectTheta = 0;
            int sameFreqBeta = 0;
            int sameFreqFastAlpha = 0;
            int sameFreqMidAlpha = 0;
            int sameFreqSlowAlpha = 0;
            int sameFreqTheta = 0;

            // A period that starts after the last measured index returns all zeros without reading
            // the array.
            if (nowIndex < start)
                return ret;

            // Clamping to nowIndex keeps i below CorRateArray.Count, which UpdateData set to
            // nowIndex.
            if (nowIndex < ind_end)
                ind_end = nowIndex;

            for (int i = ind_start; i < ind_end; i++)
            {
                aspectBeta += crm.CorRateArray[i].CorAspectBeta;
                aspectFastAlpha += crm.CorRateArray[i].CorAspectFastAlpha;
                aspectMidAlpha += crm.CorRateArray[i].CorAspectMidAlpha;
                aspectSlowAlpha += crm.CorRateArray[i].CorAspectSlowAlpha;
                aspectTheta += crm.CorRateArray[i].CorAspectTheta;
                sameFreqBeta += crm.CorRateArray[i].CorSameFreqBeta;
                sameFreqFastAlpha += crm.CorRateArray[i].CorSameFreqFastAlpha;
                sameFreqMidAlpha += crm.CorRateArray[i].CorSameFreqMidAlpha;
                sameFreqSlowAlpha += crm.CorRateArray[i].CorSameFreqSlowAlpha;
                sameFreqTheta += crm.CorRateArray[i].CorSameFreqTheta;
                

            }

            // With ind_num 0, ind_end equals start, so the loop above did not run and every sum is
            // 0; this branch avoids 0.0/0.0, which would give NaN.
            if (ind_num == 0)
            {
                ret[0] = 0.0;
                ret[1] = 0.0;
                ret[2] = 0.0;
                ret[3] = 0.0;
                ret[4] = 0.0;
                ret[5] = 0.0;
                ret[6] = 0.0;
                ret[7] = 0.0;
                ret[8] = 0.0;
                ret[9] = 0.0;
            }
            else
            {
                ret[0] = (double)aspectBeta / (double)ind_num * 100.0;
                ret[1] = (double)aspectFastAlpha / (double)ind_num * 100.0;
                ret[2] = (double)aspectMidAlpha / (double)ind_num * 100.0;
                ret[3] = (double)aspectSlowAlpha / (double)ind_num * 100.0;
                ret[4] = (double)aspectTheta / (double)ind_num * 100.0;
                ret[5] = (double)sameFreqBeta / (double)ind_num * 100.0;
                ret[6] = (double)sameFreqFastAlpha / (double)ind_num * 100.0;
                ret[7] = (double)sameFreqMidAlpha / (double)ind_num * 100.0;
                ret[8] = (double)sameFreqSlowAlpha / (double)ind_num * 100.0;
                ret[9] = (double)sameFreqTheta / (double)ind_num * 100.0;
            }
            return ret;

        }

        /// <summary>
        /// クローズイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Frm_CorRate_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close by the user is intercepted: the form is hidden and the close cancelled,
            // so the instance survives; other close reasons, such as an application exit, let it
            // close normally.
            if(e.CloseReason == CloseReason.UserClosing)
            {
                this.Visible = false;
                e.Cancel = true;
            }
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
        /// Lays out two header groups of Before, During and After labels and stacks the five rows
        /// 17 pixels apart from y 31 to 99; every row's Type is 0 here, and the constructor
        /// overrides it.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.ctlTheta = new ctlCorRate();
            this.ctlSlowAlpha = new ctlCorRate();
            this.ctlMidAlpha = new ctlCorRate();
            this.ctlFastAlpha = new ctlCorRate();
            this.ctlBeta = new ctlCorRate();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label2.Location = new System.Drawing.Point(43, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(42, 16);
            this.label2.TabIndex = 147;
            this.label2.Text = "Before";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label11
            // 
            this.label11.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label11.Location = new System.Drawing.Point(84, 16);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(42, 16);
            this.label11.TabIndex = 148;
            this.label11.Text = "During";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label12
            // 
            this.label12.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label12.Location = new System.Drawing.Point(125, 16);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(42, 16);
            this.label12.TabIndex = 149;
            this.label12.Text = "After";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label13
            // 
            this.label13.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label13.Location = new System.Drawing.Point(43, 1);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(124, 16);
            this.label13.TabIndex = 150;
            this.label13.Text = "Cor1×Cor2(％)";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label3.Location = new System.Drawing.Point(166, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 16);
            this.label3.TabIndex = 143;
            this.label3.Text = "Before";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label4
            // 
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4.Location = new System.Drawing.Point(207, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(42, 16);
            this.label4.TabIndex = 144;
            this.label4.Text = "During";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label5.Location = new System.Drawing.Point(248, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(42, 16);
            this.label5.TabIndex = 145;
            this.label5.Text = "After";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label9
            // 
            this.label9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label9.Location = new System.Drawing.Point(166, 1);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(124, 16);
            this.label9.TabIndex = 146;
            this.label9.Text = "Cor2(同周波数％)";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ctlTheta
            // 
            this.ctlTheta.Location = new System.Drawing.Point(2, 99);
            this.ctlTheta.Name = "ctlTheta";
            this.ctlTheta.Size = new System.Drawing.Size(288, 18);
            this.ctlTheta.TabIndex = 155;
            this.ctlTheta.Type = 0;
            // 
            // ctlSlowAlpha
            // 
            this.ctlSlowAlpha.Location = new System.Drawing.Point(2, 82);
            this.ctlSlowAlpha.Name = "ctlSlowAlpha";
            this.ctlSlowAlpha.Size = new System.Drawing.Size(288, 18);
            this.ctlSlowAlpha.TabIndex = 154;
            this.ctlSlowAlpha.Type = 0;
            // 
            // ctlMidAlpha
            // 
            this.ctlMidAlpha.Location = new System.Drawing.Point(2, 65);
            this.ctlMidAlpha.Name = "ctlMidAlpha";
            this.ctlMidAlpha.Size = new System.Drawing.Size(288, 18);
            this.ctlMidAlpha.TabIndex = 153;
            this.ctlMidAlpha.Type = 0;
            // 
            // ctlFastAlpha
            // 
            this.ctlFastAlpha.Location = new System.Drawing.Point(2, 48);
            this.ctlFastAlpha.Name = "ctlFastAlpha";
            this.ctlFastAlpha.Size = new System.Drawing.Size(288, 18);
            this.ctlFastAlpha.TabIndex = 152;
            this.ctlFastAlpha.Type = 0;
            // 
            // ctlBeta
            // 
            this.ctlBeta.Location = new System.Drawing.Point(2, 31);
            this.ctlBeta.Name = "ctlBeta";
            this.ctlBeta.Size = new System.Drawing.Size(288, 18);
            this.ctlBeta.TabIndex = 151;
            this.ctlBeta.Type = 0;
            // 
            // Frm_CorRate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 118);
            this.Controls.Add(this.ctlTheta);
            this.Controls.Add(this.ctlSlowAlpha);
            this.Controls.Add(this.ctlMidAlpha);
            this.Controls.Add(this.ctlFastAlpha);
            this.Controls.Add(this.ctlBeta);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label9);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Frm_CorRate";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Frm_CorRate_FormClosing);
            this.ResumeLayout(false);

        }
    }
}
