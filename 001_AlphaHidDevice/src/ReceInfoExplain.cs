/*
 * Decodes one received report into display digits, two analog readings, six flag bits, and then
 * either a block of samples or hardware settings, depending on the mode. Explain reads fixed byte
 * positions from index 1 onward, and the high nibble of byte 1 selects the mode. Mode 0 unpacks up
 * to 32 twelve-bit samples and gives each one a time. Mode 1 loads the version, timer0 and
 * sec1Timer, and later mode-0 decodes on the same instance divide by that sec1Timer. Until a
 * mode-1 report arrives, the divisor stays at its 0x2766 default.
 */
namespace AlphaHidDevice
{
    public class ReceInfoExplain : AlphaHidDll
    {
        /// <summary>
        /// id
        /// </summary>
        public int id;
        /// <summary>
        /// High nibble of byte 1, so 0 to 15; only 0 and 1 get further decoding.
        /// </summary>
        public int mode;
        /// <summary>
        /// 是否是工作中， 工作中 mode = 0; 
        /// </summary>
        public bool isStart;
        /// <summary>
        /// 红色灯亮为1， 为低时间
        /// </summary>
        public int[] smgCharRed = new int[4];
        //绿色灯亮为1， 为高时间
        public int[] smgCharGreen = new int[4];

        /// <summary>
        /// 红色灯的字符串， 下标从上往下， 从左往右， Led.LedRed[0]为左上红灯
        /// </summary>
        public string LedRed;
        /// <summary>
        /// 绿色灯的字符串，下标从上往下， 从左往右Led.LedGreen[0]为左上绿灯
        /// </summary>
        public string LedGreen;

        /// <summary>
        /// Twelve-bit counts; each is scaled by 2.5/1024, and the battery value is then doubled.
        /// </summary>
        public int adUV;
        public int adBatt;

        /// <summary>
        /// 紫外线功率
        /// </summary>
        public double uV;
      
        /// <summary>
        /// 电池电压
        /// </summary>
        public double battV;

    
        /// <summary>
        /// 是否是timer或者是紫外线灯,
        /// </summary>
        public bool isTimeUV;
        /// <summary>
        /// 是否接收所有数据
        /// </summary>
        public bool isAllAdd;
        /// <summary>
        /// 碱性接收开变为0
        /// </summary>
        public bool isAlpAdd;
        /// <summary>
        /// 是否为手心
        /// </summary>
        public bool isShouXin;
        /// <summary>
        /// 是否利用空气湿度
        /// </summary>
        public bool isHum;
        /// <summary>
        /// 是否插入
        /// </summary>
        public bool isAruLi;
        /// <summary>
        /// Set only by mode-1 reports, as 0xffff minus the little-endian count in bytes 12–13.
        /// </summary>
        public int timer0;
        /// <summary>
        /// Divides the count in bytes 12–13 and the sample step in mode 0. It is replaced by bytes
        /// 14–15 of a mode-1 report.
        /// </summary>
        public float sec1Timer;
        public int VerHard = 0;
        
        /// <summary>
        /// adNum is the low 6 bits of byte 14, so 0 to 63, but decoding stops at 32 samples. adJump
        /// is the top 2 bits, 0 to 3.
        /// </summary>
        public int adNum = 0;
        public int adJump = 0;
        public double adTime = 0;
        public int adReceNum = 0;
        public int adReceTotal = 0;
        /// <summary>
        /// Only the first adReceNum entries are refreshed by a decode; later entries keep values
        /// from earlier reports.
        /// </summary>
        public int[] adRes = new int[32]; //采集到的数据，非电压单位.
        public float[] adResF = new float[32]; //采集到的数据，电压单位
        public float[] adResTime = new float[32]; //采集到的数据，在32个中时间
        
        public ReceInfoExplain()
        {
            sec1Timer = 0x2766;
        }

        public ReceInfoExplain(byte[] pData)
        {
            sec1Timer = 0x2766;
            Explain(pData);
        }

        /// <summary>
        /// Mode 0 with 32 samples reads up to index 62, so the array needs at least 63 bytes; mode
        /// 1 needs 16. A shorter array throws IndexOutOfRangeException. Byte 0 is never read.
        /// </summary>
        public void Explain(byte[] pData)
        {
            id = pData[1] & 0xf;
            mode = (pData[1] >> 4);
            isStart = ((mode == 0) ? true : false);

            // Each display digit is one nibble: bytes 2–3 hold red and bytes 4–5 hold green, high
            // nibble first.
            smgCharRed[0] = pData[2] >> 4;
            smgCharRed[1] = pData[2] & 0xf;
            smgCharRed[2] = pData[3] >> 4;
            smgCharRed[3] = pData[3] & 0xf;

            smgCharGreen[0] = pData[4] >> 4;
            smgCharGreen[1] = pData[4] & 0xf;
            smgCharGreen[2] = pData[5] >> 4;
            smgCharGreen[3] = pData[5] & 0xf;

            LedRed = this.GetRedLed(pData);
            LedGreen = this.GetGreenLed(pData);

            // Byte 6 supplies the high 8 bits and the high nibble of byte 7 the low 4. For
            // example, 0x40 and 0x0_ give 1024, so uV = 2.5.
            adUV = (int)(((pData[6] << 4) + (pData[7] >> 4)));
            uV = (((adUV * 2.5) / 1024));
            // The low nibble of byte 7 supplies the high 4 bits and byte 8 the low 8. For example,
            // 0x_1 and 0x00 give 256, so battV = 0.625 × 2 = 1.25.
            adBatt = (int)(((pData[7] & 0xf) << 8) + (int)(pData[8]));
            battV = (((adBatt * 2.5) / 1024)) * 2;

            isTimeUV = ((pData[9] & 1) == 0) ? false : true;
            isAllAdd = ((pData[9] & 2) == 0) ? false : true;
            isAlpAdd = ((pData[9] & 4) == 0) ? false : true;
            isShouXin = ((pData[9] & 8) == 0) ? false : true;
            isHum = ((pData[9] & 0x10) == 0) ? false : true;
            isAruLi = ((pData[9] & 0x20) == 0) ? false : true;

            if (mode == 0)
            {
                // Because sec1Timer is a float, the count in bytes 12–13 (little-endian) divides
                // to a fraction. For example, bytes 2 and 5 with a count of 5043 and the default
                // 10086 give 2×60 + 5 + 0.5 = 125.5.
                adTime = pData[10] * 60 + pData[11] + ((((int)pData[13]) << 8) + ((int)pData[12])) / sec1Timer;
                adNum = pData[14] & 0x3f;
                adJump = pData[14] >> 6;
                // For example, adJump 0 with the default divisor gives a step of 3/10086 ≈
                // 0.000297.
                float step = (float)(((adJump + 1) * 3.0) / sec1Timer);
                adReceNum = 0;
                int off = 15;

                // Every two samples are packed into three bytes: the first takes the top 12 bits
                // of bytes off and off+1, and the second takes the bottom 12 bits of bytes off+1
                // and off+2.
                while (adReceNum < 32)
                {
                    // Addition binds tighter than >>, so the whole 16-bit value is shifted. Bytes
                    // 0xAB, 0xCD give 0xABC. At least one sample is stored before the count check,
                    // so adNum 0 still yields adReceNum 1.
                    adRes[adReceNum++] = ((int)(pData[off]) << 8) + (int)(pData[off + 1]) >> 4;
                    if (adReceNum >= adNum)
                    {
                        break;
                    }
                    off++;
                    // Bytes 0xCD, 0xEF give 0xDEF, the low 12 bits of the pair that starts at the
                    // middle byte.
                    adRes[adReceNum++] = (((int)(pData[off]) << 8) + (int)(pData[off + 1])) & 0xfff;
                    if (adReceNum >= adNum)
                    {
                        break;
                    }
                    // Two more increments move off to the first byte of the next three-byte group.
                    off++;
                    off++;
                }

                // Sample i is stamped adTime + i × step, in the same units as adTime.
                for (int i = 0; i < adReceNum; i++)
                {
                    adResF[i] = (float)((((float)adRes[i] * 2.5) / 1024));
                    adResTime[i] = (float)adTime + (step * i);
                }
            }
            else if (mode == 1)
            {
                // Version and timer values are little-endian byte pairs. If bytes 14–15 are both
                // zero, sec1Timer becomes 0, and later mode-0 times divide by zero into Infinity
                // or NaN.
                VerHard = ((int)(pData[11]) << 8) + (int)(pData[10]);
                timer0 = 0xffff - ((((int)(pData[13]) << 8) + (int)(pData[12])));
                sec1Timer = ((int)(pData[15]) << 8) + (int)(pData[14]);
            }
        }

        public string GetGreenLed(byte[] pData)
        {
            return GetLed(pData, 4);
        }

        /// <summary>
        /// Turns the two bytes at offset into four characters. A nibble of 0–9 becomes its ASCII
        /// digit and 10–15 becomes a space for an unlit digit, so 0x12, 0xF5 gives "12 5".
        /// </summary>
        private string GetLed(byte[] pData, int offset)
        {
            char LedCh1;
            char LedCh2;
            char ch3;
            char ch4;
            int retCh1 = pData[offset] >> 4;
            if (retCh1 < 10)
            {
                LedCh1 = (char)(0x30 + retCh1); //显示真实数字
            }
            else
            {
                LedCh1 = ' '; //显示灭灯
            }

            int retCh2 = pData[offset] & 0xf;
            if (retCh2 < 10)
            {
                LedCh2 = (char)(0x30 + retCh2);
            }
            else
            {
                LedCh2 = ' ';
            }
            int retCh3 = pData[offset + 1] >> 4;
            if (retCh3 < 10)
            {
                ch3 = (char)(0x30 + retCh3);
            }
            else
            {
                ch3 = ' ';
            }

            int retCh4 = pData[offset + 1] & 0xf;
            if (retCh4 < 10)
            {
                ch4 = (char)(0x30 + retCh4);
            }
            else
            {
                ch4 = ' ';
            }
            return LedCh1.ToString() + LedCh2.ToString() + ch3.ToString() + ch4.ToString();
        }

        public string GetRedLed(byte[] pData)
        {
            return GetLed(pData, 2);
        }

        public string GetVerString()
        {
            if (VerHard == 0)
            {
                return "";
            }

            return ((VerHard >> 12) & 0x0f).ToString("X1")+'.'+((VerHard >> 8) &0x0f).ToString("X1")+'.'+((VerHard >> 4) &0x0f).ToString("X1")+'.'+(VerHard&0x0f).ToString("X1");
        }
    }
}
