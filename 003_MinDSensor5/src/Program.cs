using System;
using System.Windows.Forms;

namespace MinDSensor5
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイント
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(Frm_MAINWIND.GetInstance());
        }
    }
}
