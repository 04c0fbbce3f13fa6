using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;


namespace MinDSensor5
{
    /// <summary>
    /// 印刷指定
    /// </summary>
    public class Frm_PRINTDLG : System.Windows.Forms.Form
    {
        /// <summary>
        /// SOURCE COPY
        /// </summary>
        private const int SRCCOPY = 0x00CC0020;

        /// <summary>
        /// α波フォーム
        /// </summary>
        private Frm_ALPHA _frm_alpha = Frm_ALPHA.GetInstance();

        /// <summary>
        /// コメントフォーム
        /// </summary>
        private Frm_RESULT2 _frm_result2 = Frm_RESULT2.GetInstance();
		
		/// <summary>
        /// 測定空間（CH1）
        /// </summary>
        private Frm_SPACE _frm_space_ch1 = null;
		
        /// <summary>
        /// 測定空間（CH2）
        /// </summary>
        private Frm_SPACE _frm_space_ch2 = null;
		
        /// <summary>
        /// 結果（CH1）
        /// </summary>
        private Frm_RESULT1 _frm_result1_ch1 = null;
		
        /// <summary>
        /// 結果（CH2）
        /// </summary>
        private Frm_RESULT1 _frm_result1_ch2 = null;

        /// <summary>
        /// 長方形の定義
        /// </summary>
        private Rectangle[] rect = new Rectangle[1];

        /// <summary>
        /// ペン定義（黒）
        /// </summary>
        private Pen pen_w1 = new Pen(Color.Black, 0.5F);

        /// <summary>
        /// ペン定義（黒）
        /// </summary>
        private Pen pen_w2 = new Pen(Color.Black, 2);

        /// <summary>
        /// ペン定義（黒）
        /// </summary>
        private Pen pen_w3 = new Pen(Color.Black, 3);

        /// <summary>
        /// ペン定義（黒）
        /// </summary>
        private Pen pen_w5 = new Pen(Color.Black, 5);

        /// <summary>
        /// ペン定義（赤青）
        /// </summary>
        private Pen pen_RB0 = new Pen(Color.FromArgb(255, 0, 255), 0);

        /// <summary>
        /// ペン定義（赤緑）
        /// </summary>
        private Pen pen_RG0 = new Pen(Color.FromArgb(255, 255, 0), 0);

        /// <summary>
        /// ペン定義（緑）
        /// </summary>
        private Pen pen_G0 = new Pen(Color.FromArgb(0, 255, 0), 0);

        /// <summary>
        /// ペン定義（緑青）
        /// </summary>
        private Pen pen_GB0 = new Pen(Color.FromArgb(0, 255, 255), 0);

        /// <summary>
        /// ペン定義（青）
        /// </summary>
        private Pen pen_B0 = new Pen(Color.FromArgb(0, 0, 255), 0);

        /// <summary>
        /// 面グラフの色定義
        /// </summary>
        private Color[] Col = new Color[6];
        /// <summary>
        /// 再生ファイル名
        /// </summary>
        private string[] OpenFilename = new string[2];

        /// <summary>
        /// ファイル名
        /// </summary>
        private string ReplayFile = "";

        /// <summary>
        /// Per-channel data store taken once when the form is built; the drawing methods index its
        /// ReceiveDataArray by second. PrintResult1, PrintResult2 and PrintResultCom declare locals
        /// with the same name, which hide this field inside them.
        /// </summary>
        private DataManager CH1 = MinDSensor5.DataManager.GetInstance(Channel.Ch1);

        /// <summary>
        /// Second-channel store; read only in branches where ChannelCount or CHuse is 2, or where a
        /// channel argument selects it.
        /// </summary>
        private DataManager CH2 = MinDSensor5.DataManager.GetInstance(Channel.Ch2);

        /// <summary>
        /// チャンネル
        /// </summary>
        private DataManager dataManager = MinDSensor5.DataManager.GetInstance();

        /// <summary>
        /// 設定情報
        /// </summary>
        private SettingManager _setManager = SettingManager.GetInstance();

        /// <summary>
        /// 印刷用多角形
        /// </summary>
        private Point[] Polybuf = new Point[26];

        /// <summary>
        /// メインウィンドのフォームの取得
        /// </summary>
        public Frm_MAINWIND FrmMain { set; get; }

        /// <summary>
        /// 総ページ数
        /// </summary>
        private int AllPageNum;

        /// <summary>
        /// 現在のページ数
        /// </summary>
        private int curPageNumber;

        /// <summary>
        /// 脳波比較のチェック状態
        /// </summary>
        private bool _printNouha = false;

        /// <summary>
        /// ３Ｄグラフのチェック状態
        /// </summary>
        private bool _print3D = false;

        /// <summary>
        /// 評価１のチェック状態
        /// </summary>
        private bool _printH1 = false;

        /// <summary>
        /// 評価２のチェック状態
        /// </summary>
        private bool _printH2 = false;

        /// <summary>
        /// 評価（コメント）のチェック状態
        /// </summary>
        private bool _printHcom = false;

        /// <summary>
        /// sx
        /// </summary>
        private int mx;

        /// <summary>
        /// 表示時間
        /// </summary>
        private String tmS;

        /// <summary>
        /// Vertical offset shared by several page methods: PrintResult1 sets it to 55 or 110
        /// (millimetres) to move from the Before table to the During and After tables, and
        /// PrintAlpha sets it to 0 before its legend boxes.
        /// </summary>
        private int DefY = 0;

        /// <summary>
        /// Twips per screen pixel from Load, 1440 / DpiX; header coordinates in twips are divided
        /// by it, so at 96 DPI the value is 15 and a y of 1800 becomes 120.
        /// </summary>
        private float PrnX = 0;

        private float PrnY = 0;

        /// <summary>
        /// Date part of the header, from the playback file's last-write date or today's date.
        /// </summary>
        private string F1infoDate = "";

        private string F1infoTime = "";

        /// <summary>
        /// 脳波比較画像の幅
        /// </summary>
        private static int _result2ImageWidth = 304;

        /// <summary>
        /// 脳波比較画像の高さ
        /// </summary>
        private static int _result2ImageHeight = 118;
        /// <summary>
        /// ブラシ
        /// </summary>
        public Brush m_brush1;

        /// <summary>
        /// ブラシ
        /// </summary>
        public Brush m_brush2;

        /// <summary>
        /// ブラシ
        /// </summary>
        public Brush m_brush_result;

        /// <summary>
        /// フォント（１６ポイント）
        /// </summary>
        public Font m_font16;

        /// <summary>
        /// フォント（１２ポイント）
        /// </summary>
        public Font m_font12;

        /// <summary>
        /// フォント（１０ポイント）
        /// </summary>
        public Font m_font10;

        /// <summary>
        /// フォント（８ポイント）
        /// </summary>
        public Font m_font8;

        /// <summary>
        /// メインウィンドのフォームを保持する
        /// </summary>
        /// <param name="frm"></param>
        public Frm_PRINTDLG(Frm_MAINWIND frm) {
            // InitializeComponent must run first so the check boxes and printDocument1 exist; the
            // main window is only stored here and its child forms are not read until Load.
            InitializeComponent();
            FrmMain = frm;
        }

        /// <summary>
        /// データ管理
        /// </summary>
        internal DataManager DataManager
        {
            get
            {
                return dataManager;
            }

            // Replacing the store changes only what Print3D reads for NowIndex; the CH1 and CH2
            // fields keep the instances they took when the form was built.
            set
            {
                dataManager = value;
            }
        }

        /// <summary>
        /// 設定情報を設定する
        /// </summary>
        internal SettingManager SetManager
        {
            get
            {
                return _setManager;
            }

            // Replacing this object changes what every page reads through SetManager, but
            // GetDataCount and PrintResultCom fetch SettingManager.GetInstance() themselves.
            set
            {
                _setManager = value;
            }
        }

        /// <summary>
        /// Display source copy
        /// </summary>
        /// <param name="hdcDest"></param>
        /// <param name="nXDest"></param>
        /// <param name="nYDest"></param>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <param name="hdcSrc"></param>
        /// <param name="nXSrc"></param>
        /// <param name="nYSrc"></param>
        /// <param name="dwRop"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        /// <summary>
        /// Display dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            // components is only non-null when the designer code adds a container; the dialog's
            // controls are released by base.Dispose.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing) {
                // The pens, and the fonts that Load made, belong to this form.
                foreach (Pen pen in new Pen[] { pen_w1, pen_w2, pen_w3, pen_w5, pen_RB0, pen_RG0, pen_G0, pen_GB0, pen_B0 }) {
                    pen.Dispose();
                }
                foreach (Font font in new Font[] { m_font16, m_font12, m_font10, m_font8 }) {
                    if (font != null) {
                        font.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        #region コントロール定義
        /// <summary>
        /// Control fields created in InitializeComponent; button2_Click builds its own PrintDialog
        /// instead of using printDialog1.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox ChkEst2;
        private System.Windows.Forms.CheckBox ChkEst1;
        private System.Windows.Forms.CheckBox Chk3D;
        private System.Windows.Forms.CheckBox ChkNOUHA;
        private System.Windows.Forms.CheckBox ChkComment;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.PrintDialog printDialog1;
        #endregion コントロール定義

        #region 印刷設定
        /// <summary>
        /// Builds the five page check boxes inside groupBox1, the Cancel and OK buttons, and wires
        /// Load, both button clicks and the BeginPrint and PrintPage events of printDocument1.
        /// </summary>
        private void InitializeComponent() {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ChkComment = new System.Windows.Forms.CheckBox();
            this.ChkEst2 = new System.Windows.Forms.CheckBox();
            this.ChkEst1 = new System.Windows.Forms.CheckBox();
            this.Chk3D = new System.Windows.Forms.CheckBox();
            this.ChkNOUHA = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ChkComment);
            this.groupBox1.Controls.Add(this.ChkEst2);
            this.groupBox1.Controls.Add(this.ChkEst1);
            this.groupBox1.Controls.Add(this.Chk3D);
            this.groupBox1.Controls.Add(this.ChkNOUHA);
            this.groupBox1.Location = new System.Drawing.Point(21, 18);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(218, 216);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "印刷グラフ設定";
            // 
            // ChkComment
            // 
            this.ChkComment.AutoSize = true;
            this.ChkComment.Location = new System.Drawing.Point(16, 176);
            this.ChkComment.Name = "ChkComment";
            this.ChkComment.Size = new System.Drawing.Size(155, 20);
            this.ChkComment.TabIndex = 6;
            this.ChkComment.Text = "評価（コメント）";
            this.ChkComment.UseVisualStyleBackColor = true;
            // 
            // ChkEst2
            // 
            this.ChkEst2.AutoSize = true;
            this.ChkEst2.Location = new System.Drawing.Point(16, 140);
            this.ChkEst2.Name = "ChkEst2";
            this.ChkEst2.Size = new System.Drawing.Size(75, 20);
            this.ChkEst2.TabIndex = 4;
            this.ChkEst2.Text = "評価２";
            this.ChkEst2.UseVisualStyleBackColor = true;
            // 
            // ChkEst1
            // 
            this.ChkEst1.AutoSize = true;
            this.ChkEst1.Location = new System.Drawing.Point(16, 104);
            this.ChkEst1.Name = "ChkEst1";
            this.ChkEst1.Size = new System.Drawing.Size(75, 20);
            this.ChkEst1.TabIndex = 3;
            this.ChkEst1.Text = "評価１";
            this.ChkEst1.UseVisualStyleBackColor = true;
            // 
            // Chk3D
            // 
            this.Chk3D.AutoSize = true;
            this.Chk3D.Location = new System.Drawing.Point(16, 68);
            this.Chk3D.Name = "Chk3D";
            this.Chk3D.Size = new System.Drawing.Size(99, 20);
            this.Chk3D.TabIndex = 1;
            this.Chk3D.Text = "３Dグラフ";
            this.Chk3D.UseVisualStyleBackColor = true;
            // 
            // ChkNOUHA
            // 
            this.ChkNOUHA.AutoSize = true;
            this.ChkNOUHA.Location = new System.Drawing.Point(16, 33);
            this.ChkNOUHA.Name = "ChkNOUHA";
            this.ChkNOUHA.Size = new System.Drawing.Size(139, 20);
            this.ChkNOUHA.TabIndex = 0;
            this.ChkNOUHA.Text = "脳波比較グラフ";
            this.ChkNOUHA.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(21, 264);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(103, 34);
            this.button1.TabIndex = 1;
            this.button1.Text = "キャンセル";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(136, 264);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(103, 34);
            this.button2.TabIndex = 2;
            this.button2.Text = "O K";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // Frm_PRINTDLG
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(261, 328);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "Frm_PRINTDLG";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "印刷指定";
            this.Load += new System.EventHandler(this.Frm_PRINTDLG_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion 印刷設定

        #region イベント宣言
        /// <summary>
        /// フォーム生成時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Frm_PRINTDLG_Load(object sender, EventArgs e) {
            // The child forms are read here rather than in the constructor; the channel 2 forms
            // stay null when ChannelCount is not 2, and the page code guards their use with
            // channel checks.
            _frm_space_ch1 = FrmMain.Frm_space_ch1;
            if (SetManager.ChannelCount == 2) {
                _frm_space_ch2 = FrmMain.Frm_space_ch2;
            }
            _frm_result1_ch1 = FrmMain.Frm_result1_ch1;
            if (SetManager.ChannelCount == 2) {
                _frm_result1_ch2 = FrmMain.Frm_result1_ch2;
            }
            string s = printDocument1.PrinterSettings.PrinterName;
            // Fonts are created in Load, not the constructor, so Dispose has to cope with them
            // still being null.
            m_font16 = new Font("ＭＳ ゴシック", 16);
            m_font12 = new Font("ＭＳ ゴシック", 12);
            m_font10 = new Font("ＭＳ ゴシック", 10);
            m_font8 = new Font("ＭＳ ゴシック", 8);

            //------印刷用フォーム
            m_brush1 = Brushes.Black;
            // The playback file names are copied now; a file opened after the dialog has loaded is
            // not seen by the page headers.
            OpenFilename[0] = SetManager.OpenFullFilename;
            ReplayFile = SetManager.OpenFilename;

            //------プリントオブジェクトの取得と印刷データ単位の取得
            Graphics gpMain = this.CreateGraphics();
            // Twips per pixel: 1440 twips make one inch, so dividing by DPI gives twips per screen
            // pixel; 96 DPI gives 15 and 120 DPI gives 12.
            float GrX = ((float)1 * 1440) / (gpMain.DpiX);
            float GrY = ((float)1 * 1440) / (gpMain.DpiY);
            // The screen Graphics is only needed for its DPI and is released at once.
            gpMain.Dispose();

            //------色の初期化
            Col[5] = SettingManager.PINK;
            Col[4] = SettingManager.YELLOW;
            Col[3] = SettingManager.GREEN;
            Col[2] = SettingManager.LIGHT_BLUE;
            Col[1] = SettingManager.BLUE;
            Col[0] = SettingManager.GRAY;

            // Every header coordinate later divides by these two values, so printing before Load
            // has set them would divide by zero and give infinite positions.
            PrnX = GrX;
            PrnY = GrY;

        }
        #endregion イベント宣言

        #region 脳波比較（アルファ波）
        /// <summary>
        /// Draw memory raw Y
        /// </summary>
        /// <param name="tmp_raw"></param>
        /// <param name="channelNumber"></param>
        private void DrawMemRawY(ref Graphics g_tmpRaw, int channelNumber) {
            // Draws the voltage scale left of a raw-wave frame; GYM is the frame's top edge,
            // matching the rectangles DrawAlpha draws at y 150 and 530.
            int GXP = 240;
            int Yperiod = Math.Abs(SetManager.Alpha_v_mem_min) + SetManager.Alpha_v_mem_max;
            // Integer division by Yperiod, so Alpha_v_mem_min and Alpha_v_mem_max must not both be
            // 0 or this throws before anything is drawn.
            int kr2 = (GXP / Yperiod);
            int GYM = 0;
            if (channelNumber == Channel.Ch1) {
                GYM = 150;
            } else {
                GYM = 530;
            }
            System.Drawing.Font mf = SetManager.MemFont;
            // Tick marks run from x 25 to 30, ending on the frame's left edge at 30; each label is
            // lifted half a font height so it is centred on its tick.
            g_tmpRaw.DrawString("電圧(μV)", mf, System.Drawing.Brushes.Black, new Point(0, GYM - 20));
            g_tmpRaw.DrawLine(System.Drawing.Pens.Black, 25, GYM, 30, GYM);
            g_tmpRaw.DrawString(SetManager.Alpha_v_mem_max.ToString().PadLeft(4), mf, System.Drawing.Brushes.Black
                , new Point(0, GYM - SetManager.MemFont.Height / 2));

            // Ticks at GYM, GYM+37, +75, +111 and +150 split the 150-unit frame into quarters;
            // with max 100 and min -100 the labels read 100, 50, 0, -50 and -100 from top to
            // bottom.
            g_tmpRaw.DrawLine(System.Drawing.Pens.Black, 25, GYM + 150, 30, GYM + 150);
            g_tmpRaw.DrawString(SetManager.Alpha_v_mem_min.ToString().PadLeft(4), mf, System.Drawing.Brushes.Black
                , new Point(0, GYM + 150 - SetManager.MemFont.Height / 2));

            g_tmpRaw.DrawLine(System.Drawing.Pens.Black, 25, GYM + 75, 30, GYM + 75);
            g_tmpRaw.DrawString("   0", mf, System.Drawing.Brushes.Black
                , new Point(0, GYM + 75 - SetManager.MemFont.Height / 2));
            // Writes the zero label's top position to the console; it does not affect the page.
            Console.WriteLine("TOP = {0}", (GYM + 75 - SetManager.MemFont.Height / 2));
            g_tmpRaw.DrawLine(System.Drawing.Pens.Black, 25, GYM + 37, 30, GYM + 37);
            g_tmpRaw.DrawString((SetManager.Alpha_v_mem_max / 2).ToString().PadLeft(4), mf, System.Drawing.Brushes.Black
                , new Point(0, GYM + 37 - SetManager.MemFont.Height / 2));

            g_tmpRaw.DrawLine(System.Drawing.Pens.Black, 25, GYM + 111, 30, GYM + 111);
            g_tmpRaw.DrawString((SetManager.Alpha_v_mem_min / 2).ToString().PadLeft(4), mf, System.Drawing.Brushes.Black
                , new Point(0, GYM + 111 - SetManager.MemFont.Height / 2));

        }
        /// <summary>
        /// Draw Memory FFT Y
        /// </summary>
        /// <param name="sfft"></param>
        /// <param name="channelNumber"></param>
        private void DrawMemFFTY(ref Graphics g_tmpFft, int channelNumber) {
            // Draws the voltage scale for an FFT frame; the ticks start 20 below GYM, so 320 and
            // 700 put the top tick on the frames DrawFFT draws at y 340 and 720.
            int GXP = 240;
            int Yperiod = SetManager.Alpha_v_fft_max;
            int kr2 = (GXP / Yperiod);
            int GYM = 0;

            if (channelNumber == Channel.Ch1) {
                GYM = 320;
            } else {
                GYM = 700;
            }
            System.Drawing.Font mf = SetManager.MemFont;

            g_tmpFft.DrawString("電圧(μV)", mf, System.Drawing.Brushes.Black, new Point(0, GYM + 5));
            g_tmpFft.DrawLine(System.Drawing.Pens.Black, 25, 20 + GYM, 30, 20 + GYM);
            // The top tick carries Alpha_v_fft_max and the bottom one 0, the baseline used by
            // DrawFFT.
            g_tmpFft.DrawString(SetManager.Alpha_v_fft_max.ToString().PadLeft(4), mf, System.Drawing.Brushes.Black
                , new Point(0, 20 + GYM - SetManager.MemFont.Height / 2));

            g_tmpFft.DrawLine(System.Drawing.Pens.Black, 25, 20 + GYM + 150, 30, 20 + GYM + 150);
            g_tmpFft.DrawString("   0", mf, System.Drawing.Brushes.Black
                , new Point(0, 20 + GYM + 150 - SetManager.MemFont.Height / 2));

            g_tmpFft.DrawLine(System.Drawing.Pens.Black, 25, 20 + GYM + 75, 30, 20 + GYM + 75);
            g_tmpFft.DrawString((SetManager.Alpha_v_fft_max / 2).ToString().PadLeft(4), mf, System.Drawing.Brushes.Black
                , new Point(0, 20 + GYM + 75 - SetManager.MemFont.Height / 2));

            g_tmpFft.DrawLine(System.Drawing.Pens.Black, 25, 20 + GYM + 37, 30, 20 + GYM + 37);
            // Integer arithmetic: with a maximum of 50 the labels from the top read 50, 36, 25, 12
            // and 0, because 50 / 4 is 12 before multiplying by 3.
            g_tmpFft.DrawString((SetManager.Alpha_v_fft_max / 4 * 3).ToString().PadLeft(4), mf, System.Drawing.Brushes.Black
                , new Point(0, 20 + GYM + 37 - SetManager.MemFont.Height / 2));

            g_tmpFft.DrawLine(System.Drawing.Pens.Black, 25, 20 + GYM + 111, 30, 20 + GYM + 111);
            g_tmpFft.DrawString((SetManager.Alpha_v_fft_max / 2 / 2).ToString().PadLeft(4), mf, System.Drawing.Brushes.Black
                , new Point(0, 20 + GYM + 111 - SetManager.MemFont.Height / 2));
        }

        /// <summary>
        /// アルファ波の生データを描画する
        /// </summary>
        /// <param name="g_raw"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        private void DrawAlpha(ref Graphics g_raw, int start, int end) {
            int Yperiod = Math.Abs(SetManager.Alpha_v_mem_min) + SetManager.Alpha_v_mem_max;

            // Starting points at the vertical middle of each raw frame (150+75 and 530+75);
            // DrawRawOneSec moves them on by ref so each second's line continues where the last
            // one ended.
            Point zero_ch1 = new Point(30, 150 + 75);
            Point zero_ch2 = new Point(30, 530 + 75);
            DrawMemRawY(ref g_raw, 1);
            //描画領域の作成
            g_raw.DrawRectangle(Pens.Black, 30, 150, 668, 150);
            // The second frame and its scale are only drawn for two channels, and its traces are
            // only drawn under the same check inside the loop.
            if (SetManager.ChannelCount == 2) {
                DrawMemRawY(ref g_raw, 2);
                g_raw.DrawRectangle(Pens.Black, 30, 530, 668, 150);
            }

            // Inclusive end: seconds start through end are drawn, one line segment chain per
            // second per channel, with phase markers without labels (type 0).
            for (int i = start; i <= end; i++) {
                DrawRawOneSec(ref g_raw, ref zero_ch1, i, 1);
                DrawSettingLine(ref g_raw, i, 150, 300, 0);
                if (SetManager.ChannelCount == 2) {
                    DrawRawOneSec(ref g_raw, ref zero_ch2, i, 2);
                    DrawSettingLine(ref g_raw, i, 530, 680, 0);
                }
                // Adds at least one millisecond per second drawn, so a long range lengthens page
                // rendering accordingly.
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// 区切り線を描画する
        /// </summary>
        /// <param name="gra"></param>
        /// <param name="index"></param>
        /// <param name="topPoint"></param>
        /// <param name="btmPoint"></param>
        /// <param name="type"></param>
        private void DrawSettingLine(ref Graphics gra, int index, int topPoint, int btmPoint, int type) {
            // When SerialFlag is 1 no phase markers are drawn at all.
            if (SetManager.SerialFlag == 1) {
                return;
            }

            int tmpMod = -1;
            string tmpString = "";
            string tmpTm = "";
            // The marker's x comes from the absolute second index: index times the one-second
            // width plus the 30-unit left margin.
            int tmpInt = (int)(index * FrmMain.GetOneSecMemWidth() + 30);
            int min = index / 60;
            // Minutes and seconds of the index; index 75 gives "01:15".
            tmpTm = min.ToString("00") + ":" + (index % 60).ToString("00");
            // Only three indexes get a marker: 0 (Before), BeforeTime (During) and
            // BeforeTime+DuringTime (After); the first matching branch wins, so a BeforeTime of 0
            // leaves only the Before label at index 0.
            if (index == 0) {
                tmpMod = 0;
                tmpString = "Before[" + tmpTm + "]";
            } else if (index == SetManager.BeforeTime) {
                tmpMod = 1;
                tmpString = "During[" + tmpTm + "]";
            } else if (index == SetManager.BeforeTime + SetManager.DuringTime) {
                tmpMod = 2;
                tmpString = "After[" + tmpTm + "]";
            }


            if (tmpMod != -1) {
                gra.DrawLine(System.Drawing.Pens.Red, tmpInt, topPoint, tmpInt, btmPoint);
                // Only type 1 adds the text label below the frame; DrawAlpha passes 0 and DrawFFT
                // passes 1, so the FFT frames carry the phase names.
                if (type == 1) {
                    gra.DrawString(tmpString,
                                        SetManager.MemFont,
                                        System.Drawing.Brushes.Black,
                                        tmpInt + 5,
                                        btmPoint + 5);
                }
            }
        }

        /// <summary>
        /// Draws the 1 sec.
        /// </summary>
        /// <param name="gra">gra.</param>
        /// <param name="pt">pt.</param>
        /// <param name="nowIndex">今の index.</param>
        private void DrawRawOneSec(ref Graphics gra, ref Point pt, int nowIndex, int channelNumber) {
            // Channel numbers other than Ch1 read the second channel's data.
            UnitData dat = null;
            if (channelNumber == Channel.Ch1) {
                dat = CH1.ReceiveDataArray[nowIndex];
            } else {
                dat = CH2.ReceiveDataArray[nowIndex];
            }
            // One extra slot: the first point is the end of the previous second, which joins the
            // chains of neighbouring seconds into one continuous trace.
            Point[] rawPts = new Point[dat.DataArray.Count + 1];
            float selectX = pt.X;
            rawPts[0] = new Point(pt.X, pt.Y);
            int i;
            for (i = 0; i < dat.DataArray.Count; i++) {
                rawPts[i + 1] = GetRawWritePoint(nowIndex, i, ref selectX, channelNumber);
            }

            Pen p = new Pen(System.Drawing.Brushes.Black, (float)0.5);
            // The line is drawn with the shared Pens.Black.
            gra.DrawLines(System.Drawing.Pens.Black, rawPts);
            p.Dispose();
            // Hands the last point back through pt so the next second starts where this one ended.
            pt = rawPts[rawPts.Length - 1];
        }

        /// <summary>
        /// Gets the raw n width point.
        /// </summary>
        /// <returns>The raw n width point.</returns>
        /// <param name="nowIndex">区切り単位</param>
        /// <param name="defIndex">区切りインデクス</param>
        /// <param name="selectX"></param>
        private Point GetRawWritePoint(int nowIndex, int defIndex, ref float selectX, int channelNumber) {
            Point rawpt;
            UnitData dat = null;
            if (channelNumber == Channel.Ch1) {
                dat = CH1.ReceiveDataArray[nowIndex];
            } else {
                dat = CH2.ReceiveDataArray[nowIndex];
            }
            int Yperiod = Math.Abs(SetManager.Alpha_v_mem_min) + SetManager.Alpha_v_mem_max;

            // Horizontal step per sample: one second's width spread over the record's DataCount
            // samples; selectX advances by it before each point, so sample i sits at (i+1) steps
            // from the previous end point.
            float ppx = FrmMain.GetOneSecMemWidth() / dat.DataCount;
            int height = 150;
            int ypt = 0;
            if (channelNumber == Channel.Ch1) {
                // Maps the sample to y around the frame's middle: with Yperiod 200 a value of 50
                // gives 75 - 37 + 20 + 130 = 188, above the centre line at 225; channel 2 uses 510
                // so its centre is 605.
                ypt = (height / 2) - (int)((dat.DataArray[defIndex]) * ((float)height / (float)Yperiod)) + 20 + 130;
            } else {
                ypt = (height / 2) - (int)((dat.DataArray[defIndex]) * ((float)height / (float)Yperiod)) + 20 + 510;
            }
            selectX += ppx;
            rawpt = new Point((int)selectX, ypt);
            return rawpt;
        }

        /// <summary>
        /// Draws the fft range peak.
        /// </summary>
        /// <param name="g_fft">Gra fft.</param>
        /// <param name="start">Start.</param>
        /// <param name="end">End.</param>
        private void DrawFFT(ref Graphics g_fft, int start, int end) {
            //定義型
            int Yperiod = SetManager.Alpha_v_fft_max;
            // The band peaks are plotted as five polylines per channel; each list holds the last
            // point of each band.
            int tmpx2 = 0;
            List<Point> bufPoint1 = new List<Point>();
            List<Point> bufPoint2 = new List<Point>();

            //初期化部
            for (int i = 0; i < 5; i++) {
                // All five lines start at the left edge on the baseline, 490 for channel 1 and 870
                // for channel 2, the bottom edges of the frames drawn below.
                bufPoint1.Add(new Point(30, 490));
                bufPoint2.Add(new Point(30, 870));
            }

            //メモリの表示
            DrawMemFFTY(ref g_fft, 1);
            if (SetManager.ChannelCount == 2) {
                DrawMemFFTY(ref g_fft, 2);
            }
            g_fft.DrawRectangle(Pens.Black, 30, 340, 668, 150);
            if (SetManager.ChannelCount == 2) {
                g_fft.DrawRectangle(Pens.Black, 30, 720, 668, 150);
            }

            //作図
            for (int i = start; i < end; i++) {
                UnitData tmpData = CH1.ReceiveDataArray[i];
                for (int j = 0; j < 5; j++) {
                    tmpx2 = tmpData.FftRangePeak[j];
                    // Scales the peak into the 150-unit frame height: with Alpha_v_fft_max 40 a
                    // peak of 20 gives 490 - 75 = 415.
                    tmpx2 = 490 - (int)(tmpx2 * ((float)150 / Yperiod));
                    Point ptm = bufPoint1[j];
                    Point tmpPoints = new Point((int)(ptm.X + FrmMain.GetOneSecMemWidth()), tmpx2);
                    // A hidden band is not drawn, but its point still advances, so when it is
                    // shown again later its segments stay in the right seconds.
                    if (SetManager.GetFftGraphDisp(j)) {
                        g_fft.DrawLine(SetManager.GetColor(j), bufPoint1[j], tmpPoints);
                    }
                    bufPoint1[j] = tmpPoints;
                }

                // Phase markers for the FFT frame, with labels under the frame bottom at 490.
                DrawSettingLine(ref g_fft, i, 340, 490, 1);
                if (SetManager.ChannelCount == 2) {
                    tmpData = CH2.ReceiveDataArray[i];
                    for (int j = 0; j < 5; j++) {
                        tmpx2 = tmpData.FftRangePeak[j];
                        // Same mapping against the second frame's baseline at 870.
                        tmpx2 = 870 - (int)(tmpx2 * ((float)150 / Yperiod));
                        Point tmpPt = new Point((int)(bufPoint2[j].X + FrmMain.GetOneSecMemWidth()), tmpx2);
                        if (SetManager.GetFftGraphDisp(j)) {
                            g_fft.DrawLine(SetManager.GetColor(j), bufPoint2[j], tmpPt);
                        }
                        bufPoint2[j] = tmpPt;
                    }

                    DrawSettingLine(ref g_fft, i, 720, 870, 1);
                }
            }
        }

        /// <summary>
        /// Alphas the print.
        /// </summary>
        /// <param name="e">The e.</param>
        private void PrintAlpha(PrintPageEventArgs e) {
            // With two channels used, the legend and comment boxes move 400 units lower; the
            // offset is added after the twip division, so it is already in page units.
            float cpage = 0;
            if (SetManager.CHuse == 2) {
                cpage = 400;
            }
            //印刷内容の指定
            e.Graphics.DrawLine(pen_w3, 60 / PrnX, 1800 / PrnY, 11500 / PrnX, 1800 / PrnY);
            e.Graphics.DrawString("MinD Sensor Ⅴ", m_font16, m_brush1, 1200 / PrnX, 800 / PrnY, new StringFormat());
            e.Graphics.DrawString("脳波比較グラフ", m_font16, m_brush1, 3000 / PrnX, 1320 / PrnY, new StringFormat());
            // ModeFlag 2 is playback: the header shows the replayed file's name and its last-write
            // date and time instead of the current clock.
            if (SetManager.ModeFlag == 2) {
                try {
                    tmS = string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Hour) + ":" +
                    string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Minute) + ":" +
                    string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Second);
                    F1infoDate = System.IO.File.GetLastWriteTime(OpenFilename[0]).Date.ToShortDateString();
                    // Field 8 of the file's CSV header is printed in the comment box; any
                    // exception in this block blanks the date and time and leaves that comment
                    // out.
                    string[] csvTblReadRet = Common.Csv_HeadRead(
                        OpenFilename[0],
                        0
                    );
                    // This call uses DefY as it stands on entry; the method only resets it to 0
                    // further down.
                    PrintLeft(m_font10, m_brush1, (5300 / PrnX), (10000 / PrnX), cpage + (8600 + DefY) / PrnY, cpage + (10300 + DefY) / PrnY, csvTblReadRet[8], e);
                } catch {
                    tmS = "";
                    F1infoDate = "";
                }
                F1infoTime = tmS;
                e.Graphics.DrawString("再生ファイル名：" + ReplayFile, m_font12, m_brush1, 7670 / PrnX, 900 / PrnY, new StringFormat());
                e.Graphics.DrawString("測定日 " + F1infoDate, m_font12, m_brush1, 8770 / PrnX, 1200 / PrnY, new StringFormat());
                e.Graphics.DrawString("時刻 " + F1infoTime, m_font12, m_brush1, 9000 / PrnX, 1500 / PrnY, new StringFormat());
                PrintLeft(m_font10, m_brush1, 5300 / PrnX, 10000 / PrnX, cpage + (8100 + DefY) / PrnY, cpage + (8500 + DefY) / PrnY, "(再生ファイルコメント)", e);
            } else {
                // Outside playback the header shows the moment of printing.
                F1infoDate = System.DateTime.Now.ToShortDateString();
                tmS = string.Format("{0:00}:{1:00}:{2:00}", System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
                F1infoTime = tmS;
                e.Graphics.DrawString("測定日 " + F1infoDate, m_font12, m_brush1, 8770 / PrnX, 1200 / PrnY, new StringFormat());
                e.Graphics.DrawString("時刻 " + F1infoTime, m_font12, m_brush1, 9000 / PrnX, 1500 / PrnY, new StringFormat());
            }

            e.Graphics.DrawString("チャンネル１", m_font12, m_brush1, 2500 / PrnX, 2000 / PrnY, new StringFormat());
            if (SetManager.ChannelCount == 2) {
                e.Graphics.DrawString("チャンネル２", m_font12, m_brush1, 2500 / PrnX, 7600 / PrnY, new StringFormat());
            }

            // TotalTime must not be 0 here.
            mx = 9000 / SetManager.TotalTime;
            // The printed time range is whatever is visible in the alpha-wave form's panel at
            // print time.
            int start = _frm_alpha.PanelLocationIndex();
            int end = _frm_alpha.PanelRightLocationIndex();
            // DrawFFT and DrawAlpha draw in fixed page coordinates rather than twips, so they do
            // not use PrnX or PrnY.
            Graphics g1 = e.Graphics;
            DrawFFT(ref g1, start, end);
            DrawAlpha(ref g1, start, end);

            DefY = 0;
            // Two boxes side by side: the band legend from 2000 to 4800 twips and the comment box
            // from 5200 to 10000; both heights are (10300 - 7500) / PrnY.
            e.Graphics.DrawRectangle(pen_w1, 2000 / PrnX, cpage + (8000 + DefY) / PrnY, (4800 / PrnX) - (2000 / PrnX), (10300 + DefY) / PrnY - (7500 + DefY) / PrnY);
            e.Graphics.DrawRectangle(pen_w1, 5200 / PrnX, cpage + (8000 + DefY) / PrnY, (10000 / PrnX) - (5200 / PrnX), (10300 + DefY) / PrnY - (7500 + DefY) / PrnY);
            // Legend rows are 450 twips apart; each row pairs a one-unit stroke in the band's
            // colour with its name printed to the right.
            int dtt = 450;
            for (int i = 0; i < 5; i++) {
                String wrk = "";
                Pen penx = pen_B0;
                switch (i) {
                    case 0: wrk = ":   θ   "; penx = pen_B0; break;
                    case 1: wrk = ": Slow α"; penx = pen_GB0; break;
                    case 2: wrk = ": Mid α "; penx = pen_G0; break;
                    case 3: wrk = ": Fast α"; penx = pen_RG0; break;
                    case 4: wrk = ":   β   "; penx = pen_RB0; break;
                }//end switch
                e.Graphics.DrawLine(penx, 2300 / PrnX, cpage + (8500 + (i * dtt) + DefY) / PrnY, 3300 / PrnX, cpage + (8500 + (i * dtt) + DefY) / PrnY);
                PrintLeft(m_font10, m_brush1, 3400 / PrnX, 4800 / PrnX, cpage + (8400 + (i * dtt) + DefY) / PrnY, cpage + (8600 + (i * dtt) + DefY) / PrnY, wrk, e);
            }//end for
        }
        #endregion 脳波比較（アルファ波）

        #region ３Ｄグラフ

        /// <summary>
        /// Draw3d印刷処理部
        /// </summary>
        /// <param name="e">引数</param>
        private void Print3D(PrintPageEventArgs e) {
            // Same header as the other pages, without the CSV comment.
            e.Graphics.DrawLine(pen_w3, 60 / PrnX, 1800 / PrnY, 11500 / PrnX, 1800 / PrnY);
            e.Graphics.DrawString("MinD Sensor Ⅴ", m_font16, m_brush1, 1200 / PrnX, 800 / PrnY, new StringFormat());
            e.Graphics.DrawString("３Ｄグラフ", m_font16, m_brush1, 3000 / PrnX, 1320 / PrnY, new StringFormat());
            string tm;
            if (SetManager.ModeFlag == 2) {
                try {
                    tm = string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Hour) + ":" +
                            string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Minute) + ":" +
                            string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Second);
                    F1infoDate = System.IO.File.GetLastWriteTime(OpenFilename[0]).Date.ToShortDateString();
                } catch {
                    tm = "";
                    F1infoDate = "";
                }
                F1infoTime = tm;
                e.Graphics.DrawString("再生ファイル名：" + ReplayFile, m_font12, m_brush1, 7670 / PrnX, 900 / PrnY, new StringFormat());
                e.Graphics.DrawString("測定日 " + F1infoDate, m_font12, m_brush1, 8770 / PrnX, 1200 / PrnY, new StringFormat());
                e.Graphics.DrawString("時刻 " + F1infoTime, m_font12, m_brush1, 9000 / PrnX, 1500 / PrnY, new StringFormat());
            } else {
                F1infoDate = System.DateTime.Now.ToShortDateString();
                tm = string.Format("{0:00}", System.DateTime.Now.Hour) + ":" +
                            string.Format("{0:00}", System.DateTime.Now.Minute) + ":" +
                            string.Format("{0:00}", System.DateTime.Now.Second);
                F1infoTime = tm;
                e.Graphics.DrawString("測定日 " + F1infoDate, m_font12, m_brush1, 8770 / PrnX, 1200 / PrnY, new StringFormat());
                e.Graphics.DrawString("時刻 " + F1infoTime, m_font12, m_brush1, 9000 / PrnX, 1500 / PrnY, new StringFormat());
            }

            // Channel 1 is drawn with its top at 130 and channel 2 at 650; both draw the last up
            // to 60 seconds ending at dataManager.NowIndex.
            Graphics g1 = e.Graphics;
            DrawThreeDGraph(g1, 1);
            DrawThreeDData(g1, dataManager.NowIndex, 1);
            if (SetManager.ChannelCount == 2) {
                DrawThreeDGraph(g1, 2);
                DrawThreeDData(g1, dataManager.NowIndex, 2);
            }
        }//end Print3D

        /// <summary>
        /// 座標を示すグラフを書く
        /// </summary>
        /// <param name="threeGraph"></param>
        public void DrawThreeDGraph(Graphics threeGraph, int channelNumber) {
            // Top margin of two MemFont lines; the plot height yh is what is left of 460, and wkh
            // = 700 - 280 - 40 = 380 is the width of the frequency axis.
            int tbm2 = SetManager.MemFont.Height * 2;
            int YYM = 0;
            threeGraph.DrawString("電圧μV", SetManager.Base_font, System.Drawing.Brushes.Black, 5, 130 + 5);
            int xw = 280;
            int yh = 460 - tbm2;
            int wkh = 700 - xw - 40;
            // Width of one frequency step: 380 / 23 gives 16 in integer arithmetic.
            int wky = wkh / 23;
            if (channelNumber == Channel.Ch1) {
                YYM = 130;
                threeGraph.DrawString("チャンネル１", m_font12, m_brush1, 50, YYM);
            } else {
                YYM = 650;
                threeGraph.DrawString("電圧μV", SetManager.Base_font, System.Drawing.Brushes.Black, 5, YYM + 5);
                threeGraph.DrawString("チャンネル２", m_font12, m_brush1, 50, YYM + 5);
            }

            // yh / 8 * 8 rounds the height down to a multiple of 8 so the ninth tick falls exactly
            // on the baseline: with a MemFont height of 12, tbm2 is 24, yh is 436 and the baseline
            // is 24 + 432 = 456 below YYM.
            Point zero_point = new Point(40, (tbm2 + yh / 8 * 8) + YYM);
            // Nine ticks labelled 80 down to 0 in steps of 10; at i 8 the baseline itself is
            // drawn, reaching 4 units further left than the other ticks.
            for (int i = 0; i < 9; i++) {
                if (i == 8) {
                    threeGraph.DrawLine(System.Drawing.Pens.Black, 36, zero_point.Y, 700 - xw, zero_point.Y);
                } else {
                    threeGraph.DrawLine(System.Drawing.Pens.Black, 38, yh / 8 * i + tbm2 + YYM, 40, yh / 8 * i + tbm2 + YYM);
                }
                threeGraph.DrawString(((80 - (10 * i))).ToString(), SetManager.MemFont, System.Drawing.Brushes.Black, 21, yh / 8 * i - SetManager.Base_font.Height / 2 + tbm2 + YYM);
            }

            // 24 frequency ticks at 16-unit steps; labels appear at ticks 5, 10, 15 and 20.
            for (int i = 0; i < 24; i++) {
                threeGraph.DrawLine(System.Drawing.Pens.Black, 40 + wky * i, zero_point.Y, 40 + wky * i, zero_point.Y + 2);
                if (i % 5 == 0 && i != 0 && i != 25) {
                    threeGraph.DrawString(i.ToString(), SetManager.MemFont, System.Drawing.Brushes.Black, 40 + wky * i, 462 + YYM);
                }
            }

            threeGraph.DrawLine(System.Drawing.Pens.Black, zero_point.X, zero_point.Y, 700 - xw, zero_point.Y);
            threeGraph.DrawLine(System.Drawing.Pens.Black, 40, tbm2 + YYM, 40, zero_point.Y);

            threeGraph.DrawString("周波数(Hz)", SetManager.Base_font, System.Drawing.Brushes.Black, zero_point.X + wkh + 10, 462 + YYM);
        }

        /// <summary>
        /// グラフのデータを描く
        /// </summary>
        /// <param name="threeGraphics"></param>
        public void DrawThreeDData(Graphics threeGraphics, int index, int channelNumber) {
            // Recomputes the geometry of DrawThreeDGraph; here zero_point has no YYM, which is
            // added when startPoint is built.
            int tbm2 = SetManager.MemFont.Height * 2;
            int xw = 280;
            int yh = 460 - tbm2;
            int wkh = 700 - xw - 40;
            int wky = wkh / 23;
            Point zero_point = new Point(40, tbm2 + yh / 8 * 8);
            // Depth step per record: 280 / 60 gives 4 across, and (baseline - 125) / 60 gives the
            // step down; a baseline of 456 gives 331 / 60 = 5.
            int wkx = xw / 60;
            int wkz = (zero_point.Y - 125) / 60;

            int YYM = 0;
            if (channelNumber == Channel.Ch1) {
                YYM = 130;
            } else {
                YYM = 650;
            }//end if
            int cnt = 0;

            List<UnitData> datas = GetDispData(index, channelNumber);
            UnitData unitDat;
            List<Point> pts;
            int tmpPeak = 0;

            Point zpt;
            string tmStr = "";
            int currentStart = 0;
            // Absolute second number of the first record returned by GetDispData, so the time
            // labels count from the start of the recording.
            currentStart = GetStartIndex(index);
            // The oldest record sits furthest back and up: with 60 records and the steps 4 and 5,
            // it starts at x 40 + 236 = 276 and y 456 - 295 + YYM.
            Point startPoint = new Point(zero_point.X + (wkx * (datas.Count - 1)),
                                        zero_point.Y - (wkz * (datas.Count - 1)) + YYM);
            for (int i = 0; i < datas.Count; i++) {
                // Each later record moves down and to the left, and being drawn later it covers
                // the older ones behind it.
                zpt = new Point((startPoint.X) - (i * wkx), (startPoint.Y) + (i * wkz));
                unitDat = datas[i];
                pts = UnitDraw3DPoint(unitDat, zpt);
                tmpPeak = unitDat.PEAK;

                //面ブラシ
                SolidBrush sb2 = SetManager.GetHzColor(tmpPeak);

                //面ブラシ
                threeGraphics.FillPolygon(sb2, pts.ToArray());
                //ブラシ
                sb2.Dispose();

                //罫線
                Pen p = new Pen(System.Drawing.Brushes.Black, (float)0.5);
                threeGraphics.DrawPolygon(p, pts.ToArray());
                p.Dispose();

                //タイトルの描画
                cnt = (currentStart + i + 1);
                if (cnt % 10 == 0) {
                    int tmcnt = cnt / 60;
                    tmStr = tmcnt.ToString("00");
                    tmStr += ":" + (cnt % 60).ToString("00");
                    threeGraphics.DrawString(tmStr, SetManager.Base_font, System.Drawing.Brushes.Black, pts[pts.Count - 1].X + 5, pts[pts.Count - 1].Y);
                }
            }
        }

        /// <summary>
        /// １ライン分のポイントを指定原点から作成する
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="zero_point">０ポイント</param>
        /// <returns>アルファ波ポイントのＬＩＳＴ</returns>
        private List<Point> UnitDraw3DPoint(UnitData data, Point zero_point) {
            // The height here comes from Base_font, whereas the two callers size their axes with
            // MemFont.
            int tbm2 = SetManager.Base_font.Height * 2;
            List<Point> points = null;
            List<int> bfft = null;
            int xw = 280;
            int yh = 460 - tbm2;
            int wkh = 700 - xw - 40;
            int wky = wkh / 23;
            points = new List<Point>();
            // The polygon starts on the baseline at the origin and ends back on the baseline below
            // the last bin, so FillPolygon closes it into a filled area.
            points.Add(zero_point);
            bfft = data.RstFftData;

            int xx = zero_point.X;
            int yy = zero_point.Y;
            for (int j = 0; j < bfft.Count; j++) {
                // Values are scaled against 80, the top label of the axis: with yh 436 a value of
                // 40 rises 218 units.
                yy = zero_point.Y - (int)(yh * (bfft[j] / 80.0f));
                // xx advances before the j == 0 test, so bin 0 sits at the origin's x and bin j (j
                // of 1 or more) at j+1 steps to the right.
                xx += wky;
                if (j == 0) {
                    points.Add(new Point(zero_point.X, yy));
                } else {
                    points.Add(new Point(xx, yy));
                }

            }

            points.Add(new Point(xx, zero_point.Y));
            return points;
        }

        /// <summary>
        /// ３Dグラフのポイントデータを取得
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>計算値を取得(List)</returns>

        private List<UnitData> GetDispData(int index, int channelNumber) {
            // Channel numbers other than Ch1 read the second channel's data.
            List<UnitData> rst;
            if (channelNumber == Channel.Ch1) {
                rst = CH1.ReceiveDataArray;
            } else {
                rst = CH2.ReceiveDataArray;
            }
            List<UnitData> dispData;
            int bufindex = index;
            int st = 0;
            // Returns at most the last 60 records ending at index inclusive: index 100 gives
            // records 41 to 100 and index 10 gives records 0 to 10; an index past the list's end
            // makes GetRange throw ArgumentException.
            if (bufindex >= 60) {
                st = bufindex - 60 + 1;
                dispData = rst.GetRange(st, 60);
            } else {
                dispData = rst.GetRange(0, index + 1);
            }
            return dispData;
        }

        /// <summary>
        /// ３Ｄグラフのカウント数を取得
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>スタートインデックス</returns>
        private int GetStartIndex(int index) {
            int bufindex = index;
            int st = 0;
            // The first second GetDispData returns: index - 59 from 60 on and 0 below: index 100
            // gives 41, and index 60 gives 1.
            if (bufindex >= 60) {
                st = bufindex - 60 + 1;
            }
            return st;
        }

        /// <summary>
        /// 計測開始からの秒をクリア
        /// </summary>
        /// <param name="tm">時刻</param>
        /// <param name="ch">チャンネル</param>
        /// <returns>クリア秒数</returns>
        private int CountCheck(int tm, int ch) {

            {
                // Scans records 0 through DrawCount inclusive and returns the first whose
                // RECV_TIME is at or after tm; a ch of 0 reads channel 1 and any other value
                // channel 2.
                int tt;
                for (int n = 0; n <= SetManager.DrawCount; n++) {
                    if (ch == 0) {
                        tt = CH1.ReceiveDataArray[n].RECV_TIME;
                    } else {
                        tt = CH2.ReceiveDataArray[n].RECV_TIME;
                    }
                    if (tm <= tt) {
                        return n;
                    }
                }
            }

            // No match returns 0, the same value as a match at the first record.
            return 0;
        }


        /// <summary>
        /// 結果表に対するスペースの加工処理を行う
        /// </summary>
        /// <param name="ct">カウント数</param>
        /// <param name="msg">文字</param>
        /// <returns>加工文字</returns>
        private string AddSpace(int ct, string msg) {
            string tmpmsg;
            // Shift_JIS counts half-width characters as one byte and full-width ones as two;
            // shorter text is padded on the left to ct characters, so with ct 2 "7" becomes " 7"
            // and "12" is left alone.
            int wdt = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(msg);
            if (wdt < ct) {
                tmpmsg = msg.PadLeft(ct);
                return tmpmsg;
            }
            return msg;
        }
        #endregion ３Ｄグラフ

        #region 評価１

        /// <summary>
        /// Prints the evaluation 1 page: chart images copied from the result forms plus three
        /// tables (Before, During, After) per channel showing each band's value, average and
        /// maximum.
        /// </summary>
        private void PrintResult1(PrintPageEventArgs e) {
            float theta = 0;
            int i;
            int j1;
            int j2;
            int j3;
            float fastAlpha;
            float beta;
            float midAlpha;
            float slowAlpha;
            int iMax1;
            int iAve1;
            int iMax2;
            int iAve2;
            int st;

            List<int> bOut = null;
            List<int> duOut = null;
            List<int> aOut = null;
            List<int> bOutAve = null;
            List<int> duOutAve = null;
            List<int> aOutAve = null;
            DataManager CH1 = null;
            // This local CH1 comes from GetInstance() with no channel and hides the CH1 field
            // taken with GetInstance(Channel.Ch1). Every CH1 in this method means the local.
            CH1 = MinDSensor5.DataManager.GetInstance();
            DataManager CH2 = null;
            CH2 = MinDSensor5.DataManager.GetInstance(Channel.Ch2);
            // NowIndex is read once and used as the limit for the Before and During EMG/HUM
            // averages of both channels.
            int NEIndex = CH1.NowIndex;

            int DataCount = CH1.GetDataCount();
            // DataCount ends up as NowIndex; the GetDataCount result is replaced before it is
            // used.
            DataCount = CH1.NowIndex;

            //印刷内容の指定
            e.Graphics.DrawLine(pen_w3, 60 / PrnX, 1800 / PrnY, 11500 / PrnX, 1800 / PrnY);
            e.Graphics.DrawString("MinD Sensor Ⅴ", m_font16, m_brush1, 1200 / PrnX, 800 / PrnY, new StringFormat());
            e.Graphics.DrawString("評\u3000価\u3000１", m_font16, m_brush1, 3000 / PrnX, 1320 / PrnY, new StringFormat());

            if (SetManager.ModeFlag == 2) {
                try {
                    tmS = string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Hour) + ":" +
                    string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Minute) + ":" +
                    string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Second);
                    F1infoDate = System.IO.File.GetLastWriteTime(OpenFilename[0]).Date.ToShortDateString();
                } catch {
                    tmS = "";
                    F1infoDate = "";
                }
                F1infoTime = tmS;
                e.Graphics.DrawString("再生ファイル名：" + ReplayFile, m_font12, m_brush1, 7670 / PrnX, 900 / PrnY, new StringFormat());
                e.Graphics.DrawString("測定日 " + F1infoDate, m_font12, m_brush1, 8770 / PrnX, 1200 / PrnY, new StringFormat());
                e.Graphics.DrawString("時刻 " + F1infoTime, m_font12, m_brush1, 9000 / PrnX, 1500 / PrnY, new StringFormat());
            } else {
                F1infoDate = System.DateTime.Now.ToShortDateString();
                tmS = string.Format("{0:00}:{1:00}:{2:00}", System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
                F1infoTime = tmS;
                e.Graphics.DrawString("測定日 " + F1infoDate, m_font12, m_brush1, 8770 / PrnX, 1200 / PrnY, new StringFormat());
                e.Graphics.DrawString("時刻 " + F1infoTime, m_font12, m_brush1, 9000 / PrnX, 1500 / PrnY, new StringFormat());
            }
            // The header above is placed in the default unit with twip coordinates; from here on
            // every coordinate is in millimetres, so moving this line up would misplace the
            // header.
            e.Graphics.PageUnit = System.Drawing.GraphicsUnit.Millimeter;

            //---- Chart
            try {
                e.Graphics.DrawImage(_frm_result1_ch1.picBefore, 20, 45);
                e.Graphics.DrawImage(_frm_result1_ch1.picDuring, 20, 100);
                e.Graphics.DrawImage(_frm_result1_ch1.picAfter, 20, 160);

                if (SetManager.ChannelCount == 2) {
                    e.Graphics.DrawImage(_frm_result1_ch2.picBefore, 118, 45);
                    e.Graphics.DrawImage(_frm_result1_ch2.picDuring, 118, 100);
                    e.Graphics.DrawImage(_frm_result1_ch2.picAfter, 118, 160);
                }
            } catch {
            }

            //-------Table area
            for (i = 0; i <= 110; i += 55) {
                // Sleep(0) only gives up the rest of the thread's time slice; the page does not
                // change.
                System.Threading.Thread.Sleep(0);
                // Two channels widen the grid to 115 mm and add the channel 2 value, average and
                // maximum columns at 100 and 107.5; one channel stops at 85.
                if (SetManager.CHuse == 2) {
                    e.Graphics.DrawRectangle(pen_w1, 45, 35 + i, 70, (80 + i) - (35 + i));
                    e.Graphics.DrawLine(pen_w1, 100, 40 + i, 100, 80 + i);
                    e.Graphics.DrawLine(pen_w1, 107.5f, 40 + i, 107.5f, 80 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 45 + i, (115), 45 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 50 + i, (115), 50 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 55 + i, (115), 55 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 60 + i, (115), 60 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 65 + i, (115), 65 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 70 + i, (115), 70 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 75 + i, (115), 75 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 40 + i, (115), 40 + i);

                } else {
                    e.Graphics.DrawRectangle(pen_w1, 45, 35 + i, 40, (80 + i) - (35 + i));
                    e.Graphics.DrawLine(pen_w1, 45, 45 + i, 85, 45 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 50 + i, 85, 50 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 55 + i, 85, 55 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 60 + i, 85, 60 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 65 + i, 85, 65 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 70 + i, 85, 70 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 75 + i, 85, 75 + i);
                    e.Graphics.DrawLine(pen_w1, 45, 40 + i, 85, 40 + i);
                }
                // Columns shared by both layouts: 60 and 67.5 split value, average and maximum, 75
                // to 85 is the row-label column.
                e.Graphics.DrawLine(pen_w1, 60, 40 + i, 60, 80 + i);
                e.Graphics.DrawLine(pen_w1, 67.5f, 40 + i, 67.5f, 80 + i);
                e.Graphics.DrawLine(pen_w1, 75, 35 + i, 75, 80 + i);
                e.Graphics.DrawLine(pen_w1, 85, 35 + i, 85, 80 + i);
            }//end for i = 0 to 110
            // A zero record count for the Before range leaves the table with headings only.
            iAve1 = CH1.RangeCount(0, SetManager.BeforeTime, DataCount);

            //見出し
            PrintCenter(m_font8, m_brush1, 45, 75, 35, 40, "ﾁｬﾝﾈﾙ1", e);
            PrintCenter(m_font8, m_brush1, 75, 85, 35, 40, "Before", e);

            PrintCenter(m_font8, m_brush1, 75, 85, 45, 50, "β", e);
            PrintCenter(m_font8, m_brush1, 75, 85, 50, 55, "Fast", e);
            PrintCenter(m_font8, m_brush1, 75, 85, 55, 60, "Mid", e);
            PrintCenter(m_font8, m_brush1, 75, 85, 60, 65, "Slow", e);
            PrintCenter(m_font8, m_brush1, 75, 85, 65, 70, "θ", e);
            PrintCenter(m_font8, m_brush1, 75, 85, 70, 75, "EMG", e);
            PrintCenter(m_font8, m_brush1, 75, 85, 75, 80, "HUM", e);
            PrintCenter(m_font8, m_brush1, 45, 60, 40, 45, "VALUE", e);
            PrintCenter(m_font8, m_brush1, 60, 67.5f, 40, 45, "AVE", e);
            PrintCenter(m_font8, m_brush1, 67.5f, 75, 40, 45, "MAX", e);
            if (iAve1 != 0) {
                // All six peak and average lists are fetched here; this block prints only the
                // Before lists, whose indexes 0 to 4 go to the θ, Slow, Mid, Fast and β rows.
                bOut = CH1.RangePeak(0, SetManager.BeforeTime);
                duOut = CH1.RangePeak(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime));
                aOut = CH1.RangePeak((SetManager.BeforeTime + SetManager.DuringTime), CH1.GetDataCount());
                bOutAve = CH1.RangeAverage(0, SetManager.BeforeTime, DataCount);
                duOutAve = CH1.RangeAverage(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), DataCount);
                aOutAve = CH1.RangeAverage((SetManager.BeforeTime + SetManager.DuringTime), CH1.GetDataCount(), DataCount);
                // The true flag feeds the EMG row and false the HUM row, for the maximum and the
                // average alike.
                iMax1 = CH1.MaxEmgHum(0, SetManager.BeforeTime, true);
                iMax2 = CH1.MaxEmgHum(0, SetManager.BeforeTime, false);
                iAve1 = CH1.AverageEmgHum(0, SetManager.BeforeTime, NEIndex, true);
                iAve2 = CH1.AverageEmgHum(0, SetManager.BeforeTime, NEIndex, false);

                PrintCenter(m_font8, m_brush1, 60, 67.5f, 70, 75, AddSpace(2, iAve1.ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 75, 80, AddSpace(2, iAve2.ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 70, 75, AddSpace(2, iMax1.ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 75, 80, AddSpace(2, iMax2.ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 65, 70, AddSpace(2, bOutAve[0].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 65, 70, AddSpace(2, bOut[0].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 60, 65, AddSpace(2, bOutAve[1].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 60, 65, AddSpace(2, bOut[1].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 55, 60, AddSpace(2, bOutAve[2].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 55, 60, AddSpace(2, bOut[2].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 50, 55, AddSpace(2, bOutAve[3].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 50, 55, AddSpace(2, bOut[3].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 45, 50, AddSpace(2, bOutAve[4].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 45, 50, AddSpace(2, bOut[4].ToString()), e);

                beta = 0;
                fastAlpha = 0;
                midAlpha = 0;
                slowAlpha = 0;
                theta = 0;
                // Last index of the range, clamped to the last recorded second: BeforeTime 60 with
                // NowIndex 30 gives 29.
                st = SetManager.BeforeTime - 1;
                if (st > CH1.NowIndex - 1) {
                    st = CH1.NowIndex - 1;
                }

                // Value indices 0 to 4 go to theta, slowAlpha, midAlpha, fastAlpha and beta, which
                // print on the θ, Slow, Mid, Fast and β rows.
                theta = CH1.GetValue(0, st, 0);
                slowAlpha = CH1.GetValue(0, st, 1);
                midAlpha = CH1.GetValue(0, st, 2);
                fastAlpha = CH1.GetValue(0, st, 3);
                beta = CH1.GetValue(0, st, 4);
                // VALUE column, right-aligned in 47.5-60 mm with one decimal.
                PrintRight(m_font8, m_brush1, 47.5f, 60, 45, 50, AddSpace(4, beta.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 50, 55, AddSpace(4, fastAlpha.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 55, 60, AddSpace(4, midAlpha.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 60, 65, AddSpace(4, slowAlpha.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 65, 70, AddSpace(4, theta.ToString("0.0")), e);
            }//endif

            // Next table is 55 mm lower.
            DefY = 55;
            iAve1 = CH1.RangeCount(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), DataCount);

            // Before recording reaches the During phase, its numbers are left out even if the
            // count says otherwise.
            if (CH1.NowIndex < SetManager.BeforeTime) {
                iAve1 = 0;
            }

            //見出し
            PrintCenter(m_font8, m_brush1, 45, 75, (35 + DefY), (40 + DefY), "ﾁｬﾝﾈﾙ1", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (35 + DefY), (40 + DefY), "During", e);

            PrintCenter(m_font8, m_brush1, 75, 85, (45 + DefY), (50 + DefY), "β", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (50 + DefY), (55 + DefY), "Fast", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (55 + DefY), (60 + DefY), "Mid", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (60 + DefY), (65 + DefY), "Slow", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (65 + DefY), (70 + DefY), "θ", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (70 + DefY), (75 + DefY), "EMG", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (75 + DefY), (80 + DefY), "HUM", e);
            PrintCenter(m_font8, m_brush1, 45, 60, (40 + DefY), (45 + DefY), "VALUE", e);
            PrintCenter(m_font8, m_brush1, 60, 67.5f, (40 + DefY), (45 + DefY), "AVE", e);
            PrintCenter(m_font8, m_brush1, 67.5f, 75, (40 + DefY), (45 + DefY), "MAX", e);

            // This gate needs a positive count, where the Before gate only needs a non-zero one.
            if (iAve1 > 0) {
                bOut = CH1.RangePeak(0, SetManager.BeforeTime);
                duOut = CH1.RangePeak(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime));
                aOut = CH1.RangePeak((SetManager.BeforeTime + SetManager.DuringTime), CH1.GetDataCount());
                bOutAve = CH1.RangeAverage(0, SetManager.BeforeTime, DataCount);
                duOutAve = CH1.RangeAverage(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), DataCount);
                aOutAve = CH1.RangeAverage((SetManager.BeforeTime + SetManager.DuringTime), CH1.GetDataCount(), DataCount);
                // j2 and j3 carry the During maxima for EMG and HUM.
                j2 = CH1.MaxEmgHum(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), true);
                j3 = CH1.MaxEmgHum(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), false);
                iAve1 = CH1.AverageEmgHum(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), NEIndex, true);
                iAve2 = CH1.AverageEmgHum(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), NEIndex, false);

                PrintCenter(m_font8, m_brush1, 60, 67.5f, 70 + DefY, 75 + DefY, AddSpace(2, iAve1.ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 75 + DefY, 80 + DefY, AddSpace(2, iAve2.ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 70 + DefY, 75 + DefY, AddSpace(2, j2.ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 75 + DefY, 80 + DefY, AddSpace(2, j3.ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 65 + DefY, 70 + DefY, AddSpace(2, duOutAve[0].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 65 + DefY, 70 + DefY, AddSpace(2, duOut[0].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 60 + DefY, 65 + DefY, AddSpace(2, duOutAve[1].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 60 + DefY, 65 + DefY, AddSpace(2, duOut[1].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 55 + DefY, 60 + DefY, AddSpace(2, duOutAve[2].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 55 + DefY, 60 + DefY, AddSpace(2, duOut[2].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 50 + DefY, 55 + DefY, AddSpace(2, duOutAve[3].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 50 + DefY, 55 + DefY, AddSpace(2, duOut[3].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 45 + DefY, 50 + DefY, AddSpace(2, duOutAve[4].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 45 + DefY, 50 + DefY, AddSpace(2, duOut[4].ToString()), e);

                beta = 0;
                fastAlpha = 0;
                midAlpha = 0;
                slowAlpha = 0;
                theta = 0;
                // During covers seconds BeforeTime to BeforeTime+DuringTime-1, clamped to the last
                // recorded second.
                st = (SetManager.BeforeTime + SetManager.DuringTime) - 1;
                if (st > CH1.NowIndex - 1) {
                    st = CH1.NowIndex - 1;
                }

                theta = CH1.GetValue(SetManager.BeforeTime, st, 0);
                slowAlpha = CH1.GetValue(SetManager.BeforeTime, st, 1);
                midAlpha = CH1.GetValue(SetManager.BeforeTime, st, 2);
                fastAlpha = CH1.GetValue(SetManager.BeforeTime, st, 3);
                beta = CH1.GetValue(SetManager.BeforeTime, st, 4);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 45 + DefY, 50 + DefY, AddSpace(4, beta.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 50 + DefY, 55 + DefY, AddSpace(4, fastAlpha.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 55 + DefY, 60 + DefY, AddSpace(4, midAlpha.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 60 + DefY, 65 + DefY, AddSpace(4, slowAlpha.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 65 + DefY, 70 + DefY, AddSpace(4, theta.ToString("0.0")), e);
            }//endif

            // Last table, 110 mm below the first.
            DefY = 110;
            // The After range runs to the end of the stored records.
            iAve1 = CH1.RangeCount((SetManager.BeforeTime + SetManager.DuringTime), CH1.GetDataCount(), DataCount);

            //見出し
            if (CH1.NowIndex < (SetManager.BeforeTime + SetManager.DuringTime)) {
                iAve1 = 0;
            }
            PrintCenter(m_font8, m_brush1, 45, 75, (35 + DefY), (40 + DefY), "ﾁｬﾝﾈﾙ1", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (35 + DefY), (40 + DefY), "After", e);

            PrintCenter(m_font8, m_brush1, 75, 85, (45 + DefY), (50 + DefY), "β", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (50 + DefY), (55 + DefY), "Fast", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (55 + DefY), (60 + DefY), "Mid", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (60 + DefY), (65 + DefY), "Slow", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (65 + DefY), (70 + DefY), "θ", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (70 + DefY), (75 + DefY), "EMG", e);
            PrintCenter(m_font8, m_brush1, 75, 85, (75 + DefY), (80 + DefY), "HUM", e);
            PrintCenter(m_font8, m_brush1, 45, 60, (40 + DefY), (45 + DefY), "VALUE", e);
            PrintCenter(m_font8, m_brush1, 60, 67.5f, (40 + DefY), (45 + DefY), "AVE", e);
            PrintCenter(m_font8, m_brush1, 67.5f, 75, (40 + DefY), (45 + DefY), "MAX", e);

            if (iAve1 > 0) {
                // j1/j2 hold the After maxima and j3/iMax2 the averages; these averages pass
                // GetDataCount() where the Before and During blocks pass NEIndex.
                j1 = CH1.MaxEmgHum(SetManager.BeforeTime + SetManager.DuringTime, CH1.GetDataCount(), true);
                j2 = CH1.MaxEmgHum(SetManager.BeforeTime + SetManager.DuringTime, CH1.GetDataCount(), false);
                j3 = CH1.AverageEmgHum(SetManager.BeforeTime + SetManager.DuringTime, SetManager.BeforeTime + SetManager.DuringTime + SetManager.AfterTime, CH1.GetDataCount(), true);
                iMax2 = CH1.AverageEmgHum(SetManager.BeforeTime + SetManager.DuringTime, SetManager.BeforeTime + SetManager.DuringTime + SetManager.AfterTime, CH1.GetDataCount(), false);

                PrintCenter(m_font8, m_brush1, 60, 67.5f, 70 + DefY, 75 + DefY, AddSpace(2, j3.ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 75 + DefY, 80 + DefY, AddSpace(2, iMax2.ToString()), e);

                PrintCenter(m_font8, m_brush1, 67.5f, 75, 70 + DefY, 75 + DefY, AddSpace(2, j1.ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 75 + DefY, 80 + DefY, AddSpace(2, j2.ToString()), e);
                // The After block fetches no peak or average lists of its own; it prints aOut and
                // aOutAve as filled by an earlier block in this call.
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 65 + DefY, 70 + DefY, AddSpace(2, aOutAve[0].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 65 + DefY, 70 + DefY, AddSpace(2, aOut[0].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 60 + DefY, 65 + DefY, AddSpace(2, aOutAve[1].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 60 + DefY, 65 + DefY, AddSpace(2, aOut[1].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 55 + DefY, 60 + DefY, AddSpace(2, aOutAve[2].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 55 + DefY, 60 + DefY, AddSpace(2, aOut[2].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 50 + DefY, 55 + DefY, AddSpace(2, aOutAve[3].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 50 + DefY, 55 + DefY, AddSpace(2, aOut[3].ToString()), e);
                PrintCenter(m_font8, m_brush1, 60, 67.5f, 45 + DefY, 50 + DefY, AddSpace(2, aOutAve[4].ToString()), e);
                PrintCenter(m_font8, m_brush1, 67.5f, 75, 45 + DefY, 50 + DefY, AddSpace(2, aOut[4].ToString()), e);

                beta = 0;
                fastAlpha = 0;
                midAlpha = 0;
                slowAlpha = 0;
                theta = 0;
                // j1 and j2 are reused as the After range bounds for GetValue.
                j1 = SetManager.BeforeTime + SetManager.DuringTime;
                j2 = SetManager.BeforeTime + SetManager.DuringTime + SetManager.AfterTime - 1;

                if (j2 > CH1.NowIndex - 1) {
                    j2 = CH1.NowIndex - 1;
                }
                theta = CH1.GetValue(j1, j2, 0);
                slowAlpha = CH1.GetValue(j1, j2, 1);
                midAlpha = CH1.GetValue(j1, j2, 2);
                fastAlpha = CH1.GetValue(j1, j2, 3);
                beta = CH1.GetValue(j1, j2, 4);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 45 + DefY, 50 + DefY, AddSpace(4, beta.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 50 + DefY, 55 + DefY, AddSpace(4, fastAlpha.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 55 + DefY, 60 + DefY, AddSpace(4, midAlpha.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 60 + DefY, 65 + DefY, AddSpace(4, slowAlpha.ToString("0.0")), e);
                PrintRight(m_font8, m_brush1, 47.5f, 60, 65 + DefY, 70 + DefY, AddSpace(4, theta.ToString("0.0")), e);
            }//endif

            //見出し
            if (SetManager.CHuse == 2) {
                //---- CH2
                PrintCenter(m_font8, m_brush1, 85, 115, 35, 40, "ﾁｬﾝﾈﾙ2", e);
                PrintCenter(m_font8, m_brush1, 85, 100, 40, 45, "VALUE", e);
                PrintCenter(m_font8, m_brush1, 100, 107.5f, 40, 45, "AVE", e);
                PrintCenter(m_font8, m_brush1, 107.5f, 115, 40, 45, "MAX", e);

                iAve1 = CH2.RangeCount(0, SetManager.BeforeTime, DataCount);

                if (iAve1 != 0) {
                    //----------- Before
                    bOut = CH2.RangePeak(0, SetManager.BeforeTime);
                    duOut = CH2.RangePeak(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime));
                    // The After range end for channel 2 comes from the local CH1's record count.
                    aOut = CH2.RangePeak((SetManager.BeforeTime + SetManager.DuringTime), CH1.GetDataCount());
                    bOutAve = CH2.RangeAverage(0, SetManager.BeforeTime, DataCount);
                    duOutAve = CH2.RangeAverage(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), DataCount);
                    aOutAve = CH2.RangeAverage((SetManager.BeforeTime + SetManager.DuringTime), CH1.GetDataCount(), DataCount);
                    iMax1 = CH2.MaxEmgHum(0, SetManager.BeforeTime, true);
                    iMax2 = CH2.MaxEmgHum(0, SetManager.BeforeTime, false);
                    iAve1 = CH2.AverageEmgHum(0, SetManager.BeforeTime, NEIndex, true);
                    iAve2 = CH2.AverageEmgHum(0, SetManager.BeforeTime, NEIndex, false);

                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 70, 75, AddSpace(2, iAve1.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 75, 80, AddSpace(2, iAve2.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 70, 75, AddSpace(2, iMax1.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 75, 80, AddSpace(2, iMax2.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 65, 70, AddSpace(2, bOutAve[0].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 65, 70, AddSpace(2, bOut[0].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 60, 65, AddSpace(2, bOutAve[1].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 60, 65, AddSpace(2, bOut[1].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 55, 60, AddSpace(2, bOutAve[2].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 55, 60, AddSpace(2, bOut[2].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 50, 55, AddSpace(2, bOutAve[3].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 50, 55, AddSpace(2, bOut[3].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 45, 50, AddSpace(2, bOutAve[4].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 45, 50, AddSpace(2, bOut[4].ToString()), e);
                    beta = 0;
                    fastAlpha = 0;
                    midAlpha = 0;
                    slowAlpha = 0;
                    theta = 0;
                    st = SetManager.BeforeTime - 1;
                    // The clamp uses the local CH1's NowIndex for channel 2 as well.
                    if (st > CH1.NowIndex - 1) {
                        st = CH1.NowIndex - 1;
                    }

                    theta = CH2.GetValue(0, st, 0);
                    slowAlpha = CH2.GetValue(0, st, 1);
                    midAlpha = CH2.GetValue(0, st, 2);
                    fastAlpha = CH2.GetValue(0, st, 3);
                    beta = CH2.GetValue(0, st, 4);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 45, 50, AddSpace(4, beta.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 50, 55, AddSpace(4, fastAlpha.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 55, 60, AddSpace(4, midAlpha.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 60, 65, AddSpace(4, slowAlpha.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 65, 70, AddSpace(4, theta.ToString("0.0")), e);
                }//endif

                //---- CH2

                PrintCenter(m_font8, m_brush1, 85, 115, 35 + DefY, 40 + DefY, "ﾁｬﾝﾈﾙ2", e);
                PrintCenter(m_font8, m_brush1, 85, 100, 40 + DefY, 45 + DefY, "VALUE", e);
                PrintCenter(m_font8, m_brush1, 100, 107.5f, 40 + DefY, 45 + DefY, "AVE", e);
                PrintCenter(m_font8, m_brush1, 107.5f, 115, 40 + DefY, 45 + DefY, "MAX", e);

                // Switches to the During table for the block below.
                DefY = 55;
                iAve1 = CH2.RangeCount(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), DataCount);

                // Gate uses the local CH1's NowIndex, as the channel 1 During table does.
                if (CH1.NowIndex < SetManager.BeforeTime) {
                    iAve1 = 0;
                }

                if (iAve1 > 0) {
                    bOut = CH2.RangePeak(0, SetManager.BeforeTime);
                    duOut = CH2.RangePeak(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime));
                    aOut = CH2.RangePeak((SetManager.BeforeTime + SetManager.DuringTime), CH1.GetDataCount());
                    bOutAve = CH2.RangeAverage(0, SetManager.BeforeTime, DataCount);
                    duOutAve = CH2.RangeAverage(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), DataCount);
                    aOutAve = CH2.RangeAverage((SetManager.BeforeTime + SetManager.DuringTime), CH1.GetDataCount(), DataCount);
                    j2 = CH2.MaxEmgHum(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), true);
                    j3 = CH2.MaxEmgHum(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), false);
                    iAve1 = CH2.AverageEmgHum(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), NEIndex, true);
                    iAve2 = CH2.AverageEmgHum(SetManager.BeforeTime, (SetManager.BeforeTime + SetManager.DuringTime), NEIndex, false);

                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 70 + DefY, 75 + DefY, AddSpace(2, iAve1.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 75 + DefY, 80 + DefY, AddSpace(2, iAve2.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 70 + DefY, 75 + DefY, AddSpace(2, j2.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 75 + DefY, 80 + DefY, AddSpace(2, j3.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 65 + DefY, 70 + DefY, AddSpace(2, duOutAve[0].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 65 + DefY, 70 + DefY, AddSpace(2, duOut[0].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 60 + DefY, 65 + DefY, AddSpace(2, duOutAve[1].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 60 + DefY, 65 + DefY, AddSpace(2, duOut[1].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 55 + DefY, 60 + DefY, AddSpace(2, duOutAve[2].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 55 + DefY, 60 + DefY, AddSpace(2, duOut[2].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 50 + DefY, 55 + DefY, AddSpace(2, duOutAve[3].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 50 + DefY, 55 + DefY, AddSpace(2, duOut[3].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 45 + DefY, 50 + DefY, AddSpace(2, duOutAve[4].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 45 + DefY, 50 + DefY, AddSpace(2, duOut[4].ToString()), e);

                    beta = 0;
                    fastAlpha = 0;
                    midAlpha = 0;
                    slowAlpha = 0;
                    theta = 0;
                    st = (SetManager.BeforeTime + SetManager.DuringTime) - 1;

                    if (st > CH1.NowIndex - 1) {
                        st = CH1.NowIndex - 1;
                    }

                    theta = CH2.GetValue(SetManager.BeforeTime, st, 0);
                    slowAlpha = CH2.GetValue(SetManager.BeforeTime, st, 1);
                    midAlpha = CH2.GetValue(SetManager.BeforeTime, st, 2);
                    fastAlpha = CH2.GetValue(SetManager.BeforeTime, st, 3);
                    beta = CH2.GetValue(SetManager.BeforeTime, st, 4);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 45 + DefY, 50 + DefY, AddSpace(4, beta.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 50 + DefY, 55 + DefY, AddSpace(4, fastAlpha.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 55 + DefY, 60 + DefY, AddSpace(4, midAlpha.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 60 + DefY, 65 + DefY, AddSpace(4, slowAlpha.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 65 + DefY, 70 + DefY, AddSpace(4, theta.ToString("0.0")), e);
                }//endif

                // Headings for the During grid, now that DefY is 55.
                PrintCenter(m_font8, m_brush1, 85, 115, 35 + DefY, 40 + DefY, "ﾁｬﾝﾈﾙ2", e);
                PrintCenter(m_font8, m_brush1, 85, 100, 40 + DefY, 45 + DefY, "VALUE", e);
                PrintCenter(m_font8, m_brush1, 100, 107.5f, 40 + DefY, 45 + DefY, "AVE", e);
                PrintCenter(m_font8, m_brush1, 107.5f, 115, 40 + DefY, 45 + DefY, "MAX", e);

                // Switches to the After table for the last block.
                DefY = 110;
                iAve1 = CH2.RangeCount((SetManager.BeforeTime + SetManager.DuringTime), CH1.GetDataCount(), DataCount);

                if (CH1.NowIndex < (SetManager.BeforeTime + SetManager.DuringTime)) {
                    iAve1 = 0;
                }

                if (iAve1 > 0) {
                    j1 = CH2.MaxEmgHum(SetManager.BeforeTime + SetManager.DuringTime, CH1.GetDataCount(), true);
                    j2 = CH2.MaxEmgHum(SetManager.BeforeTime + SetManager.DuringTime, CH1.GetDataCount(), false);
                    j3 = CH2.AverageEmgHum(SetManager.BeforeTime + SetManager.DuringTime, SetManager.BeforeTime + SetManager.DuringTime + SetManager.AfterTime, CH1.GetDataCount(), true);
                    iMax2 = CH2.AverageEmgHum(SetManager.BeforeTime + SetManager.DuringTime, SetManager.BeforeTime + SetManager.DuringTime + SetManager.AfterTime, CH1.GetDataCount(), false);

                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 70 + DefY, 75 + DefY, AddSpace(2, j3.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 75 + DefY, 80 + DefY, AddSpace(2, iMax2.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 70 + DefY, 75 + DefY, AddSpace(2, j1.ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 75 + DefY, 80 + DefY, AddSpace(2, j2.ToString()), e);
                    // aOut and aOutAve here are the channel 2 lists last filled in the Before or
                    // During block above.
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 65 + DefY, 70 + DefY, AddSpace(2, aOutAve[0].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 65 + DefY, 70 + DefY, AddSpace(2, aOut[0].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 60 + DefY, 65 + DefY, AddSpace(2, aOutAve[1].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 60 + DefY, 65 + DefY, AddSpace(2, aOut[1].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 55 + DefY, 60 + DefY, AddSpace(2, aOutAve[2].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 55 + DefY, 60 + DefY, AddSpace(2, aOut[2].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 50 + DefY, 55 + DefY, AddSpace(2, aOutAve[3].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 50 + DefY, 55 + DefY, AddSpace(2, aOut[3].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 100, 107.5f, 45 + DefY, 50 + DefY, AddSpace(2, aOutAve[4].ToString()), e);
                    PrintCenter(m_font8, m_brush1, 107.5f, 115, 45 + DefY, 50 + DefY, AddSpace(2, aOut[4].ToString()), e);

                    beta = 0;
                    fastAlpha = 0;
                    midAlpha = 0;
                    slowAlpha = 0;
                    theta = 0;
                    j1 = SetManager.BeforeTime + SetManager.DuringTime;
                    j2 = SetManager.BeforeTime + SetManager.DuringTime + SetManager.AfterTime - 1;
                    // j2 is clamped with the local CH1's NowIndex.
                    if (j2 > CH1.NowIndex - 1) {
                        j2 = CH1.NowIndex - 1;
                    }

                    theta = CH2.GetValue(j1, j2, 0);
                    slowAlpha = CH2.GetValue(j1, j2, 1);
                    midAlpha = CH2.GetValue(j1, j2, 2);
                    fastAlpha = CH2.GetValue(j1, j2, 3);
                    beta = CH2.GetValue(j1, j2, 4);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 45 + DefY, 50 + DefY, AddSpace(4, beta.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 50 + DefY, 55 + DefY, AddSpace(4, fastAlpha.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 55 + DefY, 60 + DefY, AddSpace(4, midAlpha.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 60 + DefY, 65 + DefY, AddSpace(4, slowAlpha.ToString("0.0")), e);
                    PrintRight(m_font8, m_brush1, 87.5f, 100, 65 + DefY, 70 + DefY, AddSpace(4, theta.ToString("0.0")), e);
                }//endif
            }//endif
        }//end Print_Result1(e)
        #endregion 評価１

        #region 評価コメント
        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e) {
            // PrintResult1 switches the page unit to millimetres; a printer whose pages share one
            // Graphics (Mono's) would keep it for the pages after, so each page starts from the
            // default unit.
            e.Graphics.PageUnit = GraphicsUnit.Display;
            // Fixed order: comparison, 3D, evaluation 1, evaluation 2, comment; each call prints
            // the first ticked kind not yet done and returns, and the flags carry over between
            // calls in one job. With all five ticked, AllPageNum is 5 and the fifth call sets
            // HasMorePages false.
            if (ChkNOUHA.Checked) {
                if (_printNouha == false) {
                    PrintAlpha(e);
                    curPageNumber++;
                    // curPageNumber is already raised here, so the test asks whether this was the
                    // last counted page.
                    if (curPageNumber >= AllPageNum) {
                        e.HasMorePages = false;
                    } else {
                        e.HasMorePages = true;
                    }
                    _printNouha = true;
                    return;
                }
            }

            if (Chk3D.Checked) {
                if (_print3D == false) {
                    Print3D(e);
                    curPageNumber++;
                    if (curPageNumber >= AllPageNum) {
                        e.HasMorePages = false;
                    } else {
                        e.HasMorePages = true;
                    }
                    _print3D = true;
                    return;
                }
            }

            if (ChkEst1.Checked) {
                if (_printH1 == false) {
                    PrintResult1(e);
                    curPageNumber++;
                    if (curPageNumber >= AllPageNum) {
                        e.HasMorePages = false;
                    } else {
                        e.HasMorePages = true;
                    }
                    _printH1 = true;
                    return;
                }

            }

            if (ChkEst2.Checked) {
                if (_printH2 == false) {
                    PrintResult2(e);
                    curPageNumber++;
                    if (curPageNumber >= AllPageNum) {
                        e.HasMorePages = false;
                    } else {
                        e.HasMorePages = true;
                    }
                    _printH2 = true;
                    return;
                }
            }

            // Last kind in the order, so no return is needed after it.
            if (ChkComment.Checked) {
                if (_printHcom == false) {
                    PrintResultCom(e);
                    curPageNumber++;
                    if (curPageNumber >= AllPageNum) {
                        e.HasMorePages = false;
                    } else {
                        e.HasMorePages = true;
                    }
                    _printHcom = true;
                }
            }
        }//end printDocument1_PrintPage

        private void button2_Click(object sender, System.EventArgs e) {

            // A new dialog bound to printDocument1, so the chosen printer applies to this job.
            PrintDialog pdlg = new PrintDialog();
            pdlg.Document = printDocument1;
            DialogResult rs = pdlg.ShowDialog();
            if (rs == DialogResult.OK) {
                // Counters restart for every job; AllPageNum equals the number of ticked boxes at
                // this moment.
                curPageNumber = 0;
                AllPageNum = 0;
                if (ChkNOUHA.Checked) {
                    AllPageNum++;
                }
                if (Chk3D.Checked) {
                    AllPageNum++;
                }
                if (ChkEst1.Checked) {
                    AllPageNum++;
                }
                if (ChkEst2.Checked) {
                    AllPageNum++;
                }
                if (ChkComment.Checked) {
                    AllPageNum++;
                }
                // Print runs the whole job before returning, calling BeginPrint and then PrintPage
                // until HasMorePages is false; with no box ticked, one PrintPage call draws
                // nothing.
                printDocument1.Print();
            }
            // Clearing the flags after the job, on OK or Cancel alike, lets the next job print
            // every ticked page again.
            _printNouha = false;
            _print3D = false;
            _printH1 = false;
            _printH2 = false;
            _printHcom = false;
        }//end button2_Click

        private void printDocument1_BeginPrint(object sender, PrintEventArgs e) {
            // Every job starts with the default page settings in portrait.
            printDocument1.DefaultPageSettings.Landscape = false;
        }

        /// <summary>
        /// 指定されている領域の中央にＭＳＧを出力する
        /// </summary>
        /// <param name="f_1">フォント</param>
        /// <param name="b_1">ブラシ</param>
        /// <param name="X1">開始Ｘ</param>
        /// <param name="X2">終了Ｘ</param>
        /// <param name="Y1">開始Ｙ</param>
        /// <param name="Y2">終了Ｙ</param>
        /// <param name="msg">ＭＳＧ</param>
        /// <param name="e">引数</param>
        public void PrintCenter(Font f_1, Brush b_1, float X1, float X2, float Y1, float Y2, string msg, PrintPageEventArgs e) {
            // Centres by measurement in the current page unit, so it works in millimetres as well:
            // a text 6 mm wide in the 75-85 mm column starts at 80 - 3 = 77.
            e.Graphics.DrawString(msg, f_1, b_1, X1 + ((X2 - X1) / 2) - (e.Graphics.MeasureString(msg, f_1).Width / 2), Y1 + (((Y2 - Y1) / 2) - (e.Graphics.MeasureString(msg, f_1).Height / 2)), new StringFormat());
        } //'印刷内容の指定

        /// <summary>
        /// 指定されている箇所の右にＭＳＧを出力する
        /// </summary>
        /// <param name="f_1">フォント</param>
        /// <param name="b_1">ブラシ</param>
        /// <param name="X1">開始Ｘ</param>
        /// <param name="X2">終了Ｘ</param>
        /// <param name="Y1">開始Ｙ</param>
        /// <param name="Y2">終了Ｙ</param>
        /// <param name="msg">ＭＳＧ</param>
        /// <param name="e">引数</param>
        public void PrintRight(Font f_1, Brush b_1, float X1, float X2, float Y1, float Y2, string msg, PrintPageEventArgs e) {
            // Bounds are truncated to whole units: 47.5-60 becomes x 47 with width 12, so the text
            // hugs the right edge at 59.
            Rectangle rect = new Rectangle((int)X1, (int)Y1, (int)(X2 - X1), (int)(Y2 - Y1));
            StringFormat sf = new StringFormat();
            // Far alignment plus a centred line alignment puts the text at the right, vertically
            // in the middle of the rectangle.
            sf.Alignment = StringAlignment.Far;
            sf.LineAlignment = StringAlignment.Center;
            e.Graphics.DrawString(msg, f_1, b_1, rect, sf);
        }//'印刷内容の指定

        /// <summary>
        /// 指定されている箇所の左にＭＳＧを出力する
        /// </summary>
        /// <param name="f_1">フォント</param>
        /// <param name="b_1">ブラシ</param>
        /// <param name="X1">開始Ｘ</param>
        /// <param name="X2">終了Ｘ</param>
        /// <param name="Y1">開始Ｙ</param>
        /// <param name="Y2">終了Ｙ</param>
        /// <param name="msg">ＭＳＧ</param>
        /// <param name="e">引数</param>
        public void PrintLeft(Font f_1, Brush b_1, float X1, float X2, float Y1, float Y2, string msg, PrintPageEventArgs e) {
            // Same truncated rectangle as PrintRight; Near alignment with no line alignment puts
            // the text at the top left, and longer text wraps inside the rectangle.
            Rectangle rect = new Rectangle((int)X1, (int)Y1, (int)(X2 - X1), (int)(Y2 - Y1));
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            e.Graphics.DrawString(msg, f_1, b_1, rect, sf);
        }//'印刷内容の指定
        #endregion 評価コメント

        #region メインボタンイベント
        private void button1_Click(object sender, System.EventArgs e) {
            // Closing the form also disposes it, which releases the pens and fonts.
            Close();
        }//end button1_Click

        /// <summary>
        /// Returns a bitmap of the control's client area copied from its on-screen pixels; the
        /// caller owns the returned bitmap and must dispose it.
        /// </summary>
        public Bitmap CaptureControl(Control ctrl) {
            //指定したコントロールのGraphicsを取得する
            Graphics g1 = ctrl.CreateGraphics();
            //取得するBitmapのサイズを、コントロールの表示領域と同じにする
            Bitmap bmp = new Bitmap(ctrl.ClientRectangle.Width, ctrl.ClientRectangle.Height, g1);
            //Bitmapの新しいGraphicsを作成
            Graphics g2 = Graphics.FromImage(bmp);

            //デバイスコンテキストを取得する
            IntPtr hdc1 = g1.GetHdc();
            // While a Graphics hands out its HDC it cannot draw, so both HDCs are released before
            // either Graphics is disposed.
            IntPtr hdc2 = g2.GetHdc();

            //コントロールの表示領域をコピーする 
            BitBlt(hdc2, 0, 0, bmp.Width, bmp.Height, hdc1, 0, 0, SRCCOPY);

            //デバイスコンテキストを解放する
            g1.ReleaseHdc(hdc1);
            g2.ReleaseHdc(hdc2);

            //リソースを解放する
            g2.Dispose();
            g1.Dispose();

            return bmp;
        }

        #endregion メインボタンイベント

        #region 評価２
        private void PrintResult2(PrintPageEventArgs e) {

            // Vertical offsets in the default page unit for the Before, During and After graphs,
            // passed to DrawFrameDraw as its DefY.
            int iX1 = 250;
            int iX2 = 500;
            int iX3 = 750;
            DataManager CH1 = null;
            CH1 = MinDSensor5.DataManager.GetInstance();
            int DataCount = CH1.GetDataCount();

            //印刷内容の指定
            e.Graphics.DrawLine(pen_w3, 60 / PrnX, 1800 / PrnY, 11500 / PrnX, 1800 / PrnY);
            e.Graphics.DrawString("MinD Sensor Ⅴ", m_font16, m_brush1, 1200 / PrnX, 800 / PrnY, new StringFormat());
            e.Graphics.DrawString("評\u3000価\u3000２", m_font16, m_brush1, 3000 / PrnX, 1320 / PrnY, new StringFormat());

            if (SetManager.ModeFlag == 2) {
                try {
                    tmS = string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Hour) + ":" +
                    string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Minute) + ":" +
                    string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Second);
                    F1infoDate = System.IO.File.GetLastWriteTime(OpenFilename[0]).Date.ToShortDateString();
                } catch {
                    tmS = "";
                    F1infoDate = "";
                }
                F1infoTime = tmS;
                e.Graphics.DrawString("再生ファイル名：" + ReplayFile, m_font12, m_brush1, 7670 / PrnX, 900 / PrnY, new StringFormat());
                e.Graphics.DrawString("測定日 " + F1infoDate, m_font12, m_brush1, 8770 / PrnX, 1200 / PrnY, new StringFormat());
                e.Graphics.DrawString("時刻 " + F1infoTime, m_font12, m_brush1, 9000 / PrnX, 1500 / PrnY, new StringFormat());
            } else {
                F1infoDate = System.DateTime.Now.ToShortDateString();
                tmS = string.Format("{0:00}:{1:00}:{2:00}", System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
                F1infoTime = tmS;
                e.Graphics.DrawString("測定日 " + F1infoDate, m_font12, m_brush1, 8770 / PrnX, 1200 / PrnY, new StringFormat());
                e.Graphics.DrawString("時刻 " + F1infoTime, m_font12, m_brush1, 9000 / PrnX, 1500 / PrnY, new StringFormat());
            }
            float gx = 0;
            // Channel 2 graphs go 400 units to the right of channel 1.
            if (SetManager.CHuse == 2) {
                gx = 400;
            }
            // An exception stops the remaining graphs on this page without an error.
            try {
                e.Graphics.DrawString("チャンネル１ ", m_font10, m_brush1, 1800 / PrnX, 2200 / PrnY);
                DrawFrameDraw(e, 0, 0, iX1);
                DrawFrameDraw(e, 0, 1, iX2);
                DrawFrameDraw(e, 0, 2, iX3);

                if (SetManager.CHuse == 2) {
                    e.Graphics.DrawString("チャンネル２ ", m_font10, m_brush1, gx + 1800 / PrnX, 2200 / PrnY);
                    DrawFrameDraw(e, 1, 0, iX1);
                    DrawFrameDraw(e, 1, 1, iX2);
                    DrawFrameDraw(e, 1, 2, iX3);
                }
            } catch {
            }//end

        }//end Print_result2(e As PrintPageEventArgs)

        /// <summary>
        /// DrawFrame、MaxとAverageデータ
        /// </summary>
        /// <param name="e"></param>
        /// <param name="ch"></param>
        /// <param name="phase"></param>
        /// <param name="DefY"></param>
        private void DrawFrameDraw(PrintPageEventArgs e, int ch, int phase, int DefY) {

            // The whole drawing is guarded; a failure leaves whatever was already drawn.
            try {
                float wrk_itemwdt = 0;
                float wrk_itemhgh = 0;
                float frame_x0 = 0;
                float frame_y0 = 0;
                int i = 0;
                int itm = 0;
                string PhaseSelect = "";
                float gx = 0;
                float gy = 0;

                if (ch == 1) {
                    gx = 400;
                }
                // GetInstance receives ch+1, so channel index 0 asks for 1 and index 1 for 2; the
                // local name CH1 is used for either channel.
                DataManager CH1 = MinDSensor5.DataManager.GetInstance(ch + 1);
                wrk_itemwdt = _result2ImageWidth / 27.0f;	//グラフの５秒幅
                wrk_itemhgh = _result2ImageHeight / 120.0f;	//10Uprのグラフ幅
                // frame_x0 is three steps in (about 33.8) and frame_y0 is 105 vertical steps down
                // (about 103.2), the left axis and the baseline.
                frame_x0 = wrk_itemwdt * 3;		//基準線まで
                frame_y0 = wrk_itemhgh * 105;		//基準領域


                //---------- コメント

                switch (phase) {
                    case 0: PhaseSelect = "Before"; break;
                    case 1: PhaseSelect = "During"; break;
                    case 2: PhaseSelect = "After"; break;
                }//end
                e.Graphics.DrawString(PhaseSelect, m_font8, m_brush1, gx + frame_x0 + wrk_itemwdt, DefY - 5);

                //基準線の書きディビジョン
                e.Graphics.DrawLine(Pens.Black, gx + frame_x0, frame_y0 + DefY, gx + wrk_itemwdt * 30, frame_y0 + DefY);
                e.Graphics.DrawLine(Pens.Black, gx + frame_x0, wrk_itemhgh * 10 + DefY, gx + frame_x0, frame_y0 + DefY);
                // Frequency ticks at 5, 10, 15 and 20 steps, each labelled with its number; the
                // voltage ticks below are at 20, 40, 60 and 80 steps.
                for (i = 5; i < 25; i += 5) {
                    e.Graphics.DrawLine(Pens.Black, gx + frame_x0 + wrk_itemwdt * i, frame_y0 + DefY, gx + frame_x0 + wrk_itemwdt * i, frame_y0 + 5 + DefY);
                    e.Graphics.DrawString(i.ToString(), m_font8, m_brush1, gx + frame_x0 + ((wrk_itemwdt * i) - 5), frame_y0 + 5 + DefY);
                }
                for (i = 20; i < 100; i += 20) {
                    e.Graphics.DrawLine(Pens.Black, gx + frame_x0 - 5, frame_y0 - wrk_itemhgh * i + DefY, gx + frame_x0, frame_y0 - wrk_itemhgh * i + DefY);
                    e.Graphics.DrawString(i.ToString(), m_font8, m_brush1, gx + frame_x0 - 17, frame_y0 - wrk_itemhgh * i - 5 + DefY);
                }
                e.Graphics.DrawString("μV", m_font8, m_brush1, gx + frame_x0 - 22, wrk_itemhgh * 5 + DefY);
                e.Graphics.DrawString("Ｈｚ", m_font8, m_brush1, gx + frame_x0 + wrk_itemwdt * 23, frame_y0 + 2 + DefY);

                //---------- データ点数

                itm = GetDataCount(phase);
                if (itm == 0) {
                    return;
                }
                //---------- 折れ線データ領域

                Point[] pts = new Point[24];
                Point[] pt1s = new Point[24];
                pts[0] = new Point((int)(gx + frame_x0),
                                (int)frame_y0 - CH1.GetBrainMax(0, ch, phase) + DefY);
                pt1s[0] = new Point((int)(gx + frame_x0),
                                (int)frame_y0 - CH1.GetBrainAvr(0, ch, phase) + DefY);


                for (i = 1; i < 24; i++) {
                    pts[i] = new Point((int)(gx + frame_x0 + wrk_itemwdt * i),
                                (int)frame_y0 - CH1.GetBrainMax(i, ch, phase) + DefY);
                }
                for (i = 1; i < 24; i++) {
                    pt1s[i] = new Point((int)((gx + (frame_x0 + wrk_itemwdt * i))),
                                (int)frame_y0 - CH1.GetBrainAvr(i, ch, phase) + DefY);
                }

                //---------- グラフ表示

                e.Graphics.DrawLines(Pens.Red, pts);
                e.Graphics.DrawLines(Pens.Blue, pt1s);
            } catch {
            }
        }//end DrawFrame

        /// <summary>
        /// 脳波比較データ数取得
        /// </summary>
        /// <param name="phase"></param>
        /// <returns></returns>
        private int GetDataCount(int phase) {
            // Returns how many seconds of a phase have been recorded: with Before 60, During 120,
            // After 60 and 100 records, phase 0 gives 60, phase 1 gives 40 and phase 2 gives 0.
            int rtn = 0;
            int timeBefore = 0;
            int timeDuring = 0;
            int timeAfter = 0;
            int dataCount = 0;
            // Reads SettingManager.GetInstance() directly rather than the SetManager property.
            SettingManager SetManager = SettingManager.GetInstance();
            DataManager CH1 = MinDSensor5.DataManager.GetInstance();
            timeBefore = SetManager.BeforeTime;
            timeDuring = SetManager.DuringTime;
            timeAfter = SetManager.AfterTime;
            dataCount = CH1.GetDataCount();
            switch (phase) {
                case 0:
                    // A phase that has not started gives 0; one still in progress gives the
                    // records so far; a finished one gives its full length.
                    if (timeBefore > dataCount) {
                        rtn = dataCount;
                    } else {
                        rtn = timeBefore;
                    }
                    break;
                case 1:
                    if (timeBefore > dataCount) {
                        rtn = 0;
                    } else {
                        if ((timeBefore + timeDuring) > dataCount) {
                            rtn = dataCount - timeBefore;
                        } else {
                            rtn = timeDuring;
                        }
                    }
                    break;
                case 2:
                    if ((timeBefore + timeDuring) > dataCount) {
                        rtn = 0;
                    } else {
                        if ((timeBefore + timeDuring + timeAfter) > dataCount) {
                            rtn = dataCount - timeBefore - timeDuring;
                        } else {
                            rtn = timeAfter;
                        }
                    }
                    break;
            }
            return rtn;
        }
        #endregion 評価２

        #region 評価メントの作図

        /// <summary>
        /// Prints the comment page: for each phase and channel the band ratios and EMG/HUM averages
        /// are turned by GetComment into text read from files and printed under the phase name.
        /// </summary>
        private void PrintResultCom(PrintPageEventArgs e) {
            int theta;
            int slowAlpha;
            int midAlpha;
            int fastAlpha;
            int beta;
            int emgAverage;
            int humAverage;
            String strm;
            String stra;
            String strd;
            String strs;
            String keik;
            DataManager CH1 = null;
            CH1 = MinDSensor5.DataManager.GetInstance();
            int DataCount = CH1.GetDataCount();

            //印刷内容の指定
            e.Graphics.DrawLine(pen_w3, 60 / PrnX, 1800 / PrnY, 11500 / PrnX, 1800 / PrnY);
            e.Graphics.DrawString("MinD Sensor Ⅴ", m_font16, m_brush1, 1200 / PrnX, 800 / PrnY, new StringFormat());
            e.Graphics.DrawString("評\u3000価（コメント）", m_font16, m_brush1, 3000 / PrnX, 1320 / PrnY, new StringFormat());
            if (SetManager.ModeFlag == 2) {
                try {
                    tmS = string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Hour) + ":" +
                    string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Minute) + ":" +
                    string.Format("{0:00}", System.IO.File.GetLastWriteTime(OpenFilename[0]).Second);
                    F1infoDate = System.IO.File.GetLastWriteTime(OpenFilename[0]).Date.ToShortDateString();
                } catch {
                    tmS = "";
                    F1infoDate = "";
                }
                F1infoTime = tmS;
                e.Graphics.DrawString("再生ファイル名：" + ReplayFile, m_font12, m_brush1, 7670 / PrnX, 900 / PrnY, new StringFormat());
                e.Graphics.DrawString("測定日 " + F1infoDate, m_font12, m_brush1, 8770 / PrnX, 1200 / PrnY, new StringFormat());
                e.Graphics.DrawString("時刻 " + F1infoTime, m_font12, m_brush1, 9000 / PrnX, 1500 / PrnY, new StringFormat());
            } else {
                F1infoDate = System.DateTime.Now.ToShortDateString();
                tmS = string.Format("{0:00}:{1:00}:{2:00}", System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
                F1infoTime = tmS;
                e.Graphics.DrawString("測定日 " + F1infoDate, m_font12, m_brush1, 8770 / PrnX, 1200 / PrnY, new StringFormat());
                e.Graphics.DrawString("時刻 " + F1infoTime, m_font12, m_brush1, 9000 / PrnX, 1500 / PrnY, new StringFormat());
            }

            //-----見出し
            float gx = 0;
            SettingManager tmpSetMan = SettingManager.GetInstance();
            if (SetManager.CHuse == 2) {
                gx = 350;
            }
            DataManager CH11 = MinDSensor5.DataManager.GetInstance(Channel.Ch1);
            DataManager CH21 = MinDSensor5.DataManager.GetInstance(Channel.Ch2);

            // Channel 1's NowIndex limits the ranges for both channels.
            int nowIndex = CH11.NowIndex;
            try {
                // Ratios are turned into truncated whole percentages, 0.374 becoming 37; indexes 0
                // to 4 are θ, slow α, mid α, fast α and β.
                List<float> ret1 = CH11.RangeFFTRatio(0, tmpSetMan.BeforeTime, nowIndex);
                theta = (int)(ret1[0] * 100);
                slowAlpha = (int)(ret1[1] * 100);
                midAlpha = (int)(ret1[2] * 100);
                fastAlpha = (int)(ret1[3] * 100);
                beta = (int)(ret1[4] * 100);
                humAverage = CH11.AverageEmgHum(0, tmpSetMan.BeforeTime, nowIndex, false);
                emgAverage = CH11.AverageEmgHum(0, tmpSetMan.BeforeTime, nowIndex, true);
                strm = GetComment(beta, fastAlpha, midAlpha, slowAlpha, theta, humAverage, emgAverage);

                // During text only appears once more seconds than BeforeTime have been recorded;
                // otherwise an empty string is printed.
                if (nowIndex > tmpSetMan.BeforeTime) {

                    List<float> ret2 = CH11.RangeFFTRatio(tmpSetMan.BeforeTime, (tmpSetMan.BeforeTime + tmpSetMan.DuringTime), nowIndex);
                    theta = (int)(ret2[0] * 100);
                    slowAlpha = (int)(ret2[1] * 100);
                    midAlpha = (int)(ret2[2] * 100);
                    fastAlpha = (int)(ret2[3] * 100);
                    beta = (int)(ret2[4] * 100);
                    humAverage = CH11.AverageEmgHum(tmpSetMan.BeforeTime, (tmpSetMan.BeforeTime + tmpSetMan.DuringTime), nowIndex, false);
                    emgAverage = CH11.AverageEmgHum(tmpSetMan.BeforeTime, (tmpSetMan.BeforeTime + tmpSetMan.DuringTime), nowIndex, true);
                    stra = GetComment(beta, fastAlpha, midAlpha, slowAlpha, theta, humAverage, emgAverage);
                } else {
                    stra = "";
                }

                // After text needs recording to have passed the end of During.
                if (nowIndex > (tmpSetMan.BeforeTime + tmpSetMan.DuringTime)) {
                    List<float> ret3 = CH11.RangeFFTRatio((tmpSetMan.BeforeTime + tmpSetMan.DuringTime), CH11.GetDataCount(), nowIndex);
                    theta = (int)(ret3[0] * 100);
                    slowAlpha = (int)(ret3[1] * 100);
                    midAlpha = (int)(ret3[2] * 100);
                    fastAlpha = (int)(ret3[3] * 100);
                    beta = (int)(ret3[4] * 100);
                    humAverage = CH11.AverageEmgHum((tmpSetMan.BeforeTime + tmpSetMan.DuringTime), CH11.GetDataCount(), nowIndex, false);
                    emgAverage = CH11.AverageEmgHum((tmpSetMan.BeforeTime + tmpSetMan.DuringTime), CH11.GetDataCount(), nowIndex, true);
                    strd = GetComment(beta, fastAlpha, midAlpha, slowAlpha, theta, humAverage, emgAverage);
                } else {
                    strd = "";
                }

                // Channel 1 text starts at 1200 twips across, with the Before, During and After
                // blocks at 2800, 6300 and 9800 twips down.
                e.Graphics.DrawString("チャンネル１ ", m_font10, m_brush1, 1200 / PrnX, 2400 / PrnY);
                e.Graphics.DrawString("Before", m_font10, m_brush1, 1400 / PrnX, 2800 / PrnY, new StringFormat());
                e.Graphics.DrawString(strm, m_font10, m_brush1, 1600 / PrnX, 3100 / PrnY, new StringFormat());

                e.Graphics.DrawString("During", m_font10, m_brush1, 1400 / PrnX, 6300 / PrnY, new StringFormat());
                e.Graphics.DrawString(stra, m_font10, m_brush1, 1600 / PrnX, 6500 / PrnY, new StringFormat());

                e.Graphics.DrawString("After", m_font10, m_brush1, 1400 / PrnX, 9800 / PrnY, new StringFormat());
                e.Graphics.DrawString(strd, m_font10, m_brush1, 1600 / PrnX, 10000 / PrnY, new StringFormat());
                if (SetManager.CHuse == 2) {
                    // For channel 2 the Before text goes into stra, the During text into strs and
                    // the After text into keik.
                    List<float> ret4 = CH21.RangeFFTRatio(0, tmpSetMan.BeforeTime, nowIndex);
                    theta = (int)(ret4[0] * 100);
                    slowAlpha = (int)(ret4[1] * 100);
                    midAlpha = (int)(ret4[2] * 100);
                    fastAlpha = (int)(ret4[3] * 100);
                    beta = (int)(ret4[4] * 100);
                    humAverage = CH21.AverageEmgHum(0, tmpSetMan.BeforeTime, nowIndex, false);
                    emgAverage = CH21.AverageEmgHum(0, tmpSetMan.BeforeTime, nowIndex, true);
                    stra = GetComment(beta, fastAlpha, midAlpha, slowAlpha, theta, humAverage, emgAverage);
                    if (nowIndex > tmpSetMan.BeforeTime) {

                        List<float> ret5 = CH21.RangeFFTRatio(tmpSetMan.BeforeTime, (tmpSetMan.BeforeTime + tmpSetMan.DuringTime), nowIndex);
                        theta = (int)(ret5[0] * 100);
                        slowAlpha = (int)(ret5[1] * 100);
                        midAlpha = (int)(ret5[2] * 100);
                        fastAlpha = (int)(ret5[3] * 100);
                        beta = (int)(ret5[4] * 100);
                        humAverage = CH21.AverageEmgHum(tmpSetMan.BeforeTime, (tmpSetMan.BeforeTime + tmpSetMan.DuringTime), nowIndex, false);
                        emgAverage = CH21.AverageEmgHum(tmpSetMan.BeforeTime, (tmpSetMan.BeforeTime + tmpSetMan.DuringTime), nowIndex, true);
                        strs = GetComment(beta, fastAlpha, midAlpha, slowAlpha, theta, humAverage, emgAverage);
                    } else {
                        strs = "";
                    }

                    if (nowIndex > (tmpSetMan.BeforeTime + tmpSetMan.DuringTime)) {
                        List<float> ret6 = CH21.RangeFFTRatio((tmpSetMan.BeforeTime + tmpSetMan.DuringTime), CH21.GetDataCount(), nowIndex);
                        theta = (int)(ret6[0] * 100);
                        slowAlpha = (int)(ret6[1] * 100);
                        midAlpha = (int)(ret6[2] * 100);
                        fastAlpha = (int)(ret6[3] * 100);
                        beta = (int)(ret6[4] * 100);
                        humAverage = CH21.AverageEmgHum((tmpSetMan.BeforeTime + tmpSetMan.DuringTime), CH21.GetDataCount(), nowIndex, false);
                        emgAverage = CH21.AverageEmgHum((tmpSetMan.BeforeTime + tmpSetMan.DuringTime), CH21.GetDataCount(), nowIndex, true);
                        keik = GetComment(beta, fastAlpha, midAlpha, slowAlpha, theta, humAverage, emgAverage);
                    } else {
                        keik = "";
                    }

                    e.Graphics.DrawString("チャンネル２ ", m_font10, m_brush1, gx + 1200 / PrnX, 2400 / PrnY);
                    e.Graphics.DrawString("Before", m_font10, m_brush1, gx + 1400 / PrnX, 2800 / PrnY, new StringFormat());
                    e.Graphics.DrawString(stra, m_font10, m_brush1, gx + 1600 / PrnX, 3100 / PrnY, new StringFormat());

                    e.Graphics.DrawString("During", m_font10, m_brush1, gx + 1400 / PrnX, 6300 / PrnY, new StringFormat());
                    e.Graphics.DrawString(strs, m_font10, m_brush1, gx + 1600 / PrnX, 6500 / PrnY, new StringFormat());

                    e.Graphics.DrawString("After", m_font10, m_brush1, gx + 1400 / PrnX, 9800 / PrnY, new StringFormat());
                    e.Graphics.DrawString(keik, m_font10, m_brush1, gx + 1600 / PrnX, 10000 / PrnY, new StringFormat());
                }
            } catch {
            } //end
        }//end Print_resultCom(e As PrintPageEventArgs)

        /// <summary>
        /// コメント内容取得
        /// </summary>
        /// <param name="beta">β波</param>
        /// <param name="fast">速いα波</param>
        /// <param name="mid">中間のα波</param>
        /// <param name="slow">遅いα波</param>
        /// <param name="theta">θ波</param>
        /// <param name="hum">HUM</param>
        /// <param name="emg">EMG</param>
        /// <returns>コメント</returns>
        private string GetComment(int beta, int fast, int mid, int slow, int theta, int hum, int emg) {
            string humNum = "";
            string emgNum = "";
            string comentNum = "";
            string humFile = "";
            string emgFile = "";
            string comentFile = "";
            // Three file families under the application's TXT folder: CMTJ0_ for HUM, CMTJ1_ for
            // EMG and CMTJ2_ for the band comment, each followed by the chosen number and .txt.
            string humPrefix = Common.GetAppPath();
            string emgPrefix = humPrefix;
            string comentPrefix = humPrefix;

            string retComentMsg = "";

            humPrefix = humPrefix + "\\TXT\\CMTJ0_";
            emgPrefix = emgPrefix + "\\TXT\\CMTJ1_";
            comentPrefix = comentPrefix + "\\TXT\\CMTJ2_";
            // 50以上・・・1	10以上50未満・・・2	5以上10未満・・・3	5未満・・・表示なし
            if (hum >= 50) {
                // A HUM of 12 picks "2", so CMTJ0_2.txt is read; below 5 no HUM file is read.
                humNum = "1";
            } else if (hum >= 10) {
                humNum = "2";
            } else if (hum >= 5) {
                humNum = "3";
            }
            // 60以上・・・1	45以上60未満・・・2	30以上45未満・・・3	30未満・・・表示なし

            if (emg >= 60) {
                // An EMG of 47 picks "2"; below 30 no EMG file is read.
                emgNum = "1";
            } else if (emg >= 45) {
                emgNum = "2";
            } else if (emg >= 30) {
                emgNum = "3";
            }
            // 50%以上・・・1	25%以上50%未満・・・2
            if (beta >= 50) {
                comentNum = "1";
            } else if (beta >= 25) {
                comentNum = "2";
            } else if (fast >= 50) {
                comentNum = "3";
            } else if (fast >= 25) {
                comentNum = "4";
                // 高い方が2つを比べて、その2つが25%以上
            } else if (slow < mid && theta < mid && mid >= 25) {
                // A dominant band must beat both of the others: slow 20, mid 30 and θ 10 gives
                // "5".
                comentNum = "5";
            } else if (theta < slow && mid < slow && slow >= 25) {
                comentNum = "6";
            } else if (slow < theta && mid < theta && theta >= 25) {
                comentNum = "7";
            } else if (mid + slow >= 25) {
                // Pairs are tested only after no single band qualified: mid 15 and slow 12 sum to
                // 27 and give "8".
                comentNum = "8";
            } else if (mid + theta >= 25) {
                comentNum = "9";
            } else if (slow + theta >= 25) {
                comentNum = "10";
                // どれでもない
            } else {
                // Every path through the chain sets a band number, so a band file is always read.
                comentNum = "11";
            }
            humFile = humPrefix + humNum + ".txt";
            emgFile = emgPrefix + emgNum + ".txt";
            comentFile = comentPrefix + comentNum + ".txt";
            // emgFile and comentFile are reused to hold the file text; the emgNum test further
            // down keeps an unread EMG path from being appended.
            if (humNum != "") {
                retComentMsg = Common.GetTxtString(humFile);
            }
            if (emgNum != "") {
                emgFile = Common.GetTxtString(emgFile);
            }
            if (comentNum != "") {
                comentFile = Common.GetTxtString(comentFile);
            }
            // Order of the result: HUM text, EMG text, then band text, the first two each followed
            // by a line break; an empty file adds nothing.
            if (retComentMsg != "") {
                retComentMsg = retComentMsg + "\r\n";
            }
            if (emgNum != "" && emgFile != "") {
                retComentMsg = retComentMsg + emgFile + "\r\n";
            }
            if (comentFile != "") {
                retComentMsg += comentFile;
            }
            return retComentMsg;
        }
        #endregion
    }//end Frm_PRINTDLG
}//end MinDSensor5
