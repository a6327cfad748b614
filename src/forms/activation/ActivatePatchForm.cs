/*
 * Reuses the course activation dialog unchanged and adds Reset, which empties the serial box.
 */
namespace DORDANOR.forms.activation
{
    public class ActivatePatchForm : ActivateCourseForm
    {
        public ActivatePatchForm(short prodId, string courseName)
            : base(prodId, courseName)
        {
        }

        public void Reset()
        {
            SerialBox.Text = "";
        }
    }
}
