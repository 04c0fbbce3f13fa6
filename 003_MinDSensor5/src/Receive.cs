using System.Collections.Generic;
using System.Threading;

namespace MinDSensor5
{
    /// <summary>
    /// センサーごとの受信スレッドを管理するクラス
    /// </summary>
    public class Receive
    {
        private static Receive _instance;
        private List<_SerialPortManager> _managers = new List<_SerialPortManager>();

        private Receive()
        {
        }

        public static Receive GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Receive();
            }
            return _instance;
        }

        /// <summary>
        /// 受信を開始する。一時停止中は再開する。センサーが見つからない場合はfalse。
        /// </summary>
        public bool Start()
        {
            SettingManager sm = SettingManager.GetInstance();
            if (_managers.Count == 0)
            {
                List<string> ports = new List<string>();
                foreach (string port in new string[] { sm.Ch1_port, sm.Ch2_port })
                {
                    if (_SerialPortManager.CheckComPort(port))
                    {
                        ports.Add(port);
                    }
                }
                if (ports.Count == 0)
                {
                    return false;
                }
                // 最初に見つかったセンサーをチャンネル1とする
                sm.Ch1_port = ports[0];
                sm.ChannelCount = ports.Count;
                sm.CHuse = ports.Count;
                foreach (string port in ports)
                {
                    _SerialPortManager manager = new _SerialPortManager(port);
                    manager.Open();
                    _managers.Add(manager);
                    StartThread(manager);
                }
                return true;
            }
            // 一時停止中はメインループが再開する。リセット後は新しいスレッドでもう一度始める
            foreach (_SerialPortManager manager in _managers)
            {
                if (manager.ComStatus == ComStatus.Pause)
                {
                    manager.Start();
                }
                else
                {
                    StartThread(manager);
                }
            }
            return true;
        }

        private void StartThread(_SerialPortManager manager)
        {
            Thread thread = new Thread(manager.Start);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 一時停止
        /// </summary>
        public void Pause()
        {
            foreach (_SerialPortManager manager in _managers)
            {
                manager.ComStatus = ComStatus.Pause;
            }
        }

        /// <summary>
        /// 停止。exitがtrueなら終了（ポートを閉じ、次のStartで作り直す）、falseならセンサーを
        /// リセットする（ポートは開いたままで、次のStartで再開する）。
        /// </summary>
        public void Stop(bool exit)
        {
            foreach (_SerialPortManager manager in _managers)
            {
                // リセット後でメインループが動いていなければ、ここでポートを閉じる
                if (exit && manager.ComStatus == ComStatus.None)
                {
                    manager.Close();
                }
                manager.ComStatus = exit ? ComStatus.Exit : ComStatus.Reset;
            }
            if (exit)
            {
                _managers = new List<_SerialPortManager>();
            }
        }
    }
}
