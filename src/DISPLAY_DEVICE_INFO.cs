/*
 * Holds one adapter or monitor record as EnumDisplayDevicesW writes it, with inline UTF-16 buffers
 * for pointer access.
 */
namespace DisplayDiagEvents
{
  using System.Runtime.InteropServices;

  // Win32's DISPLAY_DEVICEW, filled by EnumDisplayDevicesW.
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
  public unsafe struct DISPLAY_DEVICE_INFO
  {
    public uint cb;
    public fixed char DeviceName[32];
    public fixed char DeviceString[128];
    public uint StateFlags;
    public fixed char DeviceID[128];
    public fixed char DeviceKey[128];
  }
}
