/*
 * Read-only parts of scheduled task names, an old task name, and the provider style and provider
 * kind they go with.
 */
namespace sessioninterfaces
{
    public interface IScheduleTasksNames
    {
        string MiddlePart { get; }
        string OldTaskName { get; }
        string LongTaskNameSuffix { get; }
        ProviderParameterStyle providerParameterStyle { get; }
        eSessionProvider providerEnum { get; }
    }
}
