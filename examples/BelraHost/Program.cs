// The password-management host's part for 013 belraLio, whose host is not in the tree: it creates the
// library's classes through their interfaces and calls them.
using System;
using belraLio;

static class Program
{
    static int Main(string[] args)
    {
        try
        {
            switch (args.Length > 0 ? args[0] : string.Empty)
            {
                case "dc":
                    IAD_Utils adUtils = new AD_Utils();
                    foreach (object dc in adUtils.getDCbyIP(args[1], args[2]))
                        Console.WriteLine("Domain controller: " + dc);
                    return 0;
                case "google":
                    return ChangePassword(new GoogleAccMgr(), args[2], args[3], args[1], args[4], args[5]);
                case "salesforce":
                    return ChangePassword(new SalesForceAccMgr(), args[1], args[2], args[3], args[4], args[5]);
                case "update":
                    IUpdater updater = new Updater();
                    Console.WriteLine("Automatic update check: " + updater.IsUpdateOn(args[1]));
                    string info = updater.GetUpdateInfo(args[1], args[2]);
                    Console.WriteLine(info.Length == 0 ? "No newer version found." : info);
                    return 0;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + e);
            return 1;
        }
        Console.WriteLine("BelraHost dc <client ip> <dns domain>");
        Console.WriteLine("BelraHost google <domain> <admin e-mail> <admin password> <user> <new password>");
        Console.WriteLine("BelraHost salesforce <security token> <admin> <admin password> <user> <new password>");
        Console.WriteLine("BelraHost update <product code> <current version>");
        return 2;
    }

    static int ChangePassword(IGoogleAccMgr manager, string logOn1, string logOn2, string logOn3, string user, string newPassword)
    {
        try
        {
            manager.LogOn(logOn1, logOn2, logOn3);
            manager.ChangePassword(user, newPassword);
            manager.LogOff();
            Console.WriteLine("Password changed: " + user);
            return 0;
        }
        catch (Exception)
        {
            IAppsException error = manager.GetLastError();
            Console.WriteLine("Failed (" + error.ErrorCode + "): " + error.Reason);
            return 1;
        }
    }
}
