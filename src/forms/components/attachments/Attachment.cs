/*
 * Stores attachment files for course pages in a fixed folder inside a Storage. Each copy is named
 * from a five-digit page number, a one-letter id and the source file's extension. AttachFile finds
 * the next free id by listing the page's files and reading the letter after the page digits, then
 * copies the source in. The name it returns is what DetachFile, OpenFileDefault, SaveFileAs and
 * FileExists take later, and each of them adds the folder back in front. Opening and saving work
 * through Storage temp files or streams, and the list methods pair each stored name with a rebuilt
 * original name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DORDANOR.data.files;
using System.Diagnostics;
using DORDANOR.data.course;
using DORDANOR.data.course.images;
using System.Windows.Forms;
using System.Drawing;

namespace DORDANOR.forms.components.attachments
{
    static class Attachment
    {
        /// <summary>
        /// This is a folder relative to the storage root. Callers keep only the name that follows
        /// it, and every method adds this prefix back.
        /// </summary>
        public const String PATH = "attachments/";

        /// <returns>new attachment file name</returns>
        public static String AttachFile(Storage storage, String srcFilePath, int pageNum)
        {
            String name = Path.GetFileName(srcFilePath);
            
            // For page 7 and notes.pdf on a page with no attachments, this yields 00007b.pdf. The
            // source's base name is dropped and only its extension is kept.
            String newName = getNewAttachmentFileName(storage, pageNum, name);
            String relFn = Path.Combine(PATH, newName);

            // Any file already stored under the chosen name is removed before copyFile writes to
            // it.
            if (storage.fileExists(relFn))
                storage.delete(relFn);

            storage.copyFile(srcFilePath, relFn);
            return newName;
        }

        public static Boolean DetachFile(Storage storage, String attFileName)
        {
            String relFn = Path.Combine(PATH, attFileName);
            // Returns false instead of failing when the file is already gone, so callers can tell
            // whether anything was removed.
            if (!storage.fileExists(relFn))
                return false;
            storage.delete(relFn);
            return true;
        }

        public static void OpenFileDefault(Storage storage, String origFileName, String attFileName)
        {
            String relPath = Path.Combine(PATH, attFileName);
            // Files whose name has no extension are not opened.
            if (!storage.fileExists(relPath) || !Path.HasExtension(relPath))
                return;
            // A temp copy is requested under origFileName, and it is only started if that copy
            // actually exists on disk.
            String tempAbsMediaFile = storage.getTempFileAbsoluteAs(relPath, origFileName, true);
            if (File.Exists(tempAbsMediaFile))
                Process.Start(tempAbsMediaFile);
        }

        public static void SaveFileAs(Storage storage, String origFileName, String attFileName)
        {
            String relPath = Path.Combine(PATH, attFileName);
            if (!storage.fileExists(relPath))
                return;

            using (SaveFileDialog sf = new SaveFileDialog())
            {
                sf.RestoreDirectory = true;
                sf.FileName = Path.GetFileName(origFileName);
                // The filter allows only the original extension, so .pdf gives (*.pdf)|*.pdf.
                sf.Filter = string.Format("(*{0})|*{0}", Path.GetExtension(origFileName));
                if (sf.ShowDialog() == DialogResult.OK)
                {
                    // The stored content is streamed into the chosen file, and File.Create
                    // overwrites any file already at that path.
                    using (Stream processFs = storage.getInputStream(relPath, true))
                    {
                        using (FileStream fs = File.Create(sf.FileName))
                        {
                            storage.copyStream(processFs, fs);
                            fs.Flush();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists all the attachments for a page.
        /// </summary>
        /// <returns>Dictionary with the temp file name as key and the original file name as value</returns>
        public static Dictionary<string, string> ListPageAttachments(Storage storage, int pageNum)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            // Builds a prefix such as attachments/00012 for page 12, which matches the start of
            // every name GetAttachmentFileName builds for that page.
            String baseFn = PATH + pageNum.ToString("00000");

            String[] files = storage.listFiles(baseFn, true);
            foreach (String f in files)
            {
                String tempName = Path.GetFileName(f);
                // The value joins the storage's original name for the file with the stored
                // extension, so each stored name maps to a display name.
                String origName = storage.getOriginalName(f) + Path.GetExtension(f);
                // Dictionary.Add throws if two listed paths end in the same file name.
                result.Add(tempName, origName);
            }
            return result;
        }

        public static Dictionary<string, string> ListAllAttachments(Storage storage)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            String[] files = storage.listFiles(PATH, true);
            foreach (String f in files)
            {
                String tempName = Path.GetFileName(f);
                String origName = storage.getOriginalName(f) + Path.GetExtension(f);
                result.Add(tempName, origName);
            }
            return result;
        }

        public static String GetAttachmentFileName(int pageNum, String fileId, String fileName)
        {
            // Returns an empty string when either the id or the file name is null or empty,
            // instead of building a partial name.
            if (String.IsNullOrEmpty(fileId) || String.IsNullOrEmpty(fileName))
                return string.Empty;
            return pageNum.ToString("00000") + fileId + Path.GetExtension(fileName);
        }

        public static String GetAttachmentFileNameWithoutExtension(int pageNum)
        {
            return Attachment.PATH + pageNum.ToString("00000");
        }

        private static String getNewAttachmentFileName(Storage storage, int pageNum, String fileName)
        {
            String fileId =getNextFreeFileId(storage, pageNum);
            return GetAttachmentFileName(pageNum, fileId,fileName);
        }

        private static String getNextFreeFileId(Storage storage, int pageNum)
        {
            String fn = PATH + pageNum.ToString("00000");

            String[] files = storage.listFiles(fn, true);
            List<char> usedChars = new List<char>();
            foreach (String f in files)
            {
                // Index 5 is the id letter right after the five page digits. This relies on every
                // listed name having that shape and at least six characters.
                char id = Path.GetFileNameWithoutExtension(f)[5];
                usedChars.Add(id);
            }

            // An empty page starts at b, the same starting point the loop below uses.
            if (usedChars.Count == 0)
                return "b";

            // Ids are tried from 'b' upward; the loop stops at 'z', and a page with every id
            // used gets an exception instead of a taken id.
            char nextMediaID = 'b';
            while (usedChars.Contains(nextMediaID))
            {
                nextMediaID = Media.getNextMediaId(nextMediaID.ToString())[0];
                if (nextMediaID == 'z') break;
            }
            if (usedChars.Contains(nextMediaID))
                throw new InvalidOperationException("No free attachment id for page " + pageNum);
            return nextMediaID.ToString();
        }

        public static Boolean FileExists(Storage storage, String attFileName)
        {
            if (String.IsNullOrEmpty(attFileName))
                return false;
            // Plain concatenation gives the same path as Path.Combine here, because PATH already
            // ends in a slash.
            return storage.fileExists(PATH + attFileName);
        }

		public static int CountAttachmentsFiles(Storage storage){				
			return storage.listFiles(PATH, false).Length;
		}

        public static Icon GetDefaultIcon(Storage storage, int size)
        {
            // Loads a fixed PNG from the storage's temp folder and converts it to an icon of the
            // requested size.
            String iP = Path.Combine(storage.tempPath, storage.getTempFileRelative("gadgets/attachment16.png"));
            return Icons.FromImage(Image.FromFile(iP), size, true);
        }
    }
}
