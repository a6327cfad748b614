/*
 * Picture box whose size stays fixed when its form is autoscaled.
 */
using System.Windows.Forms;
using System.Drawing;

namespace DORDANOR.forms.controls
{
    public class ConstPictureBox : PictureBox 
    {
        public ConstPictureBox()
        {
            this.SetStyle(ControlStyles.FixedHeight, true);
            this.SetStyle(ControlStyles.FixedWidth, true);
        }

        /// <summary>
        /// Left empty so scaling never moves or resizes it.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
        }
    }
}
