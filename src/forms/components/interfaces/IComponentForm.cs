using System.Windows.Forms;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.forms.components.interfaces
{
    /// <summary>
    /// The editor dialog of one kind of page component: init hands it the component, which it
    /// changes in place when the dialog ends with OK.
    /// </summary>
    public interface IComponentForm<T>
    {
        void init(T comp, IComponentHost host);
        void setContent(string text);
        DialogResult ShowDialog(IWin32Window owner);
    }
}
