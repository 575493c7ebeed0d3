namespace DisplayDiagEvents
{
  public unsafe partial class DisplayDiagWrapper
  {
    const int MaxDisplays = 16;
    const uint DISPLAY_DEVICE_ACTIVE = 1;

    // Lists the active monitors of every display adapter in displayInfo, in device order.
    public void EnumerateDisplayDevices()
    {
      NativeMethods.beo(displayInfo);
      displayInfo = (DISPLAY_DEVICE_INFO*)NativeMethods.@new((ulong)(sizeof(DISPLAY_DEVICE_INFO) * MaxDisplays));
      displayCount = 0;
      DISPLAY_DEVICE_INFO adapter;
      for (uint i = 0; EnumDisplayDevice(null, i, &adapter); i++)
      {
        string adapterName = new string(adapter.DeviceName);
        // A monitor is read into the next free entry and kept there only when it is active.
        for (uint j = 0; displayCount < MaxDisplays && EnumDisplayDevice(adapterName, j, displayInfo + displayCount); j++)
        {
          if ((displayInfo[displayCount].StateFlags & DISPLAY_DEVICE_ACTIVE) != 0)
          {
            displayCount++;
          }
        }
      }
    }
    // The DeviceID up to and including its second backslash, such as "MONITOR\DEL4083\".
    public string GetDeviceId(int index)
    {
      string deviceId = new string(displayInfo[index].DeviceID);
      return deviceId.Substring(0, deviceId.IndexOf('\\', deviceId.IndexOf('\\') + 1) + 1);
    }
    static bool EnumDisplayDevice(string device, uint index, DISPLAY_DEVICE_INFO* info)
    {
      info->cb = (uint)sizeof(DISPLAY_DEVICE_INFO);
      return NativeMethods.EnumDisplayDevicesW(device, index, info, 0);
    }
  }
}
