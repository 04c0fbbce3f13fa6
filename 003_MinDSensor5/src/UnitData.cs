/*
 * Turns one block of raw waveform samples into frequency-band figures. The constructor resamples
 * the input to 1024 points, applies a Hanning window and a 1024-point FFT, and stores the scaled
 * magnitudes in the shared SettingManager.Gain array. The first 24 bins are then weighted into
 * RstFftData, from which the band maxima, band averages, PEAK, the five band peaks and
 * SuperiorityRange are derived in a fixed order. KINDEN and HUM are then read back from the same
 * shared Gain array, so they depend on FFT_Cul1 having just overwritten it.
 */
using System;
using System.Collections.Generic;

namespace MinDSensor5
{
    /// <summary>成分値のデータをコントロールするクラス
    /// 成分値データを生成するコンストラクタを提供し、また、成分値データを取得するプロパティを提供する
    /// 
    /// <remarks>
    /// このクラスは被験者情報・記録メタデータと区別のため、単位の「U」を名前に使用しています。
    /// </remarks>
    /// </summary>
    public class UnitData
    {
        private int[] BrainMax = new int[24];
        private int[] BrainAve = new int[24];
        /// <summary>
        /// PEAK holds a bin index (3, 4, 7, 9, 12 or 15) chosen in CalcBandPeak, while the other
        /// six fields hold the largest weighted value in one band of RstFftData.
        /// </summary>
        private int _PEAK, _BMAX, _A3MAX, _A2MAX, _A1MAX, _SMAX, _EMAX;
        /// <summary>
        /// Integer band averages over RstFftData, filled only by CalcBandPeak; the division
        /// truncates, so fractions are lost.
        /// </summary>
        public int BAVE, A3AVE, A2AVE, A1AVE, SAVE;
        /// <summary>
        /// Band code from 0 to 5 derived from PEAK; 0 to 4 follow the FftRange order and 5 covers
        /// PEAK values outside bins 4 to 23.
        /// </summary>
        private int _superiorityRange;
        /// <summary>
        /// After construction this holds exactly 1024 samples from Cut; AddRange can grow it later
        /// without recomputing any FFT result.
        /// </summary>
        private List<double> _dataArray = new List<double>();
        /// <summary>
        /// Holds one weighted value per bin 0 to 23 after FFT_Cul1, which appends to it rather than
        /// replacing it.
        /// </summary>
        private List<int> _rstFftData = new List<int>();
        /// <summary>
        /// Five band peaks in FftRange order, filled by FFTRangeMax and shown by FFTDataString.
        /// </summary>
        private List<int> _fftRangePeak = new List<int>();
        private string _keyChar = "";

        private float _drawXPoint;

        #region プロパティ

        public int PEAK
        {
            get { return _PEAK; }
            set { _PEAK = value; }
        }

        public int BMAX
        {
            get { return _BMAX; }
            set { _BMAX = value; }
        }

        public int A3MAX
        {
            get { return _A3MAX; }
            set { _A3MAX = value; }
        }

        public int A2MAX
        {
            get { return _A2MAX; }
            set { _A2MAX = value; }
        }

        public int A1MAX
        {
            get { return _A1MAX; }
            set { _A1MAX = value; }
        }

        public int SMAX
        {
            get { return _SMAX; }
            set { _SMAX = value; }
        }

        public int EMAX
        {
            get { return _EMAX; }
            set { _EMAX = value; }
        }

        /// <summary>ユニットデータの優位帯域を取得、セットするプロパティ。</summary>
        public int SuperiorityRange
        {
            get { return _superiorityRange; }
            set { _superiorityRange = value; }
        }

        /// <summary>FFTにかけた結果の配列を取得、セットするプロパティ。</summary>
        public List<int> RstFftData
        {
            get { return _rstFftData; }
            set { _rstFftData = value; }
        }

        /// <summary>FFTにかけた結果を処理した配列を取得、セットするプロパティ。</summary>
        public List<int> FftRangePeak
        {
            get { return _fftRangePeak; }
            set { _fftRangePeak = value; }
        }

        public float DrawXPoint
        {
            get { return _drawXPoint; }
            set { _drawXPoint = value; }
        }

        public String KeyChar
        {
            get { return _keyChar; }
            set { _keyChar = value; }
        }

        #endregion

        #region Cutメソッド
        /// <summary> 取得生データデータ数が1024でない場合に1024にする</summary>
        /// <param name="dataArray">生データデータ配列</param>
        /// <returns>1024の生データデータ</returns>
        private List<double> Cut(double[] dataArray)
        {

            List<double> cutList = new List<double>();
            // Empty input yields 1024 zeros, so the FFT stage still gets a full-length buffer.
            if (dataArray.Length <= 0)
            {
                for (int i = 0; i < 1024; i++)
                {
                    cutList.Add(0.0);
                }
                return cutList;
            }
            else if (dataArray.Length == 1024)
            {
                for (int i = 0; i < 1024; i++)
                {
                    cutList.Add(dataArray[i]);
                }
                return cutList;
            }
            else
            {
                // For other lengths, samples are picked at a stride of Length/1024 with
                // truncation; for 2048 samples, i=1 gives (int)1.5=1 and i=1023 gives
                // (int)2045.5=2045, while i=0 gives (int)-0.5=0.
                double size = ((double)dataArray.Length) / 1024;
                int index = 0;

                for (int i = 0; i < 1024; i++)
                {
                    index = (int)(size * i - 0.5);
                    cutList.Add(dataArray[index]);
                }
                return cutList;
            }
        }
        #endregion

        #region UnitDataコンストラクタ
        /// <summary>ユニットデータをコンストラクトする。</summary>
        /// <param name="dataArray">生波形データ配列</param>
        public UnitData(double[] dataArray)
        {
            // The order matters: FFT_Cul1 needs the 1024-sample DataArray, FFTRangeMax and GetBMAX
            // need RstFftData, and FFTSuperiorityRange needs the PEAK set inside FFT_Cul1.
            DataArray = Cut(dataArray);

            FFT_Cul1();
            _fftRangePeak = FFTRangeMax();
            // GetBMAX recomputes the same beta-band maximum that CalcBandPeak already stored
            // during FFT_Cul1.
            BMAX = GetBMAX();
            FFTSuperiorityRange();
            
            SettingManager settingManager = SettingManager.GetInstance();
            // Gain is the shared singleton array that FFT_Cul1 has just filled with this block's
            // magnitudes, so both values reflect this block only if no other code writes Gain in
            // between.
            KINDEN = ToEMG(settingManager.Gain);
            HUM = ToHum(settingManager.Gain);
        }
        #endregion

        #region GetPeak()
        /// <summary>FFT後の配列から最大成分値のインデックスを求める内部メソッド</summary>
        /// <returns>最大成分値のFFT後の配列のインデックス</returns>
        private int GetPeak()
        {
            int max = 0;
            int index = 0;

            // The scan starts at bin 3, and the strict comparison keeps the first of equal values;
            // if no value exceeds 0, the index stays 0.
            for (int i = 3; i < _rstFftData.Count; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                    index = i;

                }
            }
            return index;
        }
        #endregion

        #region GetMax
        /// <summary>
        /// β帯域の最大値を求める内部メソッド
        /// </summary>
        /// <returns>β帯域の最大値</returns>
        private int GetBMAX()
        {
            // These helpers start from 0 rather than the band's first value, so a band whose
            // values are all zero or negative reports 0.
            int max = 0;

            for (int i = 15; i <= 23; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }
            }
            return max;
        }

        /// <summary>
        /// 速いA波(fast_alhpa)帯域の最大値を求める内部メソッド
        /// </summary>
        /// <returns>速いA波(fast_alpha)帯域の最大値</returns>
        private int GetA3MAX()
        {
            int max = 0;

            for (int i = 12; i <= 14; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }
            }
            return max;
        }

        /// <summary>
        /// 中のA波(mid_alpha)帯域の最大成分値を求める内部メソッド
        /// </summary>
        /// <returns>中のA波(mid_alpha)帯域の最大成分値</returns>
        private int GetA2MAX()
        {
            int max = 0;

            for (int i = 9; i <= 11; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }
            }
            return max;
        }

        /// <summary>
        /// 遅いα(slow_alpha)帯域の最大成分値を求める内部メソッド
        /// </summary>
        /// <returns>遅いα(slow_alpha)帯域の最大成分値</returns>
        private int GetA1MAX()
        {
            int max = 0;

            for (int i = 7; i <= 8; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }
            }
            return max;
        }

        /// <summary>
        /// θ波帯域の最大成分値を求める内部メソッド
        /// </summary>
        /// <returns>θ波帯域の最大成分値</returns>
        private int GetSMAX()
        {
            int max = 0;

            for (int i = 4; i <= 6; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }
            }
            return max;
        }

        /// <summary>
        /// EMG(electromyogram)帯域の最大成分値を求める内部メソッド
        /// </summary>
        /// <returns>EMG(electromyogram)帯域の最大成分値</returns>
        private int GetEMAX()
        {
            int max = 0;

            for (int i = 0; i <= 3; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }
            }
            return max;
        }
        #endregion

        /// <summary>ユニットデータを格納するデータ配列を取得、セットするプロパティ。</summary>
        public List<double> DataArray
        {
            get { return _dataArray; }
            set { _dataArray = value; }
        }

        /// <summary>ユニットデータの配列をFFT変換するメソッド</summary>
        /// <param name="dataArray">ユニットデータの配列</param>
        /// <returns>FFT変換されたデータの配列</returns>
        public List<int> ToFFT(int[] dataArray)
        {
            // Reads only the first 24 entries of dataArray, so it needs at least 24 values; the
            // name does not match the work, because it builds a histogram of |x| mod 24 rather
            // than a transform.
            List<int> rtnList = new List<int>();
            int[] ary = new int[24];

            for (int i = 0; i < ary.Length; i++)
            {
                ary[i] = 0;
            }

            for (int i = 0; i < ary.Length; i++)
            {
                ary[ToFFT(dataArray[i])]++;
            }

            for (int i = 0; i < ary.Length; i++)
            {
                // Each count becomes (count+1)*5; for 24 zeros the result is 125 for bin 0 and 5
                // for every other bin.
                ary[i] = (ary[i] + 1) * 5;
            }
            rtnList.AddRange(ary);

            return rtnList;
        }

        /// <summary>EMGの処理。</summary>
        /// <param name="array">データ配列</param>
        /// <returns>処理後データ配列</returns>
        public int ToEMG(int[] array)
        {
            int count = 0;
            int rtn = 0;
            int total = 0;
            int MaxIndex = 0;
            List<int> lstArray = new List<int>();

            lstArray.AddRange(array);
            // Averages entries from index 199 up to 511, or to the array end if the array is
            // shorter.
            if (lstArray.Count > 512)
            {
                MaxIndex = 512;
            }
            else
            {
                MaxIndex = lstArray.Count;
            }

            for (int i = 199; i < MaxIndex; i++)
            {
                total += (lstArray[i] * 100);
                count++;
            }
            // With 199 or fewer entries, count stays 0 and the division throws
            // DivideByZeroException. For a 1024-entry Gain where indices 199 to 511 are all 2, the
            // total is 313*200=62600, the average is 200, and the result is 3200.
            rtn = total / count;
            return rtn * 4 * 4;
        }

        /// <summary>ハム音の処理</summary>
        /// <param name="array">処理対象データ配列</param>
        /// <returns>処理後データ配列</returns>
        public int ToHum(int[] array)
        {
            int rtn = 0;
            List<int> lstArray = new List<int>();
            lstArray.AddRange(array);
            // Takes the 10 entries at indices 49 to 58, so the array needs at least 59 elements or
            // GetRange throws ArgumentException.
            lstArray = lstArray.GetRange(49, 10);
            rtn = lstArray[0];
            for (int i = 0; i < lstArray.Count; i++)
            {

                // The start is entry 49, and only a larger nonzero entry replaces it; for entries
                // [0,3,0,…] the result is 3*8=24.
                if (lstArray[i] != 0 && rtn < lstArray[i])
                {
                    rtn = lstArray[i];
                }
            }
            return rtn*8;
        }

        /// <summary>生波形の平均を計算するメソッド</summary>
        /// <returns>生波形の平均値</returns>
        public int ToRAW()
        {
            double ave = 0;

            for (int i = 0; i < _dataArray.Count; i++)
            {
                ave += _dataArray[i];
            }

            // The cast truncates the mean toward zero; an empty DataArray makes the divisor zero.
            return (int)(ave / _dataArray.Count);
        }


        public int ToFFT(int data)
        {
            // Math.Abs throws OverflowException for int.MinValue; any other value maps into 0 to
            // 23, so it is always a valid index for the 24-slot histogram.
            return System.Math.Abs(data) % 24;
        }

        /// <summary>FFTした結果の配列を帯域ごとに分けて、帯域ごとの最大ピークを割り出す内部メソッド。</summary>
        /// <returns>帯域ごとの最大ピーク配列</returns>
        private List<int> FFTRangeMax()
        {
            List<int> rstList = new List<int>();
            int[] fftRangeMaxArray = new int[5];
            int max = 0;

            // Each band's maximum starts from its own first bin, so negative values are reported
            // as they are. The bands cover bins 4–6, 7–8, 9–11, 12–14 and 15–23, in FftRange
            // order.
            max = _rstFftData[4];
            for (int i = 4; i <= 6; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }

            }
            fftRangeMaxArray[0] = max;

            max = _rstFftData[7];
            for (int i = 7; i <= 8; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }
            }
            fftRangeMaxArray[1] = max;

            max = _rstFftData[9];
            for (int i = 9; i <= 11; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }
            }
            fftRangeMaxArray[2] = max;

            max = _rstFftData[12];
            for (int i = 12; i <= 14; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }
            }
            fftRangeMaxArray[3] = max;

            max = _rstFftData[15];
            for (int i = 15; i <= 23; i++)
            {
                if (max < _rstFftData[i])
                {
                    max = _rstFftData[i];
                }
            }
            fftRangeMaxArray[4] = max;
            rstList.AddRange(fftRangeMaxArray);

            return rstList;
        }

        /// <summary>FFTの帯域ごとのピーク値を比較し、最大ピーク値のFFTを優位帯域に設定するメソッド</summary>
        private void FFTSuperiorityRange()
        {
            // PEAK values from CalcBandPeak map as 4→0, 7→1, 9→2, 12→3 and 15→4; PEAK 3, set for
            // the EMG band or for a sample of 80 or more, falls to 5.
            int maxIndex = PEAK;

            if ((maxIndex >= 4) && (maxIndex <= 6))
            {
                SuperiorityRange = 0;
            }
            else if ((maxIndex >= 7) && (maxIndex <= 8))
            {
                SuperiorityRange = 1;
            }
            else if ((maxIndex >= 9) && (maxIndex <= 11))
            {
                SuperiorityRange = 2;
            }
            else if ((maxIndex >= 12) && (maxIndex <= 14))
            {
                SuperiorityRange = 3;
            }
            else if ((maxIndex >= 15) && (maxIndex <= 23))
            {
                SuperiorityRange = 4;
            }
            else
            {
                SuperiorityRange = 5;
            }
        }

        /// <summary>波形データ追加メソッド。</summary>
        /// <param name="dataArray">追加波形データ配列</param>
        public void AddRange(double[] dataArray)
        {
            // Only the raw samples grow here; RstFftData, PEAK and the other derived values keep
            // the state computed in the constructor.
            this.DataArray.AddRange(dataArray);
        }

        /// <summary>ユニットデータのデータ配列数を取得するプロパティ。</summary>
        public int DataCount { get { return this.DataArray.Count; } }

        /// <summary>先頭の波形データ値を取得する。</summary>
        /// <returns></returns>
        public double GetFirstData()
        {
            // An empty list throws ApplicationException instead of the list's own out-of-range
            // exception.
            if (this._dataArray.Count == 0)
            {
                throw new ApplicationException("GetFirstData()\r\nデータが存在しない配列を参照しました。");
            }
            return this._dataArray[0];
        }

        /// <summary>最終の波形データ値を取得する。</summary>
        /// <returns></returns>
        public double GetLastData()
        {
            if (this._dataArray.Count == 0)
            {
                throw new ApplicationException("GetLastData()\r\nデータが存在しない配列を参照しました。");
            }
            return this._dataArray[this._dataArray.Count - 1];
        }

        /// <summary>FFTデータを文字列型で返すプロパティ</summary>
        public string FFTDataString
        {
            get
            {
                // Needs FftRangePeak to hold at least five entries; the labels follow the FftRange
                // order.
                string rtn = "";
                rtn += "[θ] :" + FftRangePeak[0] + "\n";
                rtn += "[Sα]:" + FftRangePeak[1] + "\n";
                rtn += "[Mα]:" + FftRangePeak[2] + "\n";
                rtn += "[Fα]:" + FftRangePeak[3] + "\n";
                rtn += "[β] :" + FftRangePeak[4] + "\n";

                return rtn;
            }
        }

        /// <summary>FFT変換する内部メソッド</summary>
        private void FFT_Cul1()
        {

            int i;
            SettingManager settingManager = SettingManager.GetInstance();
            DataManager.GetInstance();

            // Fixed scale applied to every FFT magnitude before truncation to int.
            double r1 = 1D / 37.6D;
            // Per-bin weight for bins 0 to 23, multiplied into RstFftData together with the EQ
            // setting.
            double[] ARR = new double[24] 	{
                1.0D,
				1.0D,
				1.0D,
				1.03D,
				0.55D,
				0.37D,
				0.30D,
				0.30D,
				0.30D,
				0.29D,
				0.29D,
				0.29D,
				0.29D,
				0.29D,
				0.29D,
				0.33D,
				0.33D,
				0.33D,
				0.37D,
				0.40D,
				0.50D,
				0.79D,
				0.80D,
				0.80D
            };

            double[] inreal = new double[1024]; double[] inimg = new double[1024];
            double[] outreal; double[] outimg;


            // DataArray must already hold 1024 samples, because FFT_S with bitSize 10 reads 1024
            // entries from both input arrays; inimg stays all zeros, so the input is purely real.
            inreal = Windowing(DataArray, WindowFunc.Hanning);

            FFT_S(inreal, inimg, out outreal, out outimg, 10);

            // This overwrites Gain[0] to Gain[1023] in the shared SettingManager, and the
            // constructor later reads it in ToEMG and ToHum.
            for (i = 0; i <= 1023; i++)
                settingManager.Gain[i] = (int)(System.Math.Sqrt(outreal[i] * outreal[i] + outimg[i] * outimg[i]) * r1);

            // Example: Gain[5]=100 and EQ[5]=10 give 100*1.0*0.37=37. EQ therefore acts in tenths,
            // so an EQ of 10 leaves the bin unchanged apart from ARR.
            for (i = 0; i <= 23; i++)
                RstFftData.Add((int)(settingManager.Gain[i] * (settingManager.EQ[i] * 0.1D) * ARR[i]));

			// CalcBandPeak sets PEAK from the band maxima. The check after it can then override PEAK.
			CalcBandPeak();
            // A single raw sample of 80 or more forces PEAK to 3, and the band is then classed as
            // 5 by FFTSuperiorityRange.
            if (HasSampleOf80OrMore())
            {
                PEAK = 3;
            }

		}
		/// <summary>
		/// Stops at the first sample of 80 or more; only the upward direction is checked, so large
		/// negative samples do not count.
		/// </summary>
		private bool HasSampleOf80OrMore()
		{
			bool ret = false;
			for(int i=0;i<DataArray.Count;i++)
			{
				if(DataArray[i]>=80)
				{
					ret=true;
					break;
				}
			}
			return ret;
		}
		private void CalcBandPeak()
		{
			// Each maximum starts at 0, so bands whose values are all zero or negative report 0.
			int[] Fmax=new int[6];
			int temp=0;
			for(int i=15;i<=23;i++)
			{
				if(temp<RstFftData[i])
				{
					temp=RstFftData[i];
				}
			}
			BMAX=temp;
            
            temp = 0;
			for(int i=12;i<=14;i++)
			{
				if(temp<RstFftData[i])
				{
					temp=RstFftData[i];
				}
			}
			A3MAX=temp;
            
            temp = 0;
			for(int i=9;i<=11;i++)
			{
				if(temp<RstFftData[i])
				{
					temp=RstFftData[i];
				}
			}
			A2MAX=temp;

            temp = 0;
			for(int i=7;i<=8;i++)
			{
				if(temp<RstFftData[i])
				{
					temp=RstFftData[i];
				}
			}
			A1MAX=temp;

            temp = 0;
			for(int i=4;i<=6;i++)
			{
				if(temp<RstFftData[i])
				{
					temp=RstFftData[i];
				}
			}
			SMAX=temp;
			
            temp = 0;
			for(int i=0;i<=3;i++)
			{
				if(temp<RstFftData[i])
				{
					temp=RstFftData[i];
				}
			}
			EMAX=temp;
			temp=0;
			for(int i=15;i<=23;i++)
			{
				temp=temp+RstFftData[i];
			}
			// The divisors equal the number of bins in each band; for example, a beta sum of 95
			// gives BAVE 9.
			BAVE=temp/9;
			temp=0;
			for(int i=7;i<=8;i++)
			{
				temp=temp+RstFftData[i];
			}
			A1AVE=temp/2;
			temp=0;
			for(int i=9;i<=11;i++)
			{
				temp=temp+RstFftData[i];
			}
			A2AVE=temp/3;
			temp=0;
			for(int i=12;i<=14;i++)
			{
				temp=temp+RstFftData[i];
			}
			A3AVE=temp/3;
			temp=0;
			for(int i=4;i<=6;i++)
			{
				temp=temp+RstFftData[i];
			}
			SAVE=temp/3;

			Fmax[0]=A1MAX;
			Fmax[1]=A2MAX;
			Fmax[2]=A3MAX;
			Fmax[3]=SMAX;
			Fmax[4]=BMAX;
			Fmax[5]=EMAX;

			// The scan order is A1, A2, A3, S, B, E, and the strict comparison makes ties go to
			// the earlier band, so an all-zero spectrum selects A1 and PEAK 7.
			temp=Fmax[0];
			int index=0;

			for(int i=0;i<=5;i++)
			{
				if(temp<Fmax[i])
				{
					temp=Fmax[i];
					index=i;
				}
			}

				// Each band is represented by its first bin (EMG by 3), which is the value
				// FFTSuperiorityRange later decodes.
				switch(index)
				{
						case 0:
							PEAK=7;
							break;
						case 1:
							PEAK=9;
							break;
						case 2:
							PEAK=12;
							break;
						case 3:
							PEAK=4;
							break;
						case 4:
							PEAK=15;
							break;
						case 5:
							PEAK=3;
							break;
						default:
							break;
				}
		}
		/// <summary>
		/// Runs an in-place 256-point transform on the shared XR and XL arrays using the Rev_tbl,
		/// CC and SS tables, with IR multiplying the sine term, then writes scaled magnitudes into
		/// Gain[0] to Gain[255].
		/// </summary>
		private void FFT(int IR)
		{
			//FFTの内部メソッド
			int I,k,N,J,L,T,M;
			double SAI,C,W,A1,B1;

            SettingManager settingManager = SettingManager.GetInstance();
			
			double r1 = 1D / 37.6D;
			N=256;
			k=0;
			L=6;

			// Seven passes halve N from 128 down to 2, and each pass sweeps k over blocks of 2N
			// until it reaches 256.
			for(I=0;I<=6;I++)
			{
				N=N/2;

				do
				{
					for(J=0;J<=N-1;J++)
					{
						if(L==0)
						{
							T=k;
						}
						else if((2^L-1)==0)
						{
							T=0;
						}
						else
						{
							T=k/(2^L-1);
						}
						T=settingManager.Rev_tbl[(T) & 127];

						C=settingManager.CC[(T) & 63];
						SAI=IR*settingManager.SS[(T) & 63];
						M=k+N;
						A1=settingManager.XR[M]*C+settingManager.XL[M]*SAI;
						B1=settingManager.XL[M]*C-settingManager.XR[M]*SAI;
						settingManager.XR[M]=settingManager.XR[k]-A1;
						settingManager.XL[M]=settingManager.XL[k]-B1;
						settingManager.XR[k]=settingManager.XR[k]+A1;
						settingManager.XL[k]=settingManager.XL[k]+B1;
						k+=1;
					}
					k+=N;
				}
				while(k<256);
				k=0;
				L-=1;
			}

			for(I=0;I<=255;I++)
			{
				L=settingManager.Rev_tbl[I];
				if(L>I)
				{
					W=settingManager.XR[I];
					settingManager.XR[I]=settingManager.XR[L];
					settingManager.XR[L]=W;

					W=settingManager.XL[I];
					settingManager.XL[I]=settingManager.XL[L];
					settingManager.XL[L]=W;
				}
			}

			for(I=0;I<=255;I++)
			{
				// Uses the same 1/37.6 scale as FFT_Cul1, so results from both paths share one
				// magnitude scale.
				settingManager.Gain[I]=(int)(System.Math.Sqrt(settingManager.XR[I]*settingManager.XR[I]+settingManager.XL[I]*settingManager.XL[I])*r1);
			}
		}

        #region 追加プロパティ

        private int _recv_time;
        public int RECV_TIME
        {
            get { return _recv_time; }
            set { _recv_time = value; }
        }
        private int _kinden;
        /// <summary>
        /// Set in the constructor from ToEMG over the shared Gain array.
        /// </summary>
        public int KINDEN
        {
            get { return _kinden; }
            set { _kinden = value; }
        }
        private int _onndo;
        public int ONNDO
        {
            get { return _onndo; }
            set { _onndo = value; }
        }

        private int _atsuryoku;
        public int ATSURYOKU
        {
            get { return _atsuryoku; }
            set { _atsuryoku = value; }
        }

        private int _hum;
        /// <summary>
        /// Set in the constructor from ToHum, as eight times the largest value in Gain[49] to
        /// Gain[58].
        /// </summary>
        public int HUM
        {
            get { return _hum; }
            set { _hum = value; }
        }
        #endregion

        #region FFT

        /// <summary>FFT用窓関数を格納する列挙型</summary>
        public enum WindowFunc
        {
            Hamming = 0,
            Hanning = 1,
            Blackman = 2,
            Rectangular = 3
        }

        /// <summary>
        /// Order matches the five entries of FftRangePeak and SuperiorityRange values 0 to 4.
        /// </summary>
        public enum FftRange
        {
            THETA = 0,
            SLOW_ALPHA,
            MID_ALPHA,
            FAST_ALPHA,
            BETA

        }

        /// <summary>FFT用窓関数</summary>
        /// <param name="data">窓関数にかける波形データ配列</param>
        /// <param name="windowFunc">窓関数</param>
        /// <returns>窓関数によって変換されたデータ配列</returns>
        public static double[] Windowing(List<double> data, WindowFunc windowFunc)
        {
            // The window spans the whole list, so the taper depends on its length; with a single
            // element, the denominator iDataSize-1 is zero.
            int iDataSize = data.Count;

            double[] dataWindowing = new double[iDataSize];
            for (int index = 0; index < iDataSize; ++index)
            {
                double factor = 0;
                if (windowFunc == WindowFunc.Hamming)
                {
                    factor = 0.54 - 0.46 * System.Math.Cos((2.0 * System.Math.PI) * index / (iDataSize - 1.0));
                }
                else if (WindowFunc.Hanning == windowFunc)
                {
                    // Hanning factor is 0 at both ends and close to 1 in the middle; for 1024
                    // samples, index 0 and index 1023 both give 0.
                    factor = 0.5 - 0.5 * System.Math.Cos((2.0 * System.Math.PI) * index / (iDataSize - 1.0));
                }
                else if (WindowFunc.Blackman == windowFunc)
                {
                    factor = 0.42 - 0.5 * System.Math.Cos((2.0 * System.Math.PI) * index / (iDataSize - 1.0)) + 0.08 * System.Math.Cos((2.0 * 2.0 * System.Math.PI) * index / (iDataSize - 1.0));
                }
                else if (WindowFunc.Rectangular == windowFunc)
                {
                    factor = 1.0;
                }
                else
                {
                    factor = 1.0;
                }

                dataWindowing[index] = data[index] * factor;
            }
            return dataWindowing;
        }

        /// <summary>FFT処理</summary>
        /// <param name="inputRe">変換する波形配列</param>
        /// <param name="inputIm">Noneを入れてください</param>
        /// <param name="outputRe">変換後波形配列</param>
        /// <param name="outputIm">Noneが入っています</param>
        /// <param name="bitSize">FFTのポイント数を表します。2進数で表現してください</param>
        public static void FFT_S(double[] inputRe, double[] inputIm, out double[] outputRe, out double[] outputIm, int bitSize)
        {

            // bitSize 10 gives 1024 points; both input arrays must hold at least that many
            // entries, and only the first size entries are used.
            int size = 1 << bitSize;
            int[] bitReversal = BitReversalArray(size);

            outputRe = new double[size];
            outputIm = new double[size];

            for (int i = 0; i < size; ++i)
            {
                // Loading in bit-reversed order lets the butterfly stages below run in place and
                // leave the output in natural order.
                outputRe[i] = inputRe[bitReversal[i]];
                outputIm[i] = inputIm[bitReversal[i]];
            }

            for (int bit = 1; bit <= bitSize; ++bit)
            {
                int n = 1 << bit;
                int a = n >> 1;
                int b = n >> 1;
                
                double wr = 1;
                double wi = 0;
                
                // The twiddle factor starts at 1 and is rotated by -π/b for each j, which steps
                // through e^(-2πij/n) without calling Cos or Sin for every j.
                double wrStep = System.Math.Cos(System.Math.PI / b);
                double wiStep = -System.Math.Sin(System.Math.PI / b);

                // For the first stage (n=2, b=1) only j=0 runs, so the twiddle stays 1 and each
                // pair becomes a sum and a difference.
                for (int j = 0; j < a; ++j)
                {
                    int k;
                    for (k = j; k < size; k += n)
                    {
                        int l = k + b;
                        double outputReOne = outputRe[l] * wr - outputIm[l] * wi;
                        double outputImOne = outputRe[l] * wi + outputIm[l] * wr;
                        outputRe[l] = outputRe[k] - outputReOne;
                        outputIm[l] = outputIm[k] - outputImOne;
                        outputRe[k] += outputReOne;
                        outputIm[k] += outputImOne;
                    }

                    double wrTem = wr * wrStep - wi * wiStep;
                    double wiTem = wr * wiStep + wi * wrStep;
                    wr = wrTem;
                    wi = wiTem;
                }
            }
        }

        /// <summary>配列インデックス入れ替えメソッド</summary>
        /// <param name="arraySize">配列の数</param>
        /// <returns>ビット反転した配列インデックス</returns>
        private static int[] BitReversalArray(int arraySize)
        {
            int[] bitReversalArray = new int[arraySize];
            int halfSize = arraySize >> 1;

            bitReversalArray[0] = 0;

            // Each pass doubles the filled prefix by adding the next lower power of two; for size
            // 8 this gives [0], [0,4], [0,4,2,6] and then [0,4,2,6,1,5,3,7].
            for (int next = 1; next < arraySize; next <<= 1)
            {
                for (int i = 0; i < next; ++i)
                {
                    bitReversalArray[i + next] = bitReversalArray[i] + halfSize;
                }
                halfSize >>= 1;
            }

            return bitReversalArray;
        }
        #endregion
    }
}
