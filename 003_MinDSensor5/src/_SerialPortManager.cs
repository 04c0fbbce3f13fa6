using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Text;

namespace MinDSensor5
{
    public class _SerialPortManager
    {
        /// <summary>
        /// シリアルポート用オブジェクト
        /// </summary>
        private SerialPort _serialPort;

        /// <summary>
        /// シリアルポート用オブジェクト
        /// </summary>
        public SerialPort SerialPort
        {
            get { return _serialPort; }
            set { _serialPort = value; }
        }
        /// <summary>
        /// 測定スレッド状態
        /// </summary>
        private ComStatus _comStatus;

        /// <summary>
        /// 測定スレッド状態
        /// </summary>
        public ComStatus ComStatus
        {
            get { return _comStatus; }
            set
            {
                // Once the status is Exit it can no longer be changed, so no later Pause, Start or
                // loop transition (Reset to None, ReRun to Run) can overwrite a stop request.
                if (_comStatus != ComStatus.Exit)
                {
                    _comStatus = value;
                }
            }
        }

        /// <summary>
        /// 設定情報管理クラス
        /// </summary>
        SettingManager sm = SettingManager.GetInstance();

        /// <summary>
        /// データ管理クラス
        /// </summary>
        DataManager _dm;
        
        /// <summary>
        /// 二本目の測定かどうか
        /// </summary>
        bool _isChannelCh2;

        /// <summary>
        /// Shared by all instances as a turn token in RecvLoop: with two channels, channel 2 may
        /// flush only while it is 2 and then sets 1, and channel 1 may flush only while it is 1 and
        /// then sets 2. Starting at 2 lets channel 2 flush first.
        /// </summary>
        static byte _canAdd = 2;

        /// <summary>
        /// Shared by all instances but only set by channel 1: one second after its RecvLoop starts
        /// and after each of its flushes. Channel 2 flushes against the same deadline.
        /// </summary>
        static DateTime _nextTime;

        /// <summary>
        /// ポートの名前
        /// </summary>
        string _comName = "";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="comName">シリアルポートの名前</param>
        public _SerialPortManager(string comName)
        {
            _comName = comName;
            // Any exception here is swallowed and _serialPort can stay null; Open, Close and
            // SendData check for that.
            try
            {
                // Any port name other than the configured Ch1 port, even one not configured as
                // Ch2, is treated as channel 2.
                if (sm.Ch1_port == comName)
                {
                    _isChannelCh2 = false;
                    _dm = DataManager.GetInstance(Channel.Ch1);
                }
                else
                {
                    _isChannelCh2 = true;
                    _dm = DataManager.GetInstance(Channel.Ch2);
                }
                _serialPort = new SerialPort( comName, 
                    9600, //COMポートの通信速度（ビットレートを指定する  bps）
                    Parity.None, //パリティ：なし
                    8,           // 8:データビット長
                    StopBits.One //ストップビット
                    );
                this._serialPort.Encoding = Encoding.Default;
                this._serialPort.NewLine = "\r";//改行コードを表す文字列。受信時に使用する。
                this._serialPort.Handshake = Handshake.None;//通信には何も使わない
                this._serialPort.DtrEnable = false;//DTR遮断
                this._serialPort.RtsEnable = false;//RTS遮断
            }
            catch
            {
            }
        }

        /// <summary>
        /// SerialPortを開く
        /// </summary>
        public void Open()
        {
            // Open must be called before Start: SendData skips writes on a closed port, while the
            // read loops use the port directly.
            if (_serialPort != null)
            {
                if (!this._serialPort.IsOpen)
                {
                    this._serialPort.Open();
                }
            }
        }
        /// <summary>
        /// SerialPortを閉じる
        /// </summary>
        public void Close()
        {
            if (_serialPort != null)
            {
                if (this._serialPort.IsOpen)
                {
                    this._serialPort.Close();
                }
            }
        }

        /// <summary>
        ///　センサの作動を開始する
        /// </summary>
        public void Start()
        {
            // Only Pause, Reset and None change anything; in Run, ReRun or Exit this does nothing.
            // From Pause it just sets ReRun and returns, because the MainLoop already running
            // leaves PauseLoop and resumes. From Reset or None it runs MainLoop on the calling
            // thread and returns only when that loop ends.
            if (_comStatus == ComStatus.Pause)
            {
                this.ComStatus = ComStatus.ReRun;
            }
            else if (_comStatus == ComStatus.Reset)
            {
                this.ComStatus = ComStatus.Run;
                MainLoop();
            }
            else if (_comStatus == ComStatus.None)
            {
                this.ComStatus = ComStatus.Run;
                MainLoop();
            }
        }

        /// <summary>
        /// メッセージを送信
        /// </summary>
        /// <param name="msg">送信するメッセージ</param>
        public void SendData(string msg)
        {
            if (_serialPort != null)
            {
                if (this._serialPort.IsOpen)
                {
                    // Each call blocks about 600 ms, so a pair of commands such as S and R takes
                    // over a second. The command is terminated by CR only.
                    System.Threading.Thread.Sleep(100);
                    _serialPort.Write(msg + "\r");
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// 一時停止操作を行う
        /// </summary>
        private void PauseLoop()
        {
            // Discards everything received while paused, polling every 10 ms and pumping messages
            // so the status can be changed elsewhere.
            while (_comStatus == ComStatus.Pause)
            {
                _serialPort.ReadExisting();
                Thread.Sleep(10);
                if (this.ComStatus == ComStatus.Exit) { break; }
                Application.DoEvents();
            }
            // Drops bytes that arrived between the last poll and the status change.
            _serialPort.ReadExisting();
        }
        /// <summary>
        /// すべての処理のメインループ
        /// </summary>
        private void MainLoop()
        {
            try
            {
                // Polls the status every 10 ms. Each branch runs its sub-loop until the status
                // changes, since RecvLoop returns only once the status is no longer Run, and the
                // next pass handles the new status. Any status not listed just idles here.
                while (true)
                {
                    Thread.Sleep(10);

                    Application.DoEvents();

                    if (_comStatus == ComStatus.Pause)
                    {
                        Console.WriteLine("状態：{0}", _comStatus);
                        SendData("S");
                        PauseLoop();
                    }
                    else if (_comStatus == ComStatus.Reset)
                    {
                        Console.WriteLine("状態：{0}", _comStatus);
                        SendData("S");
                        SendData("R");
                        // Going back to None makes the finally block keep the port open and lets a
                        // later Start run MainLoop again.
                        this.ComStatus = ComStatus.None;
                        Thread.Sleep(100);
                        // Drops the replies to S and R that arrived during the sleep.
                        _serialPort.ReadExisting();
                        return;
                    }
                    else if (_comStatus == ComStatus.ReRun)
                    {
                        Console.WriteLine("状態：{0}", _comStatus);
                        // Resuming sends G instead of B, then waits for colons again as a fresh
                        // start does.
                        SendData("G");
                        SearchColonLoop();
                        RecvLoop();
                    }
                    else if (_comStatus == ComStatus.Run)
                    {
                        Console.WriteLine("状態：{0}", _comStatus);
                        StartLoop();
                        SearchColonLoop();
                        RecvLoop();
                    }
                    else if (this.ComStatus == ComStatus.Exit)
                    {
                        break;
                    }
                }
                // Reached only after Exit.
                SendData("S");
                SendData("R");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unexpected exception {0}", ex.Message);
            }
            finally
            {
                // On exit, normal or by exception, the sensor is sent "S" and "R", the port is
                // closed and the field is cleared, so this instance cannot be reused. A reset
                // (back to None) keeps the port open for the next Start.
                if (_serialPort != null && _comStatus != ComStatus.None)
                {
                    SendData("S");
                    SendData("R");
                    _serialPort.Close();
                    _serialPort = null;
                }
            }
        }

        /// <summary>
        /// 「開始」コマンドを送信
        /// </summary>
        private void StartLoop()
        {
            SendData("B");
        }

        /// <summary>
        /// ":"を探す({周り続ける)
        /// </summary>
        private void SearchColonLoop()
        {
            // Counts colon bytes until three have been seen. Other bytes in between are discarded
            // without resetting the count. It returns early on Exit, and RecvLoop then stops at
            // once as well.
            byte[] b = new byte[2];
            int n = 0;
            while (true)
            {
                Thread.Sleep(1);
                Application.DoEvents();

                if (this.ComStatus == ComStatus.Exit)
                {
                    return;
                }
                // Reads only when a byte is waiting, so Read never waits for data.
                if (_serialPort.BytesToRead >= 1)
                {
                    _serialPort.Read(b, 0, 1);
                    if (b[0] == 58)// :
                    {
                        n++;
                        if (n >= 3) { break; }
                    }
                }
            }
            Console.WriteLine("コロン探しbreak　");
        }

        /// <summary>
        /// 受信を行う
        /// </summary>
        private void RecvLoop()
        {
            byte[] b = new byte[2];
            int n;
            int n1;
            int n2;
            string s1;
            string s2;
            double recv;
            List<double> recvBuffer = new List<double>();
            // Only channel 1 sets the shared deadline.
            if (!this._isChannelCh2)
            {
                _nextTime = DateTime.Now.AddSeconds(1);
            }
            // Moves ReRun back to Run so the loop below keeps reading; a Pause or Reset that came
            // while the colons were awaited stays, and the setter leaves Exit unchanged.
            if (_comStatus == ComStatus.ReRun)
            {
                this.ComStatus = ComStatus.Run;
            }

            while (true)
            {
                Application.DoEvents();
                Thread.Sleep(0);
                if (this.ComStatus == ComStatus.Exit)
                {
                    break;
                }
                // Any status other than Run ends the loop; samples still in the local recvBuffer
                // are lost.
                if (this.ComStatus != ComStatus.Run)
                {
                    break;
                }
                else if (_serialPort.BytesToRead >= 2)
                {
                    try
                    {
                        // A batch is handed over once the deadline has passed and at least 256
                        // samples are buffered. While this holds, no bytes are read, so a channel
                        // waiting for its turn lets input pile up in the port until the other
                        // channel flushes.
                        if (DateTime.Now >= _nextTime && recvBuffer.Count >= 256)
                        {
                            if (!this._isChannelCh2)
                            {
                                // With one channel, channel 1 flushes every time. With two, it
                                // flushes only after channel 2 has set _canAdd to 1, and then
                                // hands the turn back by setting 2. Otherwise it loops again
                                // without reading.
                                if (sm.ChannelCount == 1)
                                {
                                    _canAdd = 1;
                                }
                                else if (_canAdd == 1 && sm.ChannelCount == 2)
                                {
                                    _canAdd = 2;
                                }
                                else
                                {
                                    continue;
                                }
                                // Only channel 1's flush moves the deadline, so right after
                                // channel 2 flushes, the deadline has still passed and channel 1
                                // can follow at once.
                                _nextTime = DateTime.Now.AddSeconds(1);

                            }
                            else
                            {
                                // Channel 2 flushes only when the token is 2 and passes the turn
                                // to channel 1. It never moves the deadline.
                                if (_canAdd == 2)
                                {
                                    _canAdd = 1;
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            Console.WriteLine("::{2}:{0}:{1} {3}", recvBuffer.Count, DateTime.Now.ToString("HH:mm:ss.fff"), _comName, _serialPort.BytesToRead);

                            // Batches of 256 to 500 samples are stored; larger ones are discarded.
                            // Either way a new buffer is started.
                            if (recvBuffer.Count <= 500)
                            {
                                _dm.Add(recvBuffer.ToArray());
                            }
                            recvBuffer = new List<double>();
                        }
                        else
                        {
                            // Each sample is two bytes, formatted as hex without leading zeros:
                            // 0x05 becomes "5" and 0x3A, the colon byte, becomes "3A".
                            _serialPort.Read(b, 0, 2);
                            s1 = b[0].ToString("X");
                            s2 = b[1].ToString("X");
                            // Pairs made only of zero and colon bytes carry no sample and are
                            // skipped.
                            if ((s1 == "0" && s2 == "0") || (s1 == "0" && s2 == "3A") || (s1 == "3A" && s2 == "3A"))
                            {
                                continue;
                            }
                            // With a colon in just one position, one extra byte is read and
                            // discarded, shifting the following two-byte reads by one.
                            if (s1 == "3A")
                            {
                                Console.WriteLine("0が3A " + s1 + " " + s2);
                                _serialPort.Read(b,0,1);
                                continue;
                            }
                            if (s2 == "3A")
                            {
                                Console.WriteLine("1が3A " + s1 + " " + s2);
                                _serialPort.Read(b, 0, 1);
                                continue;
                            }
                            // The hex text is parsed as decimal, so a byte counts as the two
                            // decimal digits of its hex form: 0x10 gives 10 and 0x23 gives 23. A
                            // byte with a letter digit, such as 0x1F, fails to parse and counts as
                            // 0.
                            if (!int.TryParse(s1, out n1))
                            {
                                Console.WriteLine("変換エラー:{0}", s1);
                                n1 = 0;
                            }
                            if (!int.TryParse(s2, out n2))
                            {
                                Console.WriteLine("変換エラー:{0}", s2);
                                n2 = 0;
                            }
                            // Joins the two values as four digits: bytes 0x10 and 0x23 give
                            // 10*100+23 = 1023.
                            n = n1*100+n2;
                            // Values above 1023 are dropped, and reading waits again for three
                            // colons before going on.
                            if (n > 1023)
                            {
                                Console.WriteLine("1023以上 " + n);
                                SearchColonLoop();
                                continue;
                            }

                            // Maps 0..1023 linearly onto -109..109: 0 gives -109, 1023 gives 109,
                            // and 512 gives 512/1023*218-109 ≈ 0.1066, stored as 0.11.
                            recv = ((n / 1023.0) * 218.0) - 109;
                            Console.WriteLine("DATA:" + Math.Round(recv,2));
                            recvBuffer.Add(Math.Round(recv,2));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed read or parse is only logged, and the loop goes on with the
                        // next bytes.
                        Console.WriteLine("Unexpected exception {0}", ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 指定したポートが使用可能かどうかチェックする
        /// </summary>
        /// <param name="comName">ポートの名前</param>
        /// <returns>利用可能かどうか</returns>
        public static bool CheckComPort(string comName)
        {
            SerialPort sp = null;
            try
            {
                // Uses a temporary port, disposed by using whether the probe passes or fails. The
                // 3-second timeouts make a silent device end in a timeout and a false result.
                using(sp = new SerialPort( comName, 
                    //COMポートの通信速度（ビットレートを指定する  bps）
                    9600, 
                    //パリティ（誤り検出。パリティなしNone）
                    Parity.None, 
                    // データビット長。通常は8ビット
                    8,
                    //ストップビット
                    StopBits.One )
                    )
                {
                    // Unlike the constructor's port, this one uses shift-jis encoding.
                    sp.Encoding = Encoding.GetEncoding("shift-jis");
                    sp.NewLine = "\r";
                    sp.Handshake = Handshake.None;
                    sp.DtrEnable = false;
                    sp.RtsEnable = false;
                    sp.ReadTimeout = 3000;
                    sp.WriteTimeout = 3000;
                    sp.Open();
                    
                    Thread.Sleep(250);
                    // WriteLine ends each command with CR. ReadTo waits in turn for the echo of
                    // each command followed by CR, for the text "A,B,I,R +CR " after R, and for
                    // "ID:" after I.
                    sp.WriteLine("S");
                    sp.ReadTo("S\r");
                    Thread.Sleep(250);
                    sp.WriteLine("R");
                    sp.ReadTo("R\r");
                    sp.ReadTo("A,B,I,R +CR ");
                    Thread.Sleep(250);
                    sp.WriteLine("I");
                    sp.ReadTo("I\r");
                    sp.ReadTo("ID:");
                    // The rest of the ID reply is discarded without being checked.
                    sp.ReadExisting();
                    return true;
                }
            }
            catch
            {
                // Any failure, such as a missing or busy port or a reply that times out, gives
                // false.
                return false;
            }
        }
    }
}
