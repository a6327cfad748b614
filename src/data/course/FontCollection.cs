/*
 * Keeps the font files stored under the storage's fonts/ folder loaded into a
 * PrivateFontCollection so their families can be listed by name. The constructor calls Reload,
 * which rebuilds both the list of stored paths and the font collection from storage. Add copies a
 * file in and loads it without a full reload, while Remove deletes by stored path or by family
 * name and then reloads. ToArray reports family names, whereas listFiles asks the storage for
 * paths again.
 */
namespace DORDANOR.data.course
{
    using DORDANOR.data.files;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Text;
    using System.IO;

    [System.Diagnostics.DebuggerDisplay("#Items={list.Count}")]
    public class FontCollection : IDisposable
    {
        public const string PATH = "fonts/";

        /// <summary>
        /// Relative storage paths such as fonts/x.ttf, kept in step with storage by Reload and Add.
        /// </summary>
        private List<string> _list;
        private Storage storage;
        /// <summary>
        /// Null while nothing is loaded or the storage is closed, and every method that uses it
        /// checks for that.
        /// </summary>
        private PrivateFontCollection pfc;

        public FontCollection(Storage stor)
        {
            storage = stor;
            _list = new List<string>();
            pfc = null;
            this.Reload();
        }


        private void Reload()
        {
            _list.Clear();
            // The old collection is disposed before a new one is built, so repeated reloads do not
            // leave earlier collections undisposed.
            if (pfc != null)
            {
                pfc.Dispose();
                pfc = null;
            }
            if(storage == null || !storage.opened) { return; }
            string[] files = storage.listFiles(PATH, true);
            if (files.Length > 0)
            {
                pfc = new PrivateFontCollection();
                foreach (string s in files)
                {
                    // The path is listed before loading, so a file that fails to load or has no
                    // temp path still counts as stored and can be removed by path.
                    _list.Add(s);
                    try
                    {
                        string pth = storage.getTempFileAbsolute(s, false);
                        if(pth != null)
                            pfc.AddFontFile(pth);
                    }
                    catch (Exception e)
                    {
                        Txt.logException(e);
                    }
                }
            }
        }

        public bool Add(string fontPath)
        {
            if (!System.IO.File.Exists(fontPath))
                return false;

            string path = PATH + Path.GetFileName(fontPath);
            // Duplicates are found by file name only: C:\a\x.ttf and D:\x.ttf both map to
            // fonts/x.ttf, so the second call returns true without copying.
            if(_list.Contains(path))
                return true;

            storage.copyFile(fontPath, path);
            _list.Add(path);
            string p = storage.getTempFileAbsolute(path, false);
            if (pfc == null)
                pfc = new PrivateFontCollection();
            if (p != null)
                pfc.AddFontFile(p);
            return true;
        }

        public bool Remove(string fontName)
        {
            if(_list.Contains(fontName))
            {
                this.storage.delete(fontName);
                this.Reload();
                return true;
            }
            if (pfc != null)
            {
                string match = null;
                foreach (string file in _list)
                {
                    try
                    {
                        string pth = storage.getTempFileAbsolute(file, false);
                        if (pth == null)
                            continue;
                        // Each file is checked on its own so the family is matched to its file.
                        using (PrivateFontCollection single = new PrivateFontCollection())
                        {
                            single.AddFontFile(pth);
                            foreach (FontFamily family in single.Families)
                            {
                                // The family loop still finishes this file, then the outer loop
                                // stops at the first matching file, so only that one file is
                                // deleted.
                                if (family.Name == fontName)
                                    match = file;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Txt.logException(e);
                    }
                    if (match != null)
                        break;
                }
                if (match != null)
                {
                    this.storage.delete(match);
                    this.Reload();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns family names from the loaded fonts, not file paths, and an empty array when
        /// nothing is loaded.
        /// </summary>
        public string[] ToArray()
        {
            List<string> _tmp = new List<string>();
            if (pfc != null)
            {
                foreach (System.Drawing.FontFamily family in pfc.Families)
                {
                    _tmp.Add(family.Name);
                }
            }
            return _tmp.ToArray();
        }

        public string[] listFiles() {
            return storage.listFiles(FontCollection.PATH, true);
        }

        public void Dispose()
        {
            if (pfc != null)
            {
                pfc.Dispose();
                pfc = null;
            }
        }
    }
}
