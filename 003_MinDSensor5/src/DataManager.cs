/*
 * Keeps one list of per-second UnitData records for each of the two measurement channels, each
 * held in its own lazily created instance, and answers range queries over those lists. Live
 * records arrive through Add, which stamps each one with a running counter and checks electrode
 * contact. On channel 1, Add also stops reception once the configured total time is stored.
 * CsvDataSet instead rebuilds a list from rows in the layout that Save writes. The range methods
 * clip their windows to NowIndex, a live position that callers set from outside. Save, Save_fft
 * and AutoSave write both channels' lists to CSV, cut to the shorter channel when two channels are
 * counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace MinDSensor5 {
    /// <summary>
    /// Per-channel store of received records; every caller reaches it through GetInstance, so the
    /// channel 1 and channel 2 lists stay separate objects.
    /// </summary>
    public class DataManager {
        /// <summary>
        /// Created on first request by GetInstance; creation takes no lock.
        /// </summary>
        private static DataManager _instance;
        private static DataManager _instance_ch2;
        /// <summary>
        /// volatile covers only the list reference, which CsvDataSet and the ReceiveDataArray
        /// setter can swap; the items added to and removed from the list are not covered by it.
        /// </summary>
        private volatile List<UnitData> _receiveDataArray = new List<UnitData>();
        private bool _isChannel2;
        /// <summary>
        /// The RECV_TIME stamped on the next record that Add stores. ResetData does not reset it,
        /// so stamps keep rising across auto-saves.
        /// </summary>
        private int _timeCount;
        /// <summary>
        /// Live position used as the exclusive or inclusive upper bound by the range methods;
        /// nothing in this class advances it except ResetData, which sets it to 0.
        /// </summary>
        private volatile int _nowIndex;
        /// <summary>
        /// Base folder for AutoSave; "\data\" and a timestamped name are appended to it.
        /// </summary>
        private string _autoSavePath;
        /// <summary>
        /// Shared settings singleton, also used as the lock object in Add.
        /// </summary>
        SettingManager sm = SettingManager.GetInstance();
        public bool IsChannel2 {
            get { return _isChannel2; }
            set { _isChannel2 = value; }
        }
        public int TimeCount {
            get { return _timeCount; }
            set { _timeCount = value; }
        }
        public int NowIndex {
            get { return _nowIndex; }
            set { _nowIndex = value; }
        }
        public string AutoSavePath {
            get { return _autoSavePath; }
            set { _autoSavePath = value; }
        }
        /// <summary>
        /// Same as GetInstance(Channel.Ch1).
        /// </summary>
        public static DataManager GetInstance() {
            return GetInstance(Channel.Ch1);
        }
        /// <summary>
        /// Returns the instance for Channel.Ch1 or Channel.Ch2, creating it and setting its channel
        /// flag on first use; any other value falls through to null.
        /// </summary>
        public static DataManager GetInstance(int channel) {
            switch (channel) {
                case Channel.Ch1:
                    if (_instance == null) {
                        _instance = new DataManager();
                        _instance._isChannel2 = false;
                    }
                    return _instance;
                case Channel.Ch2:
                    if (_instance_ch2 == null) {
                        _instance_ch2 = new DataManager();
                        _instance_ch2._isChannel2 = true;
                    }
                    return _instance_ch2;
            }
            return null;
        }

        /// <summary>
        /// Removes records from start up to, but not including, end; for example start 10, end 25
        /// removes 15 records. List.RemoveRange throws when end is below start or the span runs
        /// past the list.
        /// </summary>
        public void ReceiveRemove(int start, int end) {
            this._receiveDataArray.RemoveRange(start, end - start);
        }

        /// <summary>
        /// Replaces this instance's list with the records found in a saved CSV for one channel. A
        /// row is used only when field 0 equals the channel number and field 1 is "org", so the
        /// header line Save writes is skipped. Field 2 becomes RECV_TIME, field 3 becomes KeyChar,
        /// and fields 4 onward are the raw wave samples.
        /// </summary>
        public void CsvDataSet(string filePath, int channelNumber) {
            try {
                if (this._receiveDataArray != null) {
                    this._receiveDataArray.Clear();
                }
                // A fresh list is assigned after clearing, so a list obtained earlier through
                // ReceiveDataArray is left empty and detached.
                this._receiveDataArray = new List<UnitData>();

                List<List<string>> data = Common.Csv_Read(filePath);

                for (int i = 0; i < data.Count; i++) {
                    if (data[i][0] == channelNumber.ToString() && data[i][1] == "org") {
                        int index = int.Parse(data[i][2]);
                        string keychar = data[i][3];
                        //原波形
                        List<double> wave = new List<double>();
                        for (int j = 4; j < data[i].Count; j++) {
                            try {
                                wave.Add(Double.Parse(data[i][j]));
                            } catch (Exception) {
                                // One unparsable sample aborts the whole load; records already
                                // added stay in the new list.
                                throw new ApplicationException("読み込んだデータファイルの原波形データに、数値に変換できないレコードが存在しています。");
                            }
                        }
                        UnitData unitData = new UnitData(wave.ToArray());
                        unitData.RECV_TIME = index;
                        unitData.KeyChar = keychar;
                        this._receiveDataArray.Add(unitData);
                    }
                }
            } catch (Exception ex) {
                // Every failure, including the inner one above, is rethrown as an
                // ApplicationException carrying only the message text.
                throw new ApplicationException(ex.Message);
            }
        }

        /// <summary>
        /// 指定した範囲のα波、β波、θ波の割合をリストで返します
        /// </summary> 
        public List<float> RangeFFTRatio(int startIndex, int endIndex, int nowIndex) {
            // Counts how many records in the window fall into each SuperiorityRange slot and
            // divides by the window length, giving six fractions. For example, with 10 records,
            // start 0, end 100 and nowIndex 5, end becomes 5, records 0 to 4 are counted, and
            // three records in slot 1 give 0.6. The clamps below run in order, and the last one
            // that applies sets end.
            int st = startIndex;
            int end = endIndex;
            if (nowIndex < end) {
                end = nowIndex;
            }

            int[] total = new int[6];//連続測定で判定値がθ、α1、α2、α3、βの場合は6
            List<float> resultList = new List<float>();
            UnitData data = null;
            int totalCount = 0;
            for (int i = 0; i < total.Length; i++) {
                total[i] = 0;
            }
            // A start past the stored data yields null rather than a list of zeros.
            if (startIndex > this._receiveDataArray.Count - 1) {
                return null;
            }
            // The GetValue overloads take a null result as 0.
            if (nowIndex < startIndex) {
                return null;
            }
            if (endIndex > this._receiveDataArray.Count - 1) {
                end = this._receiveDataArray.Count - 1;
            }
            if (nowIndex < endIndex) {
                end = nowIndex;
            }
            // The divisor is the span counted, after end is clamped to the data and the live
            // position. The end index is exclusive, so the last in-range element is not counted.
            totalCount = end - st;
            for (int i = st; i < end; i++) {
                data = this._receiveDataArray[i];
                // SuperiorityRange is used directly as an index, so it must lie in 0 to 5.
                total[data.SuperiorityRange]++;
            }

            for (int i = 0; i < total.Length; i++) {
                // Zero counts skip the division, so an empty window returns six zeros instead of
                // NaN.
                if (total[i] == 0) {
                    resultList.Add(0f);
                    continue;
                }
                resultList.Add((float)total[i] / (float)totalCount);
            }
            return resultList;
        }
        /// <summary>
        /// 半分以上の所属しているピークのカウント
        /// </summary>
        public List<int> RangePeak(int start, int end) {
            // Returns, for each of the five FftRangePeak slots, the largest value found in the
            // window, starting from 0 so negative peaks never show. An early exit returns five
            // zeros.
            int st = start;
            int end2 = end;
            int[] total = new int[5];
            List<int> retList = new List<int>();
            UnitData data = null;

            for (int i = 0; i < total.Length; i++) {
                total[i] = 0;
            }

            if (start > this._receiveDataArray.Count - 1) {
                retList.AddRange(total);
                return retList;
            }
            if (end2 > this._receiveDataArray.Count - 1) {
                end2 = this._receiveDataArray.Count - 1;
            }
            // The live position is always read from the channel 1 instance, even when this is the
            // channel 2 instance.
            DataManager dataManager = DataManager.GetInstance();
            int nowIndex = dataManager.NowIndex;
            if (nowIndex < start) {
                retList.AddRange(total);
                return retList;
            }
            // The window is cut to nowIndex only when nowIndex lies inside start to end.
            if (nowIndex >= start && nowIndex <= end) {
                end2 = nowIndex;
            }
            for (int i = st; i < end2; i++) {
                data = this._receiveDataArray[i];
                // Records with fewer than five peak values are skipped.
                if (data.FftRangePeak.Count >= total.Length) {
                    if (data.FftRangePeak[0] > total[0]) {
                        total[0] = data.FftRangePeak[0];
                    }
                    if (data.FftRangePeak[1] > total[1]) {
                        total[1] = data.FftRangePeak[1];
                    }
                    if (data.FftRangePeak[2] > total[2]) {
                        total[2] = data.FftRangePeak[2];
                    }
                    if (data.FftRangePeak[3] > total[3]) {
                        total[3] = data.FftRangePeak[3];
                    }
                    if (data.FftRangePeak[4] > total[4]) {
                        total[4] = data.FftRangePeak[4];
                    }
                }
            }
            retList.AddRange(total);
            return retList;
        }
        /// <summary>
        /// 平均の所属している
        /// </summary>
        public List<int> RangeAverage(int start, int end, int nowIndex) {
            // Averages each of the five FftRangePeak slots over the window from start up to end2,
            // exclusive, and returns five zeros on an early exit. The divisor is the window
            // length, so skipped short records still count in it.
            int st = start;
            int end2 = end;
            int[] total = new int[5];
            List<int> retList = new List<int>();
            UnitData data = null;

            for (int i = 0; i < total.Length; i++) {
                total[i] = 0;
            }
            if (start > this._receiveDataArray.Count - 1) {
                retList.AddRange(total);
                return retList;
            }
            if (end2 > this._receiveDataArray.Count - 1) {
                end2 = this._receiveDataArray.Count - 1;
            }
            if (nowIndex <= end2) {
                end2 = nowIndex;
            }
            // These checks also keep the division below from using zero.
            if ((nowIndex - st) == 0 || (end2 - st) == 0) {
                retList.AddRange(total);
                return retList;
            }

            // データ取得
            for (int i = st; i < end2; i++) {
                data = this._receiveDataArray[i];
                if (data.FftRangePeak.Count >= total.Length) {
                    total[0] += data.FftRangePeak[0];
                    total[1] += data.FftRangePeak[1];
                    total[2] += data.FftRangePeak[2];
                    total[3] += data.FftRangePeak[3];
                    total[4] += data.FftRangePeak[4]; 
                }
            }

            // 平均値を求める
            for (int i = 0; i < total.Length; i++) {
                // Integer division truncates; a slot total of 10 over 4 records gives 2.
                total[i] = total[i] / (end2 - st);
            }
            retList.AddRange(total);
            return retList;
        }
        /// <summary>
        /// データの個数を返します。
        /// </summary>
        public int RangeCount(int start, int end, int nowIndex) {
            // Returns the window length with the same clamps as RangeAverage, so it equals that
            // method's divisor.
            int st = start;
            int end2 = end;
            if (start > this._receiveDataArray.Count - 1) {
                return 0;
            }
            if (end2 > this._receiveDataArray.Count - 1) {
                end2 = this._receiveDataArray.Count - 1;
            }
            if (nowIndex <= end2) {
                end2 = nowIndex;
            }
            if ((nowIndex - st) == 0) {
                return 0;
            }
            // Example: 20 records, start 5, end 50, nowIndex 12 gives end2 12 and a result of 7.
            return (end2 - st);
        }

        /// <summary>
        /// 指定した範囲で一番大きい筋電の値を返します
        /// </summary>
        public int MaxEmgHum(int start, int end, bool select) {
            // select true reads KINDEN and false reads HUM. The result is the largest value in the
            // window, or 0 when start is past the data or every value is 0 or below. The window is
            // not clipped to nowIndex.
            int st = start;
            int end2 = end;
            int max = 0;
            if (st > this._receiveDataArray.Count - 1) {
                return max;
            }
            // The end is exclusive, so it is clamped to the count and the newest second is read.
            if (end2 > this._receiveDataArray.Count) {
                end2 = this._receiveDataArray.Count;
            }
            int nowValue = 0;
            for (int i = st; i < end2; i++) {
                if (@select) {
                    nowValue = this._receiveDataArray[i].KINDEN;
                } else {
                    nowValue = this._receiveDataArray[i].HUM;
                }
                if (max < nowValue) {
                    max = nowValue;
                }
            }

            return max;
        }

        /// <summary>
        /// 指定した範囲における平均筋電の値を返します
        /// </summary>
        public int AverageEmgHum(int start, int end, int nowIndex, bool select) {
            // Integer mean of KINDEN (select true) or HUM (select false) over the window, clipped
            // first to the data and then to nowIndex. Returns 0 when the window is empty.
            int st = start;
            int end2 = end;
            int average = 0;
            if (st > this._receiveDataArray.Count - 1) {
                return average;
            }
            if (end2 > this._receiveDataArray.Count) {
                end2 = this._receiveDataArray.Count;
            }
            if (nowIndex <= end2) {
                end2 = nowIndex;
            }
            if ((nowIndex - st) == 0 || (end2 - st) == 0) {
                return average;
            }
            int sum = 0;
            int nowValue = 0;
            for (int i = st; i < end2; i++) {
                if (@select) {
                    nowValue = this._receiveDataArray[i].KINDEN;
                } else {
                    nowValue = this._receiveDataArray[i].HUM;
                }
                sum += nowValue;
            }
            // Truncates; a sum of 100 over 3 records gives 33.
            average = sum / (end2 - st);

            return average;
        }
        /// <summary>
        /// 指定したインデックスに一致しているα波、β波、θ波のうち、指定したタイプのデータを返します。
        /// </summary>
        public float GetValue(int nowIndex, int type) {
            // Percentage of all records so far, from 0 up to nowIndex exclusive, whose
            // SuperiorityRange equals type. Only types 0 to 4 select a value, and any other type
            // returns 0.
            float res = 0f;
            List<float> list = this.RangeFFTRatio(0, nowIndex, nowIndex);
            // No data in the range yet.
            if (list == null) {
                return 0f;
            }
            switch (type) {
                case 0:
                    //theta
                    res = list[0];
                    break;
                case 1:
                    //alpha1
                    res = list[1];
                    break;
                case 2:
                    //alpha2
                    res = list[2];
                    break;
                case 3:
                    //alpha3
                    res = list[3];
                    break;
                case 4:
                    //beta
                    res = list[4];
                    break;
            }
            return res * 100.0f;
        }

        /// <summary>
        /// 指定したインデックスに一致しているα波、β波、θ波のうち、指定したタイプのデータを返します。
        /// </summary>
        public float GetValue(int start, int end, int nowIndex, int type) {
            // Percentage of records in the window from start to judgeEnd, with both ends included,
            // whose FftRangePeak[type] reaches that type's threshold from the settings. With start
            // 0, end 10 and nowIndex 5, judgeEnd is 5, judgeTotal is 6, and 3 hits give 50.
            int counterRange = 0;
            float rateRange = 0.0f;
            int judgeVal = -1;
            int judgeStart = start;
            int judgeEnd = end;

            // The window is clipped to nowIndex, the newest second received.
            if (nowIndex < end) {
                judgeEnd = nowIndex;
            }
            if (judgeStart >= nowIndex) {
                return 0.0f;
            }
            if (nowIndex == 0) {
                return 0.0f;
            }
            // The +1 reflects the inclusive end used by the loop below, unlike the exclusive ends
            // of the other range methods.
            int judgeTotal = judgeEnd - judgeStart + 1;
            if (judgeTotal <= 0) {
                return 0.0f;
            }

            // Shadows the field of the same name; both refer to the settings singleton.
            SettingManager sm = SettingManager.GetInstance();
            switch (type) {
                case 0:
                    //theta
                    judgeVal = sm.Value_theta;
                    break;
                case 1:
                    //alpha1
                    judgeVal = sm.Value_a1;
                    break;
                case 2:
                    //alpha2
                    judgeVal = sm.Value_a2;
                    break;
                case 3:
                    //alpha3
                    judgeVal = sm.Value_a3;
                    break;
                case 4:
                    //beta
                    judgeVal = sm.Value_beta;
                    break;
            }

            // 判定値よりも大きい値が閾値に達しているか確認
            for (int i = judgeStart; i <= judgeEnd; i++) {
                UnitData unitData = this._receiveDataArray[i];
                if (unitData.FftRangePeak[type] >= judgeVal) {
                    counterRange += 1;
                }
            }
            // Cast to float before dividing, so the rate is not cut off by integer division.
            rateRange = (float)counterRange / judgeTotal;
            return rateRange * 100.0f;
        }
        /// <summary>
        /// 指定した範囲で指定したインデックスに一致しているα波、β波、θ波のうち、指定したタイプのデータを返します。
        /// </summary>
        public float GetValue(int start, int end, int type) {
            // Same slot lookup as the single-index overload, but end serves as both the window end
            // and the live position, so NowIndex plays no part.
            float res = 0f;
            List<float> list = this.RangeFFTRatio(start, end, end);
            // No data in the range yet.
            if (list == null) {
                return 0f;
            }
            switch (type) {
                case 0:
                    //theta
                    res = list[0];
                    break;
                case 1:
                    //alpha1
                    res = list[1];
                    break;
                case 2:
                    //alpha2
                    res = list[2];
                    break;
                case 3:
                    //alpha3
                    res = list[3];
                    break;
                case 4:
                    //beta
                    res = list[4];
                    break;
            }
            return res * 100.0f;
        }
        /// <summary>
        /// データの個数を返します
        /// </summary>
        public int GetDataCount() {
            // Reads the live count, which grows while Add runs on a receive thread.
            return this._receiveDataArray.Count;
        }
        public List<UnitData> ReceiveDataArray {
            get { return _receiveDataArray; }
            set { _receiveDataArray = value; }
        }

        /// <summary>
        /// Builds a record from one received sample array and appends it unless the measurement
        /// time is already full. Receive threads call it, so any window work is marshalled.
        /// </summary>
        public void Add(double[] dataArray) {
            UnitData unitData;
            // Both channels' receive threads add at about the same moment, and UnitData works in
            // the shared SettingManager.Gain, so one second is computed at a time.
            lock (sm) {
                unitData = new UnitData(dataArray);
            }
            
            // Outside serial mode (SerialFlag not 1), channel 1 stops reception once TotalTime *
            // 60 records are stored. With TotalTime 5 the call that finds 300 records stops, and
            // its record is dropped. Channel 2 never triggers the stop.
            if ((sm.SerialFlag != 1) && ((this.GetDataCount() >= sm.TotalTime * 60) && (!this._isChannel2))) {
                Receive receive = Receive.GetInstance();
                receive.Stop(true);
                if (sm.ModeFlag != 2) {
                    Frm_MAINWIND frm = Frm_MAINWIND.GetInstance();
                    ShowSaveData showsavedata =new ShowSaveData(frm.ShowSaveDataDialg);
                    // Control.Invoke runs the dialog call on the window's UI thread and blocks
                    // this thread until it returns; ModeFlag 2 skips the dialog.
                    frm.Invoke(showsavedata);

                }
                // The record built above is never stored or stamped on this path.
                return;
            }
            Frm_MAINWIND mainwindow = Frm_MAINWIND.GetInstance();
            // Contact status is updated only while the main window's mode label reads "測定"; a HUM
            // above 35 marks contact as bad.
            if (mainwindow.Modelbl == "測定") {
                if (unitData.HUM > 35) {
                    Console.WriteLine("HUMエラー:" + unitData.HUM);
                    mainwindow.HumErrMsgCol = "NG";
                    mainwindow.HumErrMsg = "電極の接触が不良です";
                } else {
                    Console.WriteLine("HUMオッケイ:" + unitData.HUM);
                    mainwindow.HumErrMsgCol = "OK";
                    mainwindow.HumErrMsg = "電極の接触は良好です";
                }
            }
            
            // Stamp, append and counter step run in this order, so each stored record carries the
            // count before its own arrival.
            unitData.RECV_TIME = this.TimeCount;
            this._receiveDataArray.Add(unitData);
            this.TimeCount++;
        }
        /// <summary>
        /// Largest RstFftData[hz] among this instance's records in one phase window; hz must index
        /// into RstFftData. Phase 0 covers the BeforeTime records, phase 1 the next DuringTime
        /// records and phase 2 the AfterTime records after those. Any other phase leaves an empty
        /// window and returns 0.
        /// </summary>
        public int GetBrainMax(int hz, int ch, int phase) {
            int max = 0;
            int nowValue = 0;
            int sTime = 0;
            int eTime = 0;
            SettingManager sm = SettingManager.GetInstance();
            // ch is passed as ch + 1 here, so it counts from 0 relative to the channel constants.
            DataManager dmCh = DataManager.GetInstance(ch + 1);
            int nowIndex = dmCh.NowIndex;
            // When ch is 1, the position comes from the channel 1 instance instead.
            if (ch == 1) {
                DataManager dm = DataManager.GetInstance(Channel.Ch1);
                nowIndex = dm.NowIndex;
            }
            switch (phase) {
                case 0:
                    sTime = 0;
                    eTime = sm.BeforeTime;
                    break;
                case 1:
                    sTime = sm.BeforeTime;
                    eTime = sm.BeforeTime + sm.DuringTime;
                    break;
                case 2:
                    sTime = sm.BeforeTime + sm.DuringTime;
                    eTime = sm.BeforeTime + sm.DuringTime + sm.AfterTime;
                    break;
            }
            // Nothing recorded in this phase yet, so the result is 0.
            if (sTime > nowIndex) {
                max = 0;
                return max;
            }
            // The window is exclusive at nowIndex, so an unfinished phase uses only the records
            // received so far.
            if (eTime > nowIndex) {
                eTime = nowIndex;
            }
            for (int i = sTime; i < eTime; i++) {
                nowValue = this._receiveDataArray[i].RstFftData[hz];
                if (max < nowValue) {
                    max = nowValue;
                }
            }
            return max;
        }
        /// <summary>
        /// Integer mean of RstFftData[hz] over the same phase windows and clamps as GetBrainMax; an
        /// empty window returns 0.
        /// </summary>
        public int GetBrainAvr(int hz, int ch, int phase) {
            int avr = 0;
            int sum = 0;
            int counter = 0;
            int nowValue = 0;
            int sTime = 0;
            int eTime = 0;
            SettingManager sm = SettingManager.GetInstance();
            DataManager dmCh = DataManager.GetInstance(ch + 1);
            int nowIndex = dmCh.NowIndex;
            if (ch == 1) {
                DataManager dm = DataManager.GetInstance(Channel.Ch1);
                nowIndex = dm.NowIndex;
            }
            switch (phase) {
                case 0:
                    sTime = 0;
                    eTime = sm.BeforeTime;
                    break;
                case 1:
                    sTime = sm.BeforeTime;
                    eTime = sm.BeforeTime + sm.DuringTime;
                    break;
                case 2:
                    sTime = sm.BeforeTime + sm.DuringTime;
                    eTime = sm.BeforeTime + sm.DuringTime + sm.AfterTime;
                    break;
            }
            if (sTime > nowIndex) {
                avr = 0;
                return avr;
            }
            if (eTime > nowIndex) {
                eTime = nowIndex;
            }
            for (int i = sTime; i < eTime; i++) {
                nowValue = this._receiveDataArray[i].RstFftData[hz];
                sum += nowValue;
                counter++;

            }
            if (counter != 0) {
                avr = sum / counter;
            } else {
                avr = 0;
            }
            return avr;
        }

        /// <summary>
        /// Writes a header line and then the raw wave rows of both channel instances, whichever
        /// instance it is called on. Channel 1 and channel 2 rows alternate per record, in the
        /// layout that CsvDataSet reads back. comment must not be null, since its quotes are
        /// escaped before writing.
        /// </summary>
        public void Save(string fileName, string comment) {
            string savedata;
            StringBuilder sbData = new StringBuilder();
            DataManager dataManager = DataManager.GetInstance(Channel.Ch1);
            DataManager dataManagerCh2 = DataManager.GetInstance(Channel.Ch2);

            SettingManager sm = SettingManager.GetInstance();

            int datacnt = 0;

            try {
                
                // データを取得する配列のサイズを連続測定用に調整
                if (sm.SerialFlag == 1) {
                    // In serial mode one segment is RenzokuDivTime * 60 records. With
                    // RenzokuDivTime 10, channel 1 at 620 and channel 2 at 590, two counted
                    // channels give 590.
                    datacnt = sm.RenzokuDivTime * 60;
                    if ((sm.RenzokuDivTime * 60) > dataManager.GetDataCount()) {
                        if (dataManager.GetDataCount() > dataManagerCh2.GetDataCount() && sm.ChannelCount != 1) {
                            datacnt = dataManagerCh2.GetDataCount();
                        } else {
                            datacnt = dataManager.GetDataCount();
                        }
                    } else if (datacnt > dataManagerCh2.GetDataCount() && sm.ChannelCount != 1) {
                        // Channel 1 holds a full segment, channel 2 not yet.
                        datacnt = dataManagerCh2.GetDataCount();
                    }
                } else if (dataManager.GetDataCount() > dataManagerCh2.GetDataCount() && sm.ChannelCount != 1) {
                    // Outside serial mode the smaller count is used when ChannelCount is not 1, so
                    // both lists can be indexed up to datacnt.
                    datacnt = dataManagerCh2.GetDataCount();
                } else {
                    datacnt = dataManager.GetDataCount();
                }

                //ヘッダー作成
                savedata = "\"" + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "\"";
                // Channel 2 rows depend on CHuse, while the count trimming above depends on
                // ChannelCount.
                savedata += "," + sm.CHuse;
                // Phase lengths are stored in seconds and written in whole minutes; integer
                // division turns 90 seconds into 1.
                savedata += "," + (sm.BeforeTime / 60);
                savedata += "," + (sm.DuringTime / 60);
                savedata += "," + (sm.AfterTime / 60);
                savedata += "," + 0;
                savedata += "," + "\"" + "\"";
                savedata += "," + "\"" + "\"";
                // Quotes inside the comment are doubled so the quoted CSV field stays intact.
                savedata += "," + "\"" + comment.Replace("\"", "\"\"") + "\"";
                savedata += "," + sm.AbortFlag;
                savedata += "," + sm.SerialFlag + "\r\n";
                sbData.Append(savedata);

                // Row layout: channel number, "org", RECV_TIME, KeyChar, then every raw sample.
                for (int i = 0; i < datacnt; i++) {
                    sbData.Append("1,org," + dataManager.ReceiveDataArray[i].RECV_TIME.ToString() + "," + dataManager.ReceiveDataArray[i].KeyChar);
                    for (int j = 0; j <= dataManager.ReceiveDataArray[i].DataCount - 1; j++) {
                        sbData.Append("," + dataManager.ReceiveDataArray[i].DataArray[j].ToString());
                    }
                    sbData.Append("\r\n");
                    if (sm.CHuse == 2) {
                        sbData.Append("2,org," + dataManagerCh2.ReceiveDataArray[i].RECV_TIME.ToString() + "," + dataManagerCh2.ReceiveDataArray[i].KeyChar);
                        for (int j = 0; j <= dataManagerCh2.ReceiveDataArray[i].DataCount - 1; j++) {
                            sbData.Append("," + dataManagerCh2.ReceiveDataArray[i].DataArray[j].ToString());
                        }
                        sbData.Append("\r\n");
                    }
                }
                // Set only after the write completes; a failed write skips it and surfaces as an
                // ApplicationException.
                Common.Csv_Write(sbData.ToString(), fileName, true);
                sm.DoPhase = 8;
            } catch (Exception ex) {
                throw new ApplicationException(ex.Message);
            }
        }

        /// <summary>
        /// Writes, without a header, one row per record and channel: channel number, RECV_TIME, FFT
        /// values 0 to 23, KINDEN and HUM. The record count is trimmed by the same rules as Save.
        /// </summary>
        public void Save_fft(string fileName) {
            StringBuilder sbData = new StringBuilder();
            DataManager dataManager = DataManager.GetInstance(Channel.Ch1);
            DataManager dataManagerCh2 = DataManager.GetInstance(Channel.Ch2);
            SettingManager sm = SettingManager.GetInstance();
            int datacnt = 0;
            try {

                // データを取得する配列のサイズを連続測定用に調整
                if (sm.SerialFlag == 1) {
                    datacnt = sm.RenzokuDivTime * 60;
                    if ((sm.RenzokuDivTime * 60) > dataManager.GetDataCount()) {
                        if (dataManager.GetDataCount() > dataManagerCh2.GetDataCount() && sm.ChannelCount != 1) {
                            datacnt = dataManagerCh2.GetDataCount();
                        } else {
                            datacnt = dataManager.GetDataCount();
                        }
                    } else if (datacnt > dataManagerCh2.GetDataCount() && sm.ChannelCount != 1) {
                        // Channel 1 holds a full segment, channel 2 not yet.
                        datacnt = dataManagerCh2.GetDataCount();
                    }
                } else if (dataManager.GetDataCount() > dataManagerCh2.GetDataCount() && sm.ChannelCount != 1) {
                    datacnt = dataManagerCh2.GetDataCount();
                } else {
                    datacnt = dataManager.GetDataCount();
                }

                for (int i = 0; i < datacnt; i++) {
                    // FFTデータ
                    sbData.Append("1," + dataManager.ReceiveDataArray[i].RECV_TIME);
                    // Requires at least 24 RstFftData entries in each record.
                    for (int j = 0; j <= 23; j++) {
                        sbData.Append("," + dataManager.ReceiveDataArray[i].RstFftData[j].ToString());
                    }
                    //筋電
                    sbData.Append("," + dataManager.ReceiveDataArray[i].KINDEN.ToString());

                    //ハム
                    sbData.Append("," + dataManager.ReceiveDataArray[i].HUM.ToString() + "\r\n");


                    // CH2があるかどうかで分岐
                    if (sm.CHuse == 2) {
                        //ch2 fftデータ
                        sbData.Append("2," + dataManagerCh2.ReceiveDataArray[i].RECV_TIME);
                        for (int j = 0; j <= 23; j++) {
                            sbData.Append("," + dataManagerCh2.ReceiveDataArray[i].RstFftData[j].ToString());
                        }
                        //筋電
                        sbData.Append("," + dataManagerCh2.ReceiveDataArray[i].KINDEN.ToString());
                        //ハム
                        sbData.Append("," + dataManagerCh2.ReceiveDataArray[i].HUM.ToString() + "\r\n");
                    }
                }
                Common.Csv_Write(sbData.ToString(), fileName, true);
                sm.DoPhase = 8;
            } catch (Exception ex) {
                throw new ApplicationException(ex.Message);
            }
        }
        /// <summary>
        /// Saves both channels to a file named from the current time and then clears only this
        /// instance.
        /// </summary>
        public void AutoSave() {
            string autoSaveFile = this.AutoSavePath;
            DateTime dt = DateTime.Now;
            // DateTime.Now is read once, so the name's parts match; a time of 9:05:03 on day 7 of
            // month 4 yields 20…0407090503.org with zero-padded fields.
            autoSaveFile += @"\data\" + dt.Year.ToString("0000") + dt.Month.ToString("00") + dt.Day.ToString("00") + dt.Hour.ToString("00") + dt.Minute.ToString("00") + dt.Second.ToString("00") + ".org";
            this.Save(autoSaveFile, "");
            // If Save throws, this line is not reached, so the data is kept after a failed save.
            this.ResetData();
        }
        /// <summary>
        /// 受信したデータを初期化する。
        /// </summary>
        public void ResetData() {
            // Clears the existing list in place and resets the live position; TimeCount and any
            // other instance are untouched.
            this.ReceiveDataArray.Clear();
            this.NowIndex = 0;
        }
        /// <summary>
        /// Parameterless delegate that Add passes to Invoke to open the save dialog on the UI
        /// thread.
        /// </summary>
        delegate void ShowSaveData();

    }
}
