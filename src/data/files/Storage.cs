/*
 * Manages a course's content as one virtual file tree built from several sources: embedded
 * resources, an "override" folder beside course.smpak, any smdif patches, and the course.smpak
 * data file. Reads go through getInputStream, which checks those sources in that order. Writes go
 * either into a new archive (writing mode) or into the override folder. Entries are copied into a
 * per-instance smux_ temp folder and tracked as TempFile records, which age out over two calls. A
 * names.txt entry maps stored paths to original file names; it is loaded on open and written back
 * on close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;

using Microsoft.Win32;

using DORDANOR.data.course;
using DORDANOR.data.files.helpers;
using DORDANOR.data.registry;

namespace DORDANOR.data.files {
  /// <summary>
  /// The debugger summary shows the open state, the lock flag, the course directory and the patch
  /// count.
  /// </summary>
  [DebuggerDisplay("Opened={opened}, Locked={locked}, Path={pathDataFile}, Smdifs={patchCount}")]
  public class Storage : IDisposable {
    /// <summary>
    /// Each instance gets its own smux_ temp folder, and the folder is emptied if it already
    /// exists. The resource name list and the 10 KB copy buffer are set up once here and reused by
    /// every stream copy.
    /// </summary>
    public Storage() {
      pathTemp = Path.Combine(Path.GetTempPath(), "smux_" + Path.GetRandomFileName());
      if(Directory.Exists(pathTemp)) {
        Directory.Delete(pathTemp, true);
      }
      Directory.CreateDirectory(pathTemp);
      tempFiles = new List<TempFile>();
      thisExe = System.Reflection.Assembly.GetExecutingAssembly();
      resourceNames = thisExe.GetManifestResourceNames();
      buffer = new byte[bufLen];
      origNameList = new Dictionary<string, string>();
      smdifs = new SmdifManager();
    }

    /// <summary>
    /// Runs only when Dispose was skipped, because Dispose calls GC.SuppressFinalize. It logs the
    /// missed dispose and still cleans up.
    /// </summary>
    ~Storage() {
      Txt.log("Storage.Destructor", "Object not disposed!!!");
      Dispose(false);
    }

    /// <summary>
    /// Ages temp files out over two calls. A file not yet expired is flagged and timestamped. On a
    /// later call, flagged files whose elapsed Minutes component is above 1 are deleted. A cache
    /// hit in getTempFileAbsolute clears the flag, so files in use keep living.
    /// </summary>
    public void releaseExpiredTempFiles() {
      bool restart = false;
      do {
        restart = false;
        foreach(TempFile tf in tempFiles) {
          if(!tf.expired) {
            tf.expired = true;
            tf.marked = DateTime.Now;
          } else
          if(DateTime.Now.Subtract(tf.marked).Minutes > 1) {
            try {
              File.Delete(tf.destPath);
              // Removing an item breaks the foreach enumerator, so the loop breaks and restarts
              // from the top. A file that fails to delete stays in the list and no restart
              // happens.
              this.tempFiles.Remove(tf);
              restart = true;
              break;
            } catch(Exception) {
              //nothing :)
            }
          }
        }
      } while(restart);
    }
    /// <summary>
    /// Deletes every tracked temp copy and forgets all of them. Delete failures are ignored, so
    /// locked files can stay on disk.
    /// </summary>
    public void releaseAllTempFiles() {
      foreach(TempFile tf in tempFiles) {
        try {
          if(File.Exists(tf.destPath)) {
            File.Delete(tf.destPath);
          }
        } catch(Exception) {
          //nothing :)
        }
      }
      tempFiles.Clear();
    }
    /// <summary>
    /// Deletes every smux_ folder in the system temp directory, including the one this instance is
    /// using. The first failure stops the rest.
    /// </summary>
    public static void removeOldTempFiles() {
      try {
        DirectoryInfo di = new DirectoryInfo(Path.GetTempPath());
        DirectoryInfo[] dis = di.GetDirectories("smux_*");
        foreach(DirectoryInfo d in dis) {
          Directory.Delete(d.FullName, true);
        }
      } catch(Exception) {
        //nothing :)
      }
    }

    /// <summary>
    /// Deletes every copy extracted for the given archive name. The records stay in the list but
    /// are marked expired, so a later request extracts the file again.
    /// </summary>
    public void releaseTempFileAbsolute(string name) {
      try {
        foreach(TempFile tf in tempFiles) {
          if(tf.srcFile.Equals(name)) {
            if(File.Exists(tf.destPath)) {
              File.Delete(tf.destPath);
            }
            tf.expired = true;
          }
        }
      } catch(Exception) {
        //nothing :)
      }
    }

    #region archive handling

    /// <summary>
    /// Opens archive for reading. Passwords are set only for patches.
    /// </summary>
    /// <param name="password"></param>
    /// <param name="patchPasswords">Dictionary of archive name - password pairs. Archive name = smdif file name without extension.</param>
    public void openArchive(string fullPath) {
      // Opens with no archive password and no patch passwords.
      openArchive(fullPath, null, null);
    }
    public void openArchive(string fullPath, string password, Dictionary<string,string> patchPasswords) {
      // Only a path whose last part is course.smpak is accepted, because the course directory is
      // taken from it.
      if(!fullPath.EndsWith("course.smpak")) {
        throw new ArgumentException("Not a full path to archive file!");
      }
      // Closing first flushes names.txt and temp files for any archive that is already open.
      closeArchive();

      pathDataFile = Path.GetDirectoryName(fullPath);
      pathOver = Path.Combine(pathDataFile, OVERRIDE_PATH);
      counter = 0;
      writingMode = false;

      // Patches are opened from the same directory as the data file, and names.txt is read only
      // after both are open. It may then come from a patch or the override folder as well as the
      // data file.
      dfis = DataInputStream.createInputStream(fullPath, password);
      smdifs.Open(pathDataFile, patchPasswords);
      readOriginalNameList();
    }
    /// <summary>
    /// Switches to writing mode. getOutputStream then writes entries into a new DataOutputStream in
    /// the course directory instead of the override folder. format2 is passed on unchanged.
    /// </summary>
    public void createTempArchive(string fullPath, bool format2) {
      if(!fullPath.EndsWith("course.smpak")) {
        throw new ArgumentException("Not a full path to course.smpak!");
      }
      closeArchive();
      fullPath = Path.GetDirectoryName(fullPath);

      pathDataFile = fullPath;
      Directory.CreateDirectory(pathDataFile);
      pathOver = Path.Combine(pathDataFile, OVERRIDE_PATH);
      counter = 0;
      writingMode = true;

      dfos = new DataOutputStream(pathDataFile, true, format2);
    }
    public static Storage create(string dirName, bool withTemplates) {
      return create(dirName, withTemplates, false);
    }
    /// <summary>
    /// Takes the last folder name from dirName and creates that course under My Courses. If dirName
    /// ends in a file, such as "X\course.smpak", its folder "X" is used. If the folder already
    /// exists, an exception is thrown.
    /// </summary>
    public static Storage create(string dirName, bool withTemplates, bool locked) {
      if(Path.GetExtension(dirName) != string.Empty) { //jest rozszerzenie
        dirName = Path.GetDirectoryName(dirName);
      }
      if(dirName.EndsWith("\\")) {
        dirName = dirName.Substring(0, dirName.Length - 1);
      }
      dirName = Path.GetFileName(dirName);
      string dirPath = Path.Combine(myCoursesPath, dirName);
      if(Directory.Exists(dirPath)) {
        throw new DirectoryNotFoundException();
      }

      dirPath = Path.Combine(dirPath, "course.smpak");

      Storage storage = new Storage();

      Directory.CreateDirectory(Path.GetDirectoryName(dirPath));
      using(FileStream fs = File.OpenWrite(dirPath)) {
        using(BinaryWriter bw_course_smpak = new BinaryWriter(fs)) {
          // The new archive is a copy of one of two embedded resources: the template archive or
          // the empty one.
          bw_course_smpak.Write(withTemplates ? DORDANOR.Properties.Resources.templates : DORDANOR.Properties.Resources.empty);
          bw_course_smpak.Close();
        }
      }
      if(locked) {
        try {
          // Reads the archive flags without parsing the archive: 8 bytes plus one Int16 puts the
          // flags Int16 at offset 10. The same offset is later rewritten with LOCKED added. A
          // failure is only logged, and the course stays unlocked.
          Stream s = File.Open(dirPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
          BinaryReader br = new BinaryReader(s);
          br.Read(new byte[8], 0, 8);
          br.ReadInt16();
          DataFile.ARCHFLAGS af = (DataFile.ARCHFLAGS)br.ReadInt16();
          br.Close();

          s = File.Open(dirPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
          BinaryWriter bw = new BinaryWriter(s);
          bw.Seek(10, SeekOrigin.Begin);
          af |= DataFile.ARCHFLAGS.LOCKED;
          bw.Write((short)af);
          bw.Close();
        } catch(Exception ex) {
          Txt.log("Storage.create", ex.Message);
        }
      }
      // The returned Storage already has the new course open for reading.
      storage.openArchive(dirPath);
      return storage;
    }
    /// <summary>
    /// The order matters. Temp files are released first. names.txt is written while the output or
    /// input streams are still open, because writeOriginalNameList goes through getOutputStream.
    /// The streams are disposed only after that.
    /// </summary>
    public void closeArchive() {
      releaseAllTempFiles();

      writeOriginalNameList();
      origNameList.Clear();
      if(dfos != null) {
        dfos.DisposeArchive();
        dfos = null;
      }
      smdifs.Close();
      if(dfis != null) {
        dfis.DisposeArchive();
        dfis = null;
      }
    }
    public bool isArchiveSecured(string fullPath, out short prodId) {
      return DataInputStream.isArchiveSecured(fullPath, out prodId);
    }
    public bool validateSecuredPatches() {
      return smdifs.ValidateSecuredPatches();
    }
    public void setEncodingPassword(string passwd, short productId) {
      if(this.dfos != null) {
        this.dfos.setEncodingPassword(passwd, productId);
      }
    }

    #endregion

    /// <summary>
    /// Both paths are computed on every read. The default comes from the registry options, and My
    /// Courses sits under the user's documents folder.
    /// </summary>
    public static string defaultPath {
      get { return Reg.options.coursesDir; }
    }
    public static string myCoursesPath {
      get {
        string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        return Path.Combine(path, "My Courses");
      }
    }
    public string openedPath {
      get { return pathDataFile; }
    }
    public string tempPath { get { return pathTemp; } }

    public int archiveFilesCount {
      // Counts cover only the main data file; patches have their own properties below. With
      // nothing open they return 0, or "-" for the format.
      get { return dfis == null ? 0 : dfis.getNumEntries(); }
    }
    public int archiveDeletedFilesCount {
      get { return dfis == null ? 0 : dfis.getNumDeleted(); }
    }
    public string archiveFormat { get { return dfis == null ? "-" : dfis.format; } }
    public long archiveSize {
      // Prefers the open input archive, then the archive being written, then 0.
      get { return dfis == null ? (dfos == null ? 0 : dfos.getSize()) : dfis.getSize(); }
    }
    public long getArchiveFilesSize(Media.TYPE type) {
      if(dfis != null) {
        return dfis.countSize(type);
      }
      return 0;
    }
    public int overrideFilesCount {
      get {
        if(!Directory.Exists(pathOver)) {
          return 0;
        }
        // Counts every file in the override folder, including those in nested folders.
        string[] allFiles = Directory.GetFiles(pathOver, "*", SearchOption.AllDirectories);
        return allFiles.Length;
      }
    }
    public string overridePath {
      get { return pathOver; }
    }
    public int patchesCount { get { return smdifs.Count(); } }
    /// <summary>
    /// These totals add up the values of every patch that has an open input stream and skip the
    /// rest.
    /// </summary>
    public int archivePatchFilesCount {
      get {
        int res = 0;
        foreach(Smdif smdif in smdifs) {
          if(smdif.Dfis != null) {
            res += smdif.Dfis.getNumEntries();
          }
        }
        return res;
      }
    }
    public int archivePatchDeletedFilesCount {
      get {
        int res = 0;
        foreach(Smdif smdif in smdifs) {
          if(smdif.Dfis != null) {
            res += smdif.Dfis.getNumDeleted();
          }
        }
        return res;
      }
    }
    public long archivePatchSize {
      get {
        long res = 0;
        foreach(Smdif smdif in smdifs) {
          if(smdif.Dfis != null) {
            res += smdif.Dfis.getSize();
          }
        }
        return res;
      }
    }
    /// <summary>
    /// True if any one source is open: input, output or a patch.
    /// </summary>
    public bool opened { get { return (dfis != null || dfos != null || smdifs.IsAnyOpened()); } }
    public bool locked {
      // Reads prefer the input archive, then the output archive. Writes only reach the archive
      // being created, so in reading mode the setter does nothing.
      get { return dfis != null ? dfis.locked : ((dfos != null) ? dfos.locked : false); }
      set { if(dfos != null) { dfos.locked = value; } }
    }
    public bool secured { get { return dfis != null && dfis.secured; } }
    public bool anyPatchSecured { get { return smdifs.lsAnySecured(); } }
    public int versionMajor {
      get { return dfis != null ? dfis.versionMajor : (dfos != null ? dfos.versionMajor : 0); }
      set { if(dfos != null) { dfos.versionMajor = value; } }
    }
    public int versionMinor {
      get { return dfis != null ? dfis.versionMinor : (dfos != null ? dfos.versionMinor : 0); }
      set { if(dfos != null) { dfos.versionMinor = value; } }
    }
    public int versionSave {
      get { return dfis != null ? dfis.versionSave : (dfos != null ? dfos.versionSave : 0); }
      set { if(dfos != null) { dfos.versionSave = value; } }
    }
    public string version {
      get { return dfis != null ? dfis.version : (dfos != null ? dfos.version : new Version().ToString()); }
      set { if(dfos != null) { dfos.version = value; } }
    }
    public short productId { get { return dfis != null ? dfis.productId : (short)0; } }
    #region temp file/directory handling
    /// <summary>
    /// Throws if the entry is missing.
    /// </summary>
    public string getTempFileRelative(string directory, string name) {
      return getTempFileRelative(Path.Combine(directory, name), true);
    }
    /// <summary>
    /// A null directory means name is already the full archive path.
    /// </summary>
    public string getTempFileRelative(string directory, string name, bool throwOnFileNotFound) {
      if(directory == null) {
        return getTempFileRelative(name, throwOnFileNotFound);
      }
      return getTempFileRelative(Path.Combine(directory, name), throwOnFileNotFound);
    }
    /// <summary>
    /// Saves file into temporary directory found via <see cref="tempPath"/> and its name is returned including its path found within <see cref="Reg.tempPath"/>
    /// </summary>
    /// <param name="name">name found in archive like "img/logo.png"</param>
    /// <returns>full relative path to file, like {<see cref="tempPath"/>}/img/logo.png</returns>
    public string getTempFileRelative(string name) {
      // The result is only the temp copy's file name, because copies sit directly in the temp
      // folder. For example, "img/logo.png" may give "sm00000003.png".
      return getTempFileRelative(name, true);
    }
    /// <summary>
    /// Saves file into temporary directory found via <see cref="tempPath"/> and its name is returned including its path found within <see cref="Reg.tempPath"/>
    /// </summary>
    /// <param name="name">name found in archive like "img/logo.png"</param>
    /// <returns>full relative path to file, like {<see cref="tempPath"/>}/img/logo.png</returns>
    public string getTempFileRelative(string name, bool throwOnFileNotFound) {
      // The temp path is kept in the shared path1 field. Null means the entry was not found and no
      // exception was asked for.
      path1 = getTempFileAbsolute(name, throwOnFileNotFound);
      if(path1 == null) {
        return null;
      }
      return Path.GetFileName(path1);
    }
    /// <summary>
    /// Saves file into temporary directory found via <see cref="tempPath"/> and its name is returned including its path found within <see cref="Reg.tempPath"/>
    /// </summary>
    /// <param name="name">name found in archive like "img/logo.png"</param>
    /// <returns>full absolute path to file, like {<see cref="Reg.tempPath"/>}/img/logo.png</returns>
    public string getTempFileAbsolute(string directory, string name) {
      return getTempFileAbsolute(Path.Combine(directory, name), true);
    }
    /// <summary>
    /// Saves file into temporary directory found via <see cref="tempPath"/> and its name is returned including its path found within <see cref="Reg.tempPath"/>
    /// </summary>
    /// <param name="name">name found in archive like "img/logo.png"</param>
    /// <returns>null or full absolute path to file, like {<see cref="Reg.tempPath"/>}/img/logo.png</returns>
    public string getTempFileAbsolute(string directory, string name, bool throwOnFileNotFound) {
      return getTempFileAbsolute(Path.Combine(directory, name), throwOnFileNotFound);
    }
    /// <summary>
    /// Saves file into temporary directory found via <see cref="tempPath"/> and its name is returned including its path found within <see cref="Reg.tempPath"/>
    /// </summary>
    /// <param name="name">name found in archive like "img/logo.png"</param>
    /// <returns>null or full absolute path to file, like {<see cref="Reg.tempPath"/>}/img/logo.png</returns>
    public string getTempFileAbsolute(string name, bool throwOnFileNotFound) {
      // Reuses an earlier copy of the same archive name if its file still exists, and clears its
      // expiry flag. If the file has vanished, the old record is left expired and a new copy is
      // made.
      foreach(TempFile tf in tempFiles) {
        if(tf.srcFile.Equals(name)) {
          tf.expired = false;
          if(File.Exists(tf.destPath)) {
            return tf.destPath;
          }
          tf.expired = true;
        }
      }

      try {
        if(!Directory.Exists(pathTemp)) {
          Directory.CreateDirectory(pathTemp);
        }

        using(Stream src = getInputStream(name, throwOnFileNotFound)) {
          if(src == null) {
            return null;
          }

          // Tries up to three times, with a new random name each time, when creating the file is
          // refused. After the loop, path2 holds the last name tried.
          for(int i = 0; i < 3; ++i) {
            try {
              path2 = Path.Combine(pathTemp, getRandomName(name));
              using(Stream dest = File.Create(path2)) {
                copyStream(src, dest);
                dest.Close();
              }
              src.Close();

              break;
            } catch(UnauthorizedAccessException) {
              //file in use by someone else
              //loop, new name is chosen
            }
          }
        }

      } catch(System.UnauthorizedAccessException) { //12-02-17-22-55 readonly temp dir
      }

      // Every extraction adds a record, so releaseAllTempFiles and the expiry logic can delete it
      // later.
      TempFile tempFile = new TempFile(name, path2);
      tempFiles.Add(tempFile);
      return path2;
    }

    /// <summary>
    /// Saves file extracted from archive into temporary directory under new name.
    /// </summary>
    /// <param name="name">full name within archive, e.g. <c>img/template/logo.png</c></param>
    /// <param name="newName">new name for extracted file e.g. <c>logo.png</c></param>
    /// <param name="throwOnFileNotFound">set to <c>true</c> for <c>RECORDING|SINGLE</c> taskModes, <c>false</c> otherwise</param>
    /// <returns></returns>
    public string getTempFileAbsoluteAs(string name, string newName, bool throwOnFileNotFound) {
      // The cache is keyed by archive name, not newName. A second call for the same entry with a
      // different newName returns the first copy.
      foreach(TempFile tf in tempFiles) {
        if(tf.srcFile.Equals(name)) {
          tf.expired = false;
          if(File.Exists(tf.destPath)) {
            return tf.destPath;
          }
          tf.expired = true;
        }
      }

      try {
        if(!Directory.Exists(pathTemp)) {
          Directory.CreateDirectory(pathTemp);
        }

        using(Stream src = getInputStream(name, throwOnFileNotFound)) {
          if(src == null) {
            return null;
          }

          for(int i = 0; i < 3; ++i) {
            try {
              // The given name is checked to stay inside the temp folder, and each retry uses the
              // same name.
              path2 = combineWithin(pathTemp, newName);
              using(Stream dest = File.Create(path2)) {
                copyStream(src, dest);
                dest.Close();
              }
              src.Close();

              break;
            } catch(UnauthorizedAccessException) {
              //file in use
            }
          }
        }

      } catch(System.UnauthorizedAccessException) { //12-02-17-22-55 readonly temp dir
      }

      TempFile tempFile = new TempFile(name, path2);
      tempFiles.Add(tempFile);
      return path2;
    }

    /// <summary>
    /// Creates an empty temp file whose extension comes from ext. The file is recorded under its
    /// random name, which is also what is returned.
    /// </summary>
    public string createTempFileRelative(string ext) {
      string rndName = getRandomName(ext);
      path2 = Path.Combine(this.pathTemp, rndName);
      using(Stream tempStream = File.Create(path2)) {
        tempStream.Close();
      }
      TempFile tempFile = new TempFile(rndName, path2);
      tempFiles.Add(tempFile);
      return rndName;
    }
    /// <summary>
    /// The counter starts again at 0 on each openArchive. Only the extension of name is kept, in
    /// lower case, and ".media" becomes ".mp3". For example, counter 4 and "a/B.PNG" give
    /// "sm00000005.png".
    /// </summary>
    protected string getRandomName(string name) {
      string ext = Path.GetExtension(name).ToLower();
      if(ext == ".media") {
        ext = ".mp3";
      }
      ++counter;
      return "sm" + counter.ToString("00000000") + ext;
    }
    #endregion

    /// <summary>
    /// Unpacks entry from archive found via <see cref="openArchive(string)"/> to path found in <see cref="overridePath"/>
    /// </summary>
    /// <param name="name">name found in archive like "img/logo.png"</param>
    /// <param name="throwOnFileExists">set to <c>true</c> to throw <see cref="ArgumentException"/></param>
    /// <returns>number of extracted bytes</returns>
    public int unpackFile(string name, bool throwOnFileExists) {
      int bytesExtracted = 0;
      // The target must resolve inside the override folder, so names with ".." that climb out of
      // it are rejected. The file is extracted with its archive-relative path.
      string filepath = combineWithin(pathOver, name);
      if(File.Exists(filepath)) {
        if(throwOnFileExists) {
          throw new ArgumentException("File exists!", name);
        }
        return 0;
      }
      // The lookup includes the override folder, but that file was already found missing above, so
      // the data comes from a resource, a patch or the data file.
      using(Stream src = getInputStream(name, true)) {
        if(src == null) {
          return bytesExtracted;
        }
        path1 = Path.GetDirectoryName(filepath);
        Directory.CreateDirectory(path1);
        using(Stream dest = File.Create(filepath)) {
          bytesExtracted = copyStream(src, dest);
          dest.Close();
        }
        src.Close();
      }
      return bytesExtracted;
    }
    public int copyStream(Stream src, Stream dest) {
      return copyStream(src, dest, buffer);
    }
    /// <summary>
    /// Reads until Read returns 0. The last pass writes zero bytes, which is harmless. The sum is
    /// an int, so the total is bounded by int range.
    /// </summary>
    public static int copyStream(Stream src, Stream dest, byte[] buf) {
      int read = 0;
      int sum = 0;
      do {
        read = src.Read(buf, 0, buf.Length);
        dest.Write(buf, 0, read);
        sum += read;
      } while(read > 0);

      return sum;
    }
    /// <summary>
    /// Opens stream of the named entry, looked up in embedded resources, override files, patches and data file.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Stream getInputStream(string name, bool throwOnFileNotFound) {
      return getInputStream(name, throwOnFileNotFound, false);
    }
    /// <summary>
    /// Embedded resources are checked before any file. "img/logo.png" becomes "img.logo.png" and
    /// matches any resource whose name ends with it and starts with "dordanor.resources." in any
    /// case.
    /// </summary>
    public Stream getInputStream(string name, bool throwOnFileNotFound, bool skipPatch) {
      // Looks up embedded resources first, so a matching resource hides any file of the same name
      // in the course.
      if(name != null) {
        string rn = name.Replace('/', '.');
        for(int i = 0; i < resourceNames.Length; ++i) {
          if(resourceNames[i].EndsWith(rn) && 
             resourceNames[i].ToLower().StartsWith("dordanor.resources.")) {
            return thisExe.GetManifestResourceStream(resourceNames[i]);
          }
        }
        return getExternalInputStream(name, throwOnFileNotFound, skipPatch);
      } else if(throwOnFileNotFound) {
        // A null name either throws or returns null, depending on throwOnFileNotFound.
        throw new FileNotFoundException("",name);
      } else {
        return null;
      }
    }
    /// <summary>
    /// Search order: the override folder, then each patch in the manager's order, then the data
    /// file. The first hit wins. Patch lookups never throw. The data-file lookup passes
    /// throwOnFileNotFound on to SeekEntry.
    /// </summary>
    private Stream getExternalInputStream(string name, bool throwOnFileNotFound, bool skipPatch) {
      if(name != null) {
        path1 = combineWithin(pathOver, name);
        if(File.Exists(path1)) {
          FileStream fs = new FileStream(path1, FileMode.Open, FileAccess.Read);
          return fs;
        } else {
          if(!skipPatch) {
            foreach(Smdif smdif in smdifs) {
              if(smdif.Dfis != null) {
                bool res = smdif.Dfis.SeekEntry(name, false);
                if(res) {
                  if(smdif.Dfis.isEntryDeflated()) {
                    // The returned stream is the archive's own stream positioned at the entry, or
                    // a DeflateStream over it for deflated entries. It is not a separate copy.
                    return new DeflateStream(smdif.Dfis, CompressionMode.Decompress, false);
                  } else {
                    return smdif.Dfis;
                  }
                }
              }
            }
          }
          if(dfis != null) {
            bool res = dfis.SeekEntry(name, throwOnFileNotFound);
            if(!res) {
              return null;
            }

            if(this.dfis.isEntryDeflated()) {
              return new DeflateStream(this.dfis, CompressionMode.Decompress, false);
            } else {
              return this.dfis;
            }
          }
        }
      }
      if(throwOnFileNotFound) {
        throw new FileNotFoundException("",name);
      }
      return null;
    }

    public Stream getOutputStream(string name) {
      // In writing mode, .xml and .css entries are written deflated. The DeflateStream leaves dfos
      // open, so closing it does not close the archive. Other extensions are written raw straight
      // into dfos.
      if(writingMode) {
        string ext = Path.GetExtension(name).ToLower();
        switch(ext) {
          case ".xml":
          case ".css":
            dfos.PutNextEntry(name, true);
            return new DeflateStream(dfos, CompressionMode.Compress, true);
          default:
            dfos.PutNextEntry(name);
            return dfos;
        }
      } else {
        // Outside writing mode, writes go to the override folder, which then shadows the archive
        // copy on later reads. Missing folders are created, and an existing file is truncated.
        path1 = combineWithin(pathOver, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path1));
        FileStream fs = new FileStream(path1, FileMode.Create);
        return fs;
      }
    }
    #region file handling
    /// <summary>
    /// Imports an outside file under destName and records its original file name for
    /// getOriginalName.
    /// </summary>
    public void copyFile(string srcFilePath, string destName) {
      using(Stream src = File.OpenRead(srcFilePath)) {
        using(Stream dest = this.getOutputStream(destName)) {
          copyStream(src, dest);
          dest.Close();
        }
        src.Close();
      }
      setOriginalName(destName, srcFilePath);
    }
    public string readFile(string filePath) {
      using(StreamReader sr = new StreamReader(getInputStream(filePath, true), Encoding.UTF8)) {
        return sr.ReadToEnd();
      }
    }
    public byte[] readFileBytes(string filePath) {
      // The text is decoded as code page 1250 and encoded back with the same encoding, which gives
      // bytes in that code page.
      using(StreamReader sr = new StreamReader(getInputStream(filePath, true), Encoding.GetEncoding(1250))) {
        return sr.CurrentEncoding.GetBytes(sr.ReadToEnd());
      }
    }
    /// <summary>
    /// Merges folder names from three sources. The override folder contributes top-level folders
    /// matching startWith. The data file and the patches contribute the folder part of each
    /// filtered entry name. Root-level entries with an empty folder part are skipped. Duplicates
    /// are dropped, and the result is sorted.
    /// </summary>
    public string[] listDirs(string startWith) {
      string str;

      List<string> list = new List<string>();

      if(Directory.Exists(pathOver)) {
        string[] ss = Directory.GetDirectories(pathOver, startWith + '*');
        // The +1 also strips the separator after the override path, so "...\override\img" becomes
        // "img".
        int pl = pathOver.Length + 1;
        for(int i = 0; i < ss.Length; ++i) {
          if(ss[i].StartsWith(pathOver)) {
            list.Add(ss[i].Substring(pl));
          }
        }
      }
      if(dfis != null) {
        dfis.SetEnumFilter(startWith);
        foreach(DataEntry de in dfis) {
          str = Path.GetDirectoryName(de.name);
          if(!list.Contains(str) && str != "") {
            list.Add(str);
          }
        }
      }
      foreach(Smdif smdif in smdifs) {
        if(smdif.Dfis != null) {
          smdif.Dfis.SetEnumFilter(startWith);
          foreach(DataEntry de in smdif.Dfis) {
            str = Path.GetDirectoryName(de.name);
            if(!list.Contains(str) && str != string.Empty) {
              list.Add(str);
            }
          }
        }
      }
      list.Sort();
      return list.ToArray();
    }
    /// <summary>
    /// Lists all course.smpak content as on this data file only. Skips other smdifs, override files.
    /// </summary>
    /// <returns>Flat list of files.</returns>
    public string[] listDataFileFiles(bool unique) {
      List<string> list = new List<string>();
      List<uint> others = new List<uint>();

      if(this.dfis != null) {
        dfis.SetEnumFilter("");
        foreach(DataEntry de in this.dfis) {
          // With unique set, entries that share a data offset with one already listed are skipped,
          // so several names pointing at the same stored data appear once.
          if(unique && others.Contains(de.dataOffset)) {
            continue;
          }
          list.Add(de.name);
          others.Add(de.dataOffset);
        }
      }

      // Offsets are compared separately for patches, because patch offsets refer to different
      // files. Patch names already taken from the data file are not added again.
      others.Clear();
      foreach(Smdif smdif in this.smdifs) {
        if(smdif.Dfis != null) {
          smdif.Dfis.SetEnumFilter("");
          foreach(DataEntry de in smdif.Dfis) {
            if(unique && others.Contains(de.dataOffset)) {
              continue;
            }
            if(!list.Contains(de.name)) {
              list.Add(de.name);
            }
            others.Add(de.dataOffset);
          }
        }
      }

      list.Sort();

      return list.ToArray();
    }
    /// <summary>
    /// Returns list of names of files, if <paramref name="startWith"/> specified under this path and subdirectories.
    /// In all cases relative paths expected
    /// </summary>
    /// <param name="startWith"></param>
    /// <returns></returns>
    public string[] listFiles(string startWith, bool sort) {
      List<string> list = new List<string>(1000);
      List<string> deleted = new List<string>(1000);
      if(pathOver != null) {
        string str, filtr;
        // If startWith has a separator, the search starts in its parent folder and filters on its
        // last part. For example, "img/lo" searches override\img for "lo*". Without a separator,
        // the override folder is searched directly.
        if(startWith.IndexOfAny(new char[] { '/', '\\' }) > -1) {
          path2 = Path.Combine(pathOver, startWith);
          path1 = Path.GetDirectoryName(path2);
          filtr = Path.GetFileName(path2);
        } else {
          path1 = pathOver;
          filtr = startWith;
        }
        if(Directory.Exists(pathOver) && Directory.Exists(path1)) {
          DirectoryInfo di = new DirectoryInfo(path1);
          FileSystemInfo[] fsis = di.GetFileSystemInfos(filtr + "*");

          List<string> files = new List<string>();
          // The recursion applies the same pattern in every subfolder, so files inside a matching
          // folder are listed only if their names match it too.
          listFiles(fsis, ref files, filtr + "*");
          int pl = pathOver.Length + 1;
          for(int i = 0; i < files.Count; ++i) {
            if(files[i].StartsWith(pathOver)) {
              str = files[i].Substring(pl);
              // Override paths are made relative and switched to forward slashes so they match
              // archive entry names.
              str = str.Replace("\\", "/");
              list.Add(str);
            }
          }
        }
      }
      foreach(Smdif smdif in smdifs) {
        if(smdif.Dfis != null) {
          smdif.Dfis.SetEnumFilter(startWith);
          foreach(DataEntry de in smdif.Dfis) {
            if(!list.Contains(de.name)) {
              list.Add(de.name);
            }
          }
        }
      }
      if(dfis != null) {
        dfis.SetEnumFilter(startWith);
        // Data-file names not already found in the override folder or the patches are gathered
        // here and appended after them.
        foreach(DataEntry de in dfis) {
          if(!list.Contains(de.name) && !deleted.Contains(de.name)) {
            deleted.Add(de.name);
          }
        }
      }
      list.AddRange(deleted);
      // The "deleted.txt" entry is never listed, and only its first occurrence is removed.
      if(list.Contains("deleted.txt")) {
        list.Remove("deleted.txt");
      }
      if(sort) {
        list.Sort();
      }
      return list.ToArray();
    }
    private void listFiles(FileSystemInfo[] fsi, ref List<string> names, string searchPattern) {
      foreach(FileSystemInfo fi in fsi) {
        try {
          if(fi is DirectoryInfo) {
            DirectoryInfo di = (DirectoryInfo)fi;
            listFiles(di.GetFileSystemInfos(searchPattern), ref names, searchPattern);
          } else {
            names.Add(fi.FullName);
          }
        } catch(UnauthorizedAccessException uax) {
          Txt.logException(uax);
        }
      }
    }
    /// <summary>
    /// Merges deleted names from the data file and every patch without duplicates. sort is passed
    /// on to each source, and the merged list is not sorted again.
    /// </summary>
    public string[] listDeletedFiles(string startWith, bool sort) {
      List<string> list = new List<string>(1000);
      if(dfis != null) {
        dfis.SetEnumFilter(startWith);
        list.AddRange(dfis.getDeletedNames(sort));
      }
      foreach(Smdif smdif in smdifs) {
        if(smdif.Dfis != null) {
          smdif.Dfis.SetEnumFilter(startWith);
          foreach(string str in smdif.Dfis.getDeletedNames(sort)) {
            if(!list.Contains(str)) {
              list.Add(str);
            }
          }
        }
      }
      return list.ToArray();
    }
    public bool fileExists(string name) {
      return fileExists(name, false);
    }
    /// <summary>
    /// Checks in the same order as reads: the override folder, then the patches, then the data
    /// file. With overrideOnly, only the override folder counts.
    /// </summary>
    public bool fileExists(string name, bool overrideOnly) {
      path1 = combineWithin(pathOver, name);
      if(File.Exists(path1)) {
        return true;
      }
      if(!overrideOnly) {
        foreach(Smdif smdif in smdifs) {
          if(smdif.Dfis != null) {
            if(smdif.Dfis.SeekEntry(name, false)) {
              return true;
            }
          }
        }
        if(dfis != null) {
          if(dfis.SeekEntry(name, false)) {
            return true;
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Only archive sizes are used, with patches before the data file, and override files are
    /// ignored. A size of 0 counts as not found, so the search falls through. It returns 0 if no
    /// source has a positive size.
    /// </summary>
    public long getFileSize(string name) {
      long size = 0;
      foreach(Smdif smdif in smdifs) {
        if(smdif.Dfis != null) {
          size = smdif.Dfis.getFileSize(name);
          if(size > 0) {
            return size;
          }
        }
      }
      if(dfis != null) {
        size = dfis.getFileSize(name);
        if(size > 0) {
          return size;
        }
      }
      return 0;
    }
    public long getFileSize(string[] names) {
      long size = 0;
      foreach(string name in names) {
        size += getFileSize(name);
      }
      return size;
    }
    /// <summary>
    /// Deletes specified file - override and data file alike.
    /// <br/>Override files are actually deleted.
    /// <br/>Data file entries are marked as deleted.
    /// </summary>
    /// <param name="fileName">file to delete</param>
    public void delete(string fileName) {
      if(fileName == null) {
        return;
      }

      // The override copy is really deleted. Every patch holding the entry and the data file get
      // it marked as deleted, so no lower source shows through afterwards.
      path1 = combineWithin(pathOver, fileName);
      if(File.Exists(path1)) {
        File.Delete(path1);
      }
      foreach(Smdif smdif in smdifs) {
        if(smdif.Dfis != null) {
          bool res = smdif.Dfis.SeekEntry(fileName, false);
          if(res) {
            smdif.Dfis.Delete();
          }
        }
      }
      if(dfis != null) {
        bool res = dfis.SeekEntry(fileName, false);
        if(res) {
          dfis.Delete();
        }
      }
      if(origNameList.Remove(fileName)) {
        origNameListChanged = true;
      }
    }
    public void undelete(string fileName) {
      if(fileName == null) {
        return;
      }
      // Restores only in the first patch that reports success. The data file is tried only when no
      // patch restored the entry.
      foreach(Smdif smdif in smdifs) {
        if(smdif.Dfis != null) {
          if(smdif.Dfis.Undelete(fileName)) {
            return;
          }
        }
      }
      if(dfis != null) {
        dfis.Undelete(fileName);
      }
    }
    /// <summary>
    /// Deletes specified directory within override files directory. Matching files within data
    /// </summary>
    /// <param name="dir">name of directory to delete. Relative path within <c>course.smpak</c> e.g. <c>img/templates</c></param>
    public void deleteDirectory(string dir) {
      bool res;
      // The override folder is removed first. Because of that, the following listFiles call finds
      // only archive entries to mark as deleted.
      string fd = combineWithin(pathOver, dir);
      if(Directory.Exists(fd)) {
        Directory.Delete(fd, true);
      }
      string[] nm = listFiles(dir, false);
      for(int i = 0; i < nm.Length; ++i) {
        foreach(Smdif smdif in smdifs) {
          if(smdif.Dfis != null) {
            res = smdif.Dfis.SeekEntry(nm[i], false);
            if(res) {
              smdif.Dfis.Delete();
            }
          }
        }
        if(dfis != null) {
          res = dfis.SeekEntry(nm[i], false);
          if(res) {
            dfis.Delete();
          }
        }
      }
      List<string> keys = new List<string>();
      foreach(KeyValuePair<string, string> kv in origNameList) {
        // This is a plain string prefix test. For example, dir "img" also drops keys such as
        // "img2/a.png".
        if(kv.Key.StartsWith(dir)) {
          keys.Add(kv.Key);
        }
      }
      res = false;
      foreach(string key in keys) {
        res |= origNameList.Remove(key);
      }
      origNameListChanged |= res;
    }
    public void deleteOverrides() {
      bool deleted = false;
      // Loops until the override folder is gone or missing. With the backupCompact option, the
      // folder is moved to a ".bak" folder, and any earlier backup is replaced. On an IOException
      // the user picks Retry, which loops again, or Cancel, which throws
      // OperationCanceledException.
      while(!deleted) {
        try {
          if(!Directory.Exists(pathOver)) {
            break;
          }
          if(Reg.options.backupCompact) {
            path1 = pathOver + ".bak";
            if(Directory.Exists(path1)) {
              Directory.Delete(path1, true);
            }
            Directory.Move(pathOver, path1);
            deleted = true;
          } else {
            Directory.Delete(pathOver, true);
            deleted = true;
          }
        } catch(IOException) {
          if(System.Windows.Forms.MessageBox.Show(Txt.get("course.error.delete-overrides"),
            Txt.get("global.title.error"),
            System.Windows.Forms.MessageBoxButtons.RetryCancel,
            System.Windows.Forms.MessageBoxIcon.Error) == System.Windows.Forms.DialogResult.Cancel) {
            throw new OperationCanceledException();
          }
        }
      }
    }
    /// <summary>
    /// Only a folder holding course.smpak is accepted. It is handed to RecycleBin.Send.
    /// </summary>
    public static void deleteCourse(string dir) {
      if(!File.Exists(Path.Combine(dir, "course.smpak"))) {
        throw new FileNotFoundException();
      }
      RecycleBin.Send(dir);
    }
    #endregion

    public const string OVERRIDE_PATH = "override";
    public const string ORIGNAMES_NAME = "names.txt";

    protected static int bufLen = (10 * 1024); //10kb

    /// <summary>
    /// pathDataFile is the course folder. pathTemp is this instance's smux_ folder. pathOver is the
    /// override folder inside the course folder.
    /// </summary>
    protected string pathDataFile;
    protected string pathTemp;
    protected string pathOver;
    /// <summary>
    /// Reused scratch fields. Most lookup methods overwrite them, so their values do not carry over
    /// from one call to the next.
    /// </summary>
    protected string path1;
    protected string path2;

    protected int counter;
    protected List<TempFile> tempFiles;
    /// <summary>
    /// Records one extracted temp copy: the archive name it came from, its path on disk, and when
    /// it was flagged expired.
    /// </summary>
    protected class TempFile {
      public TempFile(string src, string dest) {
        srcFile = src;
        destPath = dest;
        expired = false;
      }
      public string srcFile;
      public string destPath;
      public DateTime marked;
      public bool expired;
      public override string ToString() {
        return srcFile;
      }
    }
    /// <summary>
    /// Maps stored paths to original file names without extension. It is written back only when the
    /// changed flag is set.
    /// </summary>
    protected bool origNameListChanged;
    protected Dictionary<string, string> origNameList;
    #region archive
    protected bool writingMode;
    protected DataOutputStream dfos;
    protected DataInputStream dfis;
    #endregion
    protected SmdifManager smdifs;
    protected System.Reflection.Assembly thisExe;
    protected string[] resourceNames;
    protected byte[] buffer;

    /// <summary>
    /// Combines baseDir and name, but throws if the full path is neither baseDir itself nor inside
    /// it. The comparison ignores case. For example, base "C:\c\override" with name "..\x" resolves
    /// to "C:\c\x" and is rejected.
    /// </summary>
    private static string combineWithin(string baseDir, string name) {
      string path = Path.Combine(baseDir, name);
      string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
      string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
      if(!full.Equals(root, StringComparison.OrdinalIgnoreCase) &&
         !full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)) {
        throw new ArgumentException("Path outside of base directory!", "name");
      }
      return path;
    }

    private void readOriginalNameList() {
      if(origNameList == null) {
        origNameList = new Dictionary<string, string>();
      }
      Stream s = null;
      StreamReader sr = null;
      try {
        s = this.getInputStream(ORIGNAMES_NAME, true);
        sr = new StreamReader(s);
        while(!sr.EndOfStream) {
          // Each line is split at the first '|' only, so values may contain '|'. Lines without one
          // are skipped.
          string[] s2 = sr.ReadLine().Split(new char[] { '|' }, 2);
          if(s2.Length > 1) {
            origNameList.Add(s2[0], s2[1]);
          }
        }
      } catch(Exception) {
      } finally {
        if(sr != null) {
          sr.Dispose();
        }
        if(s != null) {
          s.Dispose();
        }
      }
    }
    protected void writeOriginalNameList() {
      Stream s = null;
      StreamWriter sw = null;
      // Writes nothing if nothing changed or the list is empty. The changed flag is reset only
      // after a successful write.
      if(!this.origNameListChanged || origNameList == null || origNameList.Count == 0) {
        return;
      }
      try {
        s = this.getOutputStream(ORIGNAMES_NAME);
        sw = new StreamWriter(s);
        foreach(KeyValuePair<string, string> kv in origNameList) {
          sw.WriteLine(string.Format("{0}|{1}", kv.Key, kv.Value));
        }
        origNameListChanged = false;
      } catch(Exception) {
      } finally {
        if(sw != null) {
          sw.Dispose();
        }
        if(s != null) {
          s.Dispose();
        }
      }
    }
    public string getOriginalName(string path) {
      if(origNameList == null) {
        readOriginalNameList();
      }
      // The key is looked up in lower case. On a miss, the lower-cased path itself is returned.
      path = path.ToLower();
      string res;
      if(origNameList.TryGetValue(path, out res)) {
        return res;
      }
      return path;
    }
    public void setOriginalName(string path, string origName) {
      if(origNameList == null) {
        readOriginalNameList();
      }
      // Only file names without extension are compared. For example, "img/sm01.png" from
      // "C:\pics\Logo.jpg" stores "Logo", while a match such as "logo.png" from "D:\logo.gif"
      // stores nothing.
      string pathName = Path.GetFileNameWithoutExtension(path);
      origName = Path.GetFileNameWithoutExtension(origName);
      if(origName == pathName) {
        return;
      }
      if(origNameList.ContainsKey(path)) {
        if(origNameList[path] == origName) {
          return;
        }
        origNameList[path] = origName;
      } else {
        origNameList.Add(path, origName);
      }
      origNameListChanged = true;
    }
    /// <summary>
    /// Moves an original name from one key to another, with a null value stored as "". If the new
    /// key already exists, its value is overwritten and the old key is kept.
    /// </summary>
    public void replaceOriginalFileName(string oldOrigFilePath, string newOrigFilePath) {
      if(origNameList == null) {
        readOriginalNameList();
      }
      if(origNameList.ContainsKey(oldOrigFilePath)) {
        string val = origNameList[oldOrigFilePath];
        if(val == null) {
          val = "";
        }
        if(origNameList.ContainsKey(newOrigFilePath)) {
          origNameList[newOrigFilePath] = val;
        } else {
          origNameList.Remove(oldOrigFilePath);
          origNameList.Add(newOrigFilePath, val);
        }
        origNameListChanged = true;
      }
    }

    public void Dispose() {
      // SuppressFinalize stops the finalizer from running and logging a missed dispose.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// closeArchive runs only when something is open or cached. The temp folder is then removed
    /// along with every smux_ folder. Only UnauthorizedAccessException and IOException are caught.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      try {
        // closeArchive is skipped when nothing is open and no temp copies are recorded, so
        // names.txt is not touched in that case.
        if(this.tempFiles.Count > 0 || dfos != null || dfis != null || smdifs.IsAnyOpened()) {
          closeArchive();
        }
        if(Directory.Exists(pathTemp)) {
          Directory.Delete(pathTemp, true);
        }
        removeOldTempFiles();
      } catch(UnauthorizedAccessException) {
        //nothing :)
      } catch(IOException) {
        //nothing :)
      }
    }
  }
}
