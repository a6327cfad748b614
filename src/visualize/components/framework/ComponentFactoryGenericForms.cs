using System;
using System.Windows.Forms;
using DORDANOR.forms.components.interfaces;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.visualize.components.framework
{
    public static partial class ComponentFactoryGeneric
    {
        public static void insertComponent<TC, TF>(AnyComponent comp, Visualizer vis)
            where TC : AnyComponent
            where TF : IComponentForm<TC>, new()
        {
            insertComponent<TC, TF>(comp, vis, false);
        }

        /// <summary>
        /// Opens the form of the component whose element id is given. When the form is accepted, or
        /// autoAccept is set, the edited area is read back from the page with the component written
        /// in its new form and stored in the item; otherwise the item is left as it was.
        /// </summary>
        public static void showComponentForm<TC, TF>(string elemId, Visualizer vis, string txt, bool autoAccept)
            where TC : AnyComponent
            where TF : IComponentForm<TC>, new()
        {
            TC comp = vis.usedComponents.find(elemId) as TC;
            if (comp == null) return;
            TF form = new TF();
            bool accepted;
            try
            {
                form.init(comp, vis);
                if (txt != null)
                    form.setContent(txt);
                accepted = form.ShowDialog(vis.host) == DialogResult.OK || autoAccept;
            }
            finally
            {
                IDisposable disposable = form as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            if (!accepted) return;
            IVisualizerXml xml = vis;
            Visualizer.XmlDocAndNodes xdn = xml.getXmlContentAsDom();
            if (xdn.doc == null) return;
            xml.replaceDomElement(xdn, comp);
            xml.updateXmlContent(xdn.doc);
            vis.rerender();
        }
    }
}
