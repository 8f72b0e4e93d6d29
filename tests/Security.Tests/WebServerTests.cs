using System;
using System.IO;
using System.Reflection;
using System.Web.Hosting;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// 017's password-change site and 016's web.config writer. Both read every text through a hidden-string reader whose
    /// resource is not in the tree, so these show where each job stops.
    /// </summary>
    public class WebServerTests
    {
        static string SiteFolder()
        {
            string source = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(source, "017_WebServer")))
                source = Path.GetDirectoryName(source.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(source, "017_WebServer");
        }

        [Fact]
        public void LogIsServedAndTheChangeAndResultPagesStopAtTheHiddenStrings()
        {
            string source = SiteFolder(), root = Run.TempDir();
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            foreach (string f in new[] { "Default.aspx", "InfoPage.aspx", "Log.aspx", "default.master", "Web.config" })
                File.Copy(Path.Combine(source, f), Path.Combine(root, f));
            foreach (string f in Directory.GetFiles(Path.Combine(source, "bin"), "*.dll"))
                File.Copy(f, Path.Combine(root, "bin", Path.GetFileName(f)));
            File.Copy(typeof(PageHost).Assembly.Location, Path.Combine(root, "bin", Path.GetFileName(typeof(PageHost).Assembly.Location)));
            var host = (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", root);

            Assert.Contains("<form method=\"post\" action=\"Log.aspx\"", host.Process("GET", null, null, "Log.aspx"));
            string change = host.Process("GET", null, null, "Default.aspx");
            Assert.Contains("The type initializer for &#39;WebServer._Default&#39; threw an exception.", change);
            Assert.Contains("at StringResolver.Resolve", change);
            Assert.Contains("The type initializer for &#39;WebServer.StaticInfo&#39; threw an exception.", host.Process("GET", null, null, "InfoPage.aspx"));
        }

        [Fact]
        public void ConfigWriterLoadsTheSitesWebConfigAndStopsAtItsHiddenNamesLeavingItAsItWas()
        {
            MethodInfo update = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Launcher.exe"))
                .GetType("ConfigWriter").GetMethod("UpdateConfigXml", BindingFlags.NonPublic | BindingFlags.Static);
            string config = Path.Combine(Run.TempDir(), "Web.config");
            File.Copy(Path.Combine(SiteFolder(), "Web.config"), config);
            string before = File.ReadAllText(config);

            foreach (string file in new[] { config, config + ".missing" })
            {
                var e = Assert.Throws<TargetInvocationException>(() => update.Invoke(null, new object[] { file, "IIS_IUSRS" }));
                Assert.IsType<ArgumentNullException>(e.InnerException);
                Assert.Contains("at StringResources.DecodeString", e.InnerException.StackTrace);
            }
            Assert.Equal(before, File.ReadAllText(config));
            Assert.False(File.Exists(config + ".missing"));
        }

        [Fact]
        public void ReportFileThatCannotBeWrittenIsGivenUp()
        {
            Type type = Assembly.Load("WebServer").GetType("ReportFile", true);
            object report = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
            GC.SuppressFinalize(report);
            string path = Path.Combine(Run.TempDir(), "missing", "report.txt");
            type.GetField("m_path", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(report, path);
            type.GetMethod("Save").Invoke(report, null);
            Assert.False(File.Exists(path));
        }
    }
}
