using System.Drawing;

namespace MinDSensor5.Properties
{
    /// <summary>
    /// 顔の画像（アセンブリに埋め込んだPNG）
    /// </summary>
    internal static class Resources
    {
        private static Bitmap _blue, _lblue, _green, _yellow, _pink, _gray;

        internal static Bitmap R_IDLE_BLUE { get { return _blue ?? (_blue = Load("R_IDLE_BLUE")); } }
        internal static Bitmap R_IDLE_LBLUE { get { return _lblue ?? (_lblue = Load("R_IDLE_LBLUE")); } }
        internal static Bitmap R_IDLE_GREEN { get { return _green ?? (_green = Load("R_IDLE_GREEN")); } }
        internal static Bitmap R_IDLE_YELLOW { get { return _yellow ?? (_yellow = Load("R_IDLE_YELLOW")); } }
        internal static Bitmap R_IDLE_PINK { get { return _pink ?? (_pink = Load("R_IDLE_PINK")); } }
        internal static Bitmap R_IDLE_GRAY { get { return _gray ?? (_gray = Load("R_IDLE_GRAY")); } }

        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("MinDSensor5.Resources." + name + ".png"));
        }
    }
}
