/*
 * Tests the measurement core and its forms through the shared singletons. It covers:
 * SettingManager loading from App.config, DataManager's per-second band classification and range
 * queries, the monitor face chosen for each second, two channels adding on separate threads, and
 * the correlation form's band shares and row titles. Tests start from Helpers.Reset and feed whole
 * seconds from Helpers.Sine. The assertions map 5, 8, 10, 13 and 18 Hz to bands 0 to 4, matching
 * the Type order of ctlCorRate.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace MinDSensor5.Tests
{
    public class MinDSensor5Tests
    {
        [Fact]
        public void SettingsComeFromAppConfig()
        {
            // Activator with nonPublic true builds a new instance instead of the shared one. It
            // therefore reads App.config afresh, whatever earlier tests changed.
            SettingManager fresh = (SettingManager)Activator.CreateInstance(typeof(SettingManager), true);
            Assert.Equal(ConfigurationManager.AppSettings["Ch2_port"], fresh.Ch2_port);
            // App.config holds minutes and the property holds seconds, so the expected value is
            // the config number times 60.
            Assert.Equal(int.Parse(ConfigurationManager.AppSettings["BeforeTime"]) * 60, fresh.BeforeTime);
            Assert.Equal(int.Parse(ConfigurationManager.AppSettings["RenzokuDivTime"]), fresh.RenzokuDivTime);
            // TotalTime is the sum of the three phases converted back to minutes.
            Assert.Equal((fresh.BeforeTime + fresh.DuringTime + fresh.AfterTime) / 60, fresh.TotalTime);
            Assert.Equal(60, fresh.BeforeTime); // App.config ships 1 minute; the default in code is 5
            Assert.Equal(15, fresh.EQ[10]);     // EqSetting.Defset's equalizer: 10 Hz x1.5
        }

        [Fact]
        public void BandSharesCountOnlyTheSecondsOfTheirRange()
        {
            Helpers.Reset(channels: 1);
            DataManager dm = DataManager.GetInstance(1);
            Assert.Equal(0f, dm.GetValue(0, 0));                       // nothing received yet
            // Ten seconds in all: seconds 0 to 4 at 5 Hz (theta) and seconds 5 to 9 at 18 Hz
            // (beta).
            for (int i = 0; i < 10; i++) dm.Add(Helpers.Sine(i < 5 ? 5 : 18));
            Assert.Equal(0f, dm.GetValue(12, 20, 0));                  // a range not reached yet
            // All five seconds from 0 to 4 are at 5 Hz, so theta's share of that range is 100
            // percent.
            Assert.Equal(100f, dm.GetValue(0, 4, 10, 0));              // seconds 0..4, not up to the live position
            Assert.Equal(5f / 9f, dm.RangeFFTRatio(0, 100, 100)[0]);   // 5 theta of the 9 seconds counted
        }

        [Fact]
        public void MonitorFaceFollowsTheBandOfEachSecond()
        {
            Helpers.Reset(channels: 1);
            DataManager dm = DataManager.GetInstance(1);
            Frm_MONIT monit = new Frm_MONIT();
            PictureBox face = Helpers.Field<PictureBox>(monit, "picFace1");
            // Each case gives frequency, amplitude and the face expected for that second. The 85
            // uV sine at 10 Hz gets gray rather than green, so amplitude is judged as well as
            // band.
            var cases = new[]
            {
                Tuple.Create(5.0, 30.0, Properties.Resources.R_IDLE_BLUE),
                Tuple.Create(8.0, 30.0, Properties.Resources.R_IDLE_LBLUE),
                Tuple.Create(10.0, 30.0, Properties.Resources.R_IDLE_GREEN),
                Tuple.Create(13.0, 30.0, Properties.Resources.R_IDLE_YELLOW),
                Tuple.Create(18.0, 30.0, Properties.Resources.R_IDLE_PINK),
                Tuple.Create(10.0, 85.0, Properties.Resources.R_IDLE_GRAY),
            };
            foreach (var c in cases)
            {
                dm.Add(Helpers.Sine(c.Item1, c.Item2));
                // Draws the newest second, at index count − 1, for channel 1.
                monit.DrawAndChangeForm(dm.GetDataCount() - 1, 1);
                Assert.Same(c.Item3, face.Image);
            }
            Assert.Equal(Color.FromArgb(255, 0, 0, 255), Properties.Resources.R_IDLE_BLUE.GetPixel(40, 35));
        }

        [Fact]
        public void ChannelsAddingAtOnceKeepTheirOwnBands()
        {
            // Phases of 600 s leave room for the 60 seconds each channel adds.
            Helpers.Reset(600, 600, 600);
            Frm_MAINWIND.GetInstance();
            DataManager dm1 = DataManager.GetInstance(1);
            DataManager dm2 = DataManager.GetInstance(2);
            double[] theta = Helpers.Sine(5);
            double[] beta = Helpers.Sine(18);
            // Each channel gets 60 seconds from its own thread at the same time. Every second must
            // keep its own band: 0 for channel 1's theta and 4 for channel 2's beta.
            System.Threading.Thread other = new System.Threading.Thread(() => { for (int i = 0; i < 60; i++) dm2.Add(beta); });
            other.Start();
            for (int i = 0; i < 60; i++) dm1.Add(theta);
            other.Join();
            Assert.All(dm1.ReceiveDataArray, u => Assert.Equal(0, u.SuperiorityRange));
            Assert.All(dm2.ReceiveDataArray, u => Assert.Equal(4, u.SuperiorityRange));
        }

        [Fact]
        public void CorRateShowsTheSharesOfTheTwoChannels()
        {
            // Every phase is 20 s, so the before phase covers seconds 0 to 19 and its shares are
            // out of 20.
            SettingManager sm = Helpers.Reset();
            DataManager dm1 = DataManager.GetInstance(1);
            DataManager dm2 = DataManager.GetInstance(2);
            // 4 s alike at 10 Hz (mid alpha), 2 s at 10 Hz in opposite phase, 2 s in other bands.
            for (int i = 0; i < 4; i++) { dm1.Add(Helpers.Sine(10)); dm2.Add(Helpers.Sine(10)); }
            for (int i = 0; i < 2; i++) { dm1.Add(Helpers.Sine(10)); dm2.Add(Helpers.Sine(10, 30, Math.PI)); }
            for (int i = 0; i < 2; i++) { dm1.Add(Helpers.Sine(10)); dm2.Add(Helpers.Sine(18)); }
            // The position is set just past the eight seconds added.
            dm1.NowIndex = dm2.NowIndex = 8;

            Frm_CorRate form = new Frm_CorRate();
            form.UpdateData();

            ctlCorRate mid = Helpers.Field<ctlCorRate>(form, "ctlMidAlpha");
            ctlCorRate beta = Helpers.Field<ctlCorRate>(form, "ctlBeta");
            // Before is seconds 0..19: 6 of 20 share the band, 4 of 20 also in phase.
            Assert.Equal(30.0.ToString("0.0"), mid.LblSameFreqBefore.Text);
            Assert.Equal(20.0.ToString("0.0"), mid.LblAspectBefore.Text);
            // Channel 2's two beta seconds pair with mid-alpha seconds on channel 1, so no second
            // shares beta.
            Assert.Equal(0.0.ToString("0.0"), beta.LblSameFreqBefore.Text);
            // Nothing has reached the during phase yet, so its shares are 0.
            Assert.Equal(0.0.ToString("0.0"), mid.LblSameFreqDuring.Text);

            // 14 s more alike: before holds 18 of 20 in the band, 16 of 20 in phase, second 19 included.
            for (int i = 0; i < 14; i++) { dm1.Add(Helpers.Sine(10)); dm2.Add(Helpers.Sine(10)); }
            dm1.NowIndex = dm2.NowIndex = 21;
            form.UpdateData();
            // Seconds 8 to 19 are twelve of the fourteen new alike seconds. That gives 6 + 12 = 18
            // of 20 in the band and 4 + 12 = 16 of 20 in phase.
            Assert.Equal(90.0.ToString("0.0"), mid.LblSameFreqBefore.Text);
            Assert.Equal(80.0.ToString("0.0"), mid.LblAspectBefore.Text);
        }

        [Fact]
        public void CorRateRowsAreTitledAndColouredByBand()
        {
            // A form with no data shows only titles and colours; the value labels stay empty.
            Frm_CorRate form = new Frm_CorRate();
            string[] names = { "ctlTheta", "ctlSlowAlpha", "ctlMidAlpha", "ctlFastAlpha", "ctlBeta" };
            string[] titles = { "θ", "Sα", "Mα", "Fα", "β" };
            Color[] colors = { SettingManager.BLUE, SettingManager.LIGHT_BLUE, SettingManager.GREEN, SettingManager.YELLOW, SettingManager.PINK };
            for (int i = 0; i < 5; i++)
            {
                ctlCorRate row = Helpers.Field<ctlCorRate>(form, names[i]);
                Assert.Equal(titles[i], row.LblTitle.Text);
                Assert.Equal(colors[i], row.LblTitle.BackColor);
                Assert.Equal("", row.LblAspectAfter.Text);
            }
        }
    }
}
