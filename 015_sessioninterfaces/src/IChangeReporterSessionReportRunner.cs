/*
 * Contract for producing a report from two sessions: Initialize takes both sessions, an output
 * path, a time interval and provider data; Run starts the work, Stop ends it, and Status and
 * errorText report the outcome.
 */
using System;
namespace sessioninterfaces
{
    public interface IChangeReporterSessionReportRunner
    {
        void Initialize(IChangeReporterSession firstSession, IChangeReporterSession secondSession, string strReportFilePath, DateTime fromInterval, DateTime toInterval, object providerInnerData);

        void Run();

        void Stop();

        string errorText { get; }
        SessionReportRunnerStatus Status { get; }
    }
}
