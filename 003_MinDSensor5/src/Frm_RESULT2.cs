using System.Windows.Forms;

namespace MinDSensor5
{
    /// <summary>
    /// コメントフォーム
    /// </summary>
    public class Frm_RESULT2 : Form
    {
        private static Frm_RESULT2 _instance;

        public static Frm_RESULT2 GetInstance()
        {
            if (_instance == null)
            {
                _instance = new Frm_RESULT2();
            }
            return _instance;
        }
    }
}
