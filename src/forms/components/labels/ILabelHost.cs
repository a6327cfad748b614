namespace DORDANOR.forms.components.labels
{
    /// <summary>
    /// The window whose page calls back (window.external) when a label of an image is clicked.
    /// </summary>
    public interface ILabelHost
    {
        void LabelClick(int x, int y);
        void LabelDblClick(int x, int y);
    }
}
