/*
 * Shared test helpers. Sine builds one second of 300 samples, each rounded to 0.01 uV. Field reads
 * any instance field by name through reflection. Reset puts the SettingManager singleton and both
 * DataManager channels into a known state. The assembly attribute runs tests one after another,
 * since they all share these singletons.
 */
using System;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MinDSensor5.Tests
{
    static class Helpers
    {
        /// <summary>One second of a sensor's samples (300 a second), a sine in uV.</summary>
        public static double[] Sine(double hz, double amplitude = 30, double phase = 0)
        {
            double[] samples = new double[300];
            for (int i = 0; i < samples.Length; i++)
            {
                // Example: for hz 10, sample 15 lies at 2π·10·15/300 = π/2, which gives the full
                // amplitude of 30.
                samples[i] = Math.Round(amplitude * Math.Sin(2 * Math.PI * hz * i / 300.0 + phase), 2);
            }
            return samples;
        }

        public static T Field<T>(object owner, string name)
        {
            // For an unknown name, GetField returns null, so the call fails with a
            // NullReferenceException rather than an assertion.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Empties both channels and sets the phases (seconds) and channel count.</summary>
        public static SettingManager Reset(int before = 20, int during = 20, int after = 20, int channels = 2)
        {
            SettingManager sm = SettingManager.GetInstance();
            sm.BeforeTime = before;
            sm.DuringTime = during;
            sm.AfterTime = after;
            sm.ChannelCount = channels;
            sm.CHuse = channels;
            sm.SerialFlag = 0;
            sm.ModeFlag = 1;
            // Both channels are always emptied, so a one-channel test never sees seconds left in
            // channel 2 by an earlier test.
            for (int ch = 1; ch <= 2; ch++)
            {
                DataManager.GetInstance(ch).ResetData();
                DataManager.GetInstance(ch).TimeCount = 0;
            }
            return sm;
        }
    }
}
