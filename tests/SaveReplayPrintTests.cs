/*
 * Covers three things: writing a measurement to CSV and FFT files and reading it back, printing
 * the five-page report into a preview, and choosing comment texts from thresholds. Fill gives both
 * channels the same number of seconds. Channel 1 switches from 5 to 10 Hz after 20 s, and channel
 * 2 from 10 to 18 Hz after 30 s at 40 uV. The save test writes through channel 1, resets, opens
 * the file through the main window and compares samples, key marks and settings. It then appends a
 * bad record and finally saves in continuous mode.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MinDSensor5.Tests
{
    public class SaveReplayPrintTests
    {
        static void Fill(int seconds)
        {
            DataManager dm1 = DataManager.GetInstance(1);
            DataManager dm2 = DataManager.GetInstance(2);
            for (int i = 0; i < seconds; i++)
            {
                dm1.Add(Helpers.Sine(i < 20 ? 5 : 10));
                dm2.Add(Helpers.Sine(i < 30 ? 10 : 18, 40));
            }
            // Points both channels at their last second, as if reception had just reached it.
            dm1.NowIndex = dm2.NowIndex = seconds - 1;
        }

        [Fact]
        public void SavedMeasurementReadsBackOnBothChannels()
        {
            SettingManager sm = Helpers.Reset(60, 120, 60);
            sm.AbortFlag = 1;
            Fill(3);
            DataManager dm1 = DataManager.GetInstance(1);
            DataManager dm2 = DataManager.GetInstance(2);
            dm1.ReceiveDataArray[1].KeyChar = "k";
            dm2.ReceiveDataArray[1].KeyChar = "あ";
            // Samples are copied before the reload, so the comparison is against the values as
            // saved.
            double[] ch1 = dm1.ReceiveDataArray[2].DataArray.ToArray();
            double[] ch2 = dm2.ReceiveDataArray[0].DataArray.ToArray();
            string path = Path.GetTempFileName();
            // GetTempFileName creates the file, so it is deleted to let Save start with no file.
            File.Delete(path);
            try
            {
                dm1.Save(path, "test run");
                dm1.Save_fft(path + ".fft");

                string[] header = Common.Csv_HeadRead(path, 0);
                Assert.Equal(new[] { "2", "1", "2", "1", "0", "", "", "test run", "1", "0" }, new ArraySegment<string>(header, 1, 10));
                string[] fft = File.ReadAllLines(path + ".fft");
                Assert.Equal(6, fft.Length);
                Assert.Equal(28, fft[5].Split(',').Length);
                Assert.StartsWith("2,2,", fft[5]);

                // Resetting to one channel means OpenFile must itself restore two channels, mode 2
                // and the during time from the file.
                Helpers.Reset(channels: 1);
                Frm_MAINWIND.GetInstance().OpenFile(path);
                Assert.Equal(2, sm.ModeFlag);
                Assert.Equal(2, sm.ChannelCount);
                Assert.Equal(120, sm.DuringTime);
                Assert.Equal(2, dm2.NowIndex);
                Assert.Single(Helpers.Field<System.Collections.Generic.List<Marking>>(Frm_ALPHA.GetInstance(), "_markings"));
                Assert.Equal(3, dm1.GetDataCount());
                Assert.Equal(3, dm2.GetDataCount());
                Assert.Equal(ch1, dm1.ReceiveDataArray[2].DataArray.ToArray());
                Assert.Equal(ch2, dm2.ReceiveDataArray[0].DataArray.ToArray());
                Assert.Equal("あ", dm2.ReceiveDataArray[1].KeyChar);
                // Second 2 had no key set, so it reads back empty.
                Assert.Equal("", dm1.ReceiveDataArray[2].KeyChar);
                Assert.Equal(2, dm1.ReceiveDataArray[2].RECV_TIME);

                // The appended record holds x where a number is expected, and CsvDataSet must
                // reject it with this message.
                File.AppendAllText(path, "1,org,3,,1.5,x,2\r\n");
                ApplicationException ex = Assert.Throws<ApplicationException>(() => dm1.CsvDataSet(path, 1));
                Assert.Equal("読み込んだデータファイルの原波形データに、数値に変換できないレコードが存在しています。", ex.Message);

                // Continuous mode: channel 1 holds its segment, channel 2 a second less.
                sm = Helpers.Reset();
                sm.SerialFlag = 1;
                sm.RenzokuDivTime = 1;
                Fill(60);
                // Channel 2 loses its last second, leaving 59 against channel 1's 60.
                dm2.ReceiveRemove(59, 60);
                File.Delete(path);
                dm1.Save(path, "");
                // The expected count is one header line plus 59 lines for each of the two
                // channels.
                Assert.Equal(1 + 2 * 59, File.ReadAllLines(path).Length);
            }
            finally
            {
                File.Delete(path);
                File.Delete(path + ".fft");
            }
        }

        [Fact]
        public void PrintDialogDrawsAllFivePages()
        {
            SettingManager sm = Helpers.Reset();
            Fill(45);
            Frm_MAINWIND main = Frm_MAINWIND.GetInstance();
            // The result forms are filled first so the printed pages have values to draw.
            main.Frm_result1_ch1.UpdateData();
            main.Frm_result1_ch2.UpdateData();
            using (Frm_PRINTDLG dlg = new Frm_PRINTDLG(main))
            {
                dlg.Show();
                foreach (string box in new[] { "ChkNOUHA", "Chk3D", "ChkEst1", "ChkEst2", "ChkComment" })
                {
                    Helpers.Field<CheckBox>(dlg, box).Checked = true;
                }
                // AllPageNum is written through reflection to match the five boxes checked.
                typeof(Frm_PRINTDLG).GetField("AllPageNum", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dlg, 5);
                PrintDocument doc = Helpers.Field<PrintDocument>(dlg, "printDocument1");
                // PreviewPrintController renders each page into an image instead of sending it to
                // a printer, so the pages can be inspected.
                PreviewPrintController preview = new PreviewPrintController();
                doc.PrintController = preview;
                doc.Print();

                PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
                Assert.Equal(5, pages.Length);
                foreach (PreviewPageInfo page in pages)
                {
                    // More than 500 dark sampled pixels shows that the page has drawn content.
                    Assert.True(DarkPixels((Bitmap)page.Image) > 500);
                }
            }
        }

        /// <summary>
        /// Samples every second pixel in each direction. It counts pixels that are not fully
        /// transparent and are darker than half brightness.
        /// </summary>
        static int DarkPixels(Bitmap bmp)
        {
            int count = 0;
            for (int y = 0; y < bmp.Height; y += 2)
                for (int x = 0; x < bmp.Width; x += 2)
                    if (bmp.GetPixel(x, y).GetBrightness() < 0.5f && bmp.GetPixel(x, y).A > 0) count++;
            return count;
        }

        [Fact]
        public void CommentIsTakenFromTheFilesItsThresholdsName()
        {
            // The private GetComment is called through reflection on a new dialog each time.
            // Arguments are given in the order of the lambda's parameters.
            MethodInfo getComment = typeof(Frm_PRINTDLG).GetMethod("GetComment", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<int, int, int, int, int, int, int, string> comment = (beta, fast, mid, slow, theta, hum, emg) =>
                (string)getComment.Invoke(new Frm_PRINTDLG(Frm_MAINWIND.GetInstance()), new object[] { beta, fast, mid, slow, theta, hum, emg });
            // The expected texts come from the TXT folder of the application path, read with the
            // same helper.
            Func<string, string> txt = name => Common.GetTxtString(Common.GetAppPath() + "\\TXT\\" + name + ".txt");

            Assert.Equal(txt("CMTJ0_2") + "\r\n" + txt("CMTJ1_2") + "\r\n" + txt("CMTJ2_1"), comment(50, 0, 0, 0, 0, 12, 45));
            Assert.Equal(txt("CMTJ0_1") + "\r\n" + txt("CMTJ2_6"), comment(0, 0, 10, 40, 5, 50, 29));
            Assert.Equal(txt("CMTJ1_3") + "\r\n" + txt("CMTJ2_8"), comment(0, 0, 30, 30, 10, 4, 30));
            Assert.Equal(txt("CMTJ2_11"), comment(0, 24, 10, 10, 0, 0, 0));
            // FileShare.None makes File.Open throw if GetComment still holds a handle to the file.
            using (File.Open(Path.Combine(Common.GetAppPath(), "TXT", "CMTJ2_11.txt"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }                                                        // the texts read are closed
        }
    }
}
