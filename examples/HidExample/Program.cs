/*
 * Runs one AlphaDevice through its whole life from a console. It registers for device
 * notifications and claims a unit, then prints each report the unit raises while it sends every
 * command a quarter second apart. Next it sets ALPHAHID_UNITS to 0 and raises a removal
 * notification, so the device reads as invalid. With the count back at 1, it reopens the unit by
 * path through CreateFile. It then shows ReadFile succeeding before AlphaHidDll64's CloseDevice
 * and failing after it, and shows what unregistering returns when nothing was registered. Main and
 * the report callback share only the printing flag.
 */
using System;
using System.Diagnostics;
using System.Threading;
using AlphaHidDevice;

namespace HidExample
{
    /// <summary>
    /// Uses AlphaHidDevice and AlphaHidDll64 as a caller would: claims a unit, prints its reports,
    /// sends each command, unplugs it, then the AlphaHidDll64 handle and notification calls.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Volatile so the callback sees Main's write at once. Main clears the flag after the last
        /// command, so reports arriving during the unplug steps are not printed.
        /// </summary>
        static volatile bool printing = true;

        static void Print(AlphaDevice d)
        {
            string text = string.Format("id={0} mode={1} red=[{2}] green=[{3}] uV={4:0.000} batt={5:0.000} timeUV={6} allAdd={7} alpAdd={8} shouXin={9} hum={10} aruLi={11}",
                d.id, d.mode, d.LedRed, d.LedGreen, d.uV, d.battV, d.isTimeUV, d.isAllAdd, d.isAlpAdd, d.isShouXin, d.isHum, d.isAruLi);
            // Only mode 0 reports carry samples, so adRes is indexed only in that branch. Any
            // other mode prints the version and sec1Timer instead.
            if (d.mode == 0)
                text += string.Format(" time={0:0.000} samples={1}: {2} {3} {4} ...", d.adTime, d.adReceNum, d.adRes[0], d.adRes[1], d.adRes[2]);
            else
                text += " version=" + d.GetVerString() + " sec1Timer=" + d.sec1Timer;
            Console.WriteLine("  " + text);
        }

        /// <summary>
        /// The command runs while the line is being built, so its result is printed next to the
        /// title. The 250 ms pause gives the unit time to send reports before the next command.
        /// </summary>
        static void Step(string title, Func<bool> command, AlphaDevice device)
        {
            Console.WriteLine(title + " -> " + command());
            Thread.Sleep(250);
        }

        static void Main()
        {
            // Routes Trace output to the console so it interleaves with the printed reports.
            Trace.Listeners.Add(new ConsoleTraceListener());
            new AlphaHidDeviceNotify().RegisterDeviceNotification(IntPtr.Zero);

            AlphaDevice device = new AlphaDevice();
            Console.WriteLine("isDevValid: " + device.isDevValid());
            // With no unit claimed there is nothing to drive, so Main ends here.
            if (!device.isDevValid())
                return;
            device.HasNewDataHandler += (source, args) => { if (printing) Print((AlphaDevice)source); };
            Thread.Sleep(250);

            Step("SendId(5, 3)", () => device.SendId(5, 3), device);
            Step("SendStartStop()", device.SendStartStop, device);
            Step("SendUvSwitch()", device.SendUvSwitch, device);
            Step("SendReset()", device.SendReset, device);
            Step("SendStartStop()", device.SendStartStop, device);
            printing = false;

            Console.WriteLine("unplug (ALPHAHID_UNITS=0), DBT_DEVICEREMOVECOMPLETE");
            // The unit count is lowered before the removal notification is raised. The
            // notification therefore finds the unit gone, and isDevValid turns false.
            Environment.SetEnvironmentVariable("ALPHAHID_UNITS", "0");
            AlphaHidDeviceNotify.OnDeviceNotification(new IntPtr(0x8004), IntPtr.Zero);
            Console.WriteLine("isDevValid: " + device.isDevValid());
            // Closing a device that is already invalid is allowed; HidTests also closes twice.
            device.CloseDev();

            Console.WriteLine("AlphaHidDll64 (unit plugged in again, ALPHAHID_UNITS=1)");
            Environment.SetEnvironmentVariable("ALPHAHID_UNITS", "1");
            // EnumDevice lists one path only because ALPHAHID_UNITS was set back to 1 just above;
            // with 0 units, index 0 would not exist.
            IntPtr handle = device.CreateFile((string)AlphaHidDll.EnumDevice()[0]);
            byte[] report = new byte[64];
            Console.WriteLine("  ReadFile before CloseDevice: " + device.ReadFile(handle, report));
            // A separate AlphaHidDll64 object closes the handle, so ReadFile on that handle
            // returns false afterwards.
            new AlphaHidDll64.AlphaHidDll().CloseDevice(handle);
            Console.WriteLine("  ReadFile after CloseDevice: " + device.ReadFile(handle, report));
            AlphaHidDll64.AlphaHidDeviceNotify notify = new AlphaHidDll64.AlphaHidDeviceNotify();
            Console.WriteLine("  UnregisterDeviceNotify() with nothing registered: " + notify.UnregisterDeviceNotify());
            AlphaHidDll64.AlphaHidDeviceNotify.OnDeviceNotification(new IntPtr(0x8004), new IntPtr(0x1234));
        }
    }
}
