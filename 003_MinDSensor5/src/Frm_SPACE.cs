using System.Windows.Forms;

namespace MinDSensor5
{
    /// <summary>
    /// 測定空間
    /// </summary>
    public class Frm_SPACE : Form
    {
    }
}
