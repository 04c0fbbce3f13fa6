/*
 * Event arguments carrying a raw byte array to ReceiveDataHandler subscribers.
 */
using System;

namespace AlphaHidDevice
{
    public class AlphaDeviceEventArgs : System.EventArgs
    {
        public byte[] data;
    }
}
