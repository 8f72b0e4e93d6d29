using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using belraLio;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Wix3Lib;
using Wix3Lib.PropertiesStorage;
using Xunit;

namespace Security.Tests
{
    /// <summary>013 belraLio's DC lookup and password changes; 018 Wix3Lib's custom actions.</summary>
    public class BelraWixTests
    {
        [Fact]
        public void DCLookupMatchesTheClientAddressToASubnet()
        {
            MethodInfo inSubnet = typeof(belraLio.AD_Utils).GetMethod("IsInSubnet", BindingFlags.NonPublic | BindingFlags.Static);
            Func<string, string, bool> match = (ip, cidr) => (bool)inSubnet.Invoke(null, new object[] { ip, cidr });

            Assert.True(match("10.1.2.3", "10.1.0.0/16"));
            Assert.False(match("10.2.0.1", "10.1.0.0/16"));
            Assert.True(match("10.1.200.1", "10.1.128.0/17"));
            Assert.False(match("10.1.127.255", "10.1.128.0/17"));
            Assert.True(match("192.168.5.77", "192.168.5.77/32"));
            Assert.False(match("192.168.5.78", "192.168.5.77/32"));
            Assert.True(match("172.20.1.1", "0.0.0.0/0"));
        }

        [Fact]
        public void GooglePasswordChangeOfAnEmptyUserNameFailsWith1301()
        {
            IGoogleAccMgr manager = new GoogleAccMgr();

            Assert.ThrowsAny<Exception>(() => manager.ChangePassword("@corp.example", "N3w-pass"));
            Assert.Equal("1301", manager.GetLastError().ErrorCode);
            Assert.Equal("The user name is empty!", manager.GetLastError().Reason);
        }

        [Fact]
        public void SalesforcePasswordChangeFindsTheUserByItsQuotedName()
        {
            string org = Path.Combine(Run.TempDir(), "org.txt");
            File.WriteAllLines(org, new[] { "005A,admin@corp.example,TOKEN,Admin1", "005B,o'brien@corp.example,T2,Old1", "005C,x\\,T3,Old3" });
            const string key = @"HKEY_LOCAL_MACHINE\Software\EllaVan\Password Manager";
            Registry.SetValue(key, "salesforce_url", new Uri(org).AbsoluteUri);
            try
            {
                IGoogleAccMgr manager = new SalesForceAccMgr();
                manager.LogOn("TOKEN", "admin@corp.example", "Admin1");
                manager.ChangePassword("o'brien@corp.example", "New1");
                manager.ChangePassword("x\\", "New3");

                Assert.Equal(new[] { "005A,admin@corp.example,TOKEN,Admin1", "005B,o'brien@corp.example,T2,New1", "005C,x\\,T3,New3" }, File.ReadAllLines(org));
            }
            finally
            {
                Registry.SetValue(key, "salesforce_url", "");
            }
        }

        [Fact]
        public void CheckSiteRejectsAnEmptyOrWrongAlias()
        {
            var props = new Dictionary<string, string> { { "SITE_ALIAS", "   " } };
            Assert.Equal(ActionResult.Success, CustomActions.CheckSite(InstallerSession.Open(props)));
            Assert.Equal("0", props["ACTION_SUCCESS"]);
            Assert.Equal("The virtual directory field is empty.", props["SITE_CHECK_ERROR"]);
            Assert.Equal("", props["SITE_ALIAS"]);

            props = new Dictionary<string, string> { { "SITE_ALIAS", " my-app " } };
            Assert.Equal(ActionResult.Success, CustomActions.CheckSite(InstallerSession.Open(props)));
            Assert.Equal("0", props["ACTION_SUCCESS"]);
            Assert.StartsWith("The virtual directory has wrong symbols", props["SITE_CHECK_ERROR"]);
            Assert.Equal("my-app", props["SITE_ALIAS"]);
        }

        [Fact]
        public void AccountChecksWantDomainBackslashUser()
        {
            Func<string, string> checkUser = account =>
            {
                var props = new Dictionary<string, string> { { "SCHEDULED_TASK_USERNAME", account } };
                Assert.Equal(ActionResult.Success, CustomActions.CheckUser(InstallerSession.Open(props)));
                Assert.Equal("0", props["ACTION_SUCCESS"]);
                return props["USER_ACCOUNT_CHECK_ERROR"];
            };
            Func<string, string> checkService = account =>
            {
                var props = new Dictionary<string, string> { { "SERVICE_ACCOUNT", account } };
                Assert.Equal(ActionResult.Success, CustomActions.CheckServiceAccount(InstallerSession.Open(props)));
                Assert.Equal("0", props["ACTION_SUCCESS"]);
                return props["SERVICE_ACCOUNT_CHECK_ERROR"];
            };
            const string mustBeDomain = "The account must be a domain account.", rewrite = "Rewrite the account as DOMAIN\\user.";

            Assert.Equal(mustBeDomain, checkUser(@"corp\ops\jdoe"));
            Assert.Equal(rewrite, checkUser("jdoe"));
            Assert.Equal("The account is empty.", checkService(""));
            Assert.Equal(mustBeDomain, checkService("jdoe"));
            Assert.Equal(rewrite, checkService(@"corp\ops\jdoe"));
        }

        [Fact]
        public void SavedPropertiesLoadBackAndForeignTypesAreRefused()
        {
            var props = new Dictionary<string, string>
            {
                { "PROPERTIES_TO_SAVE.web", "SITE_ALIAS,,EMPTY,PORT" }, { "SITE_ALIAS.web", "pwd" }, { "SITE_ALIAS", "other" }, { "PORT", "8080" }
            };
            Assert.True(PropertiesManager.SaveProperties(InstallerSession.Open(props), "web"));
            Assert.Equal(new Dictionary<string, string> { { "SITE_ALIAS", "pwd" }, { "PORT", "8080" } }, PropertiesManager.LoadProperties().Values);

            var blob = new MemoryStream();
            new BinaryFormatter().Serialize(blob, new System.Collections.ArrayList { new Uri("http://127.0.0.1/") });
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\EllaVan\Endpoint Monitoring Suite\Installation\Temp", "Properties", blob.ToArray(), RegistryValueKind.Binary);
            Assert.Throws<SerializationException>(() => PropertiesManager.LoadProperties());
        }

        [Fact]
        public void CleanedPropertiesLoadAsAnEmptySet()
        {
            var props = new Dictionary<string, string> { { "PROPERTIES_TO_SAVE", "PORT" }, { "PORT", "8080" } };
            Assert.True(PropertiesManager.SaveProperties(InstallerSession.Open(props), null));
            PropertiesManager.CleanTempProperties();
            Assert.Empty(PropertiesManager.LoadProperties().Values);
        }

        /// <summary>
        /// An installer session without msiexec. DTF hands each MSI call on a handle with the remote bit
        /// to its remoting delegate, as in a custom-action host process; this one answers property reads
        /// and writes from a dictionary and takes every other call (log records) as done.
        /// </summary>
        static class InstallerSession
        {
            static readonly int FieldSize = 2 * IntPtr.Size;
            static readonly IntPtr response = Marshal.AllocHGlobal(4 * FieldSize);
            static Dictionary<string, string> properties;

            public static Session Open(Dictionary<string, string> props)
            {
                properties = props;
                Assembly dtf = typeof(Session).Assembly;
                Type remoting = dtf.GetType("Microsoft.Deployment.WindowsInstaller.RemotableNativeMethods");
                Type functionId = dtf.GetType("Microsoft.Deployment.WindowsInstaller.RemoteMsiFunctionId");
                var invoke = new DynamicMethod("Invoke", null, new[] { functionId, typeof(IntPtr), typeof(IntPtr).MakeByRefType() }, typeof(InstallerSession).Module, true);
                ILGenerator il = invoke.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Ldarg_2);
                il.Emit(OpCodes.Call, typeof(InstallerSession).GetMethod("Answer", BindingFlags.NonPublic | BindingFlags.Static));
                il.Emit(OpCodes.Ret);
                remoting.GetProperty("RemotingDelegate", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, invoke.CreateDelegate(dtf.GetType("Microsoft.Deployment.WindowsInstaller.MsiRemoteInvoke")));
                return Session.FromHandle(new IntPtr(unchecked((int)0x80000001)), false);
            }

            static void Answer(int function, IntPtr request, ref IntPtr answer)
            {
                string value = null;
                if (function == 0x12)            // MsiGetProperty
                    properties.TryGetValue(Read(request, 1), out value);
                else if (function == 0x27)       // MsiSetProperty
                    properties[Read(request, 1)] = Read(request, 2) ?? string.Empty;
                Write(0, 3, new IntPtr(function == 2 ? 1 : 0));   // result; MsiCreateRecord gives record 1
                Write(1, value == null ? 1 : 0x1f, value == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(value));
                answer = response;
            }

            static string Read(IntPtr buffer, int field)
            {
                return Marshal.ReadInt32(buffer, field * FieldSize) == 0x1f ? Marshal.PtrToStringUni(Marshal.ReadIntPtr(buffer, field * FieldSize + IntPtr.Size)) : null;
            }

            static void Write(int field, int type, IntPtr data)
            {
                Marshal.WriteInt32(response, field * FieldSize, type);
                Marshal.WriteIntPtr(response, field * FieldSize + IntPtr.Size, data);
            }
        }
    }
}
