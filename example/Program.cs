/*
 * Drives one DisplayDiagWrapper through each job: prints the configuration and display count, sets
 * and reads back active display 1, records a pass, then raises cancellation, read back from the
 * static TestEvent.Cancelled.
 */
namespace DisplayDiagEvents.Example
{
  using System;

  // Runs each job of the wrapper once, as the diagnostics program would.
  public static class Program
  {
    public static void Main()
    {
      using (var wrapper = new DisplayDiagWrapper())
      {
        Console.Write(wrapper.GetConfiguration());
        Console.WriteLine("Displays: " + wrapper.GetDisplayCount());
        wrapper.SetActiveDisplayIndex(1);
        Console.WriteLine("Active display: " + wrapper.GetActiveDisplayIndex());
        wrapper.SetTestResult(true);
        Console.WriteLine(wrapper.TestResults);
        wrapper.SetCancel(true);
        Console.WriteLine("Cancelled: " + Diagnostic.TestEvent.Cancelled);
      }
    }
  }
}
