/*
 * Wraps Win32 device-notification unregistration around a stored handle or a handle passed in, and
 * supplies a static handler that traces a message when a device removal completes. Defining TRACE
 * keeps the Trace.WriteLine call compiled in.
 */
#define TRACE
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualC;
using System.Diagnostics;

namespace AlphaHidDll64
{

public class AlphaHidDeviceNotify : IDisposable   //設備插拔通知
{

private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

private IntPtr hDevNotify; 

public AlphaHidDeviceNotify() 
{
   hDevNotify = IntPtr.Zero; 
}

private void er() //說明未用
{
}

//註銷設備通知
public unsafe int UnregisterDeviceNotify()
{ 
  return NativeMethods.UnregisterDeviceNotification((void*)hDevNotify);
}

//註銷設備通知
public unsafe int UnregisterDeviceNotify(IntPtr handle)
{ 
  return NativeMethods.UnregisterDeviceNotification((void*)handle);
}

    
//幅動插拔時通知的函數
public static int OnDeviceNotification(IntPtr wParam, IntPtr lParam)
{  
  // Only removal-complete events are traced, with wParam and lParam in hex; arrivals and other
  // events fall through silently.
  if (wParam.ToInt32() == DBT_DEVICEREMOVECOMPLETE)
    Trace.WriteLine("移除"+ wParam.ToString("X") +" L=" + lParam.ToString("X") );
  
  return 0;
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
