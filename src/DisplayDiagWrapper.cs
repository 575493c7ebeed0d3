/*
 * Wraps a native display-test object and collects monitor identities for a display diagnostic. The
 * constructor allocates a native test event and stores it in DisplayTest. DisposeNative later
 * releases that event and the display device buffer. GetConfiguration queries WMI for monitor IDs
 * and maps each matched instance path to a friendly name. It returns one "name,id,Display" line
 * per monitor, following device-index order from GetDeviceId in session 1. The other methods
 * record the test verdict and the chosen display index, and forward cancellation to native code.
 */
namespace DisplayDiagEvents
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;
  using System.Management;
  using System.Diagnostics;
  using System.Collections.Generic;
  using System.Text.RegularExpressions;

  public unsafe partial class DisplayDiagWrapper : IDisposable
  {
    /// <summary>
    /// Null when the native allocation returned null; otherwise owned here and released with delete
    /// in DisposeNative.
    /// </summary>
    unsafe public Diagnostic.TestEvent* DisplayTest;
    public ushort displayCount;
    public ushort ActiveIndex;
    /// <summary>
    /// Released through beo in DisposeNative, which also zeroes displayCount so the count never
    /// describes a freed buffer.
    /// </summary>
    unsafe public DISPLAY_DEVICE_INFO* displayInfo;
    public string TestResults;
    unsafe public DisplayDiagWrapper()
    {
      // If the call below throws, constructed stays false and the finally block frees this
      // allocation. On success, ownership passes to DisplayTest, which DisposeNative frees.
      var nativeTestResult = (Diagnostic.TestEvent*)NativeMethods.@new(1ul);
      bool constructed = false;
      Diagnostic.TestEvent* testEvent;
      try
      {
        if (nativeTestResult != null)
        {
          testEvent = NativeMethods.apd(nativeTestResult);
        }
        else
        {
          testEvent = null;
        }

        constructed = true;
      }
      finally
      {
        if (!constructed)
        {
          NativeMethods.delete(nativeTestResult, 1ul);
        }
      }

      DisplayTest = testEvent;
      TestResults = "";
      displayCount = 0;
      ActiveIndex = 0;
      displayInfo = null;
      // Keeps this object reachable until the native setup above has finished.
      GC.KeepAlive(this);
    }
    unsafe private void DisposeNative()
    {
      if (DisplayTest != null)
      {
        NativeMethods.delete(DisplayTest, 1ul);
        DisplayTest = null;
      }

      if (displayInfo != null)
      {
        NativeMethods.beo(displayInfo);
        displayInfo = null;
        displayCount = 0;
      }

      GC.KeepAlive(this);
    }
    public string GetConfiguration()
    {
      string configuration = "";
      int activeCount = 0;

      // Session 0 is the non-interactive services session, so devices are enumerated only in
      // sessions above 0; otherwise activeCount stays 0.
      int sessionId = Process.GetCurrentProcess().SessionId;
      if (sessionId > 0)
      {
        EnumerateDisplayDevices();
        activeCount = displayCount;
      }

      Dictionary<string, string> monitorList = new Dictionary<string, string>();

      try
      {
        using var searcher = new ManagementObjectSearcher("\\\\.\\ROOT\\WMI", "SELECT * FROM WmiMonitorID");
        using var monitors = searcher.Get();
        ManagementObjectCollection.ManagementObjectEnumerator enumerator = monitors.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            using ManagementObject wmiMonitorID = (ManagementObject)enumerator.Current;
            // Matches greedily from "MONITOR\" to the last backslash. For example,
            // "DISPLAY\ABC\4&1&UID0_0" becomes "MONITOR\ABC\4&1&UID0_0" after the replace, which
            // yields the key "MONITOR\ABC\".
            Regex regexMonitorId = new Regex("MONITOR\\\\.*\\\\");

            if (wmiMonitorID["InstanceName"] != null)
            {
              string wmiInstanceName = (string)wmiMonitorID["InstanceName"];
              Match matchMonitor = regexMonitorId.Match(wmiInstanceName.Replace("DISPLAY", "MONITOR"));
              if (matchMonitor.Success)
              {
                if (wmiMonitorID["UserFriendlyName"] != null)
                {
                  // A missing or zero-length friendly name falls back to the "Laptop Screen"
                  // label. The indexer overwrites, so a later monitor with the same key replaces
                  // the earlier entry.
                  if ((ushort)wmiMonitorID["UserFriendlyNameLength"] != 0)
                  {
                    string friendlyName = "";
                    // The array may be zero-padded, so copying stops at the first zero.
                    ushort[] userFriendlyName = (ushort[])wmiMonitorID.Properties["UserFriendlyName"].Value;
                    for (int i = 0; i < userFriendlyName.Length && userFriendlyName[i] != 0; i++)
                    {
                      friendlyName += (char)userFriendlyName[i];
                    }

                    monitorList[matchMonitor.Value] = friendlyName;
                  }
                  else
                  {
                    monitorList[matchMonitor.Value] = "Laptop Screen";
                  }
                }
                else
                {
                  monitorList[matchMonitor.Value] = "Laptop Screen";
                }
              }
            }
          }
        }
        finally
        {
          enumerator.Dispose();
        }

        // In session 1, only devices whose ID also appears in the WMI results are listed, in
        // device-index order. Other sessions list every WMI entry in the dictionary's enumeration
        // order.
        if (sessionId == 1)
        {
          for (int deviceIndex = 0; deviceIndex < activeCount; deviceIndex++)
          {
            string deviceId = GetDeviceId(deviceIndex);
            if (monitorList.ContainsKey(deviceId))
            {
              configuration = configuration + (monitorList[deviceId] + "," + deviceId + ",Display\n");
            }
          }
        }
        else
        {
          Dictionary<string, string>.KeyCollection.Enumerator idEnumerator = monitorList.Keys.GetEnumerator();
          while (idEnumerator.MoveNext())
          {
            string monitorId = idEnumerator.Current;
            configuration = configuration + (monitorList[monitorId] + "," + monitorId + ",Display\n");
          }
        }
      }
      catch (Exception e)
      {
        // Any WMI or cast failure is printed, and whatever was built before it is returned, which
        // may be an empty string.
        Console.WriteLine(e.Message);
      }

      return configuration;
    }
    public void SetCancel([MarshalAs(UnmanagedType.U1)] bool flag)
    {
      if (flag)
      {
        // A false flag does nothing, so this method cannot undo a cancellation.
        NativeMethods.CancelTest();
      }

      GC.KeepAlive(this);
    }
    public void SetTestResult([MarshalAs(UnmanagedType.U1)] bool result)
    {
      if (result)
      {
        TestResults = "Display Test Passed";
      }
      else
      {
        TestResults = "Display Test Failed";
      }
    }
    public void SetActiveDisplayIndex(ushort Index)
    {
      // The index is stored as given and is not compared with displayCount here.
      ActiveIndex = Index;
    }
    public ushort GetActiveDisplayIndex()
    {
      return ActiveIndex;
    }
    public int GetDisplayCount()
    {
      // The ushort count is widened to int, so it is never negative.
      return displayCount;
    }
    /// <summary>
    /// Native memory is released only on the disposing path; a call with false leaves it untouched.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        DisposeNative();
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
