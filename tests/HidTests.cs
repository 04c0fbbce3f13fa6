/*
 * Tests AlphaDevice against units whose number and report count come from the ALPHAHID_UNITS and
 * ALPHAHID_REPORTS environment variables. xUnit builds the class for each test and calls Dispose
 * afterwards, so every test starts from the defaults. A claimed unit delivers decoded reports on a
 * background thread, so assertions wait for them through WaitFor. The tests cover: the command
 * round trip, CloseDev returning while a read is pending, slots claimed and freed across
 * notifications, and the AlphaHidDll64 handle and notification calls.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlphaHidDevice;
using Xunit;

namespace MinDSensor5.Tests
{
    /// <summary>An AlphaDevice that shows its slot of the shared table.</summary>
    class ProbeDevice : AlphaDevice
    {
        /// <summary>
        /// Holds the thisHidData reference taken at construction. It is null when every attached
        /// unit was already taken.
        /// </summary>
        public ComData Slot;
        public ProbeDevice() { Slot = thisHidData; }
    }

    public class HidTests : IDisposable
    {
        public void Dispose()
        {
            // Setting a variable to null removes it, so the next test sees the default unit and
            // report counts.
            Environment.SetEnvironmentVariable("ALPHAHID_UNITS", null);
            Environment.SetEnvironmentVariable("ALPHAHID_REPORTS", null);
        }

        /// <summary>
        /// Polls every 20 ms for up to five seconds. The assertion inside the loop turns a timeout
        /// into a failed test instead of a hang.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "no such report came");
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void UnitIsClaimedAndEachCommandShowsInItsReports()
        {
            AlphaDevice device = new AlphaDevice();
            int reports = 0;
            device.HasNewDataHandler += (s, e) => reports++;
            try
            {
                Assert.True(device.isDevValid());
                // A background receive thread does not keep the process alive after the test ends.
                Assert.True(Helpers.Field<Thread>(device, "receThread").IsBackground);
                // More than one report must have arrived, including a mode 1 report, before the
                // version is read; that value comes only from mode 1 reports.
                WaitFor(() => reports > 1 && device.mode == 1);
                Assert.Equal("1.2.0.3", device.GetVerString());

                Assert.True(device.SendId(5, 3));
                WaitFor(() => device.id == 5);
                Assert.True(device.SendStartStop());
                // Once started, reports are mode 0 with elapsed time. Each one carries 32 samples.
                WaitFor(() => device.isStart && device.adTime > 0.3);
                Assert.Equal(32, device.adReceNum);
                Assert.True(device.SendUvSwitch());
                WaitFor(() => device.isTimeUV);
                Assert.True(device.SendReset());
                // After the reset, the elapsed time starts again, so it falls back below 0.2 s.
                WaitFor(() => device.adTime < 0.2);
                Assert.True(device.SendTimeSwitch());
                WaitFor(() => !device.isTimeUV);
                Assert.True(device.SendStartStop());
                // A second SendStartStop stops the run, and reports return to mode 1.
                WaitFor(() => device.mode == 1);
            }
            finally
            {
                device.CloseDev();
            }
            Assert.False(device.isDevValid());
            device.CloseDev();                             // a second close has nothing to do
        }

        [Fact]
        public void EachReportIsDecodedAtOnceAndClosingEndsAWaitingRead()
        {
            Environment.SetEnvironmentVariable("ALPHAHID_REPORTS", "1");   // one report, then silence
            AlphaDevice device = new AlphaDevice();
            WaitFor(() => device.mode == 1);
            // CloseDev runs on a task so that, if it blocks on the silent unit, the test fails at
            // Wait instead of hanging.
            Task close = Task.Run(() => device.CloseDev());
            Assert.True(close.Wait(5000), "CloseDev still waits for a report");
            Assert.False(device.isDevValid());
        }

        [Fact]
        public void SecondUnitTakesTheNextSlotAndAnUnpluggedOneFreesIt()
        {
            // With two units attached, a and b each claim one slot and the third device gets none.
            Environment.SetEnvironmentVariable("ALPHAHID_UNITS", "2");
            ProbeDevice a = new ProbeDevice();
            ProbeDevice b = new ProbeDevice();
            ProbeDevice none = new ProbeDevice();
            ProbeDevice c = null;
            int bReports = 0;
            b.HasNewDataHandler += (s, e) => bReports++;
            try
            {
                Assert.True(a.isDevValid() && b.isDevValid());
                Assert.NotEqual(a.Slot.devName, b.Slot.devName);
                Assert.Null(none.Slot);                    // every unit attached is taken

                // The count is lowered before either notification. The first notification, not a
                // removal, leaves b valid. The second finds b's unit missing.
                Environment.SetEnvironmentVariable("ALPHAHID_UNITS", "1");
                AlphaHidDeviceNotify.OnDeviceNotification(new IntPtr(0x8000), IntPtr.Zero);
                Assert.True(b.isDevValid());               // only a removal is acted on
                AlphaHidDeviceNotify.OnDeviceNotification(new IntPtr(0x8004), IntPtr.Zero);
                Assert.True(a.isDevValid());
                Assert.False(b.isDevValid());
                // An emptied devName marks the slot free for the next claim.
                Assert.Equal("", b.Slot.devName);
                // The first pause lets a report already in flight arrive. After that, the count
                // must not grow for 300 ms.
                Thread.Sleep(150);
                int held = bReports;
                Thread.Sleep(300);
                Assert.Equal(held, bReports);              // its failed reads end the reader

                Environment.SetEnvironmentVariable("ALPHAHID_UNITS", "2");
                c = new ProbeDevice();
                // Same reference: c reuses b's freed slot object rather than getting a new one.
                Assert.Same(b.Slot, c.Slot);               // the freed slot is claimed again
                Assert.True(c.isDevValid());
            }
            finally
            {
                // c is still null if an assertion failed before it was built, so it is closed only
                // when it exists.
                if (c != null) c.CloseDev();
                b.CloseDev();
                a.CloseDev();
            }
        }

        [Fact]
        public void AlphaHidDll64ClosesHandlesAndUnregisters()
        {
            // The unqualified AlphaHidDll opens and reads. A separate AlphaHidDll64.AlphaHidDll
            // closes the handle, and the read on that handle then fails.
            AlphaHidDll hid = new AlphaHidDll();
            IntPtr handle = hid.CreateFile((string)AlphaHidDll.EnumDevice()[0]);
            byte[] report = new byte[64];
            Assert.True(hid.ReadFile(handle, report));
            new AlphaHidDll64.AlphaHidDll().CloseDevice(handle);
            Assert.False(hid.ReadFile(handle, report));

            AlphaHidDll64.AlphaHidDeviceNotify notify = new AlphaHidDll64.AlphaHidDeviceNotify();
            // Returns 0 when called with no argument and nothing registered. Passing an arbitrary
            // handle returns non-zero.
            Assert.Equal(0, notify.UnregisterDeviceNotify());
            Assert.NotEqual(0, notify.UnregisterDeviceNotify(new IntPtr(7)));
            Assert.Equal(0, AlphaHidDll64.AlphaHidDeviceNotify.OnDeviceNotification(new IntPtr(0x8004), IntPtr.Zero));
        }
    }
}
