namespace DisplayDiagEvents
{
  using System;
  using System.Runtime.InteropServices;

  // The library's native functions.
  internal static unsafe class NativeMethods
  {
    public static void* @new(ulong size)
    {
      return (void*)Marshal.AllocHGlobal((IntPtr)size);
    }
    public static void delete(void* p, ulong size)
    {
      // The size argument is unused because FreeHGlobal needs only the pointer.
      Marshal.FreeHGlobal((IntPtr)p);
    }
    // TestEvent's constructor: a new test starts uncancelled.
    public static Diagnostic.TestEvent* apd(Diagnostic.TestEvent* testEvent)
    {
      Diagnostic.TestEvent.Cancelled = false;
      return testEvent;
    }
    public static void CancelTest()
    {
      Diagnostic.TestEvent.Cancelled = true;
    }
    // Frees a display device list that @new allocated.
    public static void beo(DISPLAY_DEVICE_INFO* list)
    {
      Marshal.FreeHGlobal((IntPtr)list);
    }
    /// <summary>
    /// Unicode charset matches the W entry point's UTF-16 strings.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern bool EnumDisplayDevicesW(string lpDevice, uint iDevNum, DISPLAY_DEVICE_INFO* lpDisplayDevice, uint dwFlags);
  }
}
