/*
 * Shows a marker as a 3-pixel-wide green PictureBox that, when hovered, pops up a balloon tooltip
 * giving its index read as seconds in mm:ss form. The tooltip text is rebuilt on every hover, so
 * later changes to Index show up.
 */
using System;
using System.Windows.Forms;

namespace MinDSensor5
{
    class Marking
    {
        private Int32 _index;
        private Boolean _enabled = true;
        private PictureBox _Line = new PictureBox();
        private ToolTip _tip = new ToolTip();

        public Marking(Int32 index)
        {
            this.Enabled = true;
            this.Line.Width = 3;
            this.Line.BackColor = System.Drawing.Color.Green;
            this.Index = index;
            this.Tip.IsBalloon = true;
            // The handler is attached to the box held at construction, so a box assigned later
            // through Line gets no tooltip.
            Line.MouseHover += new EventHandler(Line_MouseHover);
        }

        public Boolean Enabled
        {
            get { return _enabled; }
            set
            {
                // Setting false hides the line, but setting true does not make it visible again.
                _enabled = value;
                if (!value)
                {
                    Line.Visible = false;
                }
            }
        }

        public PictureBox Line
        {
            get { return _Line; }
            set { _Line = value; }
        }

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        public ToolTip Tip
        {
            get
            {
                return _tip;
            }
            set
            {
                _tip = value;
            }
        }

        private void Line_MouseHover(object sender, EventArgs e)
        {

            Int32 timestamp = this.Index;
            // For example, Index 125 gives min 2 and sec 5, shown as "02:05".
            Int32 min = timestamp / 60;
            Int32 sec = timestamp % 60;
            String time = min.ToString("00") + ":" + sec.ToString("00");
            this.Tip.SetToolTip(this.Line, time);
        }
    }
}
