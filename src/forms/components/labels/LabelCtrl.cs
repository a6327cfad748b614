/*
 * A draggable overlay that stands for one TagLabel over a WebBrowser preview. It adds itself to
 * the browser's parent and sizes itself from the label's text, padding and border. It places
 * itself at the label's percent position, converted to pixels of the browser's size. Dragging with
 * the left button moves the control inside the browser's bounds. Each mouse move writes the new
 * position back into the same label object as percentages, so the label changes during the drag,
 * not only on release.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.helpers;

namespace DORDANOR.forms.components.labels
{
    /// <summary>
    /// A label of an image shown over the image preview, where the mouse moves it: the label's
    /// X and Y (percent of the preview) follow the control.
    /// </summary>
    public class LabelCtrl : UserControl
    {
        public enum CTRL_MODE
        {
            MOVE
        }

        private IComponentHost host;
        private WebBrowser browser;
        private TagLabel label;
        private Point grab;
        private bool moving;

        public LabelCtrl(IComponentHost host, WebBrowser browser, TagLabel label)
        {
            this.host = host;
            this.browser = browser;
            this.label = label;
            this.BackColor = Color.LightYellow;
            this.Cursor = Cursors.SizeAll;
            this.MouseDown += new MouseEventHandler(labelCtrl_MouseDown);
            this.MouseMove += new MouseEventHandler(labelCtrl_MouseMove);
            this.MouseUp += new MouseEventHandler(labelCtrl_MouseUp);
            // The control is a sibling of the browser, not its child, so every Location here is
            // offset by browser.Left and browser.Top.
            browser.Parent.Controls.Add(this);
            SetMode(CTRL_MODE.MOVE);
        }

        public TagLabel Label { get { return label; } }

        /// <summary>
        /// Takes the label's text, padding, border and place again.
        /// </summary>
        public void SetMode(CTRL_MODE mode)
        {
            Size text = TextRenderer.MeasureText(label.Text ?? String.Empty, Font);
            int edge = label.Padding + label.Border;
            // Example: text measuring 40x15 with padding 2 and border 1 gives edge 3 and a size of
            // 48x23. The extra 2 pixels match the 1-pixel text offset used in OnPaint.
            Size = new Size(text.Width + 2 * edge + 2, text.Height + 2 * edge + 2);
            Point pt = TagLabel.PercentageToPxLocation(label.X, label.Y, browser.Size);
            Location = new Point(browser.Left + pt.X, browser.Top + pt.Y);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int edge = label.Padding + label.Border;
            if (label.Border > 0)
                using (Pen pen = new Pen(Color.Black, label.Border))
                    e.Graphics.DrawRectangle(pen, label.Border / 2, label.Border / 2, Width - label.Border, Height - label.Border);
            TextRenderer.DrawText(e.Graphics, label.Text ?? String.Empty, Font, new Point(edge + 1, edge + 1), ForeColor);
        }

        private void labelCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a left-button press starts a drag; grab keeps the press point inside the
            // control, so the same spot stays under the cursor while moving.
            moving = e.Button == MouseButtons.Left;
            grab = e.Location;
        }

        private void labelCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            if (!moving) return;
            // The control's new top-left corner, relative to the browser: current position plus
            // cursor movement since the press.
            Point pt = new Point(Left + e.X - grab.X - browser.Left, Top + e.Y - grab.Y - browser.Top);
            // Clamping to 0..Width-1 and 0..Height-1 keeps the label's corner on the preview,
            // though the control itself may reach past its edge.
            pt.X = Math.Max(0, Math.Min(browser.Width - 1, pt.X));
            pt.Y = Math.Max(0, Math.Min(browser.Height - 1, pt.Y));
            Location = new Point(browser.Left + pt.X, browser.Top + pt.Y);
            // The stored position is converted back from the clamped pixel point, so the label
            // never gets a position outside the preview.
            Point prc = TagLabel.PxToPercentageLocation(pt.X, pt.Y, browser.Size);
            label.X = prc.X;
            label.Y = prc.Y;
        }

        private void labelCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            moving = false;
        }
    }
}
