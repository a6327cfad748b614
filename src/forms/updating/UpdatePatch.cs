/*
 * Holds the data used to check for course updates. UpdatePatch describes one downloadable patch,
 * UpdateManual a manual with remote and local change dates, and UpdateCourse an installed course
 * with its local version and its available patches. UpdateCourse picks out the patches that apply
 * to the installed version, split into free, paid or activated ones. It can also tell whether its
 * local file lies on a drive that is not a CD drive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORDANOR.forms.activation;
using System.IO;

namespace DORDANOR.forms.updating
{
    public class UpdatePatch : IEquatable<UpdatePatch>
    {
        /// <summary>
        /// String fields start empty rather than null, so UniqueId and IsPaid can be read before
        /// the other fields are filled in.
        /// </summary>
        public UpdatePatch(string courseName)
        {
            this.courseName = courseName;
            version = 0;
            requiredVersion = 0;
            path = "";
            size = "";
            price = "";
            buyUrl = "";
            pay = false;
            productId = 0;
            description = "";
            name = "";
            checksum = "";
        }

        /// <summary>
        /// jednolicne ID aktualizacie (pozostava z HASH kodu adresy kde sa Patchik nachadza)
        /// </summary>
        public int UniqueId
        {
            // Identity rests only on path, so two patches with the same path are equal whatever
            // their version or course.
            get { return path.GetHashCode(); }
        }

        public bool IsPaid
        {
            get
            {
                // Pay with an empty price counts as free.
                return pay && price != String.Empty;
            }
        }

        public int version;
        public string path;
        public string size;
        public string courseName;
        public int requiredVersion;
        public bool pay;
        public string price;
        public short productId;
        public string buyUrl;
        public string name;
        public string description;
        public string checksum;

        #region IEquatable Method(s)

        /// <summary>
        /// List.Contains in GetPatchesForLocalCourseVersion uses this comparison, because the class
        /// implements IEquatable.
        /// </summary>
        public bool Equals(UpdatePatch p)
        {
            if ((Object)p == null) return false;
            return (UniqueId == p.UniqueId);
        }

        #endregion
    }

    public class UpdateManual
    {
        public string lang;
        public string path;
        public string size;
        public int changeDate;        

        public int localChangeDate;
        public string localPath;
    }

    public class UpdateCourse
    {
        public string guid;
        public string name;

        public int localVersion;
        public string localPath;

        public List<UpdatePatch> availablePatches = new List<UpdatePatch>();

        #region Properties

        public bool IsOnHardDrive
        {
            get
            {
                // A missing file gives false before any drive is examined.
                if(!File.Exists(localPath))return false;

                bool h = false;
                // The first drive whose root name begins localPath decides the result. A path
                // matching no drive root gives false.
                foreach(DriveInfo d in DriveInfo.GetDrives())
                {
                    if (localPath.StartsWith(d.Name))
                    {
                        h = (d.DriveType != DriveType.CDRom);
                        break;
                    }
                }
                return h;
            }
        }

        #endregion

        public List<UpdatePatch> GetPatchesForLocalCourseVersion()
        {
            return GetPatchesForLocalCourseVersion(true, true, true);
        }

        public List<UpdatePatch> GetPatchesForLocalCourseVersion(bool free, bool paid, bool activated)
        {
            List<UpdatePatch> l = new List<UpdatePatch>();

            foreach (var p in availablePatches)
            {
                // A patch applies when it is newer than the local version and the local version
                // meets its requirement. With localVersion 3, a patch with version 4 and
                // requiredVersion 2 qualifies, but one with version 3, or with requiredVersion 4,
                // does not.
                if ((p.version > localVersion) && (localVersion >= p.requiredVersion))
                {
                    // The branches are tried in order. A patch left out by a false free or paid
                    // flag can still be added by the activated branch when its productId is
                    // activated.
                    if (free && !p.IsPaid)
                        l.Add(p);
                    else if (paid && p.IsPaid)
                        l.Add(p);
                    else if (activated && !l.Contains(p) && Activation.IsActivated(p.productId))
                        l.Add(p);
                }
            }
            return l;
        }

    }
}
