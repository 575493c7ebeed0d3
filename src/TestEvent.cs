namespace Diagnostic
{
  // The native test event. It has no instance fields, so NativeMethods.@new(1) holds one.
  public struct TestEvent
  {
    // Raised by NativeMethods.CancelTest, lowered when a new test event is made.
    public static bool Cancelled;
  }
}
