namespace PrivaLio.BackgroundWork
{
  /// <summary>
  /// Creates IBackgroundWorker.
  /// </summary>
  public static class BackgroundWorkerCreator
  {
    /// <summary>
    /// Creates IBackgroundWorker.
    /// </summary>
    public static IBackgroundWorker<T> Create<T>()
    {
      // Always returns a LongOperationWorker; callers see only the interface.
      return new LongOperationWorker<T>();
    }
  }
}
