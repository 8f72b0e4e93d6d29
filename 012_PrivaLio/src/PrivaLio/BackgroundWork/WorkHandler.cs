namespace PrivaLio.BackgroundWork
{
  /// <summary>
  /// Handler of the Success and Failed events of background work.
  /// </summary>
  public delegate void WorkHandler<T>(object sender, BackgroundWorkerEventArg<T> e);
}
