/*
 * Opens a device path through CreateFileW and closes a handle through CloseHandle, both working on
 * raw Win32 handles wrapped as IntPtr.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace AlphaHidDll64
{

public class AlphaHidDll : IDisposable 
{ 

public AlphaHidDll()
{
}

private void es() //說明未用
{
}


//公共方法 


//打開通訊設備
private unsafe IntPtr OpenDev(char* devName)
{
    // Asks for read and write access, shares reading and writing, and opens only an existing
    // device.
    return (IntPtr)NativeMethods.CreateFileW(devName, 0xc0000000, 3, null, 3, 0, null);
}

//關閉設備
public unsafe void CloseDevice(IntPtr handle)
{
    NativeMethods.CloseHandle((void*)handle);
}


    




// 以下為模板代碼
protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
{
}

 
public void Dispose()
{
 Dispose(true);
 GC.SuppressFinalize(this);    
}

    
}//                           end of  class

} //End of namespace AlphaHidDll64
