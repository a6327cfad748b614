/*
 * Stores a named group of template numbers as templategroup<n>.xml in a Storage. loadXml reads the
 * id and name attributes of the group element and the integer text of each template element into
 * families. saveXml writes the same layout, and Dispose calls it when _changed is set. Without a
 * Storage, both load and save throw NotSupportedException. _changed is set only by the id setter
 * and the changed property and is cleared by saveXml; renaming or editing families does not mark
 * the group dirty.
 */
using System;

using System.Collections.Generic;

using System.Text;

using System.IO;

using System.Xml;

using DORDANOR.data.files;



namespace DORDANOR.data.template
{

    public class TemplateGroup: IDisposable
    {

        #region private static

        private const string TGROUPFILE_PREFIX = "templategroup";

        #endregion



        #region private variables

        /// <summary>
        /// saveXml drops the first three characters to get the file number: an id of "xyz5" saves
        /// to templategroup5.xml.
        /// </summary>
        private string _id;

        private string _name;

        private Storage _storage;

        private string _filename;

        private bool _changed;

        #endregion



        #region public variables

        /// <summary>
        /// Template numbers in file order; duplicates are kept.
        /// </summary>
        public List<int> families;

        #endregion



        #region public properties

        public string id {

            get {

                return _id;

            }

            set {

                _id = value;

                _changed = true;

            }

        }



        public string name {

            get {

                return _name;

            }

            set {

                _name = value;

            }

        }



        public string filename {

            get {

                return _filename;

            }

        }



        /// <summary>
        /// Write-only, so callers can mark the group dirty after editing families or name, which do
        /// not do so themselves.
        /// </summary>
        public bool changed {

            set {

                _changed = value;

            }

        }

        #endregion



        public TemplateGroup(Storage stor) {

            families = new List<int>();

            _storage = stor;

            _name = Txt.get("template.new-group");

            _changed = false;

        }



        /// <summary>
        /// A group built this way has no Storage, so loadXml and saveXml throw.
        /// </summary>
        public TemplateGroup():this(null){}





        public void loadXml(int tgid) {

            // Set by a template element and cleared by a group element; text is parsed as a number
            // only while it is set.
            bool INSIDE_TEMPLATE = false;



            string value;

            // For example, tgid 7 reads templategroup7.xml.
            string filename = TGROUPFILE_PREFIX + tgid.ToString() + ".xml";

            XmlNodeReader reader = null;



            // If families is null, the method returns without loading and without setting
            // _filename.
            if (families == null)

                return;



            if (_storage == null)

                throw new NotSupportedException();



            try {

                XmlDocument domTree = new XmlDocument();

                // With whitespace preserved, indentation arrives as whitespace nodes rather than
                // Text nodes, so the Text case below does not try to parse it.
                domTree.PreserveWhitespace = true;



                using (Stream source = _storage.getInputStream(filename, true))

                {

                    domTree.Load(source);

                }

                reader = new XmlNodeReader(domTree);



                while (reader.Read()) {

                    switch (reader.NodeType) {

                        case XmlNodeType.Element: {

                                if (reader.Name == "group") {

                                    INSIDE_TEMPLATE = false;

                                    value = reader.GetAttribute("id");

                                    // A missing attribute keeps the current value, so the default
                                    // localized name survives a group element without a name.
                                    if (value != null)

                                        _id = value;

                                    value = reader.GetAttribute("name");

                                    if (value != null)

                                        _name = value;

                                }

                                else if (reader.Name == "template") {

                                    INSIDE_TEMPLATE = true;

                                }

                                break;

                            }

                        case XmlNodeType.Text: {

                                // Numbers are appended, so loading twice duplicates entries;
                                // non-integer text throws FormatException, which the catches below
                                // do not handle.
                                if (INSIDE_TEMPLATE)

                                    families.Add(XmlConvert.ToInt32(reader.Value));

                                break;

                            }

                    }

                }

            }

            catch (XmlException e) {

                // After a reported XML error, families keeps whatever was read before the error.
                Txt.MessageError(string.Format(Txt.get("template.error.xml"), new object[] { "", filename, e.Message, e.LineNumber, e.LinePosition }));

            }

            catch (System.IO.FileNotFoundException) {

                Txt.MessageError(string.Format(Txt.get("template.error.no-group-file"), filename));

            }

            finally {

                if (reader != null)

                    reader.Close();

            }

            // Recorded even when an error above was reported.
            _filename = filename;

        }



        public void saveXml() {

            if (_storage == null)

                throw new NotSupportedException();



            // Substring throws if _id is null or shorter than three characters.
            string filename = TGROUPFILE_PREFIX + _id.Substring(3) + ".xml";

            using (Stream destination = _storage.getOutputStream(filename))

            {

                XmlTextWriter myXmlDoc = new XmlTextWriter(destination, System.Text.Encoding.UTF8);



                myXmlDoc.Formatting = Formatting.Indented;

                myXmlDoc.Namespaces = false;



                myXmlDoc.WriteStartDocument();

                myXmlDoc.WriteStartElement("group");

                // The full id is written, so loadXml reads back exactly the value that produced
                // this file name.
                myXmlDoc.WriteAttributeString("id", _id.ToString());

                myXmlDoc.WriteAttributeString("name", name);



                foreach (int val in families) {

                    myXmlDoc.WriteStartElement("template");

                    myXmlDoc.WriteValue(val);

                    myXmlDoc.WriteEndElement();

                }



                myXmlDoc.WriteEndElement();

                myXmlDoc.WriteEndDocument();

                myXmlDoc.Flush();

                myXmlDoc.Close();

                // Cleared only after a full write, so a failed save keeps the group dirty for
                // Dispose.
                _changed = false;

            }

        }



        public void Dispose() {            

            Dispose(true);

            GC.SuppressFinalize(this);          

        }



        protected virtual void Dispose(bool disposing) {

            // Saves whenever the group is dirty, whatever the value of disposing.
            if (_changed)

                saveXml();

        }

    }

}
