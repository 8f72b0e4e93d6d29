using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PrivaLio.EventLogWriters;
using Xunit;

namespace Security.Tests
{
    public class PrivaLioRestTests
    {
        [Fact]
        public void ScomEventIsWrittenWithItsInsertionStrings()
        {
            Run.UseLocalEventLog();
            string code = "SecTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var data = new List<string> { "managed object", "2024-01-02 03:04:05", "someone" };

            EllaVanSCOMEventWriter.WriteEvent(data, code, EventLogEntryType.Warning, 1201, 3);

            using (var log = new EventLog("Application"))
            {
                var e = log.Entries.Cast<EventLogEntry>().Single(x => x.Source == code);
                Assert.Equal(EventLogEntryType.Warning, e.EntryType);
                Assert.Equal(1201, e.InstanceId);
                Assert.Equal(3, e.CategoryNumber);
                Assert.Equal(data, e.ReplacementStrings);
            }
        }
    }
}
