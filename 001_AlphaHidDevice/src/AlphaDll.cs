/*
 * Finds attached HID units whose device path contains a fixed vendor and product substring, and
 * opens them through Win32 file handles. EnumDevice walks the present HID interfaces with SetupAPI
 * and returns the matching paths. AlphaHidCommon compares that list with its slot table to claim
 * or free slots. AllocDevice asks the table for one newly seen path and opens a write handle and a
 * read handle on it, and DeleteDev frees slots whose paths are no longer listed. ReadFile and
 * WriteFile move a whole buffer in one blocking call on a handle obtained this way. The slot table
 * is static, so every instance, including ReceInfoExplain objects, works on the same slots.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Text.RegularExpressions;

namespace AlphaHidDevice
{
    /// <summary>
    /// One slot of the device table. A claimed slot has isValid true and a path in devName. A free
    /// slot has isValid false and an empty devName, and HasNewDevice checks both before reusing it.
    /// </summary>
    public class ComData
    {
        public bool isValid = false;
        public string devName = String.Empty;
        public IntPtr readHandle = System.IntPtr.Zero;
        public IntPtr writeHandle = System.IntPtr.Zero;
    }

    public class AlphaHidDll
    {
        /// <summary>
        /// Native HID attributes block; the native call expects Size to hold this struct's size
        /// before it is passed.
        /// </summary>
        public struct HIDD_ATTRIBUTES
        {
            public Int32 Size;
            public UInt16 VendorID;
            public UInt16 ProductID;
            public UInt16 VersionNumber;
        }

        public struct HIDP_CAPS
        {
            public short Usage;
            public short UsagePage;
            public short InputReportByteLength;
            public short OutputReportByteLength;
            public short FeatureReportByteLength;

            /// <summary>
            /// Exactly 17 reserved shorts keep the count fields that follow at their native
            /// offsets.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
            public short[] Reserved;
            public short NumberLinkCollectionNodes;
            public short NumberInputButtonCaps;
            public short NumberInputValueCaps;
            public short NumberInputDataIndices;
            public short NumberOutputButtonCaps;
            public short NumberOutputValueCaps;
            public short NumberOutputDataIndices;
            public short NumberFeatureButtonCaps;
            public short NumberFeatureValueCaps;
            public short NumberFeatureDataIndices;
        }

        /// <summary>
        /// Filled in by both CreateFile and EnumDevice, with nLength taken from Marshal.SizeOf and
        /// bInheritHandle set to 1.
        /// </summary>
        public struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public int lpSecurityDescriptor;
            public int bInheritHandle;
        }

        public struct SP_DEVICE_INTERFACE_DATA
        {
            public Int32 cbSize;
            public Guid InterfaceClassGuid;
            public Int32 Flags;
            public Int32 Reserved;
        }

        public struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            public Int32 cbSize;
            public string DevicePath;
        }

        public struct SP_DEVINFO_DATA
        {
            public Int32 cbSize;
            public Guid ClassGuid;
            public Int32 DevInst;
            public Int32 Reserved;
        }

        [DllImport("kernel32.dll")]
        public static extern int CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll")]
        private static extern IntPtr CreateFile(string lpFileName, 
            UInt32 dwDesiredAccess, 
            UInt32 dwShareMode, 
            ref SECURITY_ATTRIBUTES lpSecurityAttributes, 
            Int32 dwCreationDisposition, 
            UInt32 dwFlagsAndAttributes, 
            Int32 hTemplateFile);

        [DllImport("hid.dll")]
        public static extern bool HidD_FreePreparsedData(ref IntPtr PreparsedData);

        [DllImport("hid.dll")]
        public static extern Int32 HidD_GetAttributes(IntPtr HidDeviceObject, ref HIDD_ATTRIBUTES Attributes);

        [DllImport("hid.dll")]
        public static extern void HidD_GetHidGuid(ref Guid HidGuid);

        [DllImport("hid.dll")]
        public static extern bool HidD_GetPreparsedData(IntPtr HidDeviceObject, ref IntPtr PreparsedData);

        [DllImport("hid.dll")]
        public static extern Int32 HidP_GetCaps(IntPtr PreparsedData, ref HIDP_CAPS Capabilities);

        [DllImport("kernel32.dll")]
        private static extern bool ReadFile(IntPtr hFile, 
            byte[] lpBuffer, 
            UInt32 nNumberOfBytesToRead, 
            out UInt32 lpNumberOfBytesRead, 
            IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern Boolean ReadFile(
            IntPtr hFile,
            [Out] Byte[] lpBuffer,
            UInt32 nNumberOfBytesToRead,
            out UInt32 lpNumberOfBytesRead, 
            [In] ref System.Threading.NativeOverlapped lpOverlapped);

        [DllImport("setupapi.dll")]
        private static extern Int32 SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        [DllImport("setupapi.dll")]
        private static extern Int32 SetupDiEnumDeviceInterfaces(
            IntPtr DeviceInfoSet, 
            Int32 DeviceInfoData, 
            ref Guid InterfaceClassGuid, 
            Int32 MemberIndex, 
            ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetClassDevs")]
        private static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid, 
            string Enumerator, 
            Int32 hwndParent, 
            Int32 Flags);

        /// <summary>
        /// CharSet.Auto makes the path come back in the system default character width, which
        /// PtrToStringAuto in EnumDevice reads with the same width.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
        private static extern Boolean SetupDiGetDeviceInterfaceDetail(
            IntPtr DeviceInfoSet, 
            ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData, 
            IntPtr DeviceInterfaceDetailData, 
            Int32 DeviceInterfaceDetailDataSize, 
            ref Int32 RequiredSize, 
            IntPtr DeviceInfoData);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern Boolean WriteFile(
            IntPtr hFile,
            [Out] Byte[] lpBuffer,
            UInt32 nNumberOfBytesToWrite,
            out UInt32 lpNumberOfBytesWrite,
            [In] ref System.Threading.NativeOverlapped lpOverlapped);

        [DllImport("kernel32.dll")]
        private static extern bool WriteFile(
            IntPtr hFile, 
            byte[] lpBuffer, 
            UInt32 nNumberOfBytesToWrite, 
            out UInt32 lpNumberOfBytesWrite, 
            IntPtr lpOverlapped);

        public const UInt32 FILE_FLAG_OVERLAPPED = 0x40000000;
        public const UInt32 FILE_SHARE_READ = 1;    
        public const UInt32 FILE_SHARE_WRITE = 2;    
        public const UInt32 GENERIC_READ = 0x80000000;
        public const UInt32 GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// Compared against IntPtr.ToInt64(), so a failed CreateFile is detected in both 32-bit and
        /// 64-bit processes.
        /// </summary>
        public const Int32 INVALID_HANDLE_VALUE = -1;
        public const Int16 OPEN_EXISTING = 3;

        /// <summary>
        /// Claims at most one newly attached unit into a free slot, then opens two handles on its
        /// path, the first for writing and the second for reading. It returns null when there is no
        /// new unit, no free slot, or the path can't be opened.
        /// </summary>
        public ComData AllocDevice()
        {
            // Sets thisHidData to a newly claimed slot, or to null when no unlisted path and free
            // slot exist, replacing any earlier value.
            comData.HasNewDevice(ref thisHidData);

            if (thisHidData != null && thisHidData.isValid)
            {
                // The wrapper opens with shared read and write access, which lets the second open
                // on the same path succeed while the first handle is still held.
                thisHidData.writeHandle = CreateFile(thisHidData.devName);
                thisHidData.readHandle = CreateFile(thisHidData.devName);
                // A path that can't be opened (access denied) frees its slot again.
                if (thisHidData.writeHandle.ToInt64() == INVALID_HANDLE_VALUE || thisHidData.readHandle.ToInt64() == INVALID_HANDLE_VALUE)
                {
                    // Clearing isValid and devName together returns the slot to the free state.
                    // The path is still enumerated, so a later AllocDevice will claim it and try
                    // to open it again.
                    CloseHandle(thisHidData.writeHandle);
                    CloseHandle(thisHidData.readHandle);
                    thisHidData.isValid = false;
                    thisHidData.devName = String.Empty;
                    thisHidData.readHandle = thisHidData.writeHandle = System.IntPtr.Zero;
                    thisHidData = null;
                }
            }
            return thisHidData;
        }

        /// <summary>
        /// Opens an existing path for both reading and writing, shared, with an inheritable handle
        /// and no flags, so I/O on it is synchronous; failure yields INVALID_HANDLE_VALUE.
        /// </summary>
        public IntPtr CreateFile(string devName)
        {
            SECURITY_ATTRIBUTES Security = new SECURITY_ATTRIBUTES();
            Security.lpSecurityDescriptor = 0;
            Security.bInheritHandle = Convert.ToInt32(true);
            Security.nLength = Marshal.SizeOf(Security);
            return (CreateFile(devName, GENERIC_READ | GENERIC_WRITE, FILE_SHARE_READ | FILE_SHARE_WRITE, ref Security, OPEN_EXISTING, 0, 0));
        }

        /// <summary>
        /// Re-enumerates and frees every claimed slot whose path has disappeared; the slot's
        /// handles are reset to Zero rather than closed.
        /// </summary>
        public void DeleteDev()
        {
            comData.HasDeletedDev();
        }

        /// <summary>
        /// Returns the device-path strings of currently present HID interfaces that contain both
        /// identifier substrings, ignoring case; the list is empty when none match. No handles are
        /// opened here.
        /// </summary>
        public static ArrayList EnumDevice()
        {
            IntPtr hDevInfo = System.IntPtr.Zero;
            ArrayList devList = new ArrayList(20);
            SP_DEVICE_INTERFACE_DATA DevInterfaceData = new SP_DEVICE_INTERFACE_DATA();
            SP_DEVICE_INTERFACE_DETAIL_DATA DevInterfaceDetailData = new SP_DEVICE_INTERFACE_DETAIL_DATA();
            Int32 BuffSize = 0;
            SECURITY_ATTRIBUTES Security = new SECURITY_ATTRIBUTES();
            IntPtr hDev = new IntPtr(INVALID_HANDLE_VALUE);

            Guid gHid = Guid.Empty;
            DevInterfaceData.cbSize = 0;
            DevInterfaceData.Flags = 0;
            DevInterfaceData.InterfaceClassGuid = Guid.Empty;
            DevInterfaceData.Reserved = 0;

            DevInterfaceDetailData.cbSize = 0;
            DevInterfaceDetailData.DevicePath = String.Empty;
            Security.lpSecurityDescriptor = 0;
            Security.bInheritHandle = Convert.ToInt32(true);
            Security.nLength = Marshal.SizeOf(Security);
            // The HID interface class GUID limits both the device set and the enumeration to HID
            // interfaces.
            HidD_GetHidGuid(ref gHid);
            // DIGCF_PRESENT limits the set to interfaces of units attached now.
            hDevInfo = SetupDiGetClassDevs(ref gHid, null, 0, DIGCF_DEVICEINTERFACE | DIGCF_PRESENT);
            // The enumeration call rejects the struct unless cbSize holds its own marshalled size.
            DevInterfaceData.cbSize = Marshal.SizeOf(DevInterfaceData);

            // With no metacharacters, these patterns act as case-insensitive substring tests on
            // the path.
            Regex vidRegex = new Regex(Device_Vid_String, RegexOptions.Compiled | RegexOptions.IgnoreCase);
            Regex pidRegex = new Regex(Device_Pid_String, RegexOptions.Compiled | RegexOptions.IgnoreCase);
            // The loop stops at the first index for which enumeration returns 0, which happens
            // after the last interface or on any failure.
            for (Int32 i = 0; SetupDiEnumDeviceInterfaces(hDevInfo, 0, ref gHid, i, ref DevInterfaceData) != 0; i++)
            {
                // The first call, with no buffer and size 0, only reports the required byte count
                // in BuffSize.
                SetupDiGetDeviceInterfaceDetail(hDevInfo,
                    ref DevInterfaceData,
                    System.IntPtr.Zero,
                    0,
                    ref BuffSize,
                    System.IntPtr.Zero);
                DevInterfaceDetailData.cbSize = Marshal.SizeOf(DevInterfaceDetailData);
                // Unmanaged buffer of the reported size; it is freed once the path has been copied
                // into a managed string.
                IntPtr detailData = Marshal.AllocHGlobal(BuffSize);
                // cbSize must be the fixed header size, not the buffer size: in a 64-bit process
                // the padded 8, otherwise a 4-byte field plus one character (6 with 2-byte
                // characters).
                Marshal.WriteInt32(detailData, IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
                // The second call fills the buffer with the 4-byte cbSize header followed by the
                // null-terminated path.
                SetupDiGetDeviceInterfaceDetail(hDevInfo,
                    ref DevInterfaceData,
                    detailData,
                    BuffSize,
                    ref BuffSize,
                    System.IntPtr.Zero);

                // The path starts right after the 4-byte cbSize. For example, a buffer at 0x1000
                // holds the path at 0x1004.
                IntPtr pdevPath = new IntPtr(detailData.ToInt64() + 4);
                String devicePath = Marshal.PtrToStringAuto(pdevPath);
                // Freeing is safe at this point because PtrToStringAuto has already copied the
                // characters.
                Marshal.FreeHGlobal(detailData);
                Match m;

                // Both substrings must be present; a path that fails either test is skipped.
                m = vidRegex.Match(devicePath);
                if (!m.Success)
                {
                    continue;
                }

                m = pidRegex.Match(devicePath);
                if (!m.Success)
                {
                    continue;
                }

                devList.Add(devicePath);
            }
            // Releases the device information set once enumeration is done.
            SetupDiDestroyDeviceInfoList(hDevInfo);
            return devList;
        }

        /// <summary>
        /// Blocking read that fills the whole buffer. It returns the native success flag, and the
        /// byte count is discarded, so callers cannot tell how many bytes arrived.
        /// </summary>
        public bool ReadFile(IntPtr fp, byte[] bytes)
        {
            UInt32 lpNumberOfBytesRead;
            return ReadFile(fp, bytes, (uint)bytes.Length, out lpNumberOfBytesRead, System.IntPtr.Zero);
        }

        /// <summary>
        /// Blocking write of the whole buffer; only success or failure is reported, not the number
        /// of bytes written.
        /// </summary>
        public bool WriteFile(IntPtr fp, byte[] bytes)
        {
            UInt32 lpNumberOfBytesWrite;
            return WriteFile(fp, bytes, (uint)bytes.Length, out lpNumberOfBytesWrite, System.IntPtr.Zero);
        }

        /// <summary>
        /// Slot claimed by this instance's last AllocDevice call, or null.
        /// </summary>
        protected ComData thisHidData;


        /// <summary>
        /// Static, so one slot table is shared by all instances. That is why a throwaway
        /// AlphaHidDll created in the notify handler still frees the same slots.
        /// </summary>
        protected static AlphaHidCommon comData = new AlphaHidCommon();
        /// <summary>
        /// Substrings that every accepted device path must contain, compared ignoring case.
        /// </summary>
        private const string Device_Pid_String = "pid_0502";
        private const string Device_Vid_String = "vid_2140";
        /// <summary>
        /// DIGCF_DEVICEINTERFACE and DIGCF_PRESENT are combined so that only interfaces of units
        /// attached now are returned.
        /// </summary>
        private const Int16 DIGCF_DEVICEINTERFACE = 0x10;
        private const Int16 DIGCF_PRESENT = 0x2;
    }
}
