using System;
using System.Diagnostics;
using System.Linq;
using PrivaLio;
using Xunit;

namespace Security.Tests
{
    public class EventLogTests
    {
        [Fact]
        public void CEventLogEntryReadsBackFromTheLocalLog()
        {
            Run.UseLocalEventLog();
            string text = "entry " + Guid.NewGuid();
            CEventLog.SetSourceId("SecurityTests");
            CEventLog.GetInstance().LogEvent("Warning", text);
            using (var log = new EventLog("Application"))
            {
                var e = log.Entries.Cast<EventLogEntry>().Single(x => x.Message == text);
                Assert.Equal("SecurityTests", e.Source);
                Assert.Equal(EventLogEntryType.Warning, e.EntryType);
            }
        }
    }
}
