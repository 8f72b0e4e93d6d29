using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Security.Tests
{
    [Collection("WinForms")]
    public class BprTests
    {
        /// <summary>
        /// MailProfile's file lies beside the process's main module, which under Mono is Mono itself; its separator
        /// and name are hidden (empty), so it is that path less its last character.
        /// </summary>
        static readonly string ProfileFile = Process.GetCurrentProcess().MainModule.FileName.Remove(Process.GetCurrentProcess().MainModule.FileName.Length - 1);

        [Fact]
        public void SettingsSavedFromTheDialogLoadAtTheNextStart()
        {
            KeepingProfileFile(() =>
            {
                var profile = new MailProfile { AccountName = "reports", MachineName = "127.0.0.1", Limit = 2525, AccountId = "bpr@example.test" };
                profile.Recipients = new ArrayList { "a@example.test", "b@example.test" };
                using (var form = new MainForm(profile))
                using (var timer = new Timer { Interval = 100 })
                {
                    timer.Tick += (s, e) => { foreach (Form f in Application.OpenForms) if (f is MailDialog) { f.AcceptButton.PerformClick(); return; } };
                    timer.Start();
                    form.Show();
                    ((Button)form.Controls["m_bMailSettings"]).PerformClick();
                }
                var loaded = new MailProfile();
                loaded.LoadFromFile();
                Assert.Equal(new object[] { "a@example.test", "b@example.test" }, loaded.Recipients.ToArray());
                Assert.Equal("127.0.0.1:2525 bpr@example.test reports", loaded.MachineName + ":" + loaded.Limit + " " + loaded.AccountId + " " + loaded.AccountName);
            });
        }

        [Fact]
        public void FreeEditionRefusesTheDialogsOwnSettings()
        {
            using (var dialog = new MailDialog(new MailProfile(), false))
            {
                dialog.Show();
                var specified = (RadioButton)dialog.Controls["m_rbUseSpecified"];
                string shown = null;
                Run.WithMessageBoxes(() => specified.Checked = true, t => shown = t);
                Assert.Equal("This function is not supported in the free version.", shown);
                Assert.False(dialog.IsSecondOptionChecked() || specified.Enabled || dialog.Controls["m_bTestSMTPSettings"].Enabled);
            }
        }

        [Fact]
        public void ScheduledRunInTheFreeEditionMailsTheNotice()
        {
            KeepingProfileFile(() =>
            {
                string text = PrivaLioMailTests.Receive(string.Empty, "not available in the free version", port =>
                {
                    var profile = new MailProfile { MachineName = "127.0.0.1", Limit = port, AccountId = "bpr@example.test" };
                    profile.Recipients = new ArrayList { "admin@example.test" };
                    profile.SaveToFile();
                    Assert.Equal(0, RunBpr("-scheduled"));
                });
                Assert.Contains("To: admin@example.test", text);
            });
        }

        [Fact]
        public void ScheduledNoticeWithoutAnAddressIsRefusedAndTraced()
        {
            KeepingProfileFile(() =>
            {
                string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "BPR.log");
                long before = File.Exists(log) ? new FileInfo(log).Length : 0;
                File.Delete(ProfileFile);
                Assert.Equal(0, RunBpr("-scheduled"));
                using (var r = new StreamReader(log))
                {
                    r.BaseStream.Seek(before, SeekOrigin.Begin);
                    Assert.Contains("The notice could not be sent", r.ReadToEnd());
                }
            });
        }

        /// <summary>Runs BPR.exe as its own process; its exit code, or -1 when it did not end within a minute.</summary>
        static int RunBpr(string args)
        {
            var psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BPR.exe") + " " + args) { UseShellExecute = false };
            using (var p = Process.Start(psi))
            {
                if (p.WaitForExit(60000))
                    return p.ExitCode;
                p.Kill();
                return -1;
            }
        }

        /// <summary>Runs the test and puts the profile file back as it was.</summary>
        static void KeepingProfileFile(Action test)
        {
            byte[] kept = File.Exists(ProfileFile) ? File.ReadAllBytes(ProfileFile) : null;
            try
            {
                test();
            }
            finally
            {
                if (kept == null)
                    File.Delete(ProfileFile);
                else
                    File.WriteAllBytes(ProfileFile, kept);
            }
        }

        [Fact]
        public void TemplateThatCannotBeReadHasErrors()
        {
            var template = new TemplateFile(Path.Combine(Run.TempDir(), "missing.txt"), true);
            Assert.True(template.HasErrors);
            Assert.Empty(template.GetModules());
        }
    }
}
