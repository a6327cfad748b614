using System.Drawing;
using System.Drawing.Drawing2D;
using DORDANOR.forms.navi.form;

namespace DORDANOR.forms.navi.helper
{
    /// <summary>
    /// A bubble of the navi control embedded in the main window. The control cannot be
    /// transparent, so each bubble adds the part it shows to the path that clips the control.
    /// </summary>
    public class NaviFormOpaqueBubble : NaviFormBubble
    {
        public NaviFormOpaqueBubble(int pos)
            : base(pos)
        {
        }

        public void Draw(Graphics gfx, GraphicsPath path)
        {
            path.AddRectangle(usedRect);
            Draw(gfx);
        }
    }
}
