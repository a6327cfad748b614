/*
 * Holds an XmlDocument with a single ROOT element created in the constructor, serialized under the
 * ClipboardContainer root element.
 */
using System.Xml.Serialization;
using System.Xml;

namespace DORDANOR.data.clipboard
{
   [XmlRoot(ElementName = "ClipboardContainer", IsNullable = false)]
   public class ClipboardContainer
   {
      public XmlDocument PAGES;

      public ClipboardContainer()
      {
         PAGES = new XmlDocument();
         PAGES.AppendChild(PAGES.CreateElement("ROOT"));
      }
   }
}
