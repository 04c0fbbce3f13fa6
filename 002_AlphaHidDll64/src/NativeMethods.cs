using System.Runtime.InteropServices;

namespace AlphaHidDll64
{

// モジュールのネイティブ関数
internal static unsafe class NativeMethods
{

[DllImport("kernel32.dll")]
public static extern void* CreateFileW(char* lpFileName, uint dwDesiredAccess, uint dwShareMode, void* lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, void* hTemplateFile);

[DllImport("kernel32.dll")]
public static extern int CloseHandle(void* hObject);

[DllImport("user32.dll")]
public static extern int UnregisterDeviceNotification(void* hHandle);

}//                           end of  class

} //End of namespace AlphaHidDll64
