/*
 * Checks DisplayDiagWrapper against the stub WMI monitors written to monitors.txt: the
 * configuration text, the active-monitor count and device IDs, the active index, the pass or fail
 * text and the cancel flag. xUnit builds a new class instance for each test, so the constructor
 * rewrites the file before each one, and a test that deletes it affects only itself.
 */
namespace DisplayDiagEvents.Tests
{
  using System.IO;
  using Xunit;

  // One class, since the tests share monitors.txt in the working directory and TestEvent.Cancelled.
  public class DisplayDiagWrapperTests
  {
    public DisplayDiagWrapperTests()
    {
      // There are three monitors: one is named, one has an empty friendly name, which the first
      // test expects as "Laptop Screen", and one has a third field that the stub does not read.
      File.WriteAllText("monitors.txt", "DEL4083,DELL U2415\nSDC4142,\nGSM5B09,LG ULTRAWIDE,0\n");
    }

    [Fact]
    public void GetConfigurationListsEveryWmiMonitorOutsideSession1()
    {
      using var wrapper = new DisplayDiagWrapper();
      Assert.Equal("DELL U2415,MONITOR\\DEL4083\\,Display\nLaptop Screen,MONITOR\\SDC4142\\,Display\n"
        + "LG ULTRAWIDE,MONITOR\\GSM5B09\\,Display\n", wrapper.GetConfiguration());
    }

    [Fact]
    public void ActiveMonitorsAreCountedUntilDispose()
    {
      var wrapper = new DisplayDiagWrapper();
      wrapper.GetConfiguration();
      // Only the first two file entries are expected to count as active displays.
      Assert.Equal(2, wrapper.GetDisplayCount());
      Assert.Equal("MONITOR\\DEL4083\\", wrapper.GetDeviceId(0));
      Assert.Equal("MONITOR\\SDC4142\\", wrapper.GetDeviceId(1));
      wrapper.Dispose();
      // A second Dispose is expected not to throw, and the count afterwards is expected to be
      // zero.
      wrapper.Dispose();
      Assert.Equal(0, wrapper.GetDisplayCount());
    }

    [Fact]
    public void NoMonitorsFileListsNothing()
    {
      File.Delete("monitors.txt");
      using var wrapper = new DisplayDiagWrapper();
      Assert.Equal("", wrapper.GetConfiguration());
      Assert.Equal(0, wrapper.GetDisplayCount());
    }

    [Fact]
    public void ActiveDisplayIndexIsKept()
    {
      using var wrapper = new DisplayDiagWrapper();
      wrapper.SetActiveDisplayIndex(1);
      Assert.Equal(1, wrapper.GetActiveDisplayIndex());
    }

    [Fact]
    public void SetTestResultReportsPassOrFail()
    {
      using var wrapper = new DisplayDiagWrapper();
      wrapper.SetTestResult(true);
      Assert.Equal("Display Test Passed", wrapper.TestResults);
      wrapper.SetTestResult(false);
      Assert.Equal("Display Test Failed", wrapper.TestResults);
    }

    [Fact]
    public void SetCancelRaisesCancelledUntilANewWrapper()
    {
      using (var wrapper = new DisplayDiagWrapper())
      {
        wrapper.SetCancel(false);
        Assert.False(Diagnostic.TestEvent.Cancelled);
        wrapper.SetCancel(true);
        Assert.True(Diagnostic.TestEvent.Cancelled);
      }
      using (new DisplayDiagWrapper())
      {
        Assert.False(Diagnostic.TestEvent.Cancelled);
      }
    }
  }
}
