/*
 * Lets the user edit the text labels laid over one picture, working on a copy of the label
 * collection until OK is pressed. The picture and its labels are rendered as generated HTML in the
 * embedded browser, and each label's script calls back into LabelClick with its coordinates.
 * LabelClick looks the label up and shows a matching LabelCtrl overlay. It also loads the
 * side-panel editors, which write every change straight into that control's label. Every add,
 * delete or selection rebuilds the HTML with loadHtml, and each load re-attaches the document
 * click handler. That handler, together with the hideLabel flag, hides the overlay when the user
 * clicks away from a label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.components;
using DORDANOR.visualize.helpers;
using DORDANOR.data.files.helpers;
using DORDANOR.data.course;

namespace DORDANOR.forms.components.labels
{
    public partial class LabelsForm : CustomForm, ILabelHost
    {
        #region Members
        
        /// <summary>
        /// Media file whose labels are edited; it decides the HTML content and is the source for
        /// getImageSize.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Supplies the temp storage paths and the current resolution used for rendering and
        /// scaling.
        /// </summary>
        private IComponentHost host;
        /// <summary>
        /// Component whose labels collection is edited; its scaleBase also scales the browser size.
        /// </summary>
        private GfxComponent result;

        /// <summary>
        /// The component's own collection, which is only rewritten in bOK_Click, so Cancel leaves
        /// it as it was.
        /// </summary>
        private LabelTagCollection labelsOrig;
        /// <summary>
        /// Working collection that every edit, add and delete goes to and that the HTML is built
        /// from.
        /// </summary>
        private LabelTagCollection labelsCopy;

        // Dynamic label cotrols - used in label editing
        private LabelCtrl ctrl;
        /// <summary>
        /// One hidden LabelCtrl per label in labelsCopy, matched to its label by reference; ctrl
        /// points at whichever one is shown.
        /// </summary>
        private List<LabelCtrl> ctrls;

        // Used to stop form's controls updating when the form is being initialized.
        private bool stopRefresh;

        // If the user has clicked on a label, prevents the label's webbrowser possessing focus and therefore hiding the label (on LostFocus event).
        private bool hideLabel;

        // Size of image
        private Size imageSize;

        #endregion

        #region Framework overrides
        /// <summary>
        /// Constructor
        /// </summary>
        public LabelsForm(IComponentHost host, string fileName, GfxComponent result) : base() {
            
            // Must run before the fields below are used, because the later calls touch webBrowser
            // and the editor controls.
            InitializeComponent();

            // host and fileName must be set before getImageSize and loadHtml, which read them.
            this.host = host;
            this.result = result;
            this.fileName = fileName;

            // Load the gfx.tag.labels object and take a copy of it in case the users cancels the dialog
            labelsOrig = result.labels;
            // From here on, edits go only to labelsCopy.
            labelsCopy = new LabelTagCollection(result.labels);

            // Get image size
            imageSize = getImageSize();

            // Add javascript to labels to communicate back to the form
            webBrowser.ObjectForScripting = this;
            // The script handlers pass the label's X,Y as its identity; LabelClick finds the label
            // again through labelsCopy.Get(x, y).
            foreach (TagLabel lab in labelsCopy) {
                lab.OnClick    = String.Format("window.external.LabelClick({0},{1});", lab.X, lab.Y);
                lab.OnDblClick = String.Format("window.external.LabelDblClick({0},{1});", lab.X, lab.Y);
            }
            
            // Load HTML
            loadHtml();

            // Assign click event to webpage for label control stuff (Mono's browser has no document)
            if (webBrowser.Document != null)
                webBrowser.Document.Click += new HtmlElementEventHandler(webBrowser_DocumentClick);

            // Re-enable control updates
            stopRefresh = false;
            
            // Flags
            hideLabel = false;

            // Prepare label controls
            ctrl = null;
            // Controls are built after the HTML is loaded; each stays hidden until its label is
            // clicked.
            ctrls = new List<LabelCtrl>();
            loadLabelControls();
        }
        #endregion

        #region Event Handlers
        // Close form events
        private void bOK_Click(object sender, EventArgs e) {
            // Replaces the component's labels with the edited set in the copy's order; Cancel
            // skips this because it has no click handler.
            labelsOrig.Clear();
            foreach (TagLabel tl in labelsCopy) {
                labelsOrig.Add(tl);
            }
        }
        // Add new m/c
        private void bAddNew_Click(object sender, EventArgs e) {
            // Places the new label at the centre of the browser, converted from pixels to a
            // percentage location relative to the browser size.
            Point pt = TagLabel.PxToPercentageLocation(webBrowser.Width / 2, webBrowser.Height / 2, webBrowser.Size);
            TagLabel lab = new TagLabel(pt.X, pt.Y, 0, 2, "abc...");
            // The same callback scripts as the labels set up in the constructor, so the new label
            // is clickable once the HTML is rebuilt.
            lab.OnClick = String.Format("window.external.LabelClick({0},{1});", lab.X, lab.Y);
            lab.OnDblClick = String.Format("window.external.LabelDblClick({0},{1});", lab.X, lab.Y);
            
            // The label joins the working set only; it reaches the component on OK.
            labelsCopy.Add(lab);

            // Add the control
            addCtrlLabel(lab);

            // Rebuild HTML
            loadHtml();
        }
        // Delete this m/c
        private void bDelete_Click(object sender, EventArgs e) {

            // Does nothing until a label has been selected, since ctrl is set only by
            // showLabelCtrl.
            if (ctrl != null) {
                if (ctrl.Label != null) {

                    // Remove the label
                    labelsCopy.Remove(ctrl.Label);
                    // Removes the control from ctrls before it is disposed, so later show or add
                    // passes never see a disposed control.
                    removeLabelCtrl(ctrl.Label);

                    // Dispose of the control
                    ctrl.Dispose();
                    // With ctrl null, the editor handlers ignore input until another label is
                    // selected.
                    ctrl = null;

                    // Disbale editing options
                    panelEdit.Enabled = false;

                    // Rebuild HTML
                    loadHtml();
                }
            }
        }

        // Clicked somewhere on the form outside the control area
        void webBrowser_DocumentClick(object sender, HtmlElementEventArgs e) {

            // Remove control unless the user clicked on another label control
            if (hideLabel) {
                // Hiding the overlay and rebuilding the HTML brings the label back into the
                // rendered page, because LabelClick rendered it hidden.
                if (ctrl != null) {
                    if (ctrl.Visible) {
                        panelEdit.Enabled = false;
                        ctrl.Visible = false;
                        loadHtml();
                    }
                }
            }
            // LabelClick clears this flag, so a document click that comes with a label click keeps
            // the overlay; re-arming it here makes the next click elsewhere hide it.
            hideLabel = true;
        }

        // Set size of webpage once loaded
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
            // An empty image size yields an empty browser size; the designer's 20x20 MinimumSize
            // still applies.
            Size s = imageSize;
            if (result.scaleBase > 0) {
                // Both dimensions scale by the same width ratio. For example, 800x600 with
                // scaleBase 1024 and a resolution width of 1280 gives 1000x750, using integer
                // division after the multiply.
                s.Width  = (s.Width  * Resolutions.getWidth(host.resolution)) / result.scaleBase;
                s.Height = (s.Height * Resolutions.getWidth(host.resolution)) / result.scaleBase;
            }
            webBrowser.Size = s;

            // Each loadHtml replaces the document, so the click handler is attached to the new one
            if (webBrowser.Document != null) {
                // Removing first keeps a single subscription if the same document completes more
                // than once; removing a handler that is not attached does nothing.
                webBrowser.Document.Click -= new HtmlElementEventHandler(webBrowser_DocumentClick);
                webBrowser.Document.Click += new HtmlElementEventHandler(webBrowser_DocumentClick);
            }
        }

        // Clicked on the splitcontainer1.panel1 (picture side)
        private void splitContainer_Panel1_Click(object sender, EventArgs e) {
            // Clicks beside the browser are treated as clicks on empty page space; the handler
            // never reads its event args, so null is accepted.
            webBrowser_DocumentClick(webBrowser, null);
        }

        /// <summary>
        /// Label was clicked, show the cursor
        /// </summary>
        public void LabelClick(int x, int y) { // called from HTML via javascript
            // Runs as a script callback, so any error is shown in a message box with its stack
            // trace instead of being left to the script side.
            try {
                hideLabel = false;
                // Lookup is by the coordinates baked into the label's OnClick script; a null
                // result means nothing is shown.
                TagLabel lab = labelsCopy.Get(x, y);
                if (lab != null) {
                    showLabelCtrl(lab);

                    // Rebuild HTML
                    lab.Visible = false;
                    // The label is hidden only while loadHtml builds the page string, so the page
                    // shows the overlay in its place while the label stays visible in the saved
                    // data.
                    loadHtml();
                    lab.Visible = true;

                    // Called after showLabelCtrl, so ctrl is already this label's control when the
                    // editors are filled.
                    setLabelProperties(lab);
                }
            }
            catch (Exception e) { System.Windows.Forms.MessageBox.Show(e.Message + e.StackTrace); }
        }

        /// <summary>
        /// Label was dbl clicked, edit contents
        /// </summary>
        public void LabelDblClick(int x, int y) { // called from HTML via javascript
            
        }

        /// <summary>
        /// Set all label editing controls and update the label control to match the changes
        /// </summary>
        /// <param name="lab"></param>
        private void setLabelProperties(TagLabel lab) {
            if (lab == null) {
                return;
            }

            // Blocks the editor change handlers, which would otherwise write each value back into
            // ctrl.Label while the controls are filled.
            stopRefresh = true;
            // Set form properties
            tbLabelText.Text = lab.Text;
            // Assigning a NumericUpDown value outside its Minimum/Maximum throws (opacity's
            // minimum is 5); from LabelClick this ends in its catch.
            numLabelPadding.Value = lab.Padding;
            numLabelBorderThickness.Value = lab.Border;
            numLabelOpacity.Value = lab.Opacity;
            cbLabelBgTransparent.Checked = lab.BgTransparent;
            if (lab.ArrowType != LabelArrow.TYPE.NONE) {
                // The combo items are matched by the upper-cased type name; if no item matches,
                // FindStringExact returns -1, which clears the selection.
                cbArrow.SelectedIndex = cbArrow.FindStringExact(LabelArrow.TypeToString(lab.ArrowType).ToUpper());
            }
            else {
                // Index 0 stands for no arrow, matching cbArrow_SelectedIndexChanged.
                cbArrow.SelectedIndex = 0;
            }
            if (lab.BgColor.Trim() != string.Empty) {
                // Blank colour strings fall back to white background and black border, which are
                // the designer's defaults for these buttons.
                bLabelBgColor.BackColor = HTMLHelper.HTMLColorToColor(lab.BgColor);
            }
            else {
                bLabelBgColor.BackColor = Color.White;
            }
            if (lab.BorderColor.Trim() != string.Empty) {
                bLabelBorderColor.BackColor = HTMLHelper.HTMLColorToColor(lab.BorderColor);
            }
            else {
                bLabelBorderColor.BackColor = Color.Black;
            }
            stopRefresh = false;

            // Enable form
            panelEdit.Enabled = true;
        }
        #endregion

        #region Label Editor Control Event Handlers
        /// <summary>
        /// Update label contents/settings
        /// </summary>
        private void tbLabelText_TextChanged(object sender, EventArgs e) {
            // True only while setLabelProperties fills the controls; this guard is repeated in
            // every handler below.
            if (stopRefresh) {
                return;
            }
            if (ctrl != null) {
                if (ctrl.Label != null) {
                    ctrl.Label.Text = tbLabelText.Text;
                    // Each handler ends by putting the control back into MOVE mode after changing
                    // its label.
                    ctrl.SetMode(LabelCtrl.CTRL_MODE.MOVE);
                }
            }
        }
        /// <summary>
        /// The decimal value is truncated to int when stored on the label.
        /// </summary>
        private void numLabelPadding_ValueChanged(object sender, EventArgs e) {
            if (stopRefresh) {
                return;
            }
            if (ctrl != null) {
                if (ctrl.Label != null) {
                    ctrl.Label.Padding = (int)numLabelPadding.Value;
                    ctrl.SetMode(LabelCtrl.CTRL_MODE.MOVE);
                }
            }
        }
        private void numLabelBorderThickness_ValueChanged(object sender, EventArgs e) {
            if (stopRefresh) {
                return;
            }
            if (ctrl != null) {
                if (ctrl.Label != null) {
                    ctrl.Label.Border = (int)numLabelBorderThickness.Value;
                    ctrl.SetMode(LabelCtrl.CTRL_MODE.MOVE);
                }
            }
        }
        private void numLabelOpacity_ValueChanged(object sender, EventArgs e) {
            if (stopRefresh) {
                return;
            }
            if (ctrl != null) {
                if (ctrl.Label != null) {
                    ctrl.Label.Opacity = (int)numLabelOpacity.Value;
                    ctrl.SetMode(LabelCtrl.CTRL_MODE.MOVE);
                }
            }
        }
        /// <summary>
        /// Index 0 means no arrow; any other item's display text is parsed back into an arrow type.
        /// </summary>
        private void cbArrow_SelectedIndexChanged(object sender, EventArgs e) {
            if (stopRefresh) {
                return;
            }
            if (ctrl != null) {
                if (ctrl.Label != null) {
                    if (cbArrow.SelectedIndex > 0) {
                        ctrl.Label.ArrowType = LabelArrow.TypeFromString(cbArrow.SelectedItem.ToString());
                    }
                    else {
                        ctrl.Label.ArrowType = LabelArrow.TYPE.NONE;
                    }
                    ctrl.SetMode(LabelCtrl.CTRL_MODE.MOVE);
                }
            }
        }
        private void cbLabelBgTransparent_CheckedChanged(object sender, EventArgs e) {
            if (stopRefresh) {
                return;
            }
            if (ctrl != null) {
                if (ctrl.Label != null) {
                    ctrl.Label.BgTransparent = cbLabelBgTransparent.Checked;
                    ctrl.SetMode(LabelCtrl.CTRL_MODE.MOVE);
                }
            }
        }

        /// <summary>
        /// The dialog opens on the button's current colour; the label stores the HTML colour string
        /// and the button shows the chosen colour.
        /// </summary>
        private void bLabelBgColor_Click(object sender, EventArgs e) {
            if (stopRefresh) {
                return;
            }
            if (ctrl != null) {
                if (ctrl.Label != null) {

                    using (ColorDialog colorDialog = new ColorDialog()) {
                        colorDialog.Color = bLabelBgColor.BackColor;
                        if (DialogResult.OK == colorDialog.ShowDialog()) {
                            ctrl.Label.BgColor = HTMLHelper.ColorToHTMLColor(colorDialog.Color);
                            bLabelBgColor.BackColor = colorDialog.Color;
                            ctrl.SetMode(LabelCtrl.CTRL_MODE.MOVE);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Works the same way as the background colour button, but for the border colour.
        /// </summary>
        private void bLabelBorderColor_Click(object sender, EventArgs e) {
            if (stopRefresh) {
                return;
            }
            if (ctrl != null) {
                if (ctrl.Label != null) {

                    using (ColorDialog colorDialog = new ColorDialog()) {
                        colorDialog.Color = bLabelBorderColor.BackColor;
                        if (DialogResult.OK == colorDialog.ShowDialog()) {
                            ctrl.Label.BorderColor = HTMLHelper.ColorToHTMLColor(colorDialog.Color);
                            bLabelBorderColor.BackColor = colorDialog.Color;
                            ctrl.SetMode(LabelCtrl.CTRL_MODE.MOVE);
                        }
                    }
                }
            }
        }
        #endregion
        
        #region Private Methods - Control Edit Wrapper
        // Create the label user controls to allow editing
        private void loadLabelControls() {

            // Clearing first means a second call does not duplicate controls; the controls
            // themselves are not disposed here.
            ctrls.Clear();
            foreach (TagLabel lab in labelsCopy) {
                LabelCtrl labCtrl = new LabelCtrl(host, webBrowser, lab);
                labCtrl.Visible = false;
                ctrls.Add(labCtrl);
            }

        }

        // Show a label user control and hide all others
        private void showLabelCtrl(TagLabel lab) {
            // Exactly the control whose label is this same object is shown; if none matches, ctrl
            // keeps its previous value.
            if (ctrls.Count == 0) {
                return;
            }
            for (int i=0; i < ctrls.Count; i++) {
                LabelCtrl labCtrl = ctrls[i];
                if (labCtrl.Label == lab) {
                    labCtrl.Visible = true;
                    labCtrl.SetMode(LabelCtrl.CTRL_MODE.MOVE);
                    labCtrl.BringToFront();
                    ctrl = labCtrl;
                }
                else {
                    labCtrl.Visible = false;
                }
            }
        }
        // Remove a label user control

        private void removeLabelCtrl(TagLabel lab) {
            // Returns right after removing the first match, so the list is never walked after
            // being changed.
            if (ctrls.Count == 0) {
                return;
            }
            for (int i=0; i < ctrls.Count; i++) {
                LabelCtrl labCtrl = ctrls[i];
                if (labCtrl.Label == lab) {
                    ctrls.Remove(labCtrl);
                    return;
                }
            }
            
        }
        // Add a label control to the dynamic list if it doesnt already exist
        // Used to add user-defined controls
        private void addCtrlLabel(TagLabel lab) {
            // Reference match on the label prevents two controls for one label.
            for (int i = 0; i < ctrls.Count; i++) {
                LabelCtrl labCtrl = ctrls[i];
                if (labCtrl.Label == lab) {
                    return;
                }
            }
            LabelCtrl newCtrl = new LabelCtrl(host, webBrowser, lab);
            newCtrl.Visible = false;
            ctrls.Add(newCtrl);
        }
        #endregion

        #region Private methods - html and image stuff
        /// <summary>
        /// Create new HTML for labels
        /// </summary>
        private void loadHtml() {
            // Backticks stand in for double quotes while building and are swapped back at the end.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<html xmlns=`http://www.w3.org/1999/xhtml` xml:lang=`en`>");
            sb.AppendLine("<head>");
            sb.AppendLine("<title>SyroTro</title>");
            // The base URL points at the storage temp folder, so the relative image src below
            // resolves inside it.
            sb.AppendFormat("<base href=`{0}\\`/>", host.data.storage.tempPath);
            sb.AppendLine("<meta http-equiv=`Content-Type` content=`text/html; charset=utf-8`/>");
            sb.AppendLine("<style type=`text/css`>");
            sb.AppendLine("  body { margin: 0px 0px 0px 0px; padding: 0px 0px 0px 0px; }");
            sb.AppendLine("</style>");
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");
            // Only image files render content; any other type leaves the body empty.
            switch (Media.getFileType(fileName)) {
                case Media.TYPE.IMAGE:  // only using images for now
                    TagLabeledImg img = new TagLabeledImg("gfx", host, labelsCopy);
                    img.src = host.data.storage.getTempFileRelative(fileName, false);
                    img.width = imageSize.Width;
                    img.height = imageSize.Height;
                    img.scaleBase = result.scaleBase;
                    sb.Append(img);
                    break;
            }
            sb.Append("</body></html>");
            // Setting DocumentText replaces the document and later raises DocumentCompleted, where
            // sizing and the click handler are applied.
            webBrowser.DocumentText = sb.ToString().Replace("`", "\"");
        }
        /// <summary>
        /// Get the size of the picture file
        /// </summary>
        private Size getImageSize() {
            // A null path or an unreadable image both give Size.Empty.
            string path = host.data.storage.getTempFileAbsolute(fileName, false);
            if (path == null) {
                return Size.Empty;
            }
            using (ImageInfo inf = new ImageInfo(path)) {
                if (inf.check()) {
                    int imgWidth = inf.Width;
                    int imgHeight = inf.Height;
                    return new Size(imgWidth, imgHeight);
                }
            }
            return Size.Empty;
        }
        #endregion
    }
}
