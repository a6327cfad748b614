/*
 * Parses an XML update manifest held in a byte array into version and path data for the main
 * program and its updater, and compares it with the installed versions. The UpdateResult(byte[])
 * constructor runs the protected parameterless constructor and then parseData. parseData reads the
 * local versions, loads the XML with no resolver, fills the two ApplicationEntry objects and the
 * error text, and last calls the virtual processXmlData hook. UpdateResultEx overrides that hook
 * to collect course patches, matched to local courses through an ICourseList, and
 * language-specific manuals, and its isUpdateAvailable also reports course patches. A parse
 * failure is logged and kept in errorMsg rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

using DORDANOR.data.learn.course;
using DORDANOR.data.learn.plan;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data;


namespace DORDANOR.forms.updating
{
	public class UpdateResult
	{

        /// <summary>
        /// File name of the updater, which getUpdaterPath resolves against the startup directory.
        /// </summary>
        public const string UPDATER_NAME = "updater.exe";

		/// <summary>
		/// Filled from the manifest; version and path stay null when the matching node or attribute
		/// is absent.
		/// </summary>
		public ApplicationEntry availableTutor;
		public ApplicationEntry availableUpdater;
		/// <summary>
		/// Installed versions, read in parseData; localUpdater is 0.0 when updater.exe is missing
		/// or has no readable version.
		/// </summary>
		public Version localTutor;
		public Version localUpdater;

        /// <summary>
        /// Empty on success; holds the manifest's error text, or the exception text when parsing
        /// fails.
        /// </summary>
        public string errorMsg;
  	


		public UpdateResult(byte[] data) 
            : this()
		{
            parseData(data);
		}


		/// <summary>
		/// Makes the entries non-null so later reads of version or path work even when parsing
		/// fails. Subclasses call this first so their own fields are set before parseData runs.
		/// </summary>
		protected UpdateResult()
		{
			availableTutor = new ApplicationEntry();
			availableUpdater = new ApplicationEntry();

             errorMsg = string.Empty;

		}


       protected void parseData(byte[] data)
		{
            try
            {
                // Local versions are read before the XML, so they are set even when the document
                // later fails to load.
                localTutor = new Version(Application.ProductVersion);
                localUpdater = getLocalUpdaterVersion();


                XmlDocument doc = new XmlDocument();

                // A null resolver keeps the parser from fetching external resources, such as DTDs,
                // that the manifest refers to.
                doc.XmlResolver = null;
                doc.PreserveWhitespace = true;
                doc.Load(new MemoryStream(data));

                XmlAttribute attr = null;


                // The // axes match a tutor element at any depth below a products element anywhere
                // in the document; only the first match is used.
                XmlNode nodeTutor = doc.SelectSingleNode("//products//tutor");
                if (nodeTutor != null)
                {
                    attr = nodeTutor.Attributes["version"];
                    // new Version throws on malformed text such as "1.x". That exception goes to
                    // the general catch below, and the remaining nodes are skipped.
                    if (attr != null)
                        availableTutor.version = new Version(attr.Value.Trim());

                    attr = nodeTutor.Attributes["path"];
                    if (attr != null)
                        availableTutor.path = attr.Value.Trim();
                }



              

                XmlNode nodeUpdater = doc.SelectSingleNode("//products//updater");

                if (nodeUpdater != null)
                {
                    attr = nodeUpdater.Attributes["version"];
                    if (attr != null)
                        availableUpdater.version = new Version(attr.Value);

                    attr = nodeUpdater.Attributes["path"];
                    if (attr != null)
                        availableUpdater.path = attr.Value.Trim();
                }


                XmlNode nodeError = doc.SelectSingleNode("//products//error");
                if (nodeError != null)
                {
                    this.errorMsg = nodeError.InnerText.Trim();
                }

                // Runs last, after the base fields are filled, and inside the try so subclass
                // parse errors are caught and logged the same way.
                processXmlData(doc);
            }
            catch (XmlException xe)
            {
                // The raw manifest is decoded as UTF-8 and logged as the message of a wrapper
                // exception, so the content that failed can be inspected.
                string tmp = System.Text.Encoding.UTF8.GetString(data);

                Exception ouch = new Exception(tmp, xe);
                errorMsg = xe.ToString() + ": " + xe.Message;
                Txt.logException(ouch);
            }
            catch (Exception e)
            {
                // Fields parsed before the failure keep their values; nothing is rolled back.
                errorMsg = e.ToString() + ": " + e.Message;
                Txt.logException(e);
            }
        }


        protected virtual void processXmlData(XmlDocument doc)
        {
        }

        public string getUpdaterPath()
        {
            return Path.Combine(Application.StartupPath, UPDATER_NAME);
        }

        public virtual bool isUpdateAvailable()
        {
            if (this.availableTutor.version > this.localTutor)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the file version resource of updater.exe. A missing file, a null or unparsable
        /// version string, or any other exception yields Version 0.0 instead of an error.
        /// </summary>
        private Version getLocalUpdaterVersion()
        {
            try
            {
                string path = getUpdaterPath();
                if (File.Exists(path))
                {
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(path);
                    return new Version(fvi.FileVersion);
                }
            }
            catch
            {
            }

            return new Version();
        }


        /// <summary>
        /// Holds one product's offered version and download path.
        /// </summary>
        public class ApplicationEntry
        {
            public Version version;
            public string path;
        }
    }

    /// <summary>
    /// Extends the manifest parse with course patches and manuals; mgr supplies the locally known
    /// courses.
    /// </summary>
    public class UpdateResultEx : UpdateResult
    {
        public List<UpdateCourse> courses;
        public List<UpdateManual> manuals;

        ICourseList mgr;

        /// <summary>
        /// Calls the parameterless base constructor and runs parseData only after mgr and the lists
        /// are assigned. This order matters because parseData calls the overridden processXmlData,
        /// which returns early while mgr is null.
        /// </summary>
        public UpdateResultEx(byte[] data, ICourseList mgr)
            : base()
        {
            this.mgr = mgr;
            this.courses = new List<UpdateCourse>();
            this.manuals = new List<UpdateManual>();

            parseData(data);
        }
        
        protected override void processXmlData(XmlDocument doc)
        {
            if (mgr == null || doc == null)
            { return; }

            XmlNode nodeProducts = doc.SelectSingleNode("//products");
            if (nodeProducts == null)
            { return; }

            // Only course elements whose guid matches a course known to mgr produce an
            // UpdateCourse; unknown guids are skipped.
            foreach (XmlNode nodeCourse in nodeProducts.SelectNodes(".//course"))
            {
                XmlAttribute attrGuid = nodeCourse.Attributes["guid"];

                if (attrGuid != null)
                {
                    MemoCourse course = mgr.getMemoCourseByGuid(attrGuid.Value.Trim());
                    if (course != null)
                    {
                        UpdateCourse uc = new UpdateCourse();
                        
                        uc.guid = attrGuid.Value.Trim();
                        // Local version, path and title come from the installed course, not from
                        // the manifest.
                        uc.localVersion = course.versionSave;
                        uc.localPath = course.path;
                        uc.name = course.title;

                        // Each smdif element becomes one patch. Numeric and boolean attributes go
                        // through XmlConvert, which throws on bad text, and that exception ends
                        // the rest of processXmlData through parseData's catch.
                        foreach (XmlNode nodeDif in nodeCourse.SelectNodes(".//smdif"))
                        {
                            UpdatePatch up = new UpdatePatch(uc.name);

                            attrGuid = nodeDif.Attributes["version"];
                            if (attrGuid != null)
                            {
                                up.version = XmlConvert.ToInt32(attrGuid.Value.Trim());
                            }

                            //requiredVersion
                            attrGuid = nodeDif.Attributes["requiredVersion"];
                            if (attrGuid != null)
                            {
                                up.requiredVersion = XmlConvert.ToInt32(attrGuid.Value.Trim());
                            }

                            attrGuid = nodeDif.Attributes["path"];
                            if (attrGuid != null)
                            {
                                up.path = attrGuid.Value.Trim();
                            }

                            attrGuid = nodeDif.Attributes["size"];
                            if (attrGuid != null)
                            {
                                // The byte count is stored already passed through
                                // Txt.formatFileSize rather than as a number.
                                up.size = Txt.formatFileSize(XmlConvert.ToInt64(attrGuid.Value.Trim()));
                            }

                            attrGuid = nodeDif.Attributes["pay"];
                            if (attrGuid != null)
                            {
                                up.pay = XmlConvert.ToBoolean(attrGuid.Value.Trim());
                            }


                           

                         attrGuid = nodeDif.Attributes["productId"]; 
                            if (attrGuid != null)
                            {
                                up.productId = XmlConvert.ToInt16(attrGuid.Value.Trim());
                                
                            }

                            attrGuid = nodeDif.Attributes["checksum"];
                            if (attrGuid != null)
                            {
                                up.checksum = attrGuid.Value.Trim();
                            }

                            // Only the first info block whose lang equals the current UI culture's
                            // two-letter code, such as "pl" or "en", fills the display texts. With
                            // no match they stay unset.
                            foreach (XmlNode nodeInfo in nodeDif.SelectNodes(".//info"))
                            {
                                attrGuid = nodeInfo.Attributes["lang"];
                                if (attrGuid != null && attrGuid.Value.Trim() == Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)
                                {
                                    XmlElement node;
                                    node = null;

									node = nodeInfo["name"];
                                    if (node != null)
                                    {
                                        up.name = node.InnerText.Trim();
                                    }

                                    node = nodeInfo["price"];
                                    if (node != null)
                                    {
                                        up.price = node.InnerText.Trim();
                                    }

                                    node = nodeInfo["buyUrl"];
                                    if (node != null)
                                    {
                                        up.buyUrl = node.InnerText.Trim();
                                    }

                                    node = nodeInfo["description"];
                                    if (node != null)
                                    {
                                        up.description = node.InnerText.Trim();
                                    }


                                    break;
                                }
                            }

                            // Duplicates are dropped according to UpdatePatch's equality as used
                            // by List.Contains.
                            if (!uc.availablePatches.Contains(up))
                            {
                                uc.availablePatches.Add(up);
                            }
                        }
                        courses.Add(uc);
                    }
                }
            }

            // Manuals are searched document-wide under any tutor element, not under products, but
            // this loop is only reached when a products node exists.
            foreach (XmlNode nodeManual in doc.SelectNodes("//tutor//manual"))
            {
                XmlAttribute attrLang = nodeManual.Attributes["lang"];

                if (attrLang != null)
                {
                    UpdateManual m = new UpdateManual();
                    m.lang = attrLang.Value.Trim();

                    XmlAttribute attr = nodeManual.Attributes["path"];
                    if (attr != null)
                    {
                        m.path = attr.Value.Trim();
                    }

                    attr = nodeManual.Attributes["change-date"];
                    if (attr != null)
                    {
                        m.changeDate = XmlConvert.ToInt32(attr.Value);
                    }

                    attr = nodeManual.Attributes["size"];
                    if (attr != null)
                    {
                        m.size = Txt.formatFileSize(XmlConvert.ToInt64(attr.Value.Trim()));
                    }

                    // The local copy sits beside the executable, so lang "de" maps to
                    // manual_de.pdf. When that file is absent, localPath and localChangeDate stay
                    // unset.
                    string manualLocalPath = Path.Combine(Application.StartupPath, string.Format("manual_{0}.pdf", m.lang));
                    if (File.Exists(manualLocalPath))
                    {
                        m.localPath = manualLocalPath;
                        m.localChangeDate = DateInDays.toDays(File.GetLastWriteTime(manualLocalPath));
                    }
                    this.manuals.Add(m);
                }
            }
        }

        /// <summary>
        /// Combines the program version check with the course patch check.
        /// </summary>
        public override bool isUpdateAvailable()
        {
            if (base.isUpdateAvailable() || isAnyCourseUpdateAvailable())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A course counts only when it has patches for its local version and is present on disk.
        /// </summary>
        public bool isAnyCourseUpdateAvailable()
        {
            foreach (UpdateCourse uc in this.courses)
            {
                if ((uc.GetPatchesForLocalCourseVersion().Count > 0) && (uc.IsOnHardDrive))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Narrower check that is true only when an applicable patch of an on-disk course has a
        /// UniqueId in the given list. A null or empty list yields false at once.
        /// </summary>
        public bool isAnyCourseUpdateAvailable(List<int> uniqueIds)
        {
            if (uniqueIds == null  || uniqueIds.Count == 0)
            { return false; }

            foreach (UpdateCourse uc in this.courses)
            {
                if (uc.IsOnHardDrive)
                {
                    List<UpdatePatch> pl = uc.GetPatchesForLocalCourseVersion();
                    for(int i=0;i<pl.Count;i++)
                    {
                        if (uniqueIds.Contains(pl[i].UniqueId))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
