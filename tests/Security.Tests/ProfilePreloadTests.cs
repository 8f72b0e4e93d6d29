using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using PMSERVICELib;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Runs 014's Default.aspx in ASP.NET's own runtime (a copy of the site folder, with the PMSERVICE stand-in in its
    /// bin/) and posts to it as a browser does: choose a file, then Apply.
    /// </summary>
    public class ProfilePreloadTests
    {
        const string AliceSid = "S-1-5-21-1000-1001", BobSid = "S-1-5-21-1000-1002", CarolSid = "S-1-5-21-1000-1003";

        /// <summary>A folder of the stand-in's files: three accounts, e-mail verification on.</summary>
        static string ServiceData()
        {
            string data = Run.TempDir();
            File.WriteAllText(Path.Combine(data, "accounts.txt"), "alice," + AliceSid + "\nbob," + BobSid + "\ncarol," + CarolSid + "\n");
            File.WriteAllText(Path.Combine(data, "settings.txt"), "UseEmailVerification=1\n");
            Environment.SetEnvironmentVariable("PMSERVICE_DATA", data);
            return data;
        }

        [Fact]
        public void CsvIsPreviewedThenAppliedToTheSecretStore()
        {
            ServiceData();
            var site = new Site();
            site.Get();
            string preview = site.Upload("accounts.csv",
                "alice,Pet=Rex,City=Oslo,alice@example.com\r\nbob,Color=Blue,Food=Rice\r\ncarol,Pet=,City=Rome,carol@example.com\r\n");
            Assert.Contains("OK: 1", preview);
            Assert.Contains("Warnings:: 1", preview);
            Assert.Contains("Errors:: 1", preview);
            Assert.Matches("bob</td><td[^>]*>Warning: Problem w/ either email address", preview);
            Assert.Matches("carol</td><td[^>]*>Error: Problem w/ user name format", preview);

            string result = site.Apply(false);
            Assert.Contains("OK:2", result);
            var store = new SecretManagerClass();
            Assert.True(store.IsSecretExist(AliceSid));
            Assert.True(store.IsSecretExist(BobSid));
            Assert.False(store.IsSecretExist(CarolSid));
        }

        [Fact]
        public void ExistingProfileIsKeptUnlessOverwriteAndUnknownLoginIsAnError()
        {
            ServiceData();
            new SecretManagerClass().SetSecretPreloadAspNet(AliceSid, "Pet\0", "Cat\0", false);
            const string csv = "alice,Pet=Rex,alice@example.com\r\ndave,Pet=Dog,dave@example.com\r\n";
            var site = new Site();
            site.Get();
            string preview = site.Upload("accounts.csv", csv);
            Assert.Matches("alice</td><td[^>]*>Warning: Profile with such name already exists", preview);
            Assert.Matches("dave</td><td[^>]*>Error: ", preview);
            Assert.Contains("OK:0", site.Apply(false));

            site.Get();
            site.Upload("accounts.csv", csv);
            Assert.Contains("OK:1", site.Apply(true));
        }

        [Fact]
        public void SecretInfoFileIsLoadedByTheService()
        {
            string first = ServiceData();
            new SecretManagerClass().SetSecretPreloadAspNet(BobSid, "Color\0", "Blue\0", false);
            string file = Path.Combine(first, "secrets.dat");
            ServiceData();
            var site = new Site();
            site.Get();
            Assert.Contains("OK:1", site.Upload(Path.GetFileName(file), File.ReadAllText(file, Encoding.GetEncoding(28591))));
            Assert.True(new SecretManagerClass().IsSecretExist(BobSid));
        }

        /// <summary>The site in its own ASP.NET application, with the form's hidden state carried between posts.</summary>
        class Site
        {
            readonly PageHost host;
            string page = "";

            public Site()
            {
                string source = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(source, "014_ProfilePreload")))
                    source = Path.GetDirectoryName(source.TrimEnd(Path.DirectorySeparatorChar));
                source = Path.Combine(source, "014_ProfilePreload");
                string root = Run.TempDir();
                Directory.CreateDirectory(Path.Combine(root, "bin"));
                foreach (string f in new[] { "Default.aspx", "web.config" })
                    File.Copy(Path.Combine(source, f), Path.Combine(root, f));
                foreach (string f in Directory.GetFiles(Path.Combine(source, "bin"), "*.dll"))
                    File.Copy(f, Path.Combine(root, "bin", Path.GetFileName(f)));
                File.Copy(typeof(PageHost).Assembly.Location, Path.Combine(root, "bin", Path.GetFileName(typeof(PageHost).Assembly.Location)));
                host = (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", root);
            }

            public string Get()
            {
                return page = host.Process("GET", null, null);
            }

            /// <summary>Choosing a file sets ProcessFile to 1 and submits the form.</summary>
            public string Upload(string fileName, string content)
            {
                return Post(new[] { "ProcessFile", "1" }, "AccountFile", fileName, content);
            }

            public string Apply(bool overwrite)
            {
                string[] fields = { "ProcessFile", Hidden("ProcessFile"), "ApplyButton.x", "1", "ApplyButton.y", "1" };
                if (overwrite)
                    fields = new[] { fields[0], fields[1], fields[2], fields[3], fields[4], fields[5], "cbOvewrite", "on" };
                return Post(fields, null, null, null);
            }

            string Hidden(string name)
            {
                Match m = Regex.Match(page, "name=\"" + name + "\"[^>]*value=\"([^\"]*)\"|value=\"([^\"]*)\"[^>]*name=\"" + name + "\"");
                return HttpUtility.HtmlDecode(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            }

            string Post(string[] fields, string fileField, string fileName, string content)
            {
                const string boundary = "----preload";
                var body = new StringBuilder();
                foreach (string name in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
                    if (page.Contains("\"" + name + "\""))
                        body.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + Hidden(name) + "\r\n");
                for (int i = 0; i < fields.Length; i += 2)
                    body.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fields[i] + "\"\r\n\r\n" + fields[i + 1] + "\r\n");
                if (fileField != null)
                    body.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName
                        + "\"\r\nContent-Type: application/octet-stream\r\n\r\n" + content + "\r\n");
                body.Append("--" + boundary + "--\r\n");
                return page = host.Process("POST", "multipart/form-data; boundary=" + boundary, Encoding.GetEncoding(28591).GetBytes(body.ToString()));
            }
        }
    }

    /// <summary>Hands one request to ASP.NET inside the site's application and gives back the page it wrote.</summary>
    public class PageHost : MarshalByRefObject
    {
        /// <summary>The session cookie, sent back with each request as a browser does.</summary>
        string cookie;

        public string Process(string verb, string contentType, byte[] body, string page = "Default.aspx")
        {
            var output = new StringWriter();
            var request = new Request(page, verb, contentType, body, output) { Cookie = cookie };
            HttpRuntime.ProcessRequest(request);
            request.Done.WaitOne();
            cookie = request.Cookie;
            return output.ToString();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        class Request : SimpleWorkerRequest
        {
            readonly string verb, contentType;
            readonly byte[] body;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public string Cookie;

            public Request(string page, string verb, string contentType, byte[] body, TextWriter output) : base(page, "", output)
            {
                this.verb = verb;
                this.contentType = contentType;
                this.body = body;
            }

            public override string GetHttpVerbName() { return verb; }

            public override string GetKnownRequestHeader(int index)
            {
                if (body != null && index == HeaderContentType) return contentType;
                if (body != null && index == HeaderContentLength) return body.Length.ToString();
                if (index == HeaderCookie) return Cookie;
                return base.GetKnownRequestHeader(index);
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderSetCookie) Cookie = value.Split(';')[0];
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name == "Set-Cookie") Cookie = value.Split(';')[0];
            }

            public override byte[] GetPreloadedEntityBody() { return body; }

            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

            public override void EndOfRequest()
            {
                base.EndOfRequest();
                Done.Set();
            }
        }
    }
}
