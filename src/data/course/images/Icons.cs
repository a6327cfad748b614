/*
 * Produces System.Drawing Icon objects from three sources: a file extension's registered default
 * icon, a file's associated icon, or an arbitrary image scaled into a square. The extension path
 * walks HKEY_CLASSES_ROOT from the extension key to its class key, follows an optional CurVer
 * redirect, reads DefaultIcon, and extracts the icon through Shell32. Both native-handle paths
 * clone the managed Icon before destroying the unmanaged handle, so callers own an independent
 * copy.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DORDANOR.data.course.images {
    public static class Icons {
        public enum SIZE {
            LARGE = 0,
            SMALL = 1
        }

        /// <summary>
        /// Fills the supplied arrays with up to nIcons native icon handles; every non-zero handle
        /// must later be released with DestroyIcon.
        /// </summary>
        [DllImport("Shell32", EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto)]
        extern static int ExtractIconEx([MarshalAs(UnmanagedType.LPTStr)]string lpszFile, int nIconIndex, IntPtr[] phIconLarge, IntPtr[] phIconSmall, int nIcons);

        [DllImport("user32.dll")]
        extern static bool DestroyIcon(IntPtr hIcon);

        public static Icon FromFileExtension(String ext, SIZE size) {
            // Registry extension keys carry a leading dot, so "txt" becomes ".txt".
            if (!ext.StartsWith(".")) {
                ext = ext.Insert(0, ".");
            }
            try {
                Microsoft.Win32.RegistryKey RegKey = Microsoft.Win32.Registry.ClassesRoot;
                Microsoft.Win32.RegistryKey OpenKey = RegKey.OpenSubKey(ext);

                // When the extension is unregistered OpenKey is null and this throws, which the
                // outer catch turns into a null result.
                OpenKey.GetValueNames();

                Microsoft.Win32.RegistryKey ExeKey = RegKey.OpenSubKey(OpenKey.GetValue("").ToString());
                Microsoft.Win32.RegistryKey ExeRedirect = null;
                try {
                    // A missing CurVer subkey throws here; swallowing it keeps the unredirected
                    // class key.
                    ExeRedirect = RegKey.OpenSubKey(ExeKey.OpenSubKey("CurVer").GetValue("").ToString());
                }
                catch(Exception) {}

                if (ExeRedirect != null) {
                    ExeKey = ExeRedirect;
                }

                string value = ExeKey.OpenSubKey("DefaultIcon").GetValue("").ToString();
                // A value such as "app.dll,3" splits into path "app.dll" and index "3"; without a
                // comma, index 0 is used.
                string[] IconPath = value.Split(new Char[] { ',' });

                IntPtr[] Large = null;
                IntPtr[] Small = null;

                int offset = 0;

                if (IconPath.Length > 1) {
                    offset =1;
                }
                else {
                    offset = 0;
                }

                if (IconPath[offset] == null) {
                    IconPath[offset]="0";
                }

                Large = new IntPtr[1];
                Small = new IntPtr[1];
                
                if (offset > 0) {
                    // A non-numeric index makes Convert.ToInt16 throw, ending in a null return.
                    ExtractIconEx(IconPath[0], Convert.ToInt16(IconPath[offset]), Large, Small, 1);
                }
                else {
                    ExtractIconEx(IconPath[0],Convert.ToInt16(0), Large, Small, 1);
                }

                try {
                    // Cloning detaches the result from the native handles destroyed in the finally
                    // block.
                    return (size == SIZE.LARGE) ? (Icon)Icon.FromHandle(Large[0]).Clone() : (Icon)Icon.FromHandle(Small[0]).Clone();
                }
                finally {
                    if (Large[0] != IntPtr.Zero) DestroyIcon(Large[0]);
                    if (Small[0] != IntPtr.Zero) DestroyIcon(Small[0]);
                }
            }
            catch {
                return null;
            }
        }

        public static Icon FromFile(String path) {
            return Icon.ExtractAssociatedIcon(path);
        }
        
        public static Icon FromImage(Image img, int size, bool keepAspectRatio) {
            Bitmap _bmp = new Bitmap(size, size);
            Graphics _graph = Graphics.FromImage(_bmp);
            
            int w, h, x, y;
            //calculate aspect ratio
            if (!keepAspectRatio || img.Height == img.Width) {
                x = y = 0;
                w = h = size;
            }
            else {
                // For a 200x100 image at size 32: r=2, w=32, h=16, y=8, centering it vertically.
                float r = (float)img.Width / (float)img.Height;
                if (r > 1) {
                    w = size;
                    h = (int)((float)size / r);
                    x = 0;
                    y = (size - h) / 2;
                }
                else {
                    w = (int)((float)size * r);
                    h = size;
                    y = 0;
                    x = (size - w) / 2;
                }
            }
            
            //make the image shrink nicely by using HighQualityBicubic mode
            _graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            _graph.DrawImage(img, x, y, w, h);
            _graph.Flush();
            _graph.Dispose();
            
            // GetHicon allocates a native handle; the clone survives its destruction below.
            IntPtr hIcon = _bmp.GetHicon();
            Icon icon = (Icon)Icon.FromHandle(hIcon).Clone();
            DestroyIcon(hIcon);
            _bmp.Dispose();
            return icon;
        }
    }
}
