/*
 * Runs reception end to end against a python3 process that serves sensor ports S1 and S2 in a new
 * temporary folder, each sending a sine at the given frequency. SensorStandIn waits for the
 * process's ready line, so the ports exist before a test opens them. Dispose kills the process and
 * deletes the folder. The tests cover port probing, each sensor's band, pause and restart, falling
 * back to the one sensor present as channel 1, and the stop at the configured total time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace MinDSensor5.Tests
{
    /// <summary>The sensor stand-in (stubs/sensor/sensor.py) on two pseudo-terminals in a folder of its own.</summary>
    sealed class SensorStandIn : IDisposable
    {
        private Process _process;
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so each instance gets its own folder.
        /// </summary>
        public string Dir = Path.Combine(Path.GetTempPath(), "sensor" + Guid.NewGuid().ToString("N"));

        public SensorStandIn(double hz1, double hz2)
        {
            Directory.CreateDirectory(Dir);
            string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/sensor/sensor.py"));
            ProcessStartInfo info = new ProcessStartInfo("python3", string.Format("\"{0}\" S1={1} S2={2}", script, hz1, hz2));
            info.WorkingDirectory = Dir;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            _process = Process.Start(info);
            // ReadLine blocks until the process prints its first line. Any text other than ready
            // fails the constructor.
            Assert.Equal("ready", _process.StandardOutput.ReadLine());
        }

        public string Port(int n) { return Path.Combine(Dir, "S" + n); }

        public void Dispose()
        {
            // Kill is skipped once the process has exited, since it throws on an exited process.
            // WaitForExit comes before deleting the folder holding its ports.
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit();
            Directory.Delete(Dir, true);
        }
    }

    public class ReceiveTests
    {
        /// <summary>
        /// Returns false on timeout instead of asserting, so the caller's Assert.True reports the
        /// failure.
        /// </summary>
        static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Channel 1 always gets S1. Channel 2 gets whatever path the test passes, real or not.
        /// </summary>
        static SettingManager Setup(SensorStandIn sensor, string port2)
        {
            Frm_MAINWIND.GetInstance();
            SettingManager sm = Helpers.Reset(600, 600, 600);
            sm.Ch1_port = sensor.Port(1);
            sm.Ch2_port = port2;
            return sm;
        }

        [Fact]
        public void CheckComPortFindsTheSensorOnlyWhereItIs()
        {
            using (SensorStandIn sensor = new SensorStandIn(10, 10))
            {
                Assert.True(_SerialPortManager.CheckComPort(sensor.Port(1)));
                // A path where no port was created must be reported as absent.
                Assert.False(_SerialPortManager.CheckComPort(Path.Combine(sensor.Dir, "nothing")));
            }
        }

        [Fact]
        public void ReceivingGivesSecondsInTheBandOfEachSensor()
        {
            using (SensorStandIn sensor = new SensorStandIn(5, 13))
            {
                SettingManager sm = Setup(sensor, sensor.Port(2));
                DataManager dm1 = DataManager.GetInstance(1);
                DataManager dm2 = DataManager.GetInstance(2);
                try
                {
                    Assert.True(Receive.GetInstance().Start());
                    Assert.Equal(2, sm.ChannelCount);
                    Assert.True(WaitFor(() => dm1.GetDataCount() >= 4 && dm2.GetDataCount() >= 4));
                    Assert.Equal(0, dm1.ReceiveDataArray[3].SuperiorityRange);   // theta
                    Assert.Equal(3, dm2.ReceiveDataArray[3].SuperiorityRange);   // fast alpha
                    Assert.InRange(dm1.ReceiveDataArray[3].DataArray[0], -40, 40);

                    // The first pause lets a second already being received land before the count
                    // is taken. The next 2.5 s must add nothing.
                    Receive.GetInstance().Pause();
                    Thread.Sleep(1500);
                    int held = dm1.GetDataCount();
                    Thread.Sleep(2500);
                    Assert.Equal(held, dm1.GetDataCount());
                    Assert.True(Receive.GetInstance().Start());
                    Assert.True(WaitFor(() => dm1.GetDataCount() >= held + 2));

                    Receive.GetInstance().Stop(false);         // reset, then start again
                    Thread.Sleep(2500);
                    held = dm1.GetDataCount();
                    Assert.True(Receive.GetInstance().Start());
                    Assert.True(WaitFor(() => dm1.GetDataCount() >= held + 2));
                }
                finally
                {
                    // Stop(true) in finally runs even when an assertion fails, so the next test
                    // can open the ports again.
                    Receive.GetInstance().Stop(true);
                }
            }
        }

        [Fact]
        public void OnlyTheSensorFoundBecomesChannel1()
        {
            using (SensorStandIn sensor = new SensorStandIn(10, 10))
            {
                // Setup's port choices are overridden: channel 1 points to a missing file and
                // channel 2 to S2. Start must move S2 into Ch1_port and fall back to one channel.
                SettingManager sm = Setup(sensor, Path.Combine(sensor.Dir, "nothing"));
                sm.Ch1_port = Path.Combine(sensor.Dir, "absent");
                sm.Ch2_port = sensor.Port(2);
                try
                {
                    Assert.True(Receive.GetInstance().Start());
                    Assert.Equal(1, sm.ChannelCount);
                    Assert.Equal(sensor.Port(2), sm.Ch1_port);
                    Assert.True(WaitFor(() => DataManager.GetInstance(1).GetDataCount() >= 1));
                }
                finally
                {
                    Receive.GetInstance().Stop(true);
                }
                sm.Ch1_port = sm.Ch2_port = Path.Combine(sensor.Dir, "absent");
                // With neither port present, Start reports failure.
                Assert.False(Receive.GetInstance().Start());
            }
        }

        [Fact]
        public void ReceptionStopsAtTotalTimeUnlessContinuous()
        {
            using (SensorStandIn sensor = new SensorStandIn(10, 10))
            {
                SettingManager sm = Setup(sensor, sensor.Port(2));
                // Total time is 60 s, and the 60 seconds added below already fill it.
                sm.BeforeTime = 60;
                sm.DuringTime = sm.AfterTime = 0;
                sm.ModeFlag = 2;                       // no save dialog at the end
                DataManager dm1 = DataManager.GetInstance(1);
                DataManager dm2 = DataManager.GetInstance(2);
                for (int i = 0; i < 60; i++) dm1.Add(Helpers.Sine(10));

                // In continuous mode Add accepts a 61st second. It is removed again so channel 1
                // is back at the limit before reception.
                sm.SerialFlag = 1;
                dm1.Add(Helpers.Sine(10));
                Assert.Equal(61, dm1.GetDataCount());
                dm1.ReceiveRemove(60, 61);
                sm.SerialFlag = 0;

                try
                {
                    Assert.True(Receive.GetInstance().Start());
                    // Reception has ended once every manager in the private _managers list has
                    // dropped its SerialPort.
                    List<_SerialPortManager> managers = Helpers.Field<List<_SerialPortManager>>(Receive.GetInstance(), "_managers");
                    // The first second from the sensor reaches the limit: it is dropped and reception ends.
                    Assert.True(WaitFor(() => managers.TrueForAll(m => m.SerialPort == null)));
                    Assert.Equal(60, dm1.GetDataCount());
                    Assert.Empty(Helpers.Field<List<_SerialPortManager>>(Receive.GetInstance(), "_managers"));
                }
                finally
                {
                    Receive.GetInstance().Stop(true);
                }
            }
        }
    }
}
