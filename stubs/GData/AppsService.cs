// Stands in for the Google Apps provisioning client (Google.GData.Apps, .Client, .Extensions.Apps), a
// sign-in service that is not served here. It keeps each domain's accounts in a text file
// "<domain>.txt" of "user,password" lines in the folder named by the environment variable
// GOOGLE_APPS_DIR (unset: "GoogleApps" under the user's local application data). The administrator
// signs in with an account of that file; RetrieveUser reads a user's line and UpdateUser rewrites it.
using System;
using System.Collections.Generic;
using System.IO;
using Google.GData.Client;
using Google.GData.Extensions.Apps;

namespace Google.GData.Client
{
    /// <summary>A request the service refused.</summary>
    public class GDataRequestException : Exception
    {
        public GDataRequestException(string message)
            : base(message)
        {
            ResponseString = message;
        }

        public string ResponseString { get; private set; }
    }
}

namespace Google.GData.Extensions.Apps
{
    /// <summary>The login part of a user entry.</summary>
    public class LoginElement
    {
        public string UserName;
        public string Password;
    }
}

namespace Google.GData.Apps
{
    /// <summary>An error of the provisioning service, with its numeric code (1301: no such entity).</summary>
    public class AppsException : GDataRequestException
    {
        public AppsException(string errorCode, string invalidInput, string reason)
            : base(reason)
        {
            ErrorCode = errorCode;
            InvalidInput = invalidInput;
            Reason = reason;
        }

        public string ErrorCode { get; private set; }
        public string InvalidInput { get; private set; }
        public string Reason { get; private set; }
    }

    public class UserEntry
    {
        private readonly LoginElement login = new LoginElement();

        public LoginElement Login
        {
            get { return login; }
        }
    }

    /// <summary>The provisioning service of one domain, signed in as its administrator.</summary>
    public class AppsService
    {
        private readonly string file;

        public AppsService(string domain, string adminEmail, string adminPassword)
        {
            string folder = Environment.GetEnvironmentVariable("GOOGLE_APPS_DIR");
            if (String.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GoogleApps");
            file = Path.Combine(folder, domain + ".txt");

            string password;
            if (!Accounts().TryGetValue(adminEmail.Split('@')[0], out password) || password != adminPassword)
                throw new GDataRequestException("Invalid credentials: " + adminEmail);
        }

        public UserEntry RetrieveUser(string username)
        {
            string password;
            if (!Accounts().TryGetValue(username, out password))
                throw new AppsException("1301", username, "EntityDoesNotExist");
            UserEntry entry = new UserEntry();
            entry.Login.UserName = username;
            entry.Login.Password = password;
            return entry;
        }

        public UserEntry UpdateUser(UserEntry entry)
        {
            Dictionary<string, string> accounts = Accounts();
            if (!accounts.ContainsKey(entry.Login.UserName))
                throw new AppsException("1301", entry.Login.UserName, "EntityDoesNotExist");
            accounts[entry.Login.UserName] = entry.Login.Password;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> account in accounts)
                lines.Add(account.Key + "," + account.Value);
            File.WriteAllLines(file, lines.ToArray());
            return entry;
        }

        private Dictionary<string, string> Accounts()
        {
            Dictionary<string, string> accounts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int comma = line.IndexOf(',');
                    if (comma > 0)
                        accounts[line.Substring(0, comma)] = line.Substring(comma + 1);
                }
            }
            return accounts;
        }
    }
}
