/*
 * Gives a dialog a borderless, slightly transparent look with a painted title strip, its own close
 * button and mouse dragging, unless personal settings turn custom borders off, in which case a
 * plain fixed dialog frame is used. InitializeForm takes the form's main panel and must run after
 * that panel's controls exist, since it moves them and hooks their mouse events. The drag handlers
 * share mouseDown and mouseOffset. The Text override keeps the painted title label in step with
 * the form caption.
 */
namespace DORDANOR.forms {
    using System;
    using System.Windows.Forms;
    using DORDANOR.data.registry;
    using System.Drawing;
    using DORDANOR.Properties;
    public class CustomForm : CustomFormFoundation {
        /// <summary>
        /// True between a left-button press and release on the panel or a hooked label or group
        /// box; panelMouseMove moves the form only while it is set.
        /// </summary>
        private bool mouseDown;
        /// <summary>
        /// Negated click point, added to the screen cursor position to get the new form location.
        /// </summary>
        private Point mouseOffset;
        private PictureBox xBtn;
        private Label label1;
        /// <summary>
        /// Default entry: always builds the custom title strip, then calls AddCtrlAForEachTextBox
        /// on the panel once the layout is done.
        /// </summary>
        protected override void InitializeForm(Panel panel) {
            InitializeForm(panel, true);
            AddCtrlAForEachTextBox(panel);
        }
        protected override void InitializeForm(Panel panel, bool customTitle) {
            this.SuspendLayout();
            // The custom look applies when no personal settings are loaded or when they ask for
            // custom borders; otherwise the else branch keeps a standard fixed dialog frame.
            if (Reg.personal == null || Reg.personal.customWinBorders) {
                base.Opacity = 0.95;
                base.FormBorderStyle = FormBorderStyle.None;
                base.MaximizeBox = false;
                base.MinimizeBox = false;
                base.ShowIcon = false;
                base.ShowInTaskbar = false;
                panel.BackColor = Color.FromArgb(226, 227, 229);
                panel.BorderStyle = BorderStyle.FixedSingle;
                panel.MouseDown += new MouseEventHandler(this.panelMouseDown);
                panel.MouseMove += new MouseEventHandler(this.panelMouseMove);
                panel.MouseUp += new MouseEventHandler(this.panelMouseUp);
                if (customTitle) {
                    // 0x22 is 34 pixels. The form grows by the height of the painted title strip,
                    // and the loop below pushes top-anchored controls down by the same amount so
                    // they sit below it.
                    this.Height += 0x22;
                    panel.BackgroundImage = Resources.zz_window;
                    panel.BackgroundImageLayout = ImageLayout.None;
                }
                foreach (Control control in panel.Controls) {
                    if (customTitle && (control.Anchor & AnchorStyles.Top) != AnchorStyles.None) {
                        control.Top += 0x22;
                    }
                }
                // The close button is built only when ControlBox is set, because the borderless
                // form has no native close box.
                if (base.ControlBox) {
                    this.xBtn = new PictureBox();
                    this.xBtn.BackColor = Color.Transparent;
                    this.xBtn.Image = Resources.close_button1;
                    this.xBtn.MouseEnter += new EventHandler(this.xBtn_MouseEnter);
                    this.xBtn.MouseLeave += new EventHandler(this.xBtn_MouseLeave);
                    this.xBtn.MouseDown += new MouseEventHandler(this.xBtn_MouseDown);
                    this.xBtn.MouseUp += new MouseEventHandler(this.xBtn_MouseUp);
                    this.xBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    this.xBtn.Width = 0xf;
                    this.xBtn.Height = 14;
                    // Placed 30 pixels in from the right of the form width at this point, which
                    // already includes the title growth, and anchored top-right so it stays in the
                    // corner when the form resizes.
                    this.xBtn.Left = this.Width - 30;
                    this.xBtn.Top = 12;
                    panel.Controls.Add(this.xBtn);
                    this.xBtn.BringToFront();
                }
                if (customTitle) {
                    this.label1 = new Label();
                    this.label1.Left = 0x18;
                    this.label1.Top = 8;
                    this.label1.BackColor = Color.Transparent;
                    this.label1.ForeColor = Color.White;
                    this.label1.AutoSize = true;
                    this.label1.Name = "CustomTitle";
                    this.label1.Font = new Font("Microsoft Sans Serif", 10f);
                    this.label1.Text = base.Text;
                    panel.Controls.Add(this.label1);
                    this.label1.BringToFront();
                }
                // Runs after the title label is added, so that label also gets the drag handlers;
                // the PictureBox close button is not hooked, so pressing it never starts a drag.
                foreach (Control control2 in panel.Controls) {
                    if ((control2 is Label) || (control2 is GroupBox)) {
                        control2.MouseDown += new MouseEventHandler(this.panelMouseDown);
                        control2.MouseMove += new MouseEventHandler(this.panelMouseMove);
                        control2.MouseUp += new MouseEventHandler(this.panelMouseUp);
                    }
                }
                this.AutoSize = true;
                panel.AutoSize = true;
            }
            else {
                base.Opacity = 1.0;
                base.FormBorderStyle = FormBorderStyle.FixedDialog;
                base.MaximizeBox = false;
                base.MinimizeBox = false;
                base.ShowIcon = false;
                base.ShowInTaskbar = false;
            }
            this.ResumeLayout();
        }
        /// <summary>
        /// The hover image returns on release. A modal form closes by setting DialogResult to
        /// Cancel, while a modeless one is only hidden, not disposed, so it can be shown again.
        /// </summary>
        private void xBtn_MouseUp(object sender, MouseEventArgs e) {
            this.xBtn.Image = Resources.close_button2;
            if (base.Modal) {
                base.DialogResult = DialogResult.Cancel;
            }
            else {
                base.Hide();
            }
        }
        private void xBtn_MouseDown(object sender, MouseEventArgs e) {
            this.xBtn.Image = Resources.close_button3;
        }
        private void xBtn_MouseLeave(object sender, EventArgs e) {
            this.xBtn.Image = Resources.close_button1;
        }
        /// <summary>
        /// close_button1 is the idle image, close_button2 the hover image and close_button3 the
        /// pressed image.
        /// </summary>
        private void xBtn_MouseEnter(object sender, EventArgs e) {
            this.xBtn.Image = Resources.close_button2;
        }
        /// <summary>
        /// Places the form so the clicked point stays under the cursor: new Location =
        /// Control.MousePosition + mouseOffset.
        /// </summary>
        protected void panelMouseMove(object sender, MouseEventArgs e) {
            if (this.mouseDown) {
                Point mousePosition = Control.MousePosition;
                mousePosition.Offset(this.mouseOffset);
                base.Location = mousePosition;
            }
        }
        /// <summary>
        /// Stores the negated click point, shifted by one pixel and, for a label or group box, by
        /// that control's Location. Example: a click at (3,2) on a label at (24,8) gives
        /// (4,3)+(24,8) = (28,11), so mouseOffset is (-28,-11), and a cursor at screen (500,300)
        /// moves the form to (472,289).
        /// </summary>
        protected void panelMouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                this.mouseDown = true;
                this.mouseOffset = new Point();
                Point point = new Point(e.X, e.Y);
                point.Offset(1, 1);
                Control control = sender as Control;
                if ((control is Label) || (control is GroupBox)) {
                    point.Offset(control.Location);
                }
                this.mouseOffset.X = -point.X;
                this.mouseOffset.Y = -point.Y;
            }
        }
        protected void panelMouseUp(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                this.mouseDown = false;
            }
        }
        /// <summary>
        /// Setting Text also updates the painted title label when it exists; label1 stays null
        /// without a custom title, so then only the native caption changes.
        /// </summary>
        public override string Text {
            get {
                return base.Text;
            }
            set {
                base.Text = value;
                if (this.label1 != null) {
                    this.label1.Text = value;
                }
            }
        }
    }
}
