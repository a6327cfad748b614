using System.Windows.Forms;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.forms.components.interfaces
{
    /// <summary>
    /// Dialog that edits one component in place: init hands it the component and its host,
    /// setContent the text selected when the component was inserted.
    /// </summary>
    public interface IComponentForm<TC> where TC : AnyComponent
    {
        void init(TC comp, IComponentHost host);
        void setContent(string text);
        DialogResult ShowDialog(IWin32Window owner);
    }
}
