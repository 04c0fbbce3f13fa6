namespace MinDSensor5
{
    /// <summary>
    /// チャンネル番号
    /// </summary>
    public class Channel
    {
        public const int Ch1 = 1;
        public const int Ch2 = 2;
    }
}
