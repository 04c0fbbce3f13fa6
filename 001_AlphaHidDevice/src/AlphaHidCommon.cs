/*
 * Keeps a fixed table of sixteen device slots in line with the path list from
 * AlphaHidDll.EnumDevice. HasNewDevice claims one free slot for the first listed path that no
 * valid slot holds. HasDeletedDev frees valid slots whose paths are no longer listed. Neither
 * method opens or closes handles; opening is done by AlphaHidDll.AllocDevice. The file also
 * declares the ReceiveDataHandler delegate.
 */
using System;
using System.Diagnostics;
using System.Collections;

namespace AlphaHidDevice
{
    public delegate void ReceiveDataHandler(Object source, AlphaDeviceEventArgs args);

    public class AlphaHidCommon
    {
        /// <summary>
        /// Enumerates once per call and returns true if at least one slot was freed. Freed slots
        /// have their handles set to Zero without being closed, so an open handle must be closed by
        /// its holder first.
        /// </summary>
        public bool HasDeletedDev()
        {
            ArrayList devList = AlphaHidDll.EnumDevice();
            bool retFlag = false;

            foreach (ComData xHid in hidData)
            {
                if (xHid.isValid == false)
                {
                    continue;
                }

                bool isFind = false;
                foreach (string s in devList)
                {
                    if (s.CompareTo(xHid.devName) == 0)
                    {
                        isFind = true;
                        break;
                    }
                }

                if (isFind == false)
                {
                    Trace.WriteLine("设备已经删除" + xHid.devName);
                    xHid.isValid = false;
                    xHid.devName = String.Empty;
                    xHid.readHandle = xHid.writeHandle = System.IntPtr.Zero;
                    retFlag = true;

                }
            }
            return retFlag;
        }

        /// <summary>
        /// Claims at most one slot per call. When all sixteen slots are taken, each new path finds
        /// no free slot, and the call ends with comData null and a false result.
        /// </summary>
        public bool HasNewDevice(ref ComData comData)
        {
            foreach (string s in AlphaHidDll.EnumDevice())
            {
                bool isFind = false;

                foreach (ComData xHid in hidData)
                {
                    //如果找到了，则找下一个
                    if (xHid.isValid && s.CompareTo(xHid.devName) == 0)
                    {
                        isFind = true;
                        break;
                    }
                }
                //如果没有找到
                if (isFind == false)
                {
                    foreach (ComData xHid in hidData)
                    {
                        // A slot counts as free only when both isValid is false and devName is
                        // empty.
                        if (xHid.isValid == false && xHid.devName == String.Empty)
                        {
                            comData = xHid;
                            xHid.isValid = true;
                            xHid.devName = s;
                            xHid.readHandle = xHid.writeHandle = System.IntPtr.Zero;
                            return true;
                        }
                    }
                }
            }
            comData = null;
            return false;
        }

        /// <summary>
        /// The table length caps the number of units held at once at sixteen.
        /// </summary>
        public ComData[] hidData = new ComData[] { 
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData(),
            new ComData()};
    }
}
