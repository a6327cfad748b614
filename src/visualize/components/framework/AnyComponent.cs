/*
 * Base class for components that render themselves as HTML and store themselves as XML markup.
 * render resets the output buffer and host, calls renderInit, then chooses a question, answer or
 * edit renderer by the host's mode; example components try renderExample first. Backticks written
 * as quote marks become double quotes at the end of render. Subclasses also read answers back from
 * an MSHTML document, grade them and describe themselves as markup. reverseEngineerText walks an
 * XML tree and swaps each node whose id matches a used component for that component's markup.
 * Static helpers escape and unescape quote and angle-bracket entities.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using DORDANOR.data.registry;
using mshtml;
using System.Text.RegularExpressions;
using DORDANOR.data.course.items;
using DORDANOR.data;

namespace DORDANOR.visualize.components.framework
{
    public abstract class AnyComponent
    {
        #region Variables

        /// <summary>
        /// Taken from the static counter ComponentFactoryGeneric.componentId, which each
        /// construction increments, so every instance gets a new number; subclasses build elementId
        /// from it.
        /// </summary>
        protected readonly int compId;
        /// <summary>
        /// Starts empty; loadAnswer replaces it when a stored answer exists under elementId.
        /// </summary>
        protected ComponentAnswer answer;
        /// <summary>
        /// Recreated by each render call; the render methods append to it.
        /// </summary>
        protected StringBuilder res;
        /// <summary>
        /// Set by render before any render method runs; subclasses use it to render nested content.
        /// </summary>
        protected IComponentHost host;
        
        /// <summary>
        /// Key for stored answers in loadAnswer and for nodeList during reverse engineering;
        /// subclasses assign it.
        /// </summary>
        public string elementId;
        /// <summary>
        /// Passed to ComponentFactory.create to make a fresh instance of the same kind during
        /// reverse engineering.
        /// </summary>
        public string tag;
        /// <summary>
        /// When set, question and answer modes try renderExample first, and isInteractive reports
        /// false.
        /// </summary>
        public bool example;

        #endregion

        #region Constructors

        public AnyComponent()
        {
            compId = ComponentFactoryGeneric.componentId++;
            answer = new ComponentAnswer();
            example = false;
        }

        #endregion

        #region Render methods

        public virtual string render(IComponentHost compHost)
        {
            res = new StringBuilder();
            host = compHost;
            
            renderInit();

            // SELECT renders like QUESTION, and edit mode never uses the example output.
            switch (host.mode)
            {
                case Visualizer.MODE.SELECT:
                case Visualizer.MODE.QUESTION:
                    // When renderExample returns false, as the default does, the normal question
                    // output is used.
                    if (!example || !renderExample())
                        renderQuestion();
                    break;
                case Visualizer.MODE.ANSWER:
                    if (!example || !renderExample())
                        renderAnswer();
                    break;
                case Visualizer.MODE.EDIT:
                    renderEdit();
                    break;
            }

            // Every backtick in the buffer becomes a double quote, so a literal backtick in
            // content has to be escaped before it is appended.
            res.Replace("`", "\"");
            return res.ToString();
        }

        protected abstract void renderQuestion();
        protected abstract void renderAnswer();
        protected abstract void renderEdit();

        protected virtual void renderInit()
        {
        }

        protected virtual bool renderExample()
        {
            return false;
        }

        public virtual string renderStyle(IComponentHost host)
        {
            return "";
        }

        #endregion

        #region Properties

        public virtual bool disableTextSelecting
        {
            get { return false; }
        }

        public virtual bool isInteractive
        {
            get { return !example; }
        }

        #endregion

        #region Answer methods

        /// <summary>
        /// Retrieve answer from HTML Form
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public abstract ComponentAnswer retrieveAnswer(IHTMLDocument3 doc);
        public abstract void setAnswerFirstCorrect();

        protected string getInputElementString(IHTMLDocument3 doc, string id)
        {
            // An id that is not on the page gives null.
            IHTMLInputElement ele = (IHTMLInputElement)doc.getElementById(id);
            if (ele != null)
                return ele.value;
            return null;
        }

        protected int getInputElementInt(IHTMLDocument3 doc, string id)
        {
            int val = -1;
            string str = getInputElementString(doc, id);
            // TryParse leaves 0 on failure, so -1 is set again; "12" gives 12, while "abc" or a
            // missing element gives -1.
            if (!Int32.TryParse(str, out val))
                val = -1;
            return val;
        }

        /// <summary>
        /// Loads asnwers back to document
        /// </summary>
        /// <param name="answer"></param>
        public void loadAnswer(Dictionary<string, ComponentAnswer> list)
        {
            // A missing key, or a stored null, keeps the current answer.
            ComponentAnswer ans = null;
            list.TryGetValue(elementId, out ans);
            if (ans != null)
                answer = ans;
        }

        /// <summary>
        /// Checks whether answer is correct
        /// </summary>
        /// <returns> 0 - incorrect, 100 - perfect, 1-99 - percentage correcness</returns>
        public abstract byte checkAnswer();

        public bool isAnswerCorrect()
        {
            // Only a full score counts; any partial percentage is treated as incorrect.
            return (checkAnswer() == 100);
        }

        //for valid input components
        public virtual string GetLectorText()
        {
            return null;
        }

        #endregion

        #region Definition checking methods

        /// <summary>
        /// Check problems in formula definition
        /// </summary>
        /// <returns></returns>

        public abstract String[] checkDefinition(ItemBody item, List<string> usedMediaFiles);

        #endregion

        #region Search method

        /// <summary>
        /// Find if component contains the search text
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public abstract bool FindText(string pattern, RegexOptions options);

        #endregion

        #region ToString and Reverse Engineering methods

        /// <summary>
        /// Converts object to string for storing in xml file
        /// </summary>
        /// <returns></returns>
        public abstract override string ToString();

        /// <summary>
        /// By default this parses the ToString markup into a fragment of the target document and
        /// appends it; the source node is not used.
        /// </summary>
        public virtual XmlNode reverseEngineerTag(XmlNode srcNode, XmlNode destNode, RevEngData data)
        {
            XmlDocumentFragment xdf = data.doc.CreateDocumentFragment();
            xdf.InnerXml = ToString();
            return destNode.AppendChild(xdf);
        }

        /// <summary>
        /// Copies the children of srcNode into destNode. A child whose id names a used component is
        /// replaced by that component's markup. Any other child is imported shallowly, and its
        /// children are handled by recursion under the copy.
        /// </summary>
        public static void reverseEngineerText(XmlNode srcNode, XmlNode destNode, RevEngData data)
        {
            XmlNode tmpNode;
            XmlAttribute idNode;
            AnyComponent comp;
            tmpNode = srcNode.FirstChild;
            if (tmpNode != null)
            {
                do
                {
                    idNode = null;
                    if (tmpNode.Attributes != null)
                        idNode = tmpNode.Attributes["id"];
                    comp = null;
                    if (idNode != null)
                        comp = data.usedComponents.find(idNode.Value);
                    if (comp != null)
                    {
                        {
                            // A component whose elementId is already in nodeList has been placed
                            // before, so a fresh instance of the same tag is created and
                            // registered in usedComponents to stand for this occurrence.
                            if (data.nodeList.ContainsKey(comp.elementId))
                            {
                                comp = ComponentFactory.create(comp.tag);
                                data.usedComponents.Add(comp);
                            }
                            XmlNode newNode = comp.reverseEngineerTag(tmpNode, destNode, data);
                            data.nodeList.Add(comp.elementId, newNode);
                        }
                    }
                    else
                    {
                        // A shallow import copies the node (with an element's attributes) but not
                        // its children; the recursion fills them in under destNode.LastChild, the
                        // node just appended.
                        destNode.AppendChild(data.doc.ImportNode(tmpNode, false));
                        if (tmpNode.HasChildNodes)
                        {
                            reverseEngineerText(tmpNode, destNode.LastChild, data);
                        }

                    }
                    tmpNode = tmpNode.NextSibling;
                }
                while (tmpNode != null);
            }
        }

        /// <summary>
        /// State shared through one reverse-engineering pass: the target document, the components
        /// that can be matched by id, and the node written for each elementId.
        /// </summary>
        public struct RevEngData
        {
            public XmlDocument doc;
            public UsedComponentList usedComponents;
            public Dictionary<string, XmlNode> nodeList;
        }

        public static string escapeString(string str)
        {
            if (str == null)
                return null;

            // The ampersand is not escaped, so unescapeString(escapeString(s)) can differ from s
            // when s already contains entity text such as "&lt;".
            str = str.Replace("\"", "&quot;");
            str = str.Replace("'", "&apos;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("<", "&lt;");

            return str;
        }

        /// <summary>
        /// Reverses escapeString's four replacements; &amp;amp; and other entities are left as they
        /// are.
        /// </summary>
        public static string unescapeString(string str)
        {
            if (str == null)
                return null;

            str = str.Replace("&quot;", "\"");
            str = str.Replace("&apos;", "'");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&lt;", "<");

            return str;
        }

        /// <summary>
        /// Adds escape character \
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string escapeTooltipText(string str)
        {
            // Unescaping first keeps existing entities from being escaped twice. Double quotes
            // then become &quot; and single quotes become \', so It's gives It\'s, while &lt; in
            // the input comes back as a raw <.
            if (str == null)
                return null;

            str = unescapeString(str);
            str = str.Replace("\"", "&quot;");
            str = str.Replace("'", "\\'");

            return str;
        }

        /// <summary>
        /// Null and empty entries are dropped, so the result can be shorter than the input; e.g.
        /// {"a&lt;b", "", null} gives {"a&amp;lt;b"}.
        /// </summary>
        public static string[] escapeArray(string[] array)
        {
            if (array == null)
                return null;

            List<string> arr = new List<string>();
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == null || array[i].Length == 0)
                    continue;
                arr.Add(escapeString(array[i]));
            }

            return arr.ToArray();
        }

        /// <summary>
        /// Filters like escapeArray but applies unescapeString.
        /// </summary>
        public static string[] unescapeArray(string[] array)
        {
            if (array == null)
                return null;

            List<string> arr = new List<string>();
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == null || array[i].Length == 0)
                    continue;
                arr.Add(unescapeString(array[i]));
            }

            return arr.ToArray();
        }

        #endregion
    }


}
