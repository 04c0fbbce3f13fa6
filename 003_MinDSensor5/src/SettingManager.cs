using System;
using System.Configuration;
using System.Drawing;

namespace MinDSensor5
{
    /// <summary>
    /// 設定情報と測定の状態を管理するクラス
    /// </summary>
    public class SettingManager
    {
        private static SettingManager _instance;

        #region 色
        public static readonly Color WHITE = Color.White;
        public static readonly Color GRAY = Color.Gray;
        public static readonly Color BLUE = Color.FromArgb(0, 0, 255);
        public static readonly Color LIGHT_BLUE = Color.FromArgb(0, 255, 255);
        public static readonly Color GREEN = Color.FromArgb(0, 255, 0);
        public static readonly Color YELLOW = Color.FromArgb(255, 255, 0);
        public static readonly Color PINK = Color.FromArgb(255, 128, 255);
        public static readonly Color ORANGE = Color.FromArgb(255, 165, 0);
        public static readonly Color LIGHT_ORANGE = Color.FromArgb(255, 210, 150);
        #endregion

        #region 設定（App.config）
        public string Ch1_port { get; set; }
        public string Ch2_port { get; set; }
        /// <summary>前の時間（秒）</summary>
        public int BeforeTime { get; set; }
        /// <summary>中の時間（秒）</summary>
        public int DuringTime { get; set; }
        /// <summary>後の時間（秒）</summary>
        public int AfterTime { get; set; }
        /// <summary>連続測定 1:する</summary>
        public int SerialFlag { get; set; }
        /// <summary>連続測定の区切り時間（分）</summary>
        public int RenzokuDivTime { get; set; }

        /// <summary>測定時間の合計（分）</summary>
        public int TotalTime
        {
            get { return (BeforeTime + DuringTime + AfterTime) / 60; }
        }
        #endregion

        #region 測定の状態
        public int ChannelCount { get; set; }
        public int CHuse { get; set; }
        /// <summary>1:測定 2:再生</summary>
        public int ModeFlag { get; set; }
        public int AbortFlag { get; set; }
        public int DoPhase { get; set; }
        public int DrawCount { get; set; }
        public string OpenFilename { get; set; }
        public string OpenFullFilename { get; set; }
        #endregion

        #region 判定値・グラフ
        public int Value_theta = 20;
        public int Value_a1 = 20;
        public int Value_a2 = 20;
        public int Value_a3 = 20;
        public int Value_beta = 20;
        public int Alpha_v_mem_min = -100;
        public int Alpha_v_mem_max = 100;
        public int Alpha_v_fft_max = 100;
        public Font MemFont = new Font("MS UI Gothic", 8);
        public Font Base_font = new Font("MS UI Gothic", 9);
        #endregion

        #region FFT
        public int[] Gain = new int[1024];
        public int[] EQ = new int[24];
        public double[] XR = new double[256];
        public double[] XL = new double[256];
        public int[] Rev_tbl = new int[256];
        public double[] CC = new double[64];
        public double[] SS = new double[64];
        #endregion

        private SettingManager()
        {
            Ch1_port = ReadSetting("Ch1_port", "COM1");
            Ch2_port = ReadSetting("Ch2_port", "COM2");
            BeforeTime = int.Parse(ReadSetting("BeforeTime", "5")) * 60;
            DuringTime = int.Parse(ReadSetting("DuringTime", "10")) * 60;
            AfterTime = int.Parse(ReadSetting("AfterTime", "5")) * 60;
            SerialFlag = int.Parse(ReadSetting("SerialFlag", "0"));
            RenzokuDivTime = int.Parse(ReadSetting("RenzokuDivTime", "10"));
            ChannelCount = 1;
            CHuse = 1;

            // EQの値は10で1.0倍、Defsetが設定しない値は10とする
            EqSetting eq = new EqSetting();
            eq.Defset();
            for (int i = 0; i < EQ.Length; i++)
            {
                EQ[i] = (eq.EQDEF[i] == null) ? 10 : int.Parse(eq.EQDEF[i]);
            }

            // 8ビットのビット反転表と回転因子
            for (int i = 0; i < Rev_tbl.Length; i++)
            {
                int r = 0;
                for (int b = 0; b < 8; b++)
                {
                    r |= ((i >> b) & 1) << (7 - b);
                }
                Rev_tbl[i] = r;
            }
            for (int i = 0; i < CC.Length; i++)
            {
                CC[i] = Math.Cos(2.0 * Math.PI * i / 256.0);
                SS[i] = Math.Sin(2.0 * Math.PI * i / 256.0);
            }
        }

        public static SettingManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new SettingManager();
            }
            return _instance;
        }

        private static string ReadSetting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>
        /// 帯域（0:θ 1:Slow α 2:Mid α 3:Fast α 4:β）のグラフのペン
        /// </summary>
        public Pen GetColor(int band)
        {
            switch (band)
            {
                case 0: return Pens.Blue;
                case 1: return Pens.Cyan;
                case 2: return Pens.Lime;
                case 3: return Pens.Yellow;
                default: return Pens.Magenta;
            }
        }

        /// <summary>
        /// 帯域のグラフを表示するか
        /// </summary>
        public bool GetFftGraphDisp(int band)
        {
            return true;
        }

        /// <summary>
        /// ピークの周波数が属する帯域の色のブラシ
        /// </summary>
        public SolidBrush GetHzColor(int peak)
        {
            Color color = GRAY;
            if (peak >= 4 && peak <= 6)
            {
                color = BLUE;
            }
            else if (peak >= 7 && peak <= 8)
            {
                color = LIGHT_BLUE;
            }
            else if (peak >= 9 && peak <= 11)
            {
                color = GREEN;
            }
            else if (peak >= 12 && peak <= 14)
            {
                color = YELLOW;
            }
            else if (peak >= 15 && peak <= 23)
            {
                color = PINK;
            }
            return new SolidBrush(color);
        }
    }
}
