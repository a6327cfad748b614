using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Xml;

using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.plan;

namespace DORDANOR.synchro
{
    /// <summary>
    /// Helpers shared by the synchronisation classes: the dates and attributes of the exchanged
    /// XML, its parsers, course lookups and the media transfers.
    /// </summary>
    static partial class Utils
    {
        private const string XML_DATE = "yyyy-MM-ddTHH:mm:ss";

        public static string FormatXMLDate(DateTime date)
        {
            return date.ToString(XML_DATE, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads dates with or without the time of day.
        /// </summary>
        public static DateTime FromXMLDate(string date)
        {
            return DateTime.Parse(date, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An absent date is day 0, as a repetition that never took place.
        /// </summary>
        public static int StringDate2Days(string date)
        {
            if (string.IsNullOrEmpty(date))
                return 0;
            return DateInDays.toDays(FromXMLDate(date));
        }

        /// <summary>
        /// Null when the attribute is absent.
        /// </summary>
        public static string GetAttribute(string name, XmlAttributeCollection attributes)
        {
            XmlAttribute attribute = attributes[name];
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// 0 when the attribute is absent: the item list leaves out every value that is 0.
        /// </summary>
        public static int GetAttributeInt(string name, XmlAttributeCollection attributes)
        {
            string value = GetAttribute(name, attributes);
            return value == null ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }

        private static double GetAttributeDouble(string name, XmlAttributeCollection attributes)
        {
            string value = GetAttribute(name, attributes);
            return value == null ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The local id of the course with this guid, -1 when it is not in the database.
        /// </summary>
        public static int GetCourseId(string guid)
        {
            return GetCourseId(guid, SQLite.getInstance());
        }

        public static int GetCourseId(string guid, SQLite db)
        {
            db.prepareQuery("SELECT Id FROM Courses WHERE Guid=$Guid");
            db.addParam("Guid", guid);
            object id = db.executeScalar();
            return id == null || id is DBNull ? -1 : Convert.ToInt32(id);
        }

        /// <summary>
        /// The service may send a guid in braces, in capitals or with a ".suffix"; the database
        /// holds the plain lower-case form.
        /// </summary>
        public static string NormalizeGuid(string guid)
        {
            if (guid.IndexOf('.') != -1)
                guid = guid.Substring(0, guid.IndexOf('.'));
            return guid.Trim('{', '}', ' ').ToLowerInvariant();
        }

        /// <summary>
        /// Adds the parameters of an item update, all but CourseId, from the attributes of an
        /// item of the list. The list carries no next repetition nor used interval: the next
        /// repetition is the last one plus the new interval, as the learning engine sets it.
        /// </summary>
        public static void PrepareUpdateStatement(XmlAttributeCollection attributes, SQLite sqlite, ITEM_STATUS status)
        {
            int lastRepetition = StringDate2Days(GetAttribute("lastRep", attributes));
            int newInterval = GetAttributeInt("nwIntrv", attributes);
            sqlite.addParam("PageNum", GetAttributeInt("num", attributes));
            sqlite.addParam("Status", (int)status);
            sqlite.addParam("LastRepetition", lastRepetition);
            sqlite.addParam("AFactor", GetAttributeDouble("af", attributes));
            sqlite.addParam("EstimatedFI", GetAttributeDouble("estFI", attributes));
            sqlite.addParam("ExpectedFI", GetAttributeDouble("expFI", attributes));
            sqlite.addParam("FirstGrade", GetAttributeInt("frstGrd", attributes));
            sqlite.addParam("Flags", GetAttributeInt("flags", attributes));
            sqlite.addParam("Grades", GetAttributeInt("grd", attributes));
            sqlite.addParam("Lapses", GetAttributeInt("lap", attributes));
            sqlite.addParam("NewInterval", newInterval);
            sqlite.addParam("NormalizedGrade", GetAttributeDouble("nrmGrd", attributes));
            sqlite.addParam("Repetitions", GetAttributeInt("rep", attributes));
            sqlite.addParam("RepetitionsCategory", GetAttributeDouble("repCat", attributes));
            sqlite.addParam("UFactor", GetAttributeDouble("uf", attributes));
            sqlite.addParam("UsedInterval", newInterval);
            sqlite.addParam("NextRepetition", lastRepetition + newInterval);
            sqlite.addParam("OrigNewInterval", GetAttributeInt("orgNwIntrv", attributes));
        }

        public static bool DownloadFile(string url, string file)
        {
            try
            {
                using (WebClient client = new WebClient())
                    client.DownloadFile(url, file);
                return true;
            }
            catch (WebException e)
            {
                Txt.log("Download " + url, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Posts the file as the request body; the session cookie ("JSESSIONID=...") tells the
        /// service whose course it is.
        /// </summary>
        public static bool UploadFile(string url, string cookie, string file)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add(HttpRequestHeader.Cookie, cookie);
                    client.UploadData(url, "POST", File.ReadAllBytes(file));
                }
                return true;
            }
            catch (WebException e)
            {
                Txt.log("Upload " + url, e.Message);
                return false;
            }
        }

        public static long GetFileSize(string file)
        {
            return new FileInfo(file).Length;
        }

        /// <summary>
        /// The extension, with its dot, of the file that has this path without one; "" when no
        /// such file exists.
        /// </summary>
        public static string GetProperExtension(string pathWithoutExtension)
        {
            string directory = Path.GetDirectoryName(pathWithoutExtension);
            if (!Directory.Exists(directory))
                return "";
            string[] files = Directory.GetFiles(directory, Path.GetFileName(pathWithoutExtension) + ".*");
            return files.Length == 0 ? "" : Path.GetExtension(files[0]);
        }

        /// <summary>
        /// Counts what one course received. The log is null when a device synchronises.
        /// </summary>
        public static void UpdateUserLog(UserLog userLog, int updatedItems, int notUpdatedItems, Course course, int synchronizedPages, int writtenPages)
        {
            if (userLog == null)
                return;
            UserLog.Entry entry = userLog.Get(course.guid);
            entry.privateFlag = course.privateFlag;
            entry.receivedItems += updatedItems + notUpdatedItems;
            entry.synchronizedItems += updatedItems;
            entry.receivedPages += synchronizedPages;
            entry.synchronizedPages += writtenPages;
        }

        /// <summary>
        /// The courses of the list that the service sends, each with the options of the list.
        /// </summary>
        public static List<Course> ParseCourseXML(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            List<Course> courses = new List<Course>();
            foreach (XmlNode node in document.SelectNodes("/synchro/courses/course"))
            {
                XmlAttributeCollection attributes = node.Attributes;
                Course course = new Course(GetAttribute("guid", attributes));
                course.errorCode = GetAttributeInt("errorCode", attributes);
                course.title = GetAttribute("title", attributes);
                course.privateFlag = GetAttribute("private", attributes) == "true";
                course.version = GetAttributeInt("version", attributes);
                course.avail = GetAttribute("avail", attributes) == "true";
                course.paid = GetAttribute("paid", attributes) == "true";
                course.lastSynchroDate = StringDate2Days(GetAttribute("lastSynchro", attributes));
                foreach (XmlNode option in document.SelectNodes("/synchro/options/option"))
                    course.options[option.Attributes["name"].Value] = option.Attributes["value"].Value == "true";
                courses.Add(course);
            }
            return courses;
        }

        /// <summary>
        /// The guids of the courses that the service allows this user to synchronise.
        /// </summary>
        public static List<string> ParseValidatedCourseXML(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            List<string> guids = new List<string>();
            foreach (XmlNode node in document.SelectNodes("/synchro/courses/course"))
                if (GetAttribute("valid", node.Attributes) == "true")
                    guids.Add(GetAttribute("guid", node.Attributes));
            return guids;
        }

        /// <summary>
        /// The details of the private courses. A course's descriptions follow it as sibling
        /// elements, as the private course list writes them.
        /// </summary>
        public static List<CourseDetails> ParseCourseDetailsXML(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            List<CourseDetails> details = new List<CourseDetails>();
            CourseDetails course = null;
            foreach (XmlNode node in document.SelectSingleNode("/synchro/courses").ChildNodes)
            {
                XmlAttributeCollection attributes = node.Attributes;
                if (node.Name == "description" && course != null)
                {
                    course.descriptions[Language.FromString(GetAttribute("language", attributes))] = node.InnerText;
                    continue;
                }
                if (node.Name != "course")
                    continue;
                course = new CourseDetails(GetAttribute("guid", attributes));
                course.errorCode = GetAttributeInt("errorCode", attributes);
                course.title = GetAttribute("title", attributes);
                course.editable = GetAttribute("isEditable", attributes) == "true";
                course.author = GetAttribute("author", attributes);
                if (GetAttribute("created", attributes) != null)
                    course.created = FromXMLDate(GetAttribute("created", attributes));
                if (GetAttribute("modified", attributes) != null)
                    course.modified = FromXMLDate(GetAttribute("modified", attributes));
                if (GetAttribute("pagesDaily", attributes) != null)
                    course.pagesPerDay = GetAttributeInt("pagesDaily", attributes);
                if (GetAttribute("forgettingIndex", attributes) != null)
                    course.forgetIndex = (int)float.Parse(GetAttribute("forgettingIndex", attributes));
                if (GetAttribute("nativeLanguage", attributes) != null)
                    course.nativeLanguage = Language.FromString(GetAttribute("nativeLanguage", attributes));
                if (GetAttribute("taughtLanguage", attributes) != null)
                    course.taughtLanguage = Language.FromString(GetAttribute("taughtLanguage", attributes));
                details.Add(course);
            }
            return details;
        }

        /// <summary>
        /// The length of the text as it travels escaped in the SOAP envelope.
        /// </summary>
        public static int GetEscapedLen(string text)
        {
            return text == null ? 0 : SecurityElement.Escape(text).Length;
        }

        public static string FormatBytesSize(long size)
        {
            return Txt.formatFileSize(size);
        }

        public static string FormatTimeSpan(TimeSpan time)
        {
            return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
    }
}
