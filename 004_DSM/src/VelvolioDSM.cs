/*
 * Builds text sections for a scan report, keeps byte counts and turns them into scaled size
 * strings, and provides a text box that accepts only whole numbers. ReportBuilder makes each
 * section separately from scan results: servers with scan errors, per-share and per-object usage
 * rows, system info, and license or update status. Table sections place their rows between
 * GetHtmlOutputStyle and GetHtmlOutputStyleEnd, and each row comes from FormatRow using a running
 * counter. FormatShares and FormatUsages take their cell text from MemoryUsage.UsedText and
 * TotalText. NumericTextBox filters keys in OnKeyPress and repairs or clamps the text in
 * OnTextChanged, using the lastText snapshot taken on each accepted key.
 */
using PrivaLio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Windows.Forms;

internal static class ReportBuilder
{
    private static string GetHtmlOutputStyle()
    {
        StringBuilder styleBuilder = new StringBuilder();
        styleBuilder.Append(StringTable.od(-1598623493));
        return styleBuilder.ToString();
    }

    /// <summary>
    /// Builds nothing when getFile contains the StringTable.od(-1598622747) marker. Cells are
    /// written as login, file, noOfChangedStr, then noOfErrorsStr. Callers pass TotalText as
    /// noOfChangedStr and UsedText as noOfErrorsStr, so the total lands in the third cell and the
    /// used size in the fourth.
    /// </summary>
    private static string FormatRow(string getLogin, string getFile, string noOfErrorsStr, string noOfChangedStr, long iReality)
    {
        StringBuilder vDetailsBuilder = new StringBuilder();
        if (!getFile.Contains(StringTable.od(-1598622747)))
        {
            // The counter's parity picks the color, so counters 1, 2, 3 alternate. A suppressed
            // row still uses up its counter value, so the rows on either side of it get the same
            // color.
            string rowColor = iReality % 2 == 0 ? StringTable.od(-1598622784) : StringTable.od(-1598622774);
            vDetailsBuilder.Append(StringTable.od(-1598622754) + rowColor + StringTable.od(-1598623197));
            vDetailsBuilder.Append(getLogin + StringTable.od(-1598623177) + rowColor + StringTable.od(-1598623197)
                + getFile + StringTable.od(-1598623177) + rowColor + StringTable.od(-1598623197)
                + noOfChangedStr + StringTable.od(-1598623177) + rowColor + StringTable.od(-1598623197)
                + noOfErrorsStr + StringTable.od(-1598623207));
            vDetailsBuilder.Append(StringTable.od(-1598623211));
            return vDetailsBuilder.ToString();
        }
        return string.Empty;
    }

    private static string GetHtmlOutputStyleEnd()
    {
        return StringTable.od(-1598623135);
    }

    private static string GetFooter()
    {
        return Messages.ma();
    }

    /// <summary>
    /// The domain comes from an environment variable, or from Environment.UserDomainName when that
    /// is null or empty. An exception during the lookup leaves only the machine name. The result is
    /// lowercased.
    /// </summary>
    private static string GetComputerName()
    {
        StringBuilder GenDomainNameStr = new StringBuilder(Environment.MachineName);
        try
        {
            string DomainName = Environment.GetEnvironmentVariable(StringTable.od(-1598635466));

            if (String.IsNullOrEmpty(DomainName)) DomainName = Environment.UserDomainName;
            GenDomainNameStr.Append(StringTable.od(-1598629068) + DomainName);
        }
        catch { }

        return GenDomainNameStr.ToString().ToLower();
    }

    internal static string FormatServers(List<ShareScanner.ScanError> alarms_stations, bool emptyalarms)
    {
        StringBuilder noSMSStationsBuilder = new StringBuilder();
        if (alarms_stations.Count > 0 && !emptyalarms)
        {
            noSMSStationsBuilder.Append(Messages.kt() + StringTable.od(-1598629719));
        }
        else
            if (alarms_stations.Count > 0)
        {
            noSMSStationsBuilder.Append(StringTable.od(-1598623115));
            noSMSStationsBuilder.Append(StringTable.od(-1598623140) + Messages.it() + StringTable.od(-1598623062));
            foreach (var station in alarms_stations)
            {
                noSMSStationsBuilder.Append(string.Format(StringTable.od(-1598623046), station.ServerName, station.Message));
            }
            noSMSStationsBuilder.Append(StringTable.od(-1598623103));
        }
        else
            noSMSStationsBuilder.Append(Messages.kq());

        string noSMSStations = noSMSStationsBuilder.ToString();
        return noSMSStations;
    }

    /// <summary>
    /// Every entry of each ServerShares.ne is counted. The result is empty only when no entry
    /// exists, so input whose every row FormatRow suppresses still returns the heading and framing
    /// with no rows.
    /// </summary>
    internal static string FormatShares(List<ServerShares> changesData)
    {
        StringBuilder nChangesSectionBuilder = new StringBuilder();
        nChangesSectionBuilder.Append(Messages.kn() + StringTable.od(-1598629719));
        nChangesSectionBuilder.Append(GetHtmlOutputStyle());
        int nActions = 0;
        foreach (ServerShares tmpInf in changesData)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, MemoryUsage> de in tmpInf.ne)
            {
                nActions++;
                // For keys with this prefix, a fixed login string is used in place of tmpInf.nd.
                if (de.Key.StartsWith(StringTable.od(-1598629648)))
                    nChangesSectionBuilder.Append(FormatRow(StringTable.od(-1598621643), de.Key, de.Value.UsedText(), de.Value.TotalText(), nActions));
                else
                    nChangesSectionBuilder.Append(FormatRow(tmpInf.nd, de.Key, de.Value.UsedText(), de.Value.TotalText(), nActions));
            }
        }
        nChangesSectionBuilder.Append(GetHtmlOutputStyleEnd());
        string nChangesSection = nActions == 0 ? string.Empty : nChangesSectionBuilder.ToString();
        return nChangesSection;
    }

    /// <summary>
    /// An empty dictionary gives the Messages.kp() line rather than an empty string.
    /// </summary>
    internal static string FormatUsages(Dictionary<string, MemoryUsage> objectsWithChanges)
    {
        StringBuilder objectsWithChangesBuilder = new StringBuilder();
        if (objectsWithChanges.Count != 0)
        {
            objectsWithChangesBuilder.Append(Messages.kf() + StringTable.od(-1598629719));
            objectsWithChangesBuilder.Append(GetHtmlOutputStyle());
            int nActions = 0;
            foreach (System.Collections.Generic.KeyValuePair<string, MemoryUsage> objectWithChanges in objectsWithChanges)
            {
                nActions++;
                // Each key is split on backslashes. Segment 0 becomes the login, and the remaining
                // segments are rejoined with the od(-1598629648) string. For example, "HOST\a\b"
                // gives login "HOST" and a file built from "a" and "b". A key with no backslash
                // gives an empty file, because Join takes zero elements.
                string[] objectNameArr = objectWithChanges.Key.Split('\\');
                string getFile = string.Join(StringTable.od(-1598629648), objectNameArr, 1, objectNameArr.Length - 1);
                string getLogin = objectNameArr[0].Trim('\\');
                objectsWithChangesBuilder.Append(FormatRow(getLogin, getFile, objectWithChanges.Value.UsedText(), objectWithChanges.Value.TotalText(), nActions));
            }
            objectsWithChangesBuilder.Append(GetHtmlOutputStyleEnd());
        }
        else
            objectsWithChangesBuilder.Append(Messages.kp() + StringTable.od(-1598629719));

        string objectsWithChangesRep = objectsWithChangesBuilder.ToString();
        return objectsWithChangesRep;
    }

    /// <summary>
    /// emError chooses which message is placed into the Messages.ly() format before the footer is
    /// added.
    /// </summary>
    internal static string FormatLicenseMessage(bool emError)
    {
        StringBuilder NotifMessage = new StringBuilder();
        string format = emError ? Messages.ky() : Messages.kw();

        NotifMessage.Append(string.Format(Messages.ly(), format));

        NotifMessage.Append(GetFooter());
        string footerEmail = NotifMessage.ToString();
        return footerEmail;
    }

    internal static string FormatMessage(string siteName)
    {
        StringBuilder relStringBuilder = new StringBuilder();
        relStringBuilder.Append(string.Format(Messages.ly(), siteName));
        relStringBuilder.Append(GetFooter());
        string ReportFooter = relStringBuilder.ToString();
        return ReportFooter;
    }

    internal static string BuildSystemInfo()
    {
        StringBuilder relStringBuilder = new StringBuilder();
        relStringBuilder.Append(Messages.ke() + StringTable.od(-1598623084));
        relStringBuilder.Append(StringTable.od(-1598623008) + GetComputerName());
        relStringBuilder.Append(Messages.lx());
        string ReportHeader = relStringBuilder.ToString();
        return ReportHeader;
    }

    /// <summary>
    /// Returns an empty string for an empty table. Line breaks in the Messages.mm() heading are
    /// replaced with the same separator that goes before each key. Hashtable key order is not
    /// defined, and a key that is not a string throws InvalidCastException in the foreach cast.
    /// </summary>
    internal static string FormatHashtableKeys(Hashtable runQueriesNames)
    {
        StringBuilder allQueriesEmptyBuilder = new StringBuilder();
        if (runQueriesNames.Count > 0)
        {
            allQueriesEmptyBuilder.Append(StringTable.od(-1598622988) + Messages.mm().Replace(Environment.NewLine, StringTable.od(-1598623084)) + StringTable.od(-1598623022));
            foreach (string queryName in runQueriesNames.Keys)
                allQueriesEmptyBuilder.Append(StringTable.od(-1598623084) + queryName);
            allQueriesEmptyBuilder.Append(StringTable.od(-1598622423));
        }
        string allQueriesEmpty = allQueriesEmptyBuilder.ToString();
        return allQueriesEmpty;
    }

    /// <summary>
    /// Update text is added first, only when updates are on and Program.UpdateInfo is non-empty.
    /// License text is added only for the full version, and at most one of three messages in
    /// priority order: no license, evaluation with nDaysLeft formatted in, then support expired.
    /// nDaysLeft is read even when it goes unused.
    /// </summary>
    internal static string BuildLicenseStatus()
    {
        StringBuilder licenseinfo = new StringBuilder();
        string evalstring = StringTable.od(-1598622415);
        int nDaysLeft = Program.License.GetDaysLeft();
        if (Updater.IsUpdateOn(About.productCode) && Program.UpdateInfo != string.Empty)
        {
            licenseinfo.Append(Program.UpdateInfo + StringTable.od(-1598629719));
        }

        if (Program.IsFullVersion)
        {
            if (!Program.License.GetLicense())
                licenseinfo.Append(StringTable.od(-1598622322));
            else if (Program.License.IsEval())
                licenseinfo.Append(string.Format(evalstring, nDaysLeft));
            else if (Program.License.bIsSupportExpire)
                licenseinfo.Append(Program.License.GenSupportExpireInfo(About.title));
        }

        string licenseMessage = licenseinfo.ToString();
        return licenseMessage;
    }
}
    
/// <summary>
/// Holds raw byte counts as doubles and turns them into rounded or scaled values for display.
/// </summary>
public sealed class MemoryUsage
{
    public double UsedBytes;
    public double TotalBytes;

    public MemoryUsage(double used, double total)
    {
        UsedBytes = used;
        TotalBytes = total;
    }
    public int UsedMegabytes()
    {
        // Adding 0.5 before truncating rounds to the nearest megabyte. For example, 1,572,864
        // bytes is 1.5 MB, and 1.5 + 0.5 truncates to 2.
        int result = (int)((this.UsedBytes / 1024.0 / 1024) + 0.5);
        return result;
    }
    public int UsagePercent()
    {
        double actualCount = (100.0 * this.UsedBytes);
        // Truncates rather than rounds, so 1 used of 3 total gives 33. A zero TotalBytes yields a
        // non-finite double, and casting that to int gives an unspecified value in C#.
        int result = (int)(actualCount / this.TotalBytes);
        return result;
    }
    public string UsedText()
    {
        string result = GenFormattedSize(UsedBytes);
        return result;
    }
    public string TotalText()
    {
        string result2 = GenFormattedSize(TotalBytes);
        return result2;
    }

    /// <summary>
    /// Picks the largest unit, TB down to KB, whose scaled value is strictly greater than 1, each
    /// with its own format string. For example, 3,221,225,472 bytes is 3 in the GB branch. Exactly
    /// 1024 bytes scales to 1, which is not greater than 1, so it falls through to the plain byte
    /// format.
    /// </summary>
    private string GenFormattedSize(double actualSize)
    {
        string bytesize;

        if (actualSize / 1024 / 1024 / 1024 / 1024 > 1)
            bytesize = (actualSize / 1024 / 1024 / 1024 / 1024).ToString(StringTable.od(-1598634611));
        else if (actualSize / 1024 / 1024 / 1024 > 1)
            bytesize = (actualSize / 1024 / 1024 / 1024).ToString(StringTable.od(-1598634595));
        else if (actualSize / 1024 / 1024 > 1)
            bytesize = (actualSize / 1024 / 1024).ToString(StringTable.od(-1598634515));
        else if (actualSize / 1024 > 1)
            bytesize = (actualSize / 1024).ToString(StringTable.od(-1598634499));
        else
            bytesize = actualSize.ToString(StringTable.od(-1598634547));

        return bytesize;
    }
}

/// <summary>
/// The three encodings are public, mutable static fields, all initially UTF-16 little-endian
/// through Encoding.Unicode.
/// </summary>
public static class Encodings
{
    public static System.Text.Encoding ContentEncoding = Encoding.Unicode;
    public static System.Text.Encoding KeyEncoding = System.Text.Encoding.Unicode;
    public static System.Text.Encoding ValueEncoding = System.Text.Encoding.Unicode;
    /// <summary>
    /// Returns one of two fixed strings depending on Program.IsFullVersion, and the initial empty
    /// value is always overwritten.
    /// </summary>
    public static string ModeLabel()
    {
        string result2 = string.Empty, result1;
        if (Program.IsFullVersion)
            result2 = StringTable.od(-1598634566);
        else
            result2 = StringTable.od(-1598634575);

        result1 = result2;

        return result1;
    }
}

public sealed class NumericTextBox : TextBox
{
    /// <summary>
    /// The default range is 0 to int.MaxValue, so '-' is rejected by OnKeyPress until the minimum
    /// is set below zero.
    /// </summary>
    private int maximumValue = int.MaxValue;
    private int minimumValue = 0;
    /// <summary>
    /// Holds the text as it was before the last accepted key press, so OnTextChanged can restore it
    /// when parsing fails.
    /// </summary>
    private string lastText = string.Empty;

    public NumericTextBox()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
    }

    public int GetMaximumValue()
    {
        int result = maximumValue;
        return result;
    }

    /// <summary>
    /// There is no check against the minimum, and the current text is not rechecked until the next
    /// TextChanged.
    /// </summary>
    public void SetMaximumValue(int value)
    {
        maximumValue = value;
    }

    public int GetMinimumValue()
    {
        int result = minimumValue;
        return result;
    }

    public void SetMinimumValue(int value)
    {
        minimumValue = value;
    }

    /// <summary>
    /// Digits and control characters pass, including backspace and Ctrl+V, and '-' passes only when
    /// negatives are allowed. Other keys are marked Handled and never inserted. Text that arrives
    /// without a key press, such as a menu paste, is checked only in OnTextChanged.
    /// </summary>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        base.OnKeyPress(e);

        if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar) &&
            !(e.KeyChar == '-' && minimumValue < 0))
        {
            e.Handled = true;
        }
        else
            lastText = this.Text;
    }

    protected override void OnTextChanged(EventArgs e)
    {
        // Each assignment to this.Text below raises TextChanged again, so the corrected value is
        // itself checked by a nested call.
        base.OnTextChanged(e);

        bool isEmpty = string.IsNullOrEmpty(this.Text);
        long intValue = 0;

        if (!isEmpty)
        {
            try
            {
                // Parsing as long lets values beyond the int range parse, so they can then be
                // clamped to the int bounds. Text that fails to parse, or that overflows long, is
                // replaced by lastText.
                intValue = long.Parse(this.Text);
            }
            catch
            {
                this.Text = lastText;
            }
        }

        if (!isEmpty && (intValue > maximumValue))
        {
            this.Text = maximumValue.ToString();
            this.SelectAll();
        }
        else if (!isEmpty && (intValue < minimumValue))
        {
            this.Text = minimumValue.ToString();
            this.SelectAll();
        }
        else if (this.Text != null && this.Text.Length == 0)
        {
            this.Text = StringTable.od(-1598629586);
            this.SelectAll();
        }
        else if (!isEmpty && (this.Text.StartsWith(StringTable.od(-1598629586)) && this.Text.Length > 1 || this.Text.StartsWith(StringTable.od(-1598629594))))
        {
            while (this.Text.Length > 1 && this.Text.StartsWith(StringTable.od(-1598629586)))
            {
                this.Text = this.Text.Remove(0, 1);
            }

            while (this.Text.Length > 2 && this.Text.StartsWith(StringTable.od(-1598629594)))
            {
                this.Text = this.Text.Remove(1, 1);
            }

            if (this.Text == StringTable.od(-1598629594))
                this.Text = StringTable.od(-1598629586);
            // Moves the caret to the end of the text that was just rewritten, so typing continues
            // from there.
            this.SelectionStart = this.Text.Length;
            this.SelectionLength = 0;
        }
    }
}
