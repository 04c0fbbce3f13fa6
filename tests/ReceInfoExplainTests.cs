/*
 * Checks how ReceInfoExplain decodes hand-built 64-byte reports. Byte 1 holds the id in its low
 * nibble and the mode in its high nibble. Mode 0 reports carry LED digits, voltages, flags,
 * elapsed time and packed 12-bit samples; mode 1 reports carry the version and timer values. The
 * second test reuses one object, showing that the ticks-a-second from a mode 1 report apply to
 * later mode 0 times.
 */
using AlphaHidDevice;
using Xunit;

namespace MinDSensor5.Tests
{
    public class ReceInfoExplainTests
    {
        [Fact]
        public void Mode0ReportDecodesEveryField()
        {
            byte[] r = new byte[64];
            r[1] = 0x03;                 // id 3, mode 0
            r[2] = 0x1A; r[3] = 0x23;    // red "1 23"
            r[4] = 0xF4; r[5] = 0x56;    // green " 456"
            r[6] = 0x20; r[7] = 0x02; r[8] = 0x00; // UV 0x200, battery 0x200
            r[9] = 0x21;                 // isTimeUV, isAruLi
            r[10] = 1; r[11] = 5;        // 1 min 5 s
            r[12] = 0xB3; r[13] = 0x13;  // 5043 ticks
            r[14] = 0x43;                // 3 samples, jump 1
            // Five bytes pack three 12-bit samples, high nibble first: AB C1 23 45 6… gives 0xABC,
            // 0x123 and 0x456.
            r[15] = 0xAB; r[16] = 0xC1; r[17] = 0x23; r[18] = 0x45; r[19] = 0x60;

            ReceInfoExplain x = new ReceInfoExplain(r);

            Assert.Equal(3, x.id);
            Assert.True(x.isStart);
            // The A and F nibbles come out as spaces in the LED text, as these expected strings
            // show.
            Assert.Equal("1 23", x.LedRed);
            Assert.Equal(" 456", x.LedGreen);
            Assert.Equal(1.25, x.uV, 6);
            Assert.Equal(2.5, x.battV, 6);
            Assert.True(x.isTimeUV);
            Assert.True(x.isAruLi);
            Assert.False(x.isAllAdd || x.isAlpAdd || x.isShouXin || x.isHum);
            // The time is 65 s plus 5043 ticks; at 10086 ticks a second those ticks are half a
            // second, giving 65.5.
            Assert.Equal(65.5, x.adTime, 3);
            Assert.Equal(3, x.adReceNum);
            Assert.Equal(new[] { 0xABC, 0x123, 0x456 }, new[] { x.adRes[0], x.adRes[1], x.adRes[2] });
            Assert.Equal((float)(65.5 + 2 * 6 / 10086.0), x.adResTime[2], 4);
        }

        [Fact]
        public void Mode1ReportGivesVersionAndScalesLaterTimes()
        {
            byte[] r = new byte[64];
            r[1] = 0x12;                 // id 2, mode 1
            r[10] = 0x34; r[11] = 0x12;  // version 0x1234
            r[12] = 0xFF; r[13] = 0x00;  // timer raw 0x00FF
            r[14] = 0xE8; r[15] = 0x03;  // 1000 ticks a second
            ReceInfoExplain x = new ReceInfoExplain(r);
            Assert.False(x.isStart);
            Assert.Equal("1.2.3.4", x.GetVerString());
            // timer0 takes byte 12 as the high byte, so FF 00 reads as 0xFF00.
            Assert.Equal(0xFF00, x.timer0);
            // sec1Timer reads bytes 14 and 15 low byte first: 0x03E8 = 1000.
            Assert.Equal(1000f, x.sec1Timer);

            byte[] m0 = new byte[64];
            m0[12] = 0xF4; m0[13] = 0x01; // 500 ticks = half a second at 1000
            m0[14] = 1;
            // With 1000 ticks a second kept on the object, 500 ticks give 0.5 s.
            x.Explain(m0);
            Assert.Equal(0.5, x.adTime, 6);
        }
    }
}
