// Stand-in for System.Management off Windows, where WMI does not run: the members GetConfiguration
// calls. WmiMonitorID answers with the monitors of monitors.txt in the working directory, one a line
// as "PNPID,friendly name"; any other class gives no objects.
namespace System.Management
{
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;

  public class ManagementObjectSearcher : IDisposable
  {
    readonly string query;

    /// <summary>
    /// The scope is ignored here, while in System.Management it names the WMI namespace the query
    /// runs in.
    /// </summary>
    public ManagementObjectSearcher(string scope, string query)
    {
      this.query = query;
    }
    public ManagementObjectCollection Get()
    {
      var monitors = new ManagementObjectCollection();
      if (query.EndsWith(" WmiMonitorID", StringComparison.OrdinalIgnoreCase) && File.Exists("monitors.txt"))
      {
        string[] lines = File.ReadAllLines("monitors.txt");
        for (int i = 0; i < lines.Length; i++)
        {
          string[] fields = lines[i].Split(',');
          ushort[] name = fields.ElementAtOrDefault(1)?.Select(c => (ushort)c).ToArray() ?? new ushort[0];
          var monitor = new ManagementObject();
          monitor.Properties["InstanceName"] = new PropertyData { Value = $"DISPLAY\\{fields[0]}\\{i}&0&UID{i}_0" };
          monitor.Properties["UserFriendlyName"] = new PropertyData { Value = name };
          monitor.Properties["UserFriendlyNameLength"] = new PropertyData { Value = (ushort)name.Length };
          monitors.Objects.Add(monitor);
        }
      }
      return monitors;
    }
    public void Dispose() { }
  }

  public class ManagementObjectCollection : IDisposable
  {
    internal readonly List<ManagementObject> Objects = new List<ManagementObject>();

    public ManagementObjectEnumerator GetEnumerator()
    {
      return new ManagementObjectEnumerator { Objects = Objects.GetEnumerator() };
    }
    public void Dispose() { }

    public class ManagementObjectEnumerator : IDisposable
    {
      internal List<ManagementObject>.Enumerator Objects;

      public ManagementObject Current => Objects.Current;
      public bool MoveNext() => Objects.MoveNext();
      public void Dispose() => Objects.Dispose();
    }
  }

  public class ManagementObject : IDisposable
  {
    public void Dispose() { }
    public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>();
    /// <summary>
    /// A property that was never set throws KeyNotFoundException in this stub, where
    /// System.Management throws ManagementException.
    /// </summary>
    public object this[string propertyName] => Properties[propertyName].Value;
  }

  public class PropertyData
  {
    public object Value { get; set; }
  }
}
