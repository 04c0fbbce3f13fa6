using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;

namespace AlphaHidDevice
{
    public class AlphaDevice : ReceInfoExplain
    {
        private const int readBufLen = 64;
        private const int writeBufLen = 64;
        private Thread receThread = null;
        public event ReceiveDataHandler HasNewDataHandler;
        AlphaDeviceEventArgs arg = new AlphaDeviceEventArgs();
        public byte[] receBuf = new byte[readBufLen];
        volatile bool receThreadRun = true;
        public AlphaDevice()
        {
            AllocDevice();
            if (thisHidData != null && thisHidData.isValid)
            {
                receThread = new Thread(ReceThreadFunc);
                // A background thread, so a reader still waiting for a report never keeps the
                // process from exiting.
                receThread.IsBackground = true;
                receThread.Start();
            }
        }
        public void CloseDev()
        {
            // Nothing is held when no unit was claimed or the device is already closed.
            if (thisHidData == null)
                return;
            this.receThreadRun = false;
            // Closing the read handle fails a read that is still waiting for a report, so the
            // reader thread ends even when the unit sends nothing.
             AlphaHidDll.CloseHandle(thisHidData.readHandle) ;
            if(receThread != null)
            {
                // The flag is checked only between reads, so waiting ends once the loop notices it
                // after a read returns.
                while (receThread.IsAlive)
                {
                    this.receThreadRun = false;
                    Thread.Sleep(1);
                }
            }
             // The write handle is closed only after the reader thread has exited.
             AlphaHidDll.CloseHandle(thisHidData.writeHandle) ;
            thisHidData.devName = "";
            thisHidData.isValid = false;
            // After this, isDevValid returns false, and calling CloseDev again does nothing.
            thisHidData = null;
        }
        ~AlphaDevice()
        {

        }
        public bool isDevValid()
        {
            if (this.thisHidData == null)
                return false;
            return this.thisHidData.isValid;
        }
        void ReceThreadFunc()
        {
            byte[] myBuf = new byte[readBufLen];
            while (receThreadRun)
            {
                // Each pass reads a report and publishes it at once. A failed read (the unit
                // unplugged or the handle closed) ends the thread.
                if (!this.ReadFile(thisHidData.readHandle, myBuf))
                    break;
                lock (receBuf)
                {
                    for (int i = 0; i < myBuf.Length; i++)
                        receBuf[i] = myBuf[i];
                }
                Explain(receBuf);
                arg.data = receBuf;
                if (HasNewDataHandler != null)
                    HasNewDataHandler(this, arg);
                Thread.Sleep(4);
            }
            Trace.WriteLine("ReceThreadFunc end");
        }
        byte[] sendBuf = new byte[writeBufLen];
        public bool Send(byte[] data)
        {
            // Exactly 64 bytes are copied, so data must hold at least 64.
            for (int i = 0; i < sendBuf.Length; i++)
                sendBuf[i] = data[i];
            return this.WriteFile(this.thisHidData.writeHandle, sendBuf);
        }
        public bool SendId(byte id,byte delaySecond)
        {
            sendBuf[0] = 0;
            sendBuf[1] = 0x53;
            sendBuf[2] = 0x69;
            // Digits go as ASCII, e.g. a delay of 3 is sent as 0x33.
            sendBuf[3] = (byte)('0' +delaySecond);
            sendBuf[4] = (byte)('0' + id);
            return Send(sendBuf);
        }
        public bool SendReset()
        {
            sendBuf[0] = 0;
            sendBuf[1] =  0x42;
            return Send(sendBuf);
        }
        public bool SendStartStop()
        {
            sendBuf[0] = 0;
            sendBuf[1] = 0x43;
            return Send(sendBuf);
        }
        public bool SendTimeSwitch()
        {
            return SendTimeUv(true);
        }
        public bool SendUvSwitch()
        {
            return SendTimeUv(false);
        }
        public bool SendTimeUv(bool isTime)
        {
            sendBuf[0] = 0;
            sendBuf[1] = 0x44;
            // '0' selects the time display and '1' selects UV.
            sendBuf[2] = isTime ? (byte)'0' : (byte)'1';
            return Send(sendBuf);
        }
    }
}
