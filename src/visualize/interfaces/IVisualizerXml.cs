/*
 * Declares operations for reading visualizer content as an XML DOM, writing a document back,
 * swapping a component into an element, and retrieving components.
 */
using System.Xml;

namespace DORDANOR.visualize.interfaces
{
    using DORDANOR.visualize.components.framework;

    public interface IVisualizerXml
    {
        Visualizer.XmlDocAndNodes getXmlContentAsDom();
        void replaceDomElement(Visualizer.XmlDocAndNodes xdn, AnyComponent comp);
        void updateXmlContent(XmlDocument xDoc);
        void retriveComponents();
    }

}
