/*
 * Copies a page subtree to the Windows clipboard as XML text and pastes it back into the course
 * tree. A copy serializes the pages through PagesSerializer into the PAGES element of the
 * container field, then writes the whole container to the clipboard as indented UTF-8 XML text. A
 * paste reads that text and deserializes it back into the same field, then hands its PAGES to the
 * serializer for insertion. The field keeps the pages of the last copy or paste until
 * ClearContainer replaces it.
 */
using System;
using System.IO;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.files;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;

namespace DORDANOR.data.clipboard {
    
    class ClipboardManager {

        /// <summary>
        /// Built without a byte-order mark, so the string decoded from the serialized stream
        /// carries no leading BOM character.
        /// </summary>
        UTF8Encoding encoding;
        PagesSerializer pageSerializer;
        ClipboardContainer container;

        public ClipboardManager(Course course, Storage storage)
            : base() {

            encoding = new System.Text.UTF8Encoding();
            container = new ClipboardContainer();
            pageSerializer = new PagesSerializer(course, storage);
        }

        public void CopyPagesToSystemClipboard(ItemNode sourcePage) {

            if (sourcePage == null) return;

            // Starts from an empty container so pages from an earlier copy or paste are not
            // carried into this one.
            ClearContainer();

            pageSerializer.SerializeAllPages(sourcePage, MEDIA_SERIALIZATION_MODE.MEDIA);

            // copia in memoria dello XML tag 'PAGE'
            container.PAGES.InnerXml = pageSerializer.InnerXML;

            SetClipboardData();
        }

        public void PastePagesFromSystemClipboard(ItemNode destPage) {

            if (destPage == null) return;

            ClipboardContainer container = GetClipboardData();
            if (container == null)  return;

            // insert as a child of the parent at the position preceeding the destPage
            int insertPosition = destPage.Parent.Nodes.IndexOf(destPage);

            // Reads the field rather than the local, which works because GetClipboardData stores
            // the deserialized container in this.container as well as returning it.
            pageSerializer.LoadXML(this.container.PAGES);
            pageSerializer.DeserializeAllPages(destPage.Parent, insertPosition, false, false);
        }

        private void SetClipboardData() {

            string xmlInString = String.Empty;

            using (MemoryStream memStrm = new MemoryStream()) {

                // SERIALIZE TO MEMORY-STREAM
                XmlTextWriter xtw = new XmlTextWriter(memStrm, encoding);
                xtw.Formatting = Formatting.Indented;
                XmlSerializer serializer = new XmlSerializer(typeof(ClipboardContainer));
                serializer.Serialize(xtw, container);

                // ToArray copies the whole written buffer regardless of the stream position, so no
                // rewind is needed before decoding.
                xmlInString = encoding.GetString(memStrm.ToArray());
            }

            // SET THE CLIPBOARD
            Clipboard.Clear();
            // The WinForms Clipboard calls need an STA thread, such as the UI thread; the
            // container goes on the clipboard as plain text.
            Clipboard.SetText(xmlInString);
        }


        /// <summary>
        /// Loads the pages container from the system clipboard, if present.
        /// Does not check the recursion here!
        /// </summary>
        public ClipboardContainer GetClipboardData() {

            // Returns null when there is no text, and the catch below returns null for text that
            // is not a ClipboardContainer document, so callers need only one null check.
            if (!Clipboard.ContainsText()) return null;

            // DESERIALIZE
            string xmlInString = Clipboard.GetText();
            XmlSerializer serializer = new XmlSerializer(typeof(ClipboardContainer));

            try {
                using (System.IO.MemoryStream memStrm = new MemoryStream(encoding.GetBytes(xmlInString))) {
                    this.container = (ClipboardContainer)serializer.Deserialize(memStrm);
                    return this.container;
                }
            }
            catch { 
                /* errore di Deserialize */ 
                return null;
            }
        }

        /// <summary>
        /// Saves the PAGES structure as an XML file.
        /// </summary>
        /// <param name="fullPatch">Full path of the file.</param>
        public void SavePAGESstructureAsXML(string fullPatch) {
            // Writes the PAGES of the container field, that is, the pages of the last copy or
            // paste.
            container.PAGES.Save(fullPatch);
        }

        //INVALIDATE
        public void ClearContainer() {
            container = new ClipboardContainer();
        }
        public void ClearSystemClipboard() {
            Clipboard.Clear();
        }
    }
}
