/*
 * Loads, holds and saves the image entries and named image groups kept in images/images.xml inside
 * a storage. load parses that XML into imageList and groupList, and save writes both back in the
 * same layout: groups first, then file elements with a name and a file name for each resolution.
 * Entries are found by id through the indexer and created with the next free id. fromItemImage
 * picks an entry for display, either by a fixed id or as a random member of a group, and keeps
 * that random pick for each area type until the page id changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DORDANOR.data.files;
using DORDANOR.visualize.helpers;
using DORDANOR.data.course.images;

namespace DORDANOR.data.course.images
{
    /// <summary>
    /// Kolekcja plików z obrazkami
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Count = {imageList.Count}")]
    public class ImageCollection
    {
        /// <summary>
        /// Ścieżka do pliku listy plików
        /// </summary>
        public const string LIST_PATH = "images/images.xml";
        /// <summary>
        /// Magazyn do którego należy ta kolekcja
        /// </summary>
        private Storage storage;
        /// <summary>
        /// Random picks per area type for the page held in lastPageId; fromItemImage clears it
        /// whenever a different page id comes in.
        /// </summary>
        private Dictionary<data.template.areas.AREATYPE, ImageFile> cache;
        private int lastPageId;

        public List<ImageFile> imageList;
        public Dictionary<int, string> groupList;

        public ImageCollection(Storage stor)
        {
            storage = stor;
            imageList = new List<ImageFile>();
            groupList = new Dictionary<int, string>(10);
            cache = new Dictionary<data.template.areas.AREATYPE, ImageFile>();
        }

        /// <summary>
        /// magazyn do którego należy ta kolekcja
        /// </summary>
        public Storage stor
        {
            get { return storage; }
        }

        /// <summary>
        /// Appends to imageList and writes into groupList without clearing either, so calling load
        /// twice on one instance duplicates the entries. A missing list file leaves both unchanged.
        /// </summary>
        public void load() {
            string attrVal, nowyTag = "";
            XmlNodeReader xmlDoc = null;
            ImageFile imf = new ImageFile(storage);
            RESOLUTION resolution = RESOLUTION.RES_UNKNOWN;
            if (!storage.fileExists(LIST_PATH)) { return; }
            try {
                //otwarcie pliku
                XmlDocument doc = new XmlDocument();
                // With no resolver, DTDs and external entities named in the XML are not fetched
                // during Load.
                doc.XmlResolver = null;
                // Whitespace kept this way comes through as Whitespace or SignificantWhitespace
                // nodes, which the switch below ignores.
                doc.PreserveWhitespace = true;
                using (Stream ms = storage.getInputStream(LIST_PATH, false))
                {
                    doc.Load(ms);
                }

                xmlDoc = new XmlNodeReader(doc);
                while (xmlDoc.Read()) {
                    switch (xmlDoc.NodeType) {
                        case XmlNodeType.Element:
                            nowyTag = xmlDoc.Name;
                            if (nowyTag == "file") {
                                // file
                                imf = new ImageFile(storage);
                                attrVal = xmlDoc.GetAttribute("id");
                                // XmlConvert.ToInt32 throws FormatException for a non-numeric
                                // value, and only XmlException is caught below, so that error
                                // leaves load.
                                if(attrVal != null) { imf.id = XmlConvert.ToInt32(attrVal); }
                                attrVal = xmlDoc.GetAttribute("group");
                                if (attrVal != null) { imf.groupId = XmlConvert.ToInt32(attrVal); }
                            }
                            if (nowyTag == "resolution") {
                                // resolution
                                attrVal = xmlDoc.GetAttribute("width");
                                if(attrVal != null) {
                                    // The resolution parsed here stays in effect for the text node
                                    // that follows, which setFileName stores under it.
                                    resolution = Resolutions.fromString(attrVal);
                                }
                            }
                            if (nowyTag == "group") {
                                // group
                                attrVal = xmlDoc.GetAttribute("id");
                                int id = 0;
                                if(attrVal != null) { id = XmlConvert.ToInt32(attrVal); }
                                attrVal = xmlDoc.GetAttribute("name");
                                // Groups with no id, an id of 0 or no name are skipped, and a
                                // repeated id keeps the last name.
                                if (attrVal != null && id != 0) { groupList[id] = attrVal; }
                            }
                            break;
                        case XmlNodeType.Text:
                            switch(nowyTag) {
                                case "name":
                                    imf.name = xmlDoc.Value;
                                    break;
                                case "resolution":
                                    imf.setFileName(resolution, xmlDoc.Value);
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            //zamkniecie taga glownego
                            nowyTag = xmlDoc.Name;
                            if (nowyTag == "file")
                            {
                                imageList.Add(imf);
                            }
                            break;
                        case XmlNodeType.Attribute:
                            // nie używany
                            break;
                    }
                }
            } catch (XmlException xe) {
                // Parse errors are shown with the list path and the error's line and position, and
                // entries read before the error stay in imageList.
                Txt.MessageError(string.Format(Txt.get("template.error.xml"), "", LIST_PATH, xe.Message, xe.LineNumber, xe.LinePosition));
            } finally {
                if (xmlDoc != null) xmlDoc.Close();
            }
        }

        public void save() {
            save(this.storage);
        }

        /// <summary>
        /// Zapisuje listę do kolekcji
        /// </summary>
        public void save(Storage stor)
        {
            using(Stream rs = stor.getOutputStream(LIST_PATH))
            {
                XmlTextWriter xml = new XmlTextWriter(rs, System.Text.Encoding.UTF8);
                xml.Formatting = Formatting.Indented;
                xml.Namespaces = false;
                xml.WriteStartDocument();
                // glowna czesc pliku
                xml.WriteStartElement("gfxlist");
                // wstawiam grupy
                foreach (int key in groupList.Keys)
                {
                    xml.WriteStartElement("group");
                    xml.WriteAttributeString("id", key.ToString());
                    xml.WriteAttributeString("name", groupList[key]);
                    xml.WriteEndElement();
                }
                foreach (ImageFile imf in imageList)
                {
                    xml.WriteStartElement("file");
                    xml.WriteAttributeString("id", imf.id.ToString());
                    xml.WriteAttributeString("group", imf.groupId.ToString());
                    data.files.helpers.XmlHelper.ToXml(xml, "name", imf.name);
                    // Resolutions are written in this fixed order, and only those for which
                    // imf.isAvailable is true, so an entry with none gets just its id, group and
                    // name.
                    saveResolution(xml, imf, RESOLUTION.RES_512);
                    saveResolution(xml, imf, RESOLUTION.RES_640);
                    saveResolution(xml, imf, RESOLUTION.RES_720);
                    saveResolution(xml, imf, RESOLUTION.RES_800);
                    saveResolution(xml, imf, RESOLUTION.RES_1024);
                    xml.WriteEndElement();
                }

                xml.WriteEndElement();
                xml.WriteEndDocument();

                xml.Flush();
                xml.Close();
            }
        }

        private void saveResolution(XmlTextWriter xml, ImageFile imf, RESOLUTION res)
        {
            if (imf.isAvailable(res))
            {
                xml.WriteStartElement("resolution");
                xml.WriteAttributeString("width", Resolutions.getWidth(res).ToString());
                xml.WriteString(imf.getFileName(res));
                xml.WriteEndElement();
            }
        }

        public string[] listFiles()
        {
            List<string> ret = new List<string>();
            // The list file is included only when there is at least one entry; with none, an empty
            // array is returned.
            if (imageList.Count > 0) { ret.Add(ImageCollection.LIST_PATH); }
            foreach (ImageFile imf in imageList)
            {
                ret.AddRange(imf.listFiles());
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Returns one more than the largest id: ids 3 and 7 give 8, and an empty list or only ids
        /// of 0 or below give 1.
        /// </summary>
        private int getNewImageId()
        {
            int ret = 0;
            foreach (ImageFile iflo in imageList)
            {
                if (ret < iflo.id) { ret = iflo.id; }
            }
            ret++;
            return ret;
        }

        /// <summary>
        /// zwraca plik obrazka po jego identyfikatorze
        /// </summary>
        public ImageFile this[int id] {
            // Linear search that returns the first entry with the id, or null when none matches.
            get {
                foreach (ImageFile iflo in imageList) {
                    if (iflo.id == id) {
                        return iflo;
                    }
                }
                return null;
            }
            set {
                foreach (ImageFile iflo in imageList) {
                }
            }
        }

        /// <summary>
        /// Zwraca ścieżkę do obrazka w pamięci, który reprezentuje wynik
        /// działania ItemImage, ewentualnie losuje pasujący z grupy, jeśli shuffle is true
        /// </summary>
        public ImageFile fromItemImage(data.course.items.ItemImage img, data.template.areas.AREATYPE type, int pageId)
        {
            if (img == null) { return null; }

            // lastPageId starts at 0, so a first call for page 0 keeps the empty cache, while any
            // change of page id drops every cached pick.
            if (pageId != lastPageId)
            {
                cache.Clear();
            }
            lastPageId = pageId;

            ImageFile im;
            // In shuffle mode img.id is ignored. Within one page, each area type keeps its first
            // random pick: two calls for page 5 with the same type return the same image, and page
            // 6 draws again. An empty group gives null and caches nothing.
            if(img.shuffle)
            {
                if (cache.TryGetValue(type, out im))
                {
                    return im;
                }
                List<ImageFile> pool = getGroup(img.groupId);
                if (pool.Count == 0)
                    return null;

                int n = random.Next(pool.Count);
                im = pool[n];

                cache.Remove(type);
                cache.Add(type, im);
            } else {
                // Fixed images bypass the cache and come from the indexer, which gives null for an
                // unknown id.
                im = this[img.id];
            }
            return im;
        }

        public List<ImageFile> getGroup(int id)
        {
            List<ImageFile> ret = new List<ImageFile>();
            foreach (ImageFile imf in imageList)
            {
                if (imf.groupId == id) { ret.Add(imf); }
            }
            return ret;
        }

        /// <summary>
        /// Tworzy nowy wpis na liście plików z obrazkami, tych plików jeszcze nie ma
        /// </summary>
        public ImageFile createImageFile(int groupId)
        {
            int id = getNewImageId();
            return createImageFile(groupId, id);
        }

        /// <summary>
        /// The id is used as given, with no check against existing entries; if it is a duplicate,
        /// the indexer returns the entry added first.
        /// </summary>
        public ImageFile createImageFile(int groupId, int imgId) {
            ImageFile ret = new ImageFile(storage);
            ret.id = imgId;
            ret.groupId = groupId;
            imageList.Add(ret);
            return ret;
        }

        /// <summary>
        /// Deletes the entry's image files and then drops it from the list; images.xml is not
        /// rewritten until save is called.
        /// </summary>
        public void deleteImageFile(int imgId) {
            this[imgId].deleteImage();
            imageList.Remove(this[imgId]);
        }

        public void copyImageFile(string src, string dest) {
            storage.copyFile(src, dest);
        }

        // **** ##### metody streamujące ##### **** //

        public Stream getOutputStream(string fName) {
            return storage.getOutputStream(fName);
        }

        /// <summary>
        /// Static, so every collection draws from one generator.
        /// </summary>
        private static Random random = new Random();
    }
}
