/*
 * Base class for components that carry nested XML in content. It supplies non-interactive answer
 * defaults and searches the content text. It also rebuilds the XML tag from edited HTML by
 * combining the subclass's content-free ToString(false) output with whatever is found under
 * elements marked id="content".
 */
using System;
using System.Xml;
using System.Windows.Forms;
using mshtml;
using System.Text.RegularExpressions;

using DORDANOR;
using DORDANOR.visualize.components.framework;
using DORDANOR.data.course;
using DORDANOR.visualize;
using DORDANOR.forms.player;
using DORDANOR.forms.speech;
using DORDANOR.data.course.items;
using DORDANOR.forms;

namespace DORDANOR.visualize.components.framework
{
    public abstract class ComplexComponent : AnyComponent
    {
        public System.Xml.XmlNode content;

        /// <summary>
        /// Subclasses write their own tag here. With false the inner content must be left out,
        /// because reverseEngineerTag fills it in afterwards.
        /// </summary>
        public abstract string ToString(bool appendOptions);

        public ComplexComponent() : base()
        {
            content = null;
        }

        public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
        {
            return null;
        }

        public override void setAnswerFirstCorrect()
        {

        }

        public override byte checkAnswer()
        {
            return 100;
        }

        public override String ToString()
        {
            return ToString(true);
        }

        public override Boolean FindText(String pattern, RegexOptions opts)
        {                        
            return Regex.IsMatch(content.InnerText, pattern, opts);
        }        

        public override XmlNode reverseEngineerTag(XmlNode srcNode, XmlNode destNode, RevEngData data)
        {            
            XmlDocumentFragment doc = data.doc.CreateDocumentFragment();
            // Parses the bare tag into a fragment so that its first child can receive the rebuilt
            // content before the fragment is appended to destNode.
            doc.InnerXml = this.ToString(false);
            reverseEngineerContent(srcNode, doc.FirstChild, data);            
            
            return destNode.AppendChild(doc);
        }

        /// <summary>
        /// Walks srcNode's children depth first. An element with id "content" is handed to
        /// reverseEngineerText and not searched further, while any other element with children is
        /// searched recursively. If there are several content cells, they all write into the same
        /// destNode.
        /// </summary>
        protected void reverseEngineerContent(XmlNode srcNode, XmlNode destNode, RevEngData data)
        {
            XmlNode n = srcNode.FirstChild;
            
            if (n == null)
                return;

            do
            {
                XmlAttribute attrId = null;
                if (n.Attributes != null)
                    attrId = n.Attributes["id"];

                if (attrId != null && attrId.Value == "content")
                {
                    reverseEngineerText(n, destNode, data);
                }
                else
                {
                    if (n.HasChildNodes == true)
                        reverseEngineerContent(n, destNode, data);
                }

                n = n.NextSibling;
            }

            while (n != null);
        }
    }
}
