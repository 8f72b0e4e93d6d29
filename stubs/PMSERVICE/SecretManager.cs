// Stands in for the secret manager of the native PMSERVICE Windows service, the server behind PMSERVICELib's
// SecretManagerClass. The folder named by the PMSERVICE_DATA environment variable holds its files:
//   accounts.txt  one "login,SID" a line: the logins it resolves to SIDs;
//   secrets.dat   the secrets kept per SID, as a secret-info file (the format CustomLoad loads);
//   settings.txt  "name=value" lines; UseEmailVerification=1 turns e-mail verification on.
using System;
using System.Collections.Generic;
using System.IO;
using PMSERVICELib;

namespace PMSERVICE
{
    public class Settings : ISettings
    {
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    public class SecretManager : ISecretManager
    {
        // First UInt32 of a secret-info file, then per SID: SID, questions, answers, expired, e-mail.
        private const uint SECRETINFO_MAGIC = 0xb110f0b2;

        private class Secret
        {
            public string Questions, Answers, Email = "";
            public bool Expired;
        }

        private static string DataFile(string name)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("PMSERVICE_DATA"), name);
        }

        private static Dictionary<string, Secret> ReadSecrets(string path)
        {
            var secrets = new Dictionary<string, Secret>(StringComparer.OrdinalIgnoreCase);
            using (var r = new BinaryReader(File.OpenRead(path)))
            {
                if (r.ReadUInt32() != SECRETINFO_MAGIC)
                    throw new InvalidDataException(path + " is not a secret-info file");
                while (r.BaseStream.Position < r.BaseStream.Length)
                    secrets[r.ReadString()] = new Secret { Questions = r.ReadString(), Answers = r.ReadString(), Expired = r.ReadBoolean(), Email = r.ReadString() };
            }
            return secrets;
        }

        private static Dictionary<string, Secret> ReadStore()
        {
            string path = DataFile("secrets.dat");
            return File.Exists(path) ? ReadSecrets(path) : new Dictionary<string, Secret>(StringComparer.OrdinalIgnoreCase);
        }

        private static void WriteStore(Dictionary<string, Secret> secrets)
        {
            using (var w = new BinaryWriter(File.Create(DataFile("secrets.dat"))))
            {
                w.Write(SECRETINFO_MAGIC);
                foreach (KeyValuePair<string, Secret> s in secrets)
                {
                    w.Write(s.Key);
                    w.Write(s.Value.Questions);
                    w.Write(s.Value.Answers);
                    w.Write(s.Value.Expired);
                    w.Write(s.Value.Email);
                }
            }
        }

        public int CustomLoad(string FileName)
        {
            Dictionary<string, Secret> loaded = ReadSecrets(FileName);
            Dictionary<string, Secret> secrets = ReadStore();
            foreach (KeyValuePair<string, Secret> s in loaded)
                secrets[s.Key] = s.Value;
            WriteStore(secrets);
            return loaded.Count;
        }

        public string GetSidByLogin(string login)
        {
            foreach (string line in File.ReadAllLines(DataFile("accounts.txt")))
            {
                string[] fields = line.Split(',');
                if (fields.Length == 2 && string.Equals(fields[0].Trim(), login, StringComparison.OrdinalIgnoreCase))
                    return fields[1].Trim();
            }
            throw new Exception("STRCANTRESOLVENOMAPPING");
        }

        public bool IsSecretExist(string sid)
        {
            return ReadStore().ContainsKey(sid);
        }

        public void SetSecretPreloadAspNet(string sid, string questions, string answers, bool expire)
        {
            Dictionary<string, Secret> secrets = ReadStore();
            Secret old;
            secrets[sid] = new Secret { Questions = questions, Answers = answers, Expired = expire, Email = secrets.TryGetValue(sid, out old) ? old.Email : "" };
            WriteStore(secrets);
        }

        public void SetVerEmail(string sid, string email)
        {
            Dictionary<string, Secret> secrets = ReadStore();
            secrets[sid].Email = email;
            WriteStore(secrets);
        }

        public ISettings Settings
        {
            get
            {
                var settings = new Settings();
                string path = DataFile("settings.txt");
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0)
                            settings.Values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                return settings;
            }
        }

        public bool UseEmailVerification()
        {
            string value;
            return ((Settings)Settings).Values.TryGetValue("UseEmailVerification", out value) && value == "1";
        }
    }
}
