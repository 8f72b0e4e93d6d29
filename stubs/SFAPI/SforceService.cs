// Stands in for the Salesforce SOAP API proxy (SFAPI, made from the service's WSDL); the service is
// outside. It serves only a file: URL on this machine: a text file of "Id,Username,SecurityToken,Password"
// lines holding the organisation's users. Any other address is refused, so nothing leaves the machine.
// login checks the password followed by the token, query answers the one SOQL form
// "SELECT Id FROM User WHERE Username='...'", and setPassword rewrites the user's line.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;

namespace SFAPI
{
    public class SessionHeader
    {
        public string sessionId;
    }

    public class LoginResult
    {
        public string serverUrl;
        public string sessionId;
    }

    public class sObject
    {
        public string Id;
    }

    public class QueryResult
    {
        public sObject[] records;
    }

    public class SforceService
    {
        private string session;

        public SforceService(string url)
        {
            Url = url;
        }

        public string Url { get; set; }

        public SessionHeader SessionHeaderValue { get; set; }

        public LoginResult login(string username, string password)
        {
            string[] user = Find(1, username);
            if (user == null || user[3] + user[2] != password)
                throw new SoapException("INVALID_LOGIN: Invalid username, password, security token; or user locked out.", SoapException.ClientFaultCode);
            session = Guid.NewGuid().ToString("N");
            LoginResult result = new LoginResult();
            result.serverUrl = Url;
            result.sessionId = session;
            return result;
        }

        public QueryResult query(string queryString)
        {
            CheckSession();
            Match m = Regex.Match(queryString, @"^SELECT Id FROM User WHERE Username='((?:[^'\\]|\\.)*)'$", RegexOptions.IgnoreCase);
            if (!m.Success)
                throw new SoapException("MALFORMED_QUERY: " + queryString, SoapException.ClientFaultCode);
            string[] user = Find(1, Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1"));
            QueryResult result = new QueryResult();
            result.records = user == null ? new sObject[0] : new sObject[] { new sObject() };
            if (user != null)
                result.records[0].Id = user[0];
            return result;
        }

        public void setPassword(string userId, string password)
        {
            CheckSession();
            string[] lines = File.ReadAllLines(FilePath);
            int i = Array.FindIndex(lines, l => l.Split(',')[0] == userId);
            if (i < 0)
                throw new SoapException("INVALID_CROSS_REFERENCE_KEY: " + userId, SoapException.ClientFaultCode);
            string[] user = lines[i].Split(new char[] { ',' }, 4);
            lines[i] = user[0] + "," + user[1] + "," + user[2] + "," + password;
            File.WriteAllLines(FilePath, lines);
        }

        public void logout()
        {
            CheckSession();
            session = null;
        }

        private string FilePath
        {
            get
            {
                Uri uri = new Uri(Url);
                if (!uri.IsFile)
                    throw new WebException("This stand-in serves only a file: URL on this machine, not " + Url);
                return uri.LocalPath;
            }
        }

        private string[] Find(int field, string value)
        {
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] user = line.Split(new char[] { ',' }, 4);
                if (user.Length == 4 && String.Equals(user[field], value, StringComparison.OrdinalIgnoreCase))
                    return user;
            }
            return null;
        }

        private void CheckSession()
        {
            if (session == null || SessionHeaderValue == null || SessionHeaderValue.sessionId != session)
                throw new SoapException("INVALID_SESSION_ID: Invalid Session ID found in SessionHeader", SoapException.ClientFaultCode);
        }
    }
}
