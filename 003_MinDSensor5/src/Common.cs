/*
 * Static helpers for the sensor program. Some read and write Shift_JIS CSV and text files. GetCorr
 * computes a correlation coefficient for two sample lists, and GetColorFromC turns such a value
 * into a blue or red shade. The other methods map readings, band indexes or pairs of UnitData
 * values to display colors, using thresholds and colors from the SettingManager instance. No state
 * is kept between calls, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Drawing;
using Microsoft.VisualBasic.FileIO;
using System.Windows.Forms;

namespace MinDSensor5
{
    /// <summary>
    /// None through ReRun take 0 to 3, while Exit and Reset are set to 8 and 9, so integer casts or
    /// comparisons must use those numbers.
    /// </summary>
    public enum ComStatus
    {
        None,
        Run,
        Pause,
        ReRun,
        Exit = 8,
        Reset = 9,
    }

    class Common
    {
        //CSVファイルの1行を配列に読み込む
        public static string[] Csv_HeadRead(string FilenamePath,int lineno)
        {
            string[] arrayheader = new string[10];

            TextFieldParser parser = new TextFieldParser(FilenamePath, Encoding.GetEncoding("Shift_JIS"));

            //Delimited(デリミタあり)
            parser.TextFieldType = FieldType.Delimited;
            parser.SetDelimiters(",");

            //header reed
            try
            {
                // Reads lineno + 1 records and keeps the last, so lineno is zero-based: with
                // lineno 2, rows 0, 1 and 2 are read and row 2 is returned; a negative lineno
                // returns the initial 10-element array of nulls.
                for(int i = 0; i <= lineno; i++)
                {
                    arrayheader = parser.ReadFields();
                }
            }
            finally
            {
                // Closes the file in finally, so it is released even if ReadFields throws on a
                // malformed line.
                parser.Close();
            }

            return arrayheader;
        }

        //Read:Getting whole CSV
        public static List<List<string>> Csv_Read(string FilenamePath)
        {
            List<List<string>> cells = new List<List<string>>();
            // Reads as Shift_JIS, the encoding Csv_Write writes, and splits on every comma, so
            // quoted fields containing commas are broken apart.
            foreach (string line in System.IO.File.ReadAllLines(FilenamePath, Encoding.GetEncoding("Shift_JIS")))
            {
                // Rows can differ in length, and an empty line becomes a row holding one empty
                // string.
                string[] arData = line.Split(',');
                List<string> row = new List<string>();
                row.AddRange(arData);
                cells.Add(row);
            };

            return cells;
        }

        //Write chode
        // mode True(append write) False(overwrite write)
        public static void Csv_Write(string writestr, string FilenamePath, bool mode)
        {
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            // When mode is true the text is appended to an existing file; when false the file is
            // created or overwritten.
            StreamWriter sw = new StreamWriter(
                          FilenamePath, mode, enc);

            // The string is written exactly as given, with no line break added, so callers supply
            // the commas and newlines.
            sw.Write(writestr);
           
            sw.Close();

        }

        //Get Application.Path
        public static string GetAppPath()
        {
            // Takes the folder of the executing assembly's file, not the current working
            // directory.
            FileInfo fi = new FileInfo(
                System.Reflection.Assembly.GetExecutingAssembly().Location);

            return fi.DirectoryName;
        }


        public static string GetTxtString(string filePath)
        {
            string str = "";

            // Any failure, including a missing file or a denied read, becomes an
            // ApplicationException with a fixed message saying the folder or directory may not
            // exist; the original exception is not attached.
            try
            {

                Encoding enc = Encoding.GetEncoding("Shift_JIS");
                using (StreamReader reader = new StreamReader(filePath, enc))
                {
                    str = reader.ReadToEnd();
                }

                return str;
                
            }
            catch (Exception)
            {
                throw new System.ApplicationException("フォルダ、ディレクトリが存在しない可能性があります。");
            }

        }


        /// <summary>
        /// Pearson correlation over the first min(xArray.Count, yArray.Count) pairs, with variance
        /// and covariance divided by N (the factors cancel), so the result lies in -1 to 1; e.g. x
        /// {1,2,3}, y {2,4,6}: means 2 and 4, sX 0.816, sY 1.633, sXY 1.333, result 1.
        /// </summary>
        public static double GetCorr(List<double> xArray, List<double> yArray)
        {
            double _avgX = 0;
            double _avgY = 0;
            double _varX = 0;
            double _varY = 0;
            double _sX = 0;
            double _sY = 0;
            double _sXY = 0;
            double _s = 0;
            double Length;

            Length = xArray.Count;
            if (xArray.Count > yArray.Count)
            {
                Length = yArray.Count;
            }

            // An empty list gives 0 rather than dividing by a zero Length.
            if ((xArray.Count == 0) || (yArray.Count == 0))
            {
                return 0;
            }


            for (int i = 0; i < Length; i++)
            {
                _avgX += xArray[i];
                _avgY += yArray[i];
            }
            _avgX /= Length;
            _avgY /= Length;

            for (int i = 0; i < Length; i++)
            {
                _varX += (xArray[i] - _avgX) * (xArray[i] - _avgX);
                _varY += (yArray[i] - _avgY) * (yArray[i] - _avgY);
            }
            _varX /= Length;
            _varY /= Length;

            _sX = Math.Sqrt(_varX);
            _sY = Math.Sqrt(_varY);
            // A constant series has zero deviation, so 0 is returned instead of a division by
            // zero.
            if (_sX == 0 || _sY == 0)
            {
                return 0;
            }

            for (Int32 i = 0; i < Length; i++)
            {
                _sXY += (xArray[i] - _avgX) * (yArray[i] - _avgY);
            }
            _sXY /= Length;

            _s = _sXY / (_sX * _sY);

            return _s;
        }

        //--Korelation
        public static Color GetColorFromC(double corrValue)
        {
            Color ret;
            int BRRate = 0;
            int GRate = 0;

            // Above 0 the result is a blue shade (R = G = 255 - rate, B = 255); 0 or below gives a
            // red shade (R = 255, G = B = 255 - rate). E.g. 0.5 gives rate 127 and color
            // (128,128,255); -1 gives pure red; 0 gives white. Inputs outside -1 to 1 give
            // components outside 0..255, which Color.FromArgb rejects.
            if (corrValue > 0)
            {
                BRRate = (int)(corrValue * 255);
                GRate = (int)(corrValue * 255);
                ret = Color.FromArgb(255, 255 - BRRate, 255 - BRRate);
                ret = Color.FromArgb(255 - GRate, 255 - GRate, 255);
            }
            else
            {
                GRate = (int)(Math.Abs(corrValue) * 255);
                BRRate = (int)(Math.Abs(corrValue) * 255);
                ret = Color.FromArgb(255 - GRate, 255 - GRate, 255);
                ret = Color.FromArgb(255, 255 - BRRate, 255 - BRRate);
            }
            return ret;
        }

        public static Color GetColorFromC2(UnitData data1,UnitData data2)
        {
            Color ret = SettingManager.WHITE;
            SettingManager settings = SettingManager.GetInstance();

            // A color other than white needs both units to have the same SuperiorityRange of 1 or
            // 2. The peak at that index is then compared with Value_a1 or Value_a2.
            if (data1.SuperiorityRange == data2.SuperiorityRange)
            {
                switch (data1.SuperiorityRange)
                {
                    // Both peaks above Value_a1 give light blue, and both at or below give white.
                    // A split gives light orange: with Value_a1 10 and peaks 12 and 8, the result
                    // is light orange.
                    case 1:
                        if(settings.Value_a1 < data1.FftRangePeak[1]
                            && settings.Value_a1 < data2.FftRangePeak[1])
                        {
                            ret = SettingManager.LIGHT_BLUE;
                        }
                        else if (settings.Value_a1 >= data1.FftRangePeak[1]
                            && settings.Value_a1 >= data2.FftRangePeak[1])
                        {
                            ret = SettingManager.WHITE;
                        }
                        else
                        {
                            ret = SettingManager.LIGHT_ORANGE;
                        }
                        break;
                    // Same rule as range 1, using Value_a2 and index 2: both above gives green,
                    // both at or below gives white, and a split gives orange.
                    case 2:
                        if (settings.Value_a2 < data1.FftRangePeak[2]
                            && settings.Value_a2 < data2.FftRangePeak[2])
                        {
                            ret = SettingManager.GREEN;
                        }
                        else if (settings.Value_a2 >= data1.FftRangePeak[2]
                            && settings.Value_a2 >= data2.FftRangePeak[2])
                        {
                            ret = SettingManager.WHITE;
                        }
                        else
                        {
                            ret = SettingManager.ORANGE;
                        }
                        break;
                    default:
                        ret = SettingManager.WHITE;

                      
                        break;
                }
            }
            else
            {
                ret = SettingManager.WHITE;
            }


            return ret;
        }


        public static Color GetELColor(int hum)
        {
            Color ret;
            // The checks are strict: 35 and up is red, 33 to 34 orange, 31 to 32 yellow, and 30 or
            // less green; e.g. 32 is yellow.
            if (hum >34)
            {
                ret = Color.Red;
            }
            else if (hum >32)
            {
                ret = Color.Orange;
            }
            else if (hum > 30)
            {
                ret = Color.Yellow;
            }
            else
            {
                ret = Color.Green;
            }               

            return ret;
        }


        public static Color GetEMGColor(int kinden)
        {
            Color ret;
            // The checks are strict: 51 and up is red, 46 to 50 orange, 31 to 45 yellow, and 30 or
            // less green.
            if (kinden > 50)
            {
                ret = Color.Red;
            }
            else if (kinden > 45)
            {
                ret = Color.Orange;
            }
            else if (kinden > 30)
            {
                ret = Color.Yellow;
            }
            else
            {
                ret = Color.Green;
            }
            return ret;
        }

        public static void GetFftTitleColor(int idx, ref Control ctl)
        {
            Color backColor;
            Color foreColor;
            // Indexes 0 to 4 pick a band color. Only index 0 (blue) gets white text, and any other
            // index falls back to white with black text.
            switch  (idx)
            {
                case 0:
                    backColor = SettingManager.BLUE;
                    foreColor = Color.White;
                    break;
                case 1:
                    backColor = SettingManager.LIGHT_BLUE;
                    foreColor = Color.Black;
                    break;
                case 2:
                    backColor = SettingManager.GREEN;
                    foreColor = Color.Black;
                    break;
                case 3:
                    backColor = SettingManager.YELLOW;
                    foreColor = Color.Black;
                    break;
                case 4:
                    backColor = SettingManager.PINK;
                    foreColor = Color.Black;
                    break;
                default:
                    backColor = Color.White;
                    foreColor = Color.Black;
                    break;
            }


            ctl.BackColor = backColor;
            ctl.ForeColor = foreColor;
 
        }
    }

   

}
