/*
 * Registers a window for device-change notifications on all interface classes and responds to
 * removals. RegisterDeviceNotification builds a device-interface filter and passes it to user32.
 * OnDeviceNotification takes a message's wParam and lParam. On a removal-complete event it frees
 * vanished slots through a new AlphaHidDll, whose static slot table makes the change visible to
 * every instance. It returns 0 for every event, including arrivals.
 */
using System;
using System.Runtime.InteropServices;

namespace AlphaHidDevice
{
    public class AlphaHidDeviceNotify
    {
        // Change message.
        private static int DBT_DEVICEARRIVAL = 0x8000;
        private static int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        // Device types that can be specified 
        // in broadcast structure.
        public const int DBT_DEVTYP_DEVICEINTERFACE = 5;

        // Possible values for Flags field.
        public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        public const int DEVICE_NOTIFY_SERVICE_HANDLE = 1;
        public const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 4;

        /// <summary>
        /// The filter is a class, so it is marshalled by reference as the pointer the native
        /// function expects.
        /// </summary>
        [DllImport("user32.DLL")]
        private static extern IntPtr RegisterDeviceNotification(
            IntPtr hRecipient, DEV_BROADCAST_DEVICEINTERFACE NotificationFilter, UInt32 Flags);

        [DllImport("user32.DLL")]
        public static extern UInt32 UnregisterDeviceNotification(IntPtr hHandle);

        /// <summary>
        /// Only wParam is read; lParam is not inspected.
        /// </summary>
        public static int OnDeviceNotification(IntPtr wParam, IntPtr lParam)
        {
            // WParam contains an event type.
            if ((Int32)wParam == DBT_DEVICEREMOVECOMPLETE)
            {
                new AlphaHidDll().DeleteDev();
            }
            return 0;
        }

        /// <summary>
        /// Returns true when registration yields a non-zero handle. The empty class GUID is ignored
        /// because the all-interface-classes flag asks for every class.
        /// </summary>
        public bool RegisterDeviceNotification(IntPtr wndHandle)
        {
            DEV_BROADCAST_DEVICEINTERFACE devBroadcastDeviceInterface = new DEV_BROADCAST_DEVICEINTERFACE();
            // dbcc_size must equal the marshalled size of the filter, or registration is rejected.
            int devBroadcastDeviceInterfaceSize = Marshal.SizeOf(devBroadcastDeviceInterface);
            devBroadcastDeviceInterface.dbcc_size = devBroadcastDeviceInterfaceSize;
            devBroadcastDeviceInterface.dbcc_reserved = 0;
            devBroadcastDeviceInterface.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            devBroadcastDeviceInterface.dbcc_classguid = Guid.Empty;
            devBroadcastDeviceInterface.dbcc_name = System.IntPtr.Zero;
            return RegisterDeviceNotification(wndHandle, devBroadcastDeviceInterface, DEVICE_NOTIFY_ALL_INTERFACE_CLASSES) != IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct _DEV_BROADCAST_HDR
        {
            public Int32 dbch_size;
            public Int32 dbch_devicetype;
            public Int32 dbch_reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct _DEV_BROADCAST_DEVICEINTERFACE
        {
            public Int32 dbcc_size;
            public Int32 dbcc_devicetype;
            public Int32 dbcc_reserved;
            public Guid dbcc_classguid;
            private IntPtr dbcc_name;
        }

        /// <summary>
        /// Sequential layout keeps the fields in the native header order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        class DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public IntPtr dbcc_name;
        }
    }
}
