/*
 * EqSetting holds a table of 24 default values, stored as strings in EQDEF. Defset sets Equipflag
 * to 0 and fills every entry.
 */
using System.Windows.Forms;

namespace MinDSensor5
{
    class EqSetting
    {
        /// <summary>
        /// The entries stay null until Defset is called.
        /// </summary>
        public string[] EQDEF = new string[24];
        public int Equipflag = 0;

        public void Defset()
        {
            Equipflag =0;

            if(Equipflag != 0)
            {
                return;
            }

            // The values rise from 3 to 12, hold at 12 and then 15, and fall from 14 to 5.
            EQDEF[0] = "3";
            EQDEF[1] = "4";
            EQDEF[2] = "5";
            EQDEF[3] = "6";
            EQDEF[4] = "8";
            EQDEF[5] = "10";
            EQDEF[6] = "12";
            EQDEF[7] = "12";
            EQDEF[8] = "12";
            EQDEF[9] = "12";
            EQDEF[10] = "15";
            EQDEF[11] = "15";
            EQDEF[12] = "15";
            EQDEF[13] = "15";
            EQDEF[14] = "14";
            EQDEF[15] = "13";
            EQDEF[16] = "12";
            EQDEF[17] = "11";
            EQDEF[18] = "10";
            EQDEF[19] = "9";
            EQDEF[20] = "8";
            EQDEF[21] = "7";
            EQDEF[22] = "6";
            EQDEF[23] = "5";
        }
    }
}
