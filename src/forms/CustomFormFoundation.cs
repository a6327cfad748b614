namespace DORDANOR.forms {
   using System;
   using System.Windows.Forms;
   using XmlHelper=DORDANOR.data.files.helpers.XmlHelper;
   using Reg=DORDANOR.data.registry.Reg;

   /// <summary>
   /// Base for dialogs. They share a static owner form that is brought back to the front whenever
   /// any of them hides or closes.
   /// </summary>
   public abstract class CustomFormFoundation : Form {
      /// <summary>
      /// A single owner for every dialog in the process. Null turns the reactivation off.
      /// </summary>
      private static System.Windows.Forms.Form _owner;
      #region Properties
      public static Form OwnerForm {
         get { return _owner; }
         set { _owner = value; }

      }
      #endregion

      #region Logic

      #region Move form to VisibleChanged
      protected override void OnVisibleChanged(EventArgs e) {
         base.OnVisibleChanged(e);
         // Reactivation runs on the owner's thread, and throws if the owner's handle no longer
         // exists. A dialog on another thread (a backup's progress on a worker) only posts it:
         // waiting for the owner's thread there deadlocks under Mono.
         if (!Visible && _owner != null) {
            activateOwner();
         }
      }
      #endregion

      #region Move form to FormClosing
      /// <summary>
      /// Closing also hides the form, so the owner may be activated twice. Both calls have the same
      /// effect.
      /// </summary>
      protected override void OnClosed(EventArgs e) {
         base.OnClosed(e);
         if (_owner != null) {
            activateOwner();
         }
      }

      private void activateOwner() {
         MethodInvoker activate = delegate() {
            _owner.BringToFront();
            _owner.Activate();
         };
         if (_owner.InvokeRequired)
            _owner.BeginInvoke(activate);
         else
            _owner.Invoke(activate);
      }
      #endregion

      #region Initializing of form

      protected abstract void InitializeForm(Panel panel);
      protected abstract void InitializeForm(Panel panel, bool customTitle);

      #endregion

      #region Ctrl-A handlers

      /// <summary>
      /// adds the CTRL-A select-all handler to every TextBox below the parent
      /// </summary>
      /// <param name="parent"></param>
      public static void AddCtrlAForEachTextBox(Control parent) {
         // Recurses into containers so that nested TextBoxes get the handler. Each call adds the
         // handler again, so calling this twice selects twice.
         foreach (Control ctrl in parent.Controls) {
            if (ctrl is TextBox) {
               ctrl.KeyUp += new KeyEventHandler(Ctrl_A_KeyUp);
            }
            if (ctrl.Controls.Count > 0) {
               AddCtrlAForEachTextBox(ctrl);
            }
         }
      }
      public static void Ctrl_A_KeyUp(object sender, KeyEventArgs e) {
         // Only Ctrl+A exactly matches. Ctrl+Shift+A and other combinations are ignored.
         if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control) {
            if (sender is System.Windows.Forms.TextBox) {
               ((TextBox) sender).SelectAll();
               return;
            }
            if (sender is System.Windows.Forms.ToolStripTextBox) {
               ((ToolStripTextBox) sender).SelectAll();
               return;
            }
            // A MaskedTextBox is not a TextBox, so the tree walk above never attaches the handler
            // to it. This branch is reached only when the handler is attached directly.
            if (sender is System.Windows.Forms.MaskedTextBox) {
               ((MaskedTextBox) sender).SelectAll();
               return;
            }
         }
      }
      #endregion

      #endregion
   }

}
