namespace Diagnostic
{
  // The native test event. It has no instance fields, so Module1.@new(1) holds one.
  public struct TestEvent
  {
    // Raised by Module1.CancelTest, lowered when a new test event is made.
    public static bool Cancelled;
  }
}
