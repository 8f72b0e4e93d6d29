using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using IUTLib;
using IUTLib.ADInactUserTracker;
using sessioninterfaces;
using Xunit;

namespace Security.Tests
{
    /// <summary>010 IUTLib as the tracker (008) and the console provider (011) use it.</summary>
    public class IUTTests
    {
        static CTaskInfo Parse(bool fullVersion, out bool ok, params string[] args)
        {
            var ti = new CTaskInfo();
            CmdLineParser.MbFullVersion = fullVersion;
            try { ok = CmdLineParser.ParseParams(args, ti); }
            finally { CmdLineParser.MbFullVersion = false; }
            return ti;
        }

        [Fact]
        public void SwitchesFillTheTask()
        {
            bool ok;
            var ti = Parse(false, out ok, "-domainname=corp.example", "-smtpserv=127.0.0.1", "-smtpport=2525",
                "-emailsenders=a@corp.example;b@corp.example", "-moveto=OU%3DOld%2CDC%3Dcorp", "-isOU=true", "-adminuser=corp\\admin");
            Assert.True(ok);
            Assert.Equal("corp.example", ti.strDomainName);
            Assert.Equal(2525, ti.nSmtpPort);
            Assert.Equal(new[] { "a@corp.example", "b@corp.example" }, ti.lstAdminAddrs);
            Assert.Equal("OU=Old,DC=corp", ti.strOU);
            Assert.True(ti.IsOu);
            Assert.Equal("corp\\admin", ti.strUserName);
        }

        [Fact]
        public void ActionsAndOuFilterNeedTheFullVersion()
        {
            string[] args = { "-disableAcct=true", "-delAcct=true", "-passwdacc=true", "-wincludecomp=true", "-isOUFilt=true", "-OUFilt=corp.example%2FSales,corp.example%2FHR" };
            bool ok;
            var free = Parse(false, out ok, args);
            Assert.True(ok);
            Assert.False(free.bDisableAccount || free.bDeleteAccts || free.bPasswAccts || free.bIncludeCompAccts || free.bFilterByOU);
            Assert.Empty(free.Ous);
            var full = Parse(true, out ok, args);
            Assert.True(full.bDisableAccount && full.bDeleteAccts && full.bPasswAccts && full.bIncludeCompAccts && full.bFilterByOU);
            Assert.Equal(new[] { "corp.example/Sales", "corp.example/HR" }, full.Ous);
        }

        [Fact]
        public void ParsingStopsAtTheFirstBadSwitch()
        {
            bool ok;
            var ti = Parse(false, out ok, "-domainname=first", "-nosuchswitch=1", "-smtpport=99");
            Assert.False(ok);
            Assert.Equal("first", ti.strDomainName);
            Assert.Equal(25, ti.nSmtpPort);
            Parse(false, out ok, "domainname=x");
            Assert.False(ok);
            Parse(false, out ok, "-domainname");
            Assert.False(ok);
            Assert.Throws<FormatException>(() => Parse(false, out ok, "-smtpport=abc"));
        }

        [Fact]
        public void ProfileSwitchTakesTheWholeName()
        {
            bool ok;
            try
            {
                Parse(false, out ok, "-profile=Sales");
                Assert.Equal("Sales", SharedFuncs.ProfileName);
                Parse(false, out ok, "CMDLine=\"/-profile=Sales\"");
                Assert.Equal("Sales", SharedFuncs.ProfileName);
            }
            finally { SharedFuncs.ProfileName = string.Empty; }
        }

        [Fact]
        public void CsvReportQuotesCellsThatHoldTheSeparatorOrQuotes()
        {
            string path = Path.Combine(Run.TempDir(), "report.csv");
            var builder = new CSVReportBuilder(new CsvFile(path));
            builder.BuildHeader(new[] { "Name", "Action" });
            builder.BuildRow(new[] { "jsmith", "Disabled, moved" });
            builder.BuildRow(new[] { "say \"hi\"", "" });
            Assert.Equal(path, builder.GetReport());
            string sep = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            if (sep == System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) sep = ",";
            var lines = File.ReadAllLines(path);
            Assert.Equal("Name" + sep + "Action", lines[0]);
            Assert.Equal(sep == "," ? "jsmith,\"Disabled, moved\"" : "jsmith" + sep + "Disabled, moved", lines[1]);
            Assert.Equal("\"say \"\"hi\"\"\"" + sep, lines[2]);
        }

        [Fact]
        public void CsvReportLeavesOutDisabledAccountsWithoutAnAction()
        {
            string dir = Run.TempDir();
            string template = Path.Combine(dir, "empty.txt");
            File.WriteAllText(template, string.Empty);
            var users = new ArrayList
            {
                new SUserInfo { sUsername = "active", Enabled = true, Props = new Hashtable() },
                new SUserInfo { sUsername = "disabled", Enabled = false, userOutReportInfo = "", Props = new Hashtable() },
                new SUserInfo { sUsername = "acted", Enabled = false, userOutReportInfo = "Account deleted", Props = new Hashtable() }
            };
            var builder = new CSVReportBuilder(new CsvFile(Path.Combine(dir, "report.csv")));
            ReportDirector.Construct(builder, users, new CustomMailReportIUT(template, true));
            Assert.Equal(3, File.ReadAllLines(builder.GetReport()).Length);
        }

        [Fact]
        public void CsvReportFromAMissingTemplateStillHasItsRows()
        {
            string dir = Run.TempDir();
            var users = new ArrayList { new SUserInfo { sUsername = "acted", Enabled = false, userOutReportInfo = "Account deleted", Props = new Hashtable() } };
            var builder = new CSVReportBuilder(new CsvFile(Path.Combine(dir, "report.csv")));
            ReportDirector.Construct(builder, users, new CustomMailReportIUT(Path.Combine(dir, "missing.txt"), true));
            Assert.Equal(2, File.ReadAllLines(builder.GetReport()).Length);
        }

        [Fact]
        public void SessionReadsBackAsSavedAndSortsByTime()
        {
            var saved = new OneSession { DateTimeGenerated = new DateTime(2024, 5, 6, 7, 8, 9), Provider = eSessionProvider.InactiveUsers, Status = SessionStatus.Error, ErrorText = "Error parsing the command line." };
            var back = PrivaLio.XmlUtility.XmlStr2Obj<OneSession>(PrivaLio.XmlUtility.Obj2XmlStr(saved));
            Assert.Equal(saved, back);
            Assert.Equal(SessionStatus.Error, back.Status);
            Assert.Equal(eSessionProvider.InactiveUsers, back.Provider);
            Assert.Equal(saved.ErrorText, back.ErrorText);
            var list = new List<OneSession> { back, new OneSession { DateTimeGenerated = saved.DateTimeGenerated.AddDays(-1) } };
            list.Sort();
            Assert.Same(back, list[1]);
        }
    }
}
