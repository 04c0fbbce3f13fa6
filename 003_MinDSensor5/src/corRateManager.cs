/*
 * Compares channel 1 and channel 2 samples at one shared index and reports, per frequency band,
 * whether both channels peak in that band and whether their signals also correlate. GetCorRate
 * pulls both channels' UnitData from their DataManager instances and reads band thresholds from
 * SettingManager. It returns a fresh corRate of 0/1 flags, with at most one band's pair set. The
 * singleton's CorRateArray is separate storage that GetCorRate neither reads nor fills.
 */
using System;
using System.Collections.Generic;

namespace MinDSensor5
{
    class corRateManager
    {
        /// <summary>
        /// Created lazily on the first GetInstance call, then returned by every later call.
        /// </summary>
        private static corRateManager _instance;

        /// <summary>
        /// The setter replaces the whole list, so earlier references to the old list stop
        /// reflecting this manager.
        /// </summary>
        private List<corRate> _corRateArray = new List<corRate>();
        internal List<corRate> CorRateArray
        {
            get { return _corRateArray; }
            set { _corRateArray = value; }
        }

        private corRateManager()
        {
        }

        public static corRateManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new corRateManager();
            }
            return _instance;
        }

        public static corRate GetCorRate(int index)
        {
            // All ten flags start at 0, so any early return or unmatched band yields an all-zero
            // result.
            corRate rate = new corRate();
            rate.CorSameFreqBeta = 0;
            rate.CorSameFreqFastAlpha = 0;
            rate.CorSameFreqMidAlpha = 0;
            rate.CorSameFreqSlowAlpha = 0;
            rate.CorSameFreqTheta = 0;

            rate.CorAspectBeta = 0;
            rate.CorAspectFastAlpha = 0;
            rate.CorAspectMidAlpha = 0;
            rate.CorAspectSlowAlpha = 0;
            rate.CorAspectTheta = 0;

            SettingManager settingManager = SettingManager.GetInstance();
            DataManager dm1 = DataManager.GetInstance(Channel.Ch1);
            DataManager dm2 = DataManager.GetInstance(Channel.Ch2);

            UnitData data1 = null;
            UnitData data2 = null;
            Double corrValue = 0;
            // index must be valid in both channels' ReceiveDataArray.
            data1 = dm1.ReceiveDataArray[index];
            data2 = dm2.ReceiveDataArray[index];
            // The correlation is computed before the band check, even when the early return then
            // discards it.
            corrValue = Common.GetCorr(data1.DataArray, data2.DataArray);

            // Both channels must share the same dominant band.
            if (data1.SuperiorityRange != data2.SuperiorityRange) return rate;

            // Cases 0 to 4 cover theta, slow, mid and fast alpha, and beta; any other value
            // matches no case and leaves the flags at 0.
            switch (data1.SuperiorityRange)
            {
                case 0:
                    // The comparison is strict: with a threshold of 10 and peaks of 12 and 10, the
                    // second peak fails, so both flags stay 0.
                    if (settingManager.Value_theta < data1.FftRangePeak[0] && settingManager.Value_theta < data2.FftRangePeak[0])
                    {
                        rate.CorSameFreqTheta = 1;
                        // The aspect flag requires the same-frequency condition first; a
                        // correlation of exactly 0.5 passes, 0.49 does not.
                        if (corrValue >= 0.5)
                        {
                            rate.CorAspectTheta = 1;
                        }
                    }
                    break;
                case 1:
                    if (settingManager.Value_a1 < data1.FftRangePeak[1] && settingManager.Value_a1 < data2.FftRangePeak[1])
                    {
                        rate.CorSameFreqSlowAlpha = 1;
                        if (corrValue >= 0.5)
                        {
                            rate.CorAspectSlowAlpha = 1;
                        }
                    }
                    break;
                case 2:
                    if (settingManager.Value_a2 < data1.FftRangePeak[2] && settingManager.Value_a2 < data2.FftRangePeak[2])
                    {
                        rate.CorSameFreqMidAlpha = 1;
                        if (corrValue >= 0.5)
                        {
                            rate.CorAspectMidAlpha = 1;
                        }
                    }
                    break;
                case 3:
                    if (settingManager.Value_a3 < data1.FftRangePeak[3] && settingManager.Value_a3 < data2.FftRangePeak[3])
                    {
                        rate.CorSameFreqFastAlpha = 1;
                        if (corrValue >= 0.5)
                        {
                            rate.CorAspectFastAlpha = 1;
                        }
                    }
                    break;
                case 4:
                    if (settingManager.Value_beta < data1.FftRangePeak[4] && settingManager.Value_beta < data2.FftRangePeak[4])
                    {
                        rate.CorSameFreqBeta = 1;
                        if (corrValue >= 0.5)
                        {
                            rate.CorAspectBeta = 1;
                        }
                    }
                    break;
            }
            return rate;
        }
    }
}
