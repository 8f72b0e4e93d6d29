using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using PrivaLio;

/// <summary>
/// Mail notification settings that round-trip through the per-user registry key or a line-based
/// text file beside the executable. EntryKeys and EntryValues are parallel lists indexed together.
/// </summary>
public sealed class MailProfile {
    private string hostName;
    public string AccountName;
    public bool UseSystemDefault, UseSharedMailbox, UseCustomMailbox, HasChanges, IsVerified;
    public ArrayList EntryKeys;
    public ArrayList EntryValues;
    public string ProtectedCredentials;
    public ArrayList Recipients;
    public string MachineName;
    public int Limit;
    public string AccountId;
    public bool IsEncrypted;
    public string ExtraFieldOne, ExtraFieldTwo;
    public String ProtectedPassword;
    private LSA_Utils credentialsStore;
    private LSA_Utils passwordStore;
    public MailProfile() {
        this.UseSystemDefault = true;
        this.UseSharedMailbox = false;
        this.UseCustomMailbox = false;
        this.EntryKeys = new ArrayList();
        this.EntryValues = new ArrayList();
        this.Recipients = new ArrayList();
        this.hostName = Environment.GetEnvironmentVariable(StringDecoder.dk(-1144191674));
        if (!string.IsNullOrEmpty(this.hostName))
            this.hostName = this.hostName.ToLower();
        this.MachineName = this.hostName;
        // Without a host name, a fixed fallback replaces the user-and-host identity.
        if (!string.IsNullOrEmpty(this.hostName))
            this.AccountId = Environment.UserName + StringDecoder.dk(-1144191654) + this.hostName;
        else
            this.AccountId = StringDecoder.dk(-1144191646);
        this.Recipients.Add(this.AccountId);
        this.Limit = 25;
        this.credentialsStore = new LSA_Utils(StringDecoder.dk(-1144191622));
        this.passwordStore = new LSA_Utils(StringDecoder.dk(-1144191727));
    }
    public void UpdateEntryValue(string nm, int dt, string os) {
        int i = 0;
        while (i < this.EntryKeys.Count) {
            // Leading backslashes are ignored when matching. Every matching key is updated, not
            // just the first.
            if (this.EntryKeys[i].ToString().TrimStart(new char[] { '\\'}) == nm.TrimStart(new char[] { '\\' })) {
                if (dt == 0)
                    this.EntryValues[i] = StringDecoder.dk(-1144192440);
                else
                    this.EntryValues[i] = StringDecoder.dk(-1144191703) + os.TrimEnd(new char[] { '\r', '\n'}) + StringDecoder.dk(-1144191690) + dt + StringDecoder.dk(-1144191807);
            }
            i++;
        }
    }
    public void LoadFromRegistry() {
        RegistryKey rk = Registry.CurrentUser.OpenSubKey(StringDecoder.dk(-1144191799));
        if (rk != null) {
            this.AccountName = rk.GetValue(StringDecoder.dk(-1144191758), string.Empty).ToString();
            // SetValue stores a bool as its text form, which Convert.ToBoolean reads back. Other
            // text throws.
            this.UseSystemDefault = Convert.ToBoolean(rk.GetValue(StringDecoder.dk(-1144191868), true).ToString());
            this.UseSharedMailbox = Convert.ToBoolean(rk.GetValue(StringDecoder.dk(-1144191848), false).ToString());
            string fe = rk.GetValue(StringDecoder.dk(-1144191825), string.Empty).ToString();
            if (fe.Length > 0) {
                // Empty stored text is skipped, so no blank key is added.
                string[] ff = fe.Split(StringDecoder.dk(-1144191809).ToCharArray());
                this.EntryKeys.Clear();
                this.EntryValues.Clear();
                foreach (string s in ff) {
                    this.EntryKeys.Add(s);
                    this.EntryValues.Add(string.Empty);
                }
            }
        }
    }
    public void SaveToRegistry() {
        RegistryKey rk = Registry.CurrentUser.CreateSubKey(StringDecoder.dk(-1144191799), RegistryKeyPermissionCheck.ReadWriteSubTree);
        if (rk != null) {
            rk.SetValue(StringDecoder.dk(-1144191758), this.AccountName);
            rk.SetValue(StringDecoder.dk(-1144191868), this.UseSystemDefault);
            rk.SetValue(StringDecoder.dk(-1144191848), this.UseSharedMailbox);
            // The cast requires every key to be a string.
            rk.SetValue(StringDecoder.dk(-1144191825), string.Join(StringDecoder.dk(-1144191809), (string[]) this.EntryKeys.ToArray(typeof (string))));
        }
    }
    public void LoadFromFile() {
        try {
            string ap = Process.GetCurrentProcess().MainModule.FileName;
            ap = ap.Remove(ap.LastIndexOf(StringDecoder.dk(-1144192215)));
            ap += StringDecoder.dk(-1144191929);
            string[] av = File.ReadAllLines(ap);
            this.AccountName = av[0];
            this.UseSystemDefault = av[1] == StringDecoder.dk(-1144191868);
            // The custom and shared modes are honoured only while FeatureFlags.es is set. Any
            // other value falls through to system default.
            this.UseCustomMailbox = !this.UseSystemDefault && av[1] == StringDecoder.dk(-1144191916) && FeatureFlags.es;
            if (this.UseCustomMailbox) {
                this.UseSystemDefault = false;
                this.UseSharedMailbox = false;
            } else if (!this.UseSystemDefault && av[1] == StringDecoder.dk(-1144191848) && FeatureFlags.es) {
                this.UseSystemDefault = false;
                this.UseCustomMailbox = false;
                this.UseSharedMailbox = true;
            } else {
                this.UseSystemDefault = true;
                this.UseCustomMailbox = false;
                this.UseSharedMailbox = false;
            }
            // An empty list keeps the constructor's default recipient.
            ArrayList bh = VerifyMail.GetAsArrayList(av[2]);
            if (bh.Count != 0) {
                this.Recipients = bh;
            }
            if (!string.IsNullOrEmpty(av[3]))
                this.MachineName = av[3];
            if (!string.IsNullOrEmpty(av[4]))
                this.Limit = int.Parse(av[4]);
            if (!string.IsNullOrEmpty(av[5]))
                this.AccountId = av[5];
            if (av[6] == StringDecoder.dk(-1144191896)) {
                this.IsEncrypted = true;
            }
            else {
                this.IsEncrypted = false;
            }
            this.ExtraFieldOne = av[7];
            this.ExtraFieldTwo = av[8];
            // A failed secret read is logged and becomes empty rather than aborting the load.
            try {
                this.ProtectedPassword = this.passwordStore.ReadPrivateData();
            }
            catch (Exception pl) {
                string yp = StringDecoder.dk(-1144191873) + pl.Message + StringDecoder.dk(-1144189867) + pl.StackTrace + StringDecoder.dk(-1144189867);
                Trace.TraceInformation(yp);

                this.ProtectedPassword = string.Empty;
            }
            // Cleared so that loading twice does not duplicate entries.
            this.EntryKeys.Clear();
            this.EntryValues.Clear();
            // Stops before the last line, matching the trailing empty line SaveToFile writes.
            for (int i = 10; i < av.Length - 1; i++) {
                // Only the text up to a second tab is kept as the value.
                string[] cd = av[i].Split(new char[] { '\t'});
                EntryKeys.Add(cd[0]);
                if (cd.Length > 1)
                    this.EntryValues.Add(cd[1]);
                else
                    this.EntryValues.Add(string.Empty);
            }
            try {this.ProtectedCredentials = this.credentialsStore.ReadPrivateData();}
            catch (Exception ek) {
                string yp = StringDecoder.dk(-1144191952) + ek.Message + StringDecoder.dk(-1144189867) + ek.StackTrace + StringDecoder.dk(-1144189867);
                Trace.TraceInformation(yp);
		this.ProtectedCredentials = string.Empty;
	    }
        } catch (Exception pp) {
            this.UseSystemDefault = true;
            this.UseCustomMailbox = false;
            this.UseSharedMailbox = false;
            this.EntryKeys.Clear();
            Trace.TraceInformation(StringDecoder.dk(-1144185888) + pp.ToString());
        }
    }
    public void SaveToFile() {
        // Layout: header lines 0-8, line 9 left null and written as an empty line, entries from
        // line 10, and one final null line. With 3 entries the array holds 14 lines.
        string[] cz = new string[this.EntryKeys.Count + 11];
        cz[0] = this.AccountName;
        if (this.UseSystemDefault)
            cz[1] = StringDecoder.dk(-1144191868);
        else if (this.UseCustomMailbox)
            cz[1] = StringDecoder.dk(-1144191916);
        else if (this.UseSharedMailbox)
            cz[1] = StringDecoder.dk(-1144191848);
        else
            cz[1] = StringDecoder.dk(-1144185874);
        cz[2] = string.Empty;
        ArrayList av = new ArrayList();
        // The file is reloaded into a fresh profile to supply fallbacks for empty fields. If there
        // is no file, the fallbacks are the constructor defaults.
        MailProfile cw = new MailProfile();
        cw.LoadFromFile();
        foreach (string clp in this.Recipients) {
            cz[2] += clp + VerifyMail.SEPARATOR;
        }
        // An empty recipient list falls back to the recipients already in the file.
        if (string.IsNullOrEmpty(cz[2])) {
            cz[2] = string.Empty;
            av = cw.Recipients;
            foreach (string clp in av) {
                cz[2] += clp + VerifyMail.SEPARATOR;
            }
        }
        if (string.IsNullOrEmpty(MachineName))
            cz[3] = cw.MachineName;
        else
            cz[3] = MachineName;
        if (string.IsNullOrEmpty((Limit.ToString())))
            cz[4] = cw.Limit.ToString();
        else
            cz[4] = Limit.ToString();
        if (string.IsNullOrEmpty(AccountId))
            cz[5] = cw.AccountId;
        else
            cz[5] = AccountId;
        if (IsEncrypted) {
            cz[6] = StringDecoder.dk(-1144191896);
        }
        else {
            cz[6] = StringDecoder.dk(-1144185860);
        }
        cz[7] = ExtraFieldOne;
        cz[8] = ExtraFieldTwo;
        // The secrets are stored before the file is written, so they are updated even when the
        // file write fails.
        try {
            this.passwordStore.SavePrivateData(ProtectedPassword);
        }
        catch (Exception pl) {
            string yp = StringDecoder.dk(-1144185964) + pl.Message + StringDecoder.dk(-1144189867) + pl.StackTrace + StringDecoder.dk(-1144189867);
            Trace.TraceInformation(yp);
        }
        // EntryValues must hold at least as many items as EntryKeys, or this indexing throws
        // outside any handler.
        for (int i = 10; i < cz.Length - 1; i++) {
            cz[i] = EntryKeys[i-10] + StringDecoder.dk(-1144186045) + EntryValues[i-10];
        }
        try {
            this.credentialsStore.SavePrivateData(ProtectedCredentials);
        }
        catch (Exception pl) {
            string yp = StringDecoder.dk(-1144186037) + pl.Message + StringDecoder.dk(-1144189867) + pl.StackTrace + StringDecoder.dk(-1144189867);
            Trace.TraceInformation(yp);
        }
        try {
            string ap = Process.GetCurrentProcess().MainModule.FileName;
            ap = ap.Remove(ap.LastIndexOf(StringDecoder.dk(-1144192215)));
            ap += StringDecoder.dk(-1144191929);
            File.WriteAllLines(ap, cz);
        } catch (Exception pl) {
            Trace.TraceInformation(StringDecoder.dk(-1144185888) + pl.ToString());
        }
    }
}
