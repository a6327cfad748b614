/*
 * Keeps a per-language list of RSS news entries, cached as an XML file in the system data folder
 * and refreshed from a web feed. Both load() and download() parse through the private
 * load(XmlTextReader). That method fills tempList from the item elements under rss/channel, and
 * the caller then makes that list the published one and gives tempList a fresh list. load() reads
 * the cache and starts a background download only when the cache is missing or unreadable.
 * download() runs only if both news settings are on, and it writes the fetched entries back to the
 * cache with save().
 */
using System;

using System.Collections.Generic;

using System.Text;

using System.IO;

using DORDANOR.data.learn;

using DORDANOR.data.registry;

using System.Xml;

using System.Diagnostics;

using System.Threading;



namespace DORDANOR.data.rss

{

    [DebuggerDisplay("Count = {list.Count}")]

    public class RssEntryList:IEnumerable<RssEntry>

    {

        #region private variables



        /// <summary>
        /// Buffer that parsing writes into; it is swapped into list only after a parse finishes, so
        /// a failed parse leaves the previous entries visible.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]

        List<RssEntry> tempList;

        /// <summary>
        /// The published entries behind Count and enumeration; download() may replace it from a
        /// background thread.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]

        List<RssEntry> list;

        private string path;

        private string url;



        #endregion



        #region public properties



        public int Count {

            get {

                return list.Count;

            }

        }



        #endregion



        #region public methods



        public RssEntryList(int lang)
        {

            list = new List<RssEntry>();

            // The cache file name embeds the language string, giving one cache per language.
            path = Path.Combine(User.SystemDataPath, string.Format("News_{0}.dat", Language.ToString(lang)));

            // lang 1 selects the first feed address and any other value the second; a trailing
            // slash is trimmed so that url + "/rss.xml" has a single slash.
            url = lang == 1 ? "http://www.site-pl.example" : "http://www.site-en.example";

            if (url.EndsWith("/"))

                url = url.Substring(0, url.Length - 1);

        }



        public void download() {

            // Both the personal and the general news setting must be true for any network access.
            if (!Reg.personal.newsOnLearningPlan || !Reg.options.newsOnLearningPlan)

                return;



            try

            {

                using (XmlTextReader reader = new XmlTextReader(url + "/rss.xml"))

                {

                    load(reader);

                    // Swap first, then save, so save() writes the newly downloaded entries rather
                    // than the old ones.
                    list = tempList;

                    tempList = new List<RssEntry>();

                    save();

                }

            }

            catch (System.Net.WebException) {

                //omit connection exception

            }

            catch (Exception ex) {

                // Parse and write failures are logged; WebException is ignored silently above.
                Txt.logException(ex);

            }

        }

        

        public void load() {

            try

            {

                using (Stream stream = File.OpenRead(path))

                {

                    using (XmlTextReader reader = new XmlTextReader(stream))

                    {

                        load(reader);

                        list = tempList;

                        tempList = new List<RssEntry>();

                        // Returning here skips the download below, so a network fetch starts only
                        // after the cache read fails.
                        return;

                    }            

                } 

            }

            catch (FileNotFoundException) {

                //omit file not find

            }

            catch (Exception ex) {

                Txt.logException(ex);

            }



            //start downloding from the net

            Thread T = new Thread(new ThreadStart(download));            

            // The thread is not joined; download() runs concurrently and later reassigns list.
            T.Start();

        }



        private void load(XmlTextReader reader) {

            tempList = new List<RssEntry>();

            // A null resolver stops external resources such as DTDs from being fetched while the
            // document loads.
            reader.XmlResolver = null;

            XmlDocument doc = new XmlDocument();

            doc.Load(reader);



            // Only a top-level rss element is examined; any other root yields an empty tempList.
            foreach (XmlNode child in doc.ChildNodes) {

                if (child.Name == "rss") {

                    foreach (XmlNode grandChild in child.ChildNodes) {

                        if (grandChild.Name == "channel")

                            getChannel(grandChild);

                    }

                }

            }            

        }



        private void getChannel(XmlNode channel) {

            // Clearing here means that if several channel elements exist, only the last channel's
            // items remain.
            tempList.Clear();

            foreach (XmlNode child in channel.ChildNodes) {

                switch (child.Name) {

                    case "item": {

                            // Other channel children such as title are skipped; url is handed to
                            // each entry.
                            tempList.Add(new RssEntry(child, url));

                            break;

                        }

                }

            }

        }



        public void save() {

            // Writes the same rss version 2.0 / channel envelope that load reads back, with each
            // entry writing its own item content.
            XmlTextWriter myXmlDoc = new XmlTextWriter(path, System.Text.Encoding.UTF8);

            myXmlDoc.Formatting = Formatting.Indented;

            myXmlDoc.Namespaces = false;



            myXmlDoc.WriteStartDocument();

            myXmlDoc.WriteStartElement("rss");

            myXmlDoc.WriteAttributeString("version", "2.0");

            myXmlDoc.WriteStartElement("channel");



            foreach (RssEntry entry in list)

                entry.save(myXmlDoc);



            myXmlDoc.WriteEndElement();

            myXmlDoc.WriteEndElement();

            myXmlDoc.WriteEndDocument();



            myXmlDoc.Flush();

            myXmlDoc.Close();

        }

        #endregion



        #region IEnumerable<RssEntry> Members



        public IEnumerator<RssEntry> GetEnumerator() {

            return list.GetEnumerator();

        }



        #endregion



        #region IEnumerable Members



        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {

            return list.GetEnumerator();

        }



        #endregion

    }

}
