/*
 * corRate stores ten integers in two groups of five bands: Beta, FastAlpha, MidAlpha, SlowAlpha
 * and Theta, once under SameFreq and once under Aspect. Each public property reads and writes its
 * private field directly, so callers set and read the values one at a time.
 */
using System.Windows.Forms;

namespace MinDSensor5
{
    class corRate
    {

        /// <summary>
        /// Every field starts at 0 until a property setter assigns it.
        /// </summary>
        private int corSameFreqBeta;
        private int corSameFreqFastAlpha;
        private int corSameFreqMidAlpha;
        private int corSameFreqSlowAlpha;
        private int corSameFreqTheta;

        private int corAspectBeta;
        private int corAspectFastAlpha;
        private int corAspectMidAlpha;
        private int corAspectSlowAlpha;
        private int corAspectTheta;

        /// <summary>
        /// The setters pass values straight through with no range check, so any int, negative ones
        /// included, is stored as given.
        /// </summary>
        public int CorSameFreqBeta { get => corSameFreqBeta; set => corSameFreqBeta = value; }
        public int CorSameFreqFastAlpha { get => corSameFreqFastAlpha; set => corSameFreqFastAlpha = value; }
        public int CorSameFreqMidAlpha { get => corSameFreqMidAlpha; set => corSameFreqMidAlpha = value; }
        public int CorSameFreqSlowAlpha { get => corSameFreqSlowAlpha; set => corSameFreqSlowAlpha = value; }
        public int CorSameFreqTheta { get => corSameFreqTheta; set => corSameFreqTheta = value; }
        public int CorAspectBeta { get => corAspectBeta; set => corAspectBeta = value; }
        public int CorAspectFastAlpha { get => corAspectFastAlpha; set => corAspectFastAlpha = value; }
        public int CorAspectMidAlpha { get => corAspectMidAlpha; set => corAspectMidAlpha = value; }
        public int CorAspectSlowAlpha { get => corAspectSlowAlpha; set => corAspectSlowAlpha = value; }
        public int CorAspectTheta { get => corAspectTheta; set => corAspectTheta = value; }
    }
}
