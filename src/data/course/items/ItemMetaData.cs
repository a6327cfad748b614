/*
 * Keeps item metadata as name/value string pairs, one value per trimmed name, and moves them to
 * and from XML. ReadXml clears the pairs and fills them from metadata-element nodes until the
 * reader reaches the closing metadata tag. WriteXml writes every non-empty pair under an element
 * whose name the caller supplies. Add, GetValue, Contains and Remove edit the same dictionary, and
 * enumeration walks it directly.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;

namespace DORDANOR.data.course.items
{
    /// <summary>
    /// List of ItemMetaData saved in questions and answers files
    /// </summary>
    [DebuggerDisplay("Elements={elements.Count}")]
    public class ItemMetaData: IEnumerable<KeyValuePair<string,string>>
    {
        /// <summary>
        /// Keyed by the trimmed name; Add never stores a null key or value.
        /// </summary>
        private Dictionary<string, string> elements;

        public ItemMetaData()
        {
            elements = new Dictionary<string, string>();
        }

        public int Count { get { return elements.Count; } }

        /// <summary>
        /// Add element with value, if element exists replace value to a new one
        /// </summary>
        public void Add(string element, string value)
        {
            //Do not save null values
            if (element == null || value == null)
                return;

            //Remove start-end whitespaces
            element = element.Trim();
            value = value.Trim();

            // A repeated name overwrites the earlier value, so Add("a","1") then Add(" a ","2")
            // leaves one entry, a=2.
            if (elements.ContainsKey(element))
            {
                elements[element]=value;
                return;
            }

            elements.Add(element, value);
        }

        /// <summary>
        /// Get value of element, if value is <see cref="null"/> or <see cref="string.Empty"/> return <see cref="string.Empty"/>
        /// </summary>
        public string GetValue(string element)
        {
            // The lookup key is used as given, not trimmed, so it must match the trimmed name that
            // Add stored.
            if (element == null || !elements.ContainsKey(element))
                return string.Empty;
            else
                return elements[element];                
        }

        public void Remove(string element)
        {
            if (element == null)
                return;

            if (Contains(element))
            {
                elements.Remove(element);
            }
        }

        /// <summary>
        /// Check is meta-metadata with specified name exists
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public bool Contains(string element)
        {
            // Null and empty names report false without touching the dictionary.
            if (string.IsNullOrEmpty(element))
                return false;

            return elements.ContainsKey(element);
        }
        
        public void Clear()
        {
            elements.Clear();
        }

        public void ReadXml(XmlTextReader r)
        {
            // Reading replaces the current pairs rather than merging into them.
            elements.Clear();

            //Read xml elements by one, if element is metadata then add it to dictionary
            bool positioned = false;
            // ReadInnerXml already moves the reader past the element it read, so positioned skips
            // the next Read; calling Read there would step over the node that follows, such as an
            // adjacent metadata-element.
            while (positioned || r.Read())
            {
                positioned = false;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name == "metadata-element")
                        {
                            string elementName = r.GetAttribute("name");
                            if (elementName != null)
                            {
                                // Values that are empty after trimming are dropped, and a
                                // metadata-element without a name attribute is passed over without
                                // reading its content as a value.
                                string value = r.ReadInnerXml().Trim();
                                positioned = true;
                                if (value != string.Empty)
                                {
                                    Add(elementName, data.files.helpers.XmlHelper.unescapeEntities(value));
                                }
                            }
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // Stops at the first closing metadata tag and leaves the reader on it;
                        // without one the loop runs to the end of the input.
                        if (r.Name == "metadata")
                        {
                            return;
                        }

                        break;
                }
            }
        }

        public void WriteXml(XmlTextWriter xml, string name)
        {
            xml.WriteStartElement(name);
            foreach (KeyValuePair<string, string> pair in elements)
            {
                // Entries with an empty name or value are not written.
                if (pair.Key != string.Empty && pair.Value != string.Empty)
                {
                    xml.WriteStartElement("metadata-element");
                    xml.WriteAttributeString("name", pair.Key);
                    //Save inner xml to avoid entities creation
					xml.WriteRaw(data.files.helpers.XmlHelper.escapeEntities(pair.Value));
                    xml.WriteEndElement();
                }
            }
            xml.WriteEndElement();
        }

        #region IEnumerable<KeyValuePair<string,string>> Members

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return this.elements.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
