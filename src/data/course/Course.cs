using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DORDANOR.data.course.glossary;
using DORDANOR.data.course.items;
using DORDANOR.data.course.images;
using DORDANOR.data.files;
using DORDANOR.data.template;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.data.course
{
    /// <summary>
    /// Course: Collection of items (ItemNode)
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("#Items={_items.countPages}, Title={_title}, GUID={_guid}")]
    public class Course : CourseXml, IDisposable
    {
        public const String PHOTO_PATH = "media/photo.gif";

        private TemplateCollection _templates;
        private ImageCollection _images;
        private FontCollection _fonts;
        protected Storage _storage;
        //
        private Glossary _glossary;


        ///
        /// language of the source of this course (o=undefined, 1=not yet defined)
        ///
        public int languageSource
        {
            get { return _langSource; }
            set 
            {
                prop.set(ref _langSource, value);
                // Only an already created glossary needs updating; a later one takes the languages
                // when it is built.
                if (_glossary != null)
                {
                    _glossary.updateLanguages(languageSource, languageTaught);
                }
            }
        }

        ///
        /// language that will be taught (o=undefined, 1=not yet defined)
        ///
        public int languageTaught
        {
            get { return _langTaught; }
            set 
            {
                prop.set(ref _langTaught, value);
                if (_glossary != null)
                {
                    _glossary.updateLanguages(languageSource, languageTaught);
                }
            }
        }

        ///
        /// Temporary language for translations (o=undefined, 1=not yet defined)
        /// Used when Destination-items include no language-setting
        /// (see manager.loadsaveitem)
        ///
        public int languageTranslations
        {
            get { return _langTranslations; }
            set { prop.set(ref _langTranslations, value); }
        }

        public TemplateCollection templates
        {
            get { return _templates; }
        }

        public ImageCollection images
        {
            get { return _images; }
        }

        public FontCollection fonts
        {
            get { return _fonts; }
        }

        public Glossary glossary
        {
            get
            {
                // The glossary is created on first access with the current languages and loaded
                // right away.
                if (_glossary == null)
                {
                    _glossary = new Glossary(_storage, languageSource, languageTaught);
                    _glossary.load();
                }
                return _glossary;
            }
        }

        public bool isGlossary
        {
            get
            {
                // If glossary already loaded, there is a glossary...
                if (_glossary != null)
                {
                    // This returns true once loaded, without checking the file, and it never
                    // creates the glossary itself.
                    return true;
                }

                // if file is no not open, there is no glossary...
                if (!_storage.opened)
                {
                    // fileExists is only asked of an opened storage.
                    return false;
                }

                // get path and file name
                return (_storage.fileExists("glossary/glossary.xml"));
            }
        }

        ///
        /// Returns whether this is a vocabulary file
        ///
        public bool isVocabulary
        {
            get { return _type == COURSE_TYPE.VOCABULARY; }
        }

        ///
        /// Returns whether this course is locked (Read-only)
        ///
        public bool isLocked
        {
            get { return _storage.locked; }
        }

        /// 
        /// is related to a .smce: .ss, .st, or read-only
        /// 
        public bool isSecured
        {
            get { return _storage.secured; }
        }

        // ================================================
        // Constructors and initializers
        // ================================================
        /// 
        /// base is set ot blank course
        /// 
        public Course(IVisualizerHost host, Storage stor)
        {
            _storage = stor;
            // The storage is not opened here; load requires an opened one.
            _title = Txt.get("course.blank");

            _templates = new TemplateCollection(host, stor);
            _images = new ImageCollection(stor);
            _fonts = new FontCollection(stor);
        }

        // the prototype links to the same storage,templates,images
        public Course(Course prototype)
            : base(prototype)
        {
            // Storage and collections are shared with the prototype, not copied, so changes or
            // disposal through one course reach the other. The glossary is not shared; it is built
            // again on first access.
            _storage = prototype._storage;
            _templates = prototype._templates;
            _images = prototype._images;
            _fonts = prototype._fonts;
        }

        ~Course()
        {
            // Reaching the finalizer means Dispose was skipped; pending changes are not saved
            // from here.
            Txt.log("Course.Destructor", "Object not disposed!!!");
            Dispose(false);
        }

        // ================================================
        // Load / save
        // ================================================

        // load the default course file (use inline templates)
        public bool load()
        {
            return load(COURSE_SORTING.CATEGORY);
        }

        // load coure file best matching sorting
        public bool load(COURSE_SORTING sorting)
        {
            // run through the xml (should contain only 1 course)
            XmlTextReader reader = null;

            // check/get storage
            if (_storage == null || !_storage.opened)
            {
                // Loading without an open storage throws, whereas saveAs returns quietly in the
                // same case.
                throw new NotSupportedException();
            }

            String fileName = CourseSorting.getFileName(sorting);
            // Falls back to course.xml when no file exists for the requested sorting. The error
            // message then names the file last tried.
            if (!_storage.fileExists(fileName))
            {
                fileName = "course.xml";
            }

            try
            {
                Stream inp = _storage.getInputStream(fileName, true); ;
                reader = new XmlTextReader(inp);
                // DTDs are refused, and prefixed names are read as plain names.
                reader.ProhibitDtd = true;
                reader.Namespaces = false;

                // load xml
                load(reader);

                // ready
                return true;
            }
            catch (FileNotFoundException)
            {
                Txt.MessageError(String.Format(Txt.get("course.error.nofile"), fileName));
                return false;
            }
            catch (XmlException ex)
            {
                Txt.MessageError(String.Format(Txt.get("course.error.xml"),
                                  fileName, ex.Message, ex.LineNumber, ex.LinePosition));
                return false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// save using predefined fielname (for phones: course.dno, course.lsn, lessons.lsn)
        /// </summary>
        public void saveAs(String fileName)
        {
            // Nothing is written when there are no pending changes.
            if (!prop.changed)
            {
                return;
            }
            if (_storage == null || !_storage.opened)
            {
                prop.changed = false; // fail to avoid endless loop on ex
                return;
            }

            // update version
            _versionSave++;
            // Elapsed must be measured before modified is overwritten on the next line, or it
            // would always be near zero.
            TimeSpan elapsed = DateTime.Now.Subtract(prop.modified); 
            prop.modified = DateTime.Now;
            // Minor version rises only when more than a day has passed since the last
            // modification. Modified 30 hours ago gives minor+1; modified 5 hours ago bumps only
            // the save counter.
            if (elapsed.TotalDays > 1) // minimum should on a different day
            {
                _versionMinor++;
            }

            // open stream
            Stream stm = _storage.getOutputStream(fileName);
            try
            {
                XmlTextWriter w = new XmlTextWriter(stm, Encoding.UTF8);
                w.Formatting = Formatting.Indented;
                w.Namespaces = false;
                w.WriteStartDocument();

                // course
                save(w);

                // finish document
                w.WriteEndDocument();
                w.Flush();
                w.Close();

                // make sure to save only once
                prop.changed = false;
            }
            finally
            {
                if (stm != null)
                {
                    stm.Dispose();
                }
            }
        }

        public void save(bool force)
        {
            // Marking changed stops saveAs from returning early.
            prop.changed = true;
            save();
        }

        public void save()
        {
            saveAs("course.xml");
        }


        ///
        /// save a copy in newStor, then switch back to the current storage
        ///
        public void save(Storage newStor)
        {
            // safe
            Storage currentStor = _storage;
            // saveAs writes to whatever _storage holds, so swapping it redirects the write.
            // Afterwards changed is false, so pending edits count as saved for the current storage
            // too.
            _storage = newStor;
            save(true);
            _storage = currentStor;
        }

        /// <summary>
        /// findText all occurrences matching a (regular) pattern, optionally stopping after the first match
        /// </summary>
        public List<Found> findText(String pattern, bool caseSensitive, bool searchOther, bool wholeWord, bool onlyFirst)
        {
            List<Found> found = new List<Found>();
            if (_storage == null)
            {
                return found;
            }

            // regex search for whole word only
            if (wholeWord)
            {
                // The pattern is a regular expression. For example, "cat" becomes \bcat\b, so
                // "category" no longer matches.
                pattern = String.Format(@"\b{0}\b", pattern);
            }

            // loop through all nodes (separately since itembody is slow)
            using (ItemBody txt = new ItemBody(_storage))
            {
                // One ItemBody is shared by every node for the whole search.
                foreach (ItemNode node in items)
                {
                    found.AddRange(node.FindItemText(txt, pattern, caseSensitive, searchOther));
                    // Stops after the first node that yields matches, but that node may contribute
                    // several results.
                    if (onlyFirst && found.Count > 0)
                    {
                        break;
                    }
                }
            }
            return found;
        }

        // ================================================
        // Destructor
        // ================================================
        // implement collectable object interface
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the 
        // runtime from inside the finalizer and you should not reference 
        // other objects. Only unmanaged resources can be disposed.
        virtual protected void Dispose(bool disposing) {
            // save changes
            if (disposing && prop.changed) {
                // This runs only on an explicit Dispose, since the finalizer must not touch
                // storage or stream objects.
                save();
            }

            if (disposing)
            {
                // Dispose managed resources.
                if (_fonts != null)
                {
                    _fonts.Dispose();
                    _fonts = null;
                }
                // Items are cleared only on an explicit Dispose, not from the finalizer.
                items.Clear();
            }
        }
    }
}
