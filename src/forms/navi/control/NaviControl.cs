/*
 * Draws and drives a small draggable bar of three bubble buttons inside a parent form. Each tick
 * of a timer renders to an off-screen buffer, the timer's interval is retuned between 20 and 100
 * ms from how long the last render took, and the drawn shape becomes the control's Region. Mouse
 * events are forwarded to all three bubbles. A release over a bubble marks it clicked and calls
 * the matching NaviHelper handler, while a press in the bottom strip starts a drag whose position
 * NaviHelper applies. INaviForm.Show starts the render timer and Hide stops it.
 */
using DORDANOR.data;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.registry;
using DORDANOR.forms.navi.helper;
using DORDANOR.forms.navi.interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORDANOR.forms.navi.control
{
    /// <summary>
    /// INaviForm is implemented explicitly, so its members are reachable only through the interface
    /// and not on NaviControl itself.
    /// </summary>
    public class NaviControl : UserControl, INaviForm
    {
        // Required designer variable.
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Drives render; it starts at 20 ms and runs only between INaviForm.Show and Hide.
        /// </summary>
        private Timer renderTimer;
        /// <summary>
        /// True only while a drag that started in the bottom strip is in progress.
        /// </summary>
        private bool mouseDown;
        /// <summary>
        /// Negated press position inside the control; during a drag it is added to the pointer
        /// position so the grabbed point stays under the cursor.
        /// </summary>
        private Point mouseOffset;
        private Form parent;
        private NaviHelper helper;

        private NaviFormOpaqueBubble btn1;
        private NaviFormOpaqueBubble btn2;
        private NaviFormOpaqueBubble btn3;

        /// <summary>
        /// Off-screen buffer that render draws into; Render copies it to gfxOrig, the control's own
        /// Graphics.
        /// </summary>
        private BufferedGraphics gfxBuf;
        private Graphics gfxOrig;

        #region Generated Component Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.renderTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // renderTimer
            // 
            this.renderTimer.Interval = 20;
            this.renderTimer.Tick += new System.EventHandler(this.renderTimer_Tick);
            // 
            // NaviControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Fuchsia;
            this.DoubleBuffered = true;
            this.Name = "NaviControl";
            this.Size = new System.Drawing.Size(225, 90);
            this.MouseLeave += new System.EventHandler(this.naviMouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.naviMouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.naviMouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.naviMouseUp);
            this.ResumeLayout(false);
        }

        #endregion Generated Component Code

        public NaviControl(Form parent, INavigation plan)
            : base()
        {
            // this line is wichtig to get the background of the parent received correctly
            // NOT in combination with DoubleBuffer!
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // InitializeComponent runs before the buffer is allocated, so Width, Height and Bounds
            // already reflect its 225 by 90 size.
            InitializeComponent();
            this.parent = parent;
            this.btn1 = new NaviFormOpaqueBubble(0);
            this.btn2 = new NaviFormOpaqueBubble(1);
            this.btn3 = new NaviFormOpaqueBubble(2);
            // The helper receives the same bubble instances that this control draws and feeds with
            // mouse input, and it starts with no configuration and no default button.
            this.helper = new NaviHelper(plan, btn1, btn2, btn3);
            this.helper.config = NaviHelper.CONFIGS.UNDEFINED_START;
            this.helper.defBtn = NaviHelper.TYPE.NONE;

            // init double buffering
            BufferedGraphicsContext bufferedGraphicsContext = BufferedGraphicsManager.Current;
            // With a 225 by 90 control this sets the shared context's maximum buffer to 226 by 91,
            // so the allocation below fits within it.
            bufferedGraphicsContext.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
            this.gfxOrig = this.CreateGraphics();
            this.gfxOrig.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            // The buffer is sized once from the bounds at construction and is not reallocated
            // anywhere in this class.
            this.gfxBuf = bufferedGraphicsContext.Allocate(gfxOrig, this.Bounds);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The timer stops first so no tick renders into buffers that are disposed next; the
            // fields are set to null so render's null check returns early.
            if (disposing)
            {
                renderTimer.Enabled = false;
                if (btn1 != null)
                {
                    btn1.Dispose();
                    btn1 = null;
                }
                if (btn2 != null)
                {
                    btn2.Dispose();
                    btn2 = null;
                }
                if (btn3 != null)
                {
                    btn3.Dispose();
                    btn3 = null;
                }
                if (gfxBuf != null)
                {
                    gfxBuf.Dispose();
                    gfxBuf = null;
                }
                if (gfxOrig != null)
                {
                    gfxOrig.Dispose();
                    gfxOrig = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Event Callback

        /// <summary>
        /// Marks the bubble as clicked and returns the helper's result, which naviMouseUp ignores.
        /// </summary>
        private bool bubble1_Click()
        {
            btn1.Click(true);
            return helper.button1_Click();
        }

        private bool bubble2_Click()
        {
            btn2.Click(true);
            return helper.button2_Click();
        }

        private bool bubble3_Click()
        {
            btn3.Click(true);
            return helper.button3_Click();
        }

        #endregion Event Callback

        #region Mouse handler

        private void naviMouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                // position (absolut) in MainParent-Bounds
                Point resultingPoint = e.Location;
                // Example: a press at (10, 70) gives an offset of (-10, -70); with the control at
                // (100, 200) and the pointer now at (15, 72), the new position is (105, 202).
                resultingPoint.Offset(Location);
                resultingPoint.Offset(mouseOffset);
                helper.SetLocation(resultingPoint, this, parent);
            }

            // Bubbles always get the pointer position in control coordinates, whether or not a
            // drag is running.
            btn1.MouseMove(e.Location);
            btn2.MouseMove(e.Location);
            btn3.MouseMove(e.Location);
        }

        /// <summary>
        /// Clamps pos into the primary screen when Reg.personal.showTranspNavi is set, else into
        /// the parent's client area; right and bottom are checked after left and top, so a
        /// rectangle narrower than the control ends with the right edges aligned.
        /// </summary>
        private void SetLocation(Point pos)
        {
            Rectangle check = Reg.personal.showTranspNavi ? (Screen.PrimaryScreen.Bounds) : (parent.ClientRectangle);
            if (pos.X < check.Left)
            {
                pos.X = check.Left;
            }
            if (pos.X + Width > check.Right)
            {
                pos.X = check.Right - Width;
            }
            if (pos.Y < check.Top)
            {
                pos.Y = check.Top;
            }
            if (pos.Y + Height > check.Bottom)
            {
                pos.Y = check.Bottom - Height;
            }
            this.Location = pos;
        }

        private void naviMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Stored negated so naviMouseMove can simply add it.
                mouseOffset = new Point();
                mouseOffset.X = -e.X;
                mouseOffset.Y = -e.Y;
                // Only presses in the strip from y 66 to 89, where render draws the pink bar,
                // start a drag; presses above it reach only the bubbles.
                if ((e.Y >= 66) && (e.Y < 90) && (e.X < 225))
                {
                    mouseDown = true;
                }

                btn1.MouseDown(e.Location);
                btn2.MouseDown(e.Location);
                btn3.MouseDown(e.Location);
            }
        }

        private void naviMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (mouseDown)
                {
                    mouseDown = false;
                }

                // Each bubble decides for itself whether the release counts as a click, and btn1
                // is handled first.
                if (btn1.MouseUp(e.Location))
                    bubble1_Click();
                // Exit closes the main window, which disposes this control and its bubbles.
                if (IsDisposed)
                    return;
                if (btn2.MouseUp(e.Location))
                    bubble2_Click();
                if (btn3.MouseUp(e.Location))
                    bubble3_Click();
            }
            // Runs for every mouse button and returns activation to the parent form after any
            // release.
            parent.Activate();
        }

        private void naviMouseLeave(object sender, EventArgs e)
        {
            // The bubbles are passed (0, 0) instead of a real pointer position once the mouse
            // leaves.
            btn1.MouseMove(Point.Empty);
            btn2.MouseMove(Point.Empty);
            btn3.MouseMove(Point.Empty);
        }

        #endregion Mouse handler

        #region Graphics and Paint handler

        /// <summary>
        /// Draws nothing and does not call the base method, so the Paint event is not raised; all
        /// drawing happens in render.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // empty due double buffering
        }

        private void render()
        {
            try
            {
                // The buffer is null after Dispose, so a tick or Show arriving then draws nothing.
                if (gfxBuf == null)
                {
                    return;
                }
                Graphics gfx = gfxBuf.Graphics;
                // The parent's colour is cleared first; everything outside form1 is cut away by
                // the Region below, where the window system honours it.
                gfx.Clear(parent.BackColor);
                gfx.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                // The winding fill mode makes overlapping shapes in the path form one union
                // instead of cancelling each other out.
                System.Drawing.Drawing2D.GraphicsPath form1 = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
                // form 1
                // draw: pink bar
                Image pbar = Properties.Resources.zz_pink_bar;
                Rectangle source = new Rectangle(0, 0, pbar.Width, pbar.Height);
                Rectangle position = new Rectangle(0, 66, pbar.Width, pbar.Height);
                gfx.DrawImage(pbar, position, source, GraphicsUnit.Pixel);
                // The image is fetched from the resources on every render and disposed as soon as
                // it has been drawn.
                pbar.Dispose();
                // background of "form 1"
                form1.AddRectangle(position);
                // draw: Buttons
                btn1.Draw(gfx, form1);
                // btn2 and btn3 draw after btn1 into the same buffer and path, so later bubbles
                // paint over earlier ones where they overlap; whatever the path holds afterwards
                // becomes the Region.
                btn2.Draw(gfx, form1);
                btn3.Draw(gfx, form1);
                // clip the control with the shape of the background
                this.Region = new Region(form1);

                // Copies the finished frame to the control in one step, so partial drawing is
                // never visible.
                gfxBuf.Render();
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // render() should only fail in debug mode, after waking up with a sleeping screen...
            }
        }

        private void renderTimer_Tick(object sender, EventArgs e)
        {
            long ticks;
            int interval;
            DateTime dd = DateTime.Now;
            ticks = dd.Ticks;
            render();
            ticks = (DateTime.Now.Ticks - ticks);
            // Elapsed time is in 100-nanosecond ticks, and each tick counts as 10 ms here: 2 ticks
            // or fewer give 20 ms, 5 ticks give 50 ms, and more than 10 ticks are held at 100 ms.
            interval = ((int)ticks * 10);

            if (interval <= 20) interval = 20;
            if (interval > 100) interval = 100;

            // The interval is assigned only when it changes.
            if (renderTimer.Interval != interval)
            {
                renderTimer.Interval = interval;
            }
        }

        #endregion Graphics and Paint handler

        #region INaviForm implementation

        NaviHelper.CONFIGS INaviForm.Config
        {
            get { return helper.config; }
            set { helper.config = value; }
        }

        NaviHelper.TYPE INaviForm.Default
        {
            get { return helper.defBtn; }
            set { helper.defBtn = value; }
        }

        void INaviForm.Show()
        {
            if (Disposing)
            {
                return;
            }
            // The bubbles are reset to unclicked and one frame is rendered before showing, so the
            // bar appears without waiting for the first tick.
            renderTimer.Enabled = true;
            btn1.Click(false);
            btn2.Click(false);
            btn3.Click(false);
            render();
            this.Show();
        }

        void INaviForm.Hide()
        {
            if (Disposing)
            {
                return;
            }
            // Stopping the timer means nothing is rendered while the bar is hidden.
            renderTimer.Enabled = false;
            this.Hide();
        }

        bool INaviForm.Focus()
        {
            return Focus();
        }

        void INaviForm.Close()
        {
            // Only detaches the control from its parent; it is not disposed here.
            parent.Controls.Remove(this);
        }

        void INaviForm.Reconfigure()
        {
            helper.Reconfigure();
        }

        bool INaviForm.KeyPressed(Keys key)
        {
            // A hidden bar never consumes keys, so the caller gets false without the helper being
            // asked.
            if (!Visible)
            {
                return false;
            }
            return helper.keyPressed(key);
        }

        void INaviForm.SetInRightBottom(Rectangle bounds)
        {
            // Example: bounds (0, 0, 800, 600) with a 225 by 90 control give the location (575,
            // 510).
            Location = new Point(bounds.Right - Width, bounds.Bottom - Height);
        }

        void INaviForm.SetInBounds(Rectangle rect)
        {
            // Left and top are clamped to 0 rather than to rect's own left and top; the right and
            // bottom checks run afterwards and win, e.g. Left 700 in an 800-wide rect gives Right
            // 925 and a new Left of 575.
            if (Left < 0)
            {
                Left = 0;
            }
            if (Right > rect.Right)
            {
                Left = (rect.Right - Width);
            }

            if (Top < 0)
            {
                Top = 0;
            }
            if (Bottom > rect.Bottom)
            {
                Top = (rect.Bottom - Height);
            }
        }

        Point INaviForm.Location
        {
            get { return Location; }
            set { Location = value; }
        }

        bool INaviForm.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        #endregion INaviForm implementation
    }
}
