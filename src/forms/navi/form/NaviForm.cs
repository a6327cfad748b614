/*
 * Shows a small, borderless, always-on-top navigation bar with three bubble buttons that floats
 * beside a parent window and is drawn entirely by hand. A timer copies the screen area beneath the
 * form into one BufferedGraphics surface, draws the bar image and the bubbles, and pushes the
 * frame to the window. Mouse handlers pass positions to the bubbles, turn released bubbles into
 * NaviHelper button calls, and drag the bar from a strip in its lower part. Focus goes back to the
 * parent after most input, and the timer hides the bar when neither window has focus.
 */
namespace DORDANOR.forms.navi.form
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using DORDANOR.forms.navi.interfaces;
    using DORDANOR.data.learn.plan.interfaces;
    using System.Drawing.Drawing2D;
    using System.Runtime.InteropServices;

    public class NaviForm : System.Windows.Forms.Form, INaviForm
    {
        #region dll imports
        [DllImport("user32", CharSet = CharSet.Auto)]
        protected static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32", CharSet = CharSet.Auto)]
        protected static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        /// <summary>
        /// These ex-style bits are used in naviShown. The tool-window bit is set and the app-window
        /// bit cleared, which keeps the bar off the taskbar.
        /// </summary>
        protected const int GWL_EXSTYLE = -20;
        protected const int WS_EX_TRANSPARENT = 0x00000020; //<-- The window should not be painted until sibling windows beneath it have been painted.
        protected const int WS_EX_TOOLWINDOW = 0x00000080; //<-- The window is intended to be used as a floating toolbar.
        protected const int WS_EX_APPWINDOW = 0x00040000;  //<-- The window should be temporarily forced onto the taskbar when the window is visible.
        protected const int WS_EX_LAYERED = 0x00080000; //<-- The window is a layered window. This style cannot be used if the window has a class style of either CS_OWNDC or CS_CLASSDC.
        #endregion
        #region Attributes
        /// <summary>
        /// True only while a left-button drag that began in the drag strip is in progress.
        /// naviMouseMove moves the form only while it is set.
        /// </summary>
        protected bool mouseDown;
        /// <summary>
        /// Holds the negated client coordinates of the press. Adding them to the screen cursor
        /// position gives the new top-left corner.
        /// </summary>
        protected System.Drawing.Point mouseOffset;
        /// <summary>
        /// The window the bar belongs to. It is reactivated after clicks and keys, and the timer
        /// hides the bar once neither it nor this form has focus.
        /// </summary>
        protected System.Windows.Forms.Form parent;
        protected NaviHelper helper;
        protected NaviFormBubble btn1, btn2, btn3;
        /// <summary>
        /// An off-screen surface covering the whole form. It is allocated once in the constructor
        /// and copied to gfxOrig by Render.
        /// </summary>
        protected BufferedGraphics gfxBuf;
        protected Graphics gfxOrig;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer renderTimer;
        #endregion

		#region Properties
        protected Rectangle formRectangle { 
            get { 
                return new Rectangle(0, 0, Width, Height);
            } 
        } // formRectangle
		#endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public NaviForm (System.Windows.Forms.Form parent, INavigation plan) {
            // With Opaque, UserPaint and the empty OnPaintBackground, Windows Forms erases nothing
            // itself. The built-in double buffer is off because gfxBuf does that job.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            this.SetStyle(ControlStyles.Opaque, true);

            InitializeComponent();
            this.parent = parent;

            // Erzeugen der Bubbles
            btn1 = new NaviFormBubble(0);
            btn2 = new NaviFormBubble(1);
            btn3 = new NaviFormBubble(2);

            // Button-Helper erzeugen
            helper = new NaviHelper(plan, this.btn1, this.btn2, this.btn3);
            helper.config = NaviHelper.CONFIGS.UNDEFINED_START;
            helper.defBtn = NaviHelper.TYPE.NONE;

            //gfxBuf Intitialisieren
            BufferedGraphicsContext ctx = BufferedGraphicsManager.Current;
            // This runs after InitializeComponent has set the 245x112 client size, so the buffer
            // matches the form at that moment. This class never allocates it again.
            ctx.MaximumBuffer = new Size (this.Width + 1, this.Height + 1);
            gfxOrig = this.CreateGraphics();
            gfxOrig.CompositingMode = CompositingMode.SourceOver;
            gfxBuf = ctx.Allocate(gfxOrig, formRectangle);
        } // constructor
        #endregion

        /// <summary>
        /// Runs once the window is first shown, when Handle exists. Setting WS_EX_TOOLWINDOW and
        /// clearing WS_EX_APPWINDOW keeps the bar off the taskbar and out of the Alt+Tab list.
        /// </summary>
        protected virtual void naviShown (object sender, System.EventArgs e) {
            int exStyle = GetWindowLong(Handle, GWL_EXSTYLE);
            exStyle = (exStyle | WS_EX_TOOLWINDOW) & ~WS_EX_APPWINDOW;
            SetWindowLong(Handle, GWL_EXSTYLE, exStyle);
        } // naviShown

        /// <summary>
        /// ein bißchen aufräumen
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // Any exception during cleanup, including one from base.Dispose, is logged and not
            // rethrown.
            try {
                if (disposing) {
                    // Stopping the timer first keeps later ticks from calling render after the
                    // bubbles and buffers below are released and set to null.
                    this.renderTimer.Enabled = false;
                    if (btn1 != null) {
                        btn1.Dispose();
                        btn1 = null;
                    }
                    if (btn2 != null) {
                        btn2.Dispose();
                        btn2 = null;
                    }
                    if (btn3 != null) {
                        btn3.Dispose();
                        btn3 = null;
                    }
                    if (gfxBuf != null) {
                        gfxBuf.Dispose();
                        gfxBuf = null;
                    }
                    if (gfxOrig != null) {
                        gfxOrig.Dispose();
                        gfxOrig = null;
                    }
                    if (this.components != null) {
                        this.components.Dispose();
                    }
                }
                base.Dispose(disposing);
            } catch (Exception exc) {
                data.Txt.logException(exc);
            }
        } // Dispose
        #region event handler methods
        /// <summary>
        /// Each bubble handler shows its bubble as pressed, then lets NaviHelper act on the
        /// matching button. naviMouseUp discards the returned result.
        /// </summary>
        private bool bubble1_Click () {
			btn1.Click(true);
			return helper.button1_Click();
        } // bubble1_Click

        private bool bubble2_Click () {
			btn2.Click(true);
			return helper.button2_Click();
        } // bubble2_Click

        private bool bubble3_Click () {
			btn3.Click(true);
			return helper.button3_Click();
        } // bubble3_Click

        /// <summary>
        /// Any key pressed while the bar has focus only reactivates the parent window.
        /// </summary>
        private void NaviForm_KeyDown (object sender, KeyEventArgs e) {
            this.parent.Activate();
        } // NaviForm_KeyDown
		#endregion

        /// <summary>
        /// Overridden without calling the base, so the Move event is not raised for this form.
        /// </summary>
        protected override void OnMove (EventArgs e) {
        } // OnMove

        /// <summary>
        /// Left empty so no background is erased. render covers the whole form itself.
        /// </summary>
        protected override void OnPaintBackground (PaintEventArgs e) {
        } // OnPaintBackground

		private void render () {
            // A Win32Exception, for example from the screen copy, drops the frame silently. Other
            // exceptions reach the timer tick.
            try {
                if (this.gfxBuf == null) return;
            
                Rectangle rcRender, rcTarget;
                Graphics g = this.gfxBuf.Graphics;
            
                rcTarget = formRectangle;

                rcRender = RectangleToScreen(rcTarget);
                // Copies the desktop pixels under the form into the buffer, so the bar image is
                // drawn over what lies behind the form and not over the Fuchsia back colour.
                g.CopyFromScreen(rcRender.Location, rcTarget.Location, rcTarget.Size, CopyPixelOperation.SourceCopy);
                g.CompositingMode = CompositingMode.SourceOver;
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
				rcTarget = this.formRectangle;
                // Using the same form rectangle as source and destination copies the bar pixel for
                // pixel with no scaling. The image is disposed after every frame.
                using (Image bar = Properties.Resources.zz_bar) {
                    g.DrawImage(bar, rcTarget, rcTarget, GraphicsUnit.Pixel);
                }
				btn1.Draw(g);
				btn2.Draw(g);
				btn3.Draw(g);

                //  WICHTIG: gepufferte Grafik-Darstellung aktualisieren
				this.gfxBuf.Render();
            } catch (Win32Exception) {
            }
        } // render

        private void renderTimer_Tick (object sender, System.EventArgs e) {
            // When neither window has focus, the bar is hidden and the timer stops. The timer
            // restarts only when INaviForm.Show enables it again.
            if (!this.parent.ContainsFocus && !this.ContainsFocus) {
                Visible = false;
                this.renderTimer.Enabled = false;
                return;
            }
            this.Visible = true;
            long timestamp;
            int dur;
            timestamp = System.DateTime.Now.Ticks;
			render();
            // The render time in ticks, times ten, becomes the next interval, limited to 20 to 100
            // ms. A 3-tick frame gives 30 ms, 1 tick gives 20 and 15 ticks gives 100.
            timestamp = System.DateTime.Now.Ticks - timestamp;
            dur = ((int) timestamp) * 10;
			#region normalize
	        if (dur <= 20) dur = 20;
	        if (dur > 100) dur = 100;
	        if (this.renderTimer.Interval != dur) {
	            this.renderTimer.Interval = dur;
	        }
			#endregion
        } // renderTimer_Tick
        #region INaviForm Members

        NaviHelper.CONFIGS INaviForm.Config {
            get { return this.helper.config; }
            set { this.helper.config = value; }
        } // P:INaviForm.config

        NaviHelper.TYPE INaviForm.Default {
            get { return this.helper.defBtn; }
            set { this.helper.defBtn = value; }
        } // P:INaviForm.defBtn

        void INaviForm.Show () {
            // Bubbles are reset to unpressed and the timer restarts the render loop. The parent is
            // then reactivated so that showing the bar does not take its focus.
            if (Disposing) {
                return;
            }

            this.renderTimer.Enabled = true;
			this.btn1.Click(false);
			this.btn2.Click(false);
			this.btn3.Click(false);
			base.Show();
            this.parent.Activate();
        } // INaviForm::Show

        void INaviForm.Hide () {
            if (Disposing) {
                return;
            }

            this.renderTimer.Enabled = false;
            Hide();
        } // INaviForm.Hide

        bool INaviForm.Focus () {
            return Focus();
        } // INaviForm.Focus

        void INaviForm.Reconfigure () {
            this.helper.Reconfigure();
        } // INaviForm.Reconfigure

        bool INaviForm.KeyPressed (Keys key) {
            // Keys go to NaviHelper only while the bar is visible. Otherwise the method returns
            // false.
            if (!this.Visible) return false;
            return this.helper.keyPressed(key);
        } // INaviForm.KeyPressed

        void INaviForm.SetInRightBottom (Rectangle bounds) {
            // Aligns the form's bottom-right corner with the bounds. With Right 1024, Bottom 768
            // and the 245x112 form, Location becomes (779, 656).
            this.Location = new Point(bounds.Right - this.Width, bounds.Bottom - this.Height);
        } // INaviForm.SetInRightBottom

        void INaviForm.SetInBounds (Rectangle rect) {
            // Left and top are limited to 0, not to rect's own left and top, while right and
            // bottom are limited to rect. With rect.Right 1024 and Left 900, the 245-wide form
            // moves to Left 779.
            if(Left < 0) Left = 0;
            if(Right > rect.Right) Left = rect.Right - Width;
            if(Top < 0) Top = 0;
            if(Bottom > rect.Bottom) Top = rect.Bottom - Height;
        } // INaviForm.SetInBounds
        #endregion
        #region Windows-Forms-Designer generated code
        private void InitializeComponent () {
            this.components = new System.ComponentModel.Container();
            this.renderTimer = new System.Windows.Forms.Timer(this.components);
            SuspendLayout();
            // 
            // renderTimer
            // 
            this.renderTimer.Interval = 20;
            this.renderTimer.Tick += new System.EventHandler(this.renderTimer_Tick);
            // 
            // NaviForm
            //
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = Color.Fuchsia;
            ClientSize = new System.Drawing.Size(245, 112);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NaviForm";
            Opacity = 0.97;
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "NaviButtonsForm";
            TopMost = true;
            MouseUp += new MouseEventHandler(naviMouseUp);
            Shown += new System.EventHandler(naviShown);
            MouseDown += new MouseEventHandler(naviMouseDown);
            MouseLeave += new System.EventHandler(naviMouseLeave);
            MouseMove += new MouseEventHandler (naviMouseMove);
            KeyDown += new KeyEventHandler(this.NaviForm_KeyDown);
            ResumeLayout(false);
        } // InitializeComponent
        #endregion

		#region mouse handlers

	    private void naviMouseMove (object sender, MouseEventArgs e) {
	        Point p;
	        if (mouseDown) {
	            p = Control.MousePosition;
	            // The negated press offset plus the screen cursor gives the target top-left. A
	            // press at (50, 70) with the cursor at screen (400, 300) gives (350, 230), which
	            // goes to helper.SetLocation with this form and the parent.
	            p.Offset(mouseOffset);
	            helper.SetLocation(p, this,parent);
	        }
	        // The bubbles get every move in client coordinates, whether a drag is running or not.
	        btn1.MouseMove(e.Location);
	        btn2.MouseMove(e.Location);
	        btn3.MouseMove(e.Location);
		} // naviMouseMove

        private void naviMouseDown (object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                this.mouseOffset = new Point();
                this.mouseOffset.X = -(e.X);
                this.mouseOffset.Y = -(e.Y);
                // A drag starts only in the strip where y is from 66 to 89 and x is below 225. A
                // press at (100, 70) starts one; presses at (230, 70) or (100, 40) do not. The
                // offset is stored for any left press.
                if ((e.Y >= 66) && (e.Y < (66+24)) && (e.X < (146+79))) mouseDown = true;
                btn1.MouseDown(e.Location);
                btn2.MouseDown(e.Location);
                btn3.MouseDown(e.Location);
            }
        } // naviMouseDown

        private void naviMouseUp (object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                if (mouseDown) {
                    mouseDown = false;
                }
                // Each bubble tests the release point, and a hit runs its click handler.
                if (this.btn1.MouseUp(e.Location)) this.bubble1_Click();
                // Exit closes the windows, this one too, and disposes its bubbles.
                if (IsDisposed) return;
                if (this.btn2.MouseUp(e.Location)) this.bubble2_Click();
                if (this.btn3.MouseUp(e.Location)) this.bubble3_Click();
            }
            // Runs for any mouse button, so the parent gets focus back after every release.
            this.parent.Activate();
        } // naviMouseUp

        private void naviMouseLeave (object sender, System.EventArgs e) {
            // Point.Empty is passed as the pointer position once the mouse leaves the form.
            btn1.MouseMove(Point.Empty);
            btn2.MouseMove(Point.Empty);
            btn3.MouseMove(Point.Empty);
        } // naviMouseLeave
        #endregion

        #region INaviForm Members

		Point DORDANOR.forms.navi.interfaces.INaviForm.Location
		{
			get { return Location; }
			set { Location = value; }
		} // P:DORDANOR.forms.navi.interfaces.INaviForm.Location
		bool DORDANOR.forms.navi.interfaces.INaviForm.Visible
		{
			get { return Visible; }
			set { Visible = value; }
		} // P:DORDANOR.forms.navi.interfaces.INaviForm.Visible
        void DORDANOR.forms.navi.interfaces.INaviForm.Close() {
            Close();
        }

        #endregion
    } // class NaviForm
} // namespace DORDANOR.forms.navi.form
