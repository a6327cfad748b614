/*
 * Loads a metadata dictionary from an XML file, plus a flag saying whether new values may be
 * added. For each metadata element it reads the allowed name, whether the element is required or
 * visible, its default value and its autocomplete values. Load fills a list of
 * ItemMetaDataDictionaryElement records, one per named element node, and the query methods scan
 * that list by name, taking the first match. A dictionary with no loaded elements reports itself
 * as not initialized.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace DORDANOR.data.course.items
{
    /// <summary>
    /// Element from metadata dictionary xml file
    /// </summary>
    public class ItemMetaDataDictionaryElement
    {
        #region Public members
        /// <summary>
        /// Trimmed value of the element's name attribute; lookups compare it case-sensitively.
        /// </summary>
        public string name;
        /// <summary>
        /// Non-empty, trimmed inner XML of each autocomplete-value node, in document order.
        /// </summary>
        public List<string> allowed;
        public bool required;
        public string defaultValue;
        public bool visible;
        #endregion

        #region Public constructors
        //Creates new metadata dictionary element
        public ItemMetaDataDictionaryElement() 
        {
            name = string.Empty;
            allowed = new List<string>();
            required = false;
            defaultValue = string.Empty;
            visible = false;
        }
        #endregion
    }

    /// <summary>
    /// Metadata dictionary with allowed to use values
    /// </summary>
    public class ItemMetaDataDictionary: IEnumerable<ItemMetaDataDictionaryElement>
    {
        #region Private members
        private List<ItemMetaDataDictionaryElement> elements;
        /// <summary>
        /// Set by Load from the allow-new-values attribute, and true when that attribute is absent;
        /// Load leaves it unchanged when the file or the metadata node is missing.
        /// </summary>
        private bool allowNewValues;

        #endregion

        #region Constructors
        /// <summary>
        /// Create new instance of metadata dictionary
        /// </summary>
        public ItemMetaDataDictionary()
        {
            elements = new List<ItemMetaDataDictionaryElement>();
        }
        #endregion

        #region Public members
        public static string DEFAULT_DICTIONARY_FILENAME = "mddict.xml";       
        #endregion

        #region Public properties

        /// <summary>
        /// Get list of metadata elements
        /// </summary>
        public List<ItemMetaDataDictionaryElement> Elements
        {
            get { return elements; }
        }

        /// <summary>
        /// Get ammount of metadata dictionary elements
        /// </summary>
        public int Count { get { return elements.Count; } }

        /// <summary>
        /// True once Load has added at least one element; an absent file, or one with no named
        /// element nodes, leaves it false.
        /// </summary>
        public bool IsInitialized { get { return elements.Count > 0; } }

        public bool AllowNewValues { get { return allowNewValues; } }

        #endregion

        #region Public procedures
        /// <summary>
        /// Check is such element exists in the dictionary
        /// </summary>
        public bool Contains(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;

            return Get(name) != null;
        }

        /// <summary>
        /// Linear scan with exact string comparison; when several elements share a name, the first
        /// one loaded wins.
        /// </summary>
        public ItemMetaDataDictionaryElement Get(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            foreach (ItemMetaDataDictionaryElement element in elements)
            {
                if (element.name == name)
                {
                    return element;
                }
            }
            return null;
        }

        /// <summary>
        /// Get metadata element names list
        /// </summary>
        public string[] GetElementNames(bool requiredOnly)
        {
            // Names are de-duplicated against the result, so elements [a (optional), a (required),
            // b] with requiredOnly true give [a]: the first a is skipped as not required and the
            // second is added.
            List<string> result = new List<string>(elements.Count);

            foreach (ItemMetaDataDictionaryElement element in elements)
            {
                if (!result.Contains(element.name))
                {
                    if (requiredOnly)
                    {
                        if (element.required)
                            result.Add(element.name);
                    }
                    else
                        result.Add(element.name);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Get allowed values for autocomplete options
        /// </summary>
        public string[] GetAutoCompleteValues(string name)
        {
            ItemMetaDataDictionaryElement element = Get(name);
            if (element != null)
            {
                // Returns a new array, so callers can change it without touching the allowed list;
                // an unknown name gives null rather than an empty array.
                return element.allowed.ToArray();
            }
            else
                return null;
        }


        /// <summary>
        /// Unknown names and elements without a default-value node both give string.Empty.
        /// </summary>
        public string GetDefaultValue(string element)
        {
            ItemMetaDataDictionaryElement e = Get(element);
            if (e == null)
                return string.Empty;
            return e.defaultValue;
        }


        public string[] GetVisibleNames()
        {
            // Unlike GetElementNames, this does not remove duplicate names.
            List<string> result = new List<string>(elements.Count);

            foreach (ItemMetaDataDictionaryElement element in elements)
            {
                if (element.visible)
                    result.Add(element.name);
            }
            return result.ToArray();
        }

        public void Load(string path)
        {
            // Elements are cleared first, so a missing file leaves the dictionary empty.
            elements.Clear();
            if (!File.Exists(path))
                return;

            //Load document
            XmlDocument document = new XmlDocument();
            // With no resolver, external resources referenced by the file, such as DTDs, are not
            // fetched.
            document.XmlResolver = null;
            document.Load(path);

            // The first metadata node anywhere in the document is used; any others are ignored.
            XmlNode metaNode = document.SelectSingleNode("//metadata");
            if (metaNode == null)
                return;
            XmlNode el;
            XmlAttribute at=null;

            at = metaNode.Attributes["allow-new-values"];
            if (at != null)
            {
                // XmlConvert.ToBoolean accepts only true, false, 1 or 0 and throws FormatException
                // on anything else; the same applies to the required and visible attributes below,
                // where the exception leaves earlier elements in the list.
                allowNewValues = XmlConvert.ToBoolean(at.Value);
            }
            else
                allowNewValues = true;

            //Select elements
            foreach (XmlNode node in metaNode.SelectNodes(".//element"))
            {
                // Element nodes are matched at any depth under metadata; those without a name
                // attribute are skipped.
                at = node.Attributes["name"];
                if (at !=null)
                {
                    ItemMetaDataDictionaryElement meta = new ItemMetaDataDictionaryElement();
                    meta.name = at.Value.Trim();

                    at = node.Attributes["required"];
                    if (at != null)
                        meta.required = XmlConvert.ToBoolean(at.Value);

                    at = node.Attributes["visible"];
                    if (at != null)
                        meta.visible = XmlConvert.ToBoolean(at.Value);

                    // InnerXml keeps markup and escapes as written, so "a &amp; b" stays escaped
                    // in the default value.
                    el = node.SelectSingleNode(".//default-value");
                    // Only the first default-value descendant is read.
                    if (el != null)
                    {
                        meta.defaultValue = el.InnerXml.Trim();
                    }

                    // Values that are empty after trimming are not added to allowed.
                    foreach (XmlNode valueNode in node.SelectNodes(".//autocomplete-value"))
                    {
                        string value = valueNode.InnerXml.Trim();
                        if (value != string.Empty)
                        {
                            meta.allowed.Add(value);
                        }
                    }
                    elements.Add(meta);
                }                
            }//End of foreach
        }
        #endregion

        #region IEnumerable<ItemMetaDataDictionaryElement> Members

        public IEnumerator<ItemMetaDataDictionaryElement> GetEnumerator()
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
