/*
 * Supplies a navigation-bar variant for systems with desktop composition, plus a factory that
 * chooses between it and the plain NaviForm. The variant marks its window composited and extends
 * the DWM frame over the whole client area. On paint it clears its buffer to transparent before
 * drawing the bar image and bubbles, where the base class copies the screen behind it.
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

    public class NaviFormVista : NaviForm
    {
        #region constants
        protected const int WS_EX_COMPOSITED = 0x02000000; //<-- paints all descendants of the window using double buffering.
        protected const int LWA_COLORKEY = 0x00000001;
        protected const int LWA_ALPHA = 0x00000002;
        #endregion

        #region dll imports
        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern bool SetLayeredWindowAttributes(
            IntPtr hwnd,		/* handle to window */
            uint crKey,			/* specifies color key */
            byte bAlpha,		/* value for opacity */
            uint dwFlags		/* FLAGS-BITMASK:  1 = crKey is valid; 2 = bAlpha is valid */
        );

        [StructLayout(LayoutKind.Sequential)]
        public struct MARGINS
        {
            public MARGINS(int val) {
                Left = val;
                Right = val;
                Top = val;
                Bottom = val;
            } // constructor
            public int Left, Right, Top, Bottom; 
        } 

        [DllImport("dwmapi.dll", PreserveSig = false)]
        
        private static extern void DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        [DllImport("dwmapi.dll", PreserveSig = false)]
        
        private static extern bool DwmIsCompositionEnabled();

        [DllImport("dwmapi.dll", PreserveSig = false)]
        public static extern void DwmEnableComposition(bool bEnable);
        #endregion

        #region Constructor
        /// <summary>Constructor</summary>
        protected NaviFormVista(Form parent, INavigation plan) : base(parent, plan) {
        } // Constructor
        #endregion
       
        public static INaviForm createInstance (Form parent, INavigation plan) {
            // Both the VistaSecurity check and a live composition check must pass. Otherwise the
            // plain NaviForm, which copies the screen behind itself, is returned.
            if (data.VistaSecurity.isVista && DwmIsCompositionEnabled()) {
                return new NaviFormVista(parent, plan);
            } else {
                return new NaviForm(parent, plan);
            }
        } // createInstance

        protected override void naviShown (object sender, System.EventArgs e) {
            int exStyle = NaviForm.GetWindowLong(Handle, GWL_EXSTYLE);
            // Adds WS_EX_COMPOSITED to the base bits. The base naviShown is not called, so its
            // style change is repeated here.
            exStyle = (exStyle | WS_EX_TOOLWINDOW | WS_EX_COMPOSITED) & ~WS_EX_APPWINDOW;
            NaviForm.SetWindowLong(Handle, GWL_EXSTYLE, exStyle);
            if (DwmIsCompositionEnabled()) {
                // Margins of -1 extend the frame into the entire client area.
                MARGINS Margins = new MARGINS(-1);
                DwmExtendFrameIntoClientArea(Handle, ref Margins);
            }
        } // naviShown

        protected override void OnPaint (PaintEventArgs e) {
            render();
        } // OnPaint

        /// <summary>
        /// Being private, this method hides NaviForm.render rather than overriding it. The base
        /// timer tick still calls the base method, and only OnPaint reaches this one.
        /// </summary>
        private void render () {
            try {
                if (this.gfxBuf == null) return;

                Rectangle rcRender, rcTarget;
                Graphics g = this.gfxBuf.Graphics;

                // Clearing to Color.Transparent takes the place of the base class's screen copy.
                // The buffer holds transparent pixels wherever the bar image and bubbles draw
                // nothing.
                g.Clear(Color.Transparent);

                rcTarget = formRectangle;

                rcRender = RectangleToScreen(rcTarget);

                g.CompositingMode = CompositingMode.SourceOver;
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                rcTarget = formRectangle;
                using (Image bar = Properties.Resources.zz_bar) {
                    g.DrawImage(bar, rcTarget, rcTarget, GraphicsUnit.Pixel);
                }
				btn1.Draw(g);
				btn2.Draw(g);
				btn3.Draw(g);

                //  WICHTIG: gepufferte Grafik-Darstellung aktualisieren
				this.gfxBuf.Render();
            } catch (Win32Exception wexc) {
                // Unlike the base render, this method logs a Win32Exception before the frame is
                // dropped.
                data.Txt.logException(wexc);
            }
        } // render
    } // class NaviFormVista
} // namespace DORDANOR.forms.navi.form
