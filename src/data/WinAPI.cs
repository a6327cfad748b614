using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DORDANOR.data
{
    /// <summary>
    /// Windows calls that the framework does not wrap: the reservation of an HTTP namespace
    /// (httpapi), and the result codes of COM methods that the program implements.
    /// </summary>
    public static class WinAPI
    {
        private const uint NO_ERROR = 0;
        private const uint ERROR_ALREADY_EXISTS = 183;
        private const uint HTTP_INITIALIZE_CONFIG = 2;
        private const int HttpServiceConfigUrlAclInfo = 2;
        private const int S_OK = 0;
        private const int S_FALSE = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct HTTPAPI_VERSION
        {
            public ushort major;
            public ushort minor;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct HTTP_SERVICE_CONFIG_URLACL_SET
        {
            public string pUrlPrefix;
            public string pStringSecurityDescriptor;
        }

        [DllImport("httpapi.dll")]
        private static extern uint HttpInitialize(HTTPAPI_VERSION version, uint flags, IntPtr reserved);

        [DllImport("httpapi.dll")]
        private static extern uint HttpSetServiceConfiguration(IntPtr serviceHandle, int configId, IntPtr configInformation, int configInformationLength, IntPtr overlapped);

        [DllImport("httpapi.dll")]
        private static extern uint HttpTerminate(uint flags, IntPtr reserved);

        /// <summary>
        /// Lets the users that the security descriptor (SDDL) names listen on the URL prefix.
        /// A prefix that is reserved already is left as it is.
        /// </summary>
        public static void ReserveURL(string url, string sddl)
        {
            HTTPAPI_VERSION version = new HTTPAPI_VERSION() { major = 1, minor = 0 };
            uint ret = HttpInitialize(version, HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
            if (ret == NO_ERROR)
            {
                HTTP_SERVICE_CONFIG_URLACL_SET set = new HTTP_SERVICE_CONFIG_URLACL_SET() { pUrlPrefix = url, pStringSecurityDescriptor = sddl };
                int size = Marshal.SizeOf(set);
                IntPtr info = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(set, info, false);
                ret = HttpSetServiceConfiguration(IntPtr.Zero, HttpServiceConfigUrlAclInfo, info, size, IntPtr.Zero);
                Marshal.DestroyStructure(info, typeof(HTTP_SERVICE_CONFIG_URLACL_SET));
                Marshal.FreeHGlobal(info);
                HttpTerminate(HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
            }
            if (ret != NO_ERROR && ret != ERROR_ALREADY_EXISTS)
                throw new Win32Exception((int)ret);
        }

        /// <summary>
        /// A COM method that ends normally returns S_OK.
        /// </summary>
        public static void ComResultSuccess()
        {
        }

        /// <summary>
        /// Makes the COM method that is running return S_FALSE (not done, no error).
        /// </summary>
        public static void ComResultFailure()
        {
            throw new COMException(null, S_FALSE);
        }

        /// <summary>
        /// Makes the COM method that is running return the result code given.
        /// </summary>
        public static void ComResultValue(int result)
        {
            if (result != S_OK)
                throw new COMException(null, result);
        }
    }
}
