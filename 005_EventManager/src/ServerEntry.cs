/*
 * Splits a '#'-separated list of "name~value" pairs into a ServerEntry, unescaping each value,
 * keeping Field_0, Field_8 and, when asked, Field_11, then recording the caller's return code.
 */
using System;

using PrivaLio;

/// <summary>
/// Parser for the string of the format:
/// "#Field_0~STATUS_LOGON_FAILURE#Field_8~2"
/// </summary>
internal sealed class ServerEntry
{
    public int Index;           // return code
    public uint Number;         // FIELD_8
    public string Address = string.Empty;   // FIELD_11 - operation type
    public string Title = string.Empty;     // FIELD_0 - authentication result

    /// <summary>
    /// Private, so instances come only from Parse.
    /// </summary>
    private ServerEntry()
    {
    }

    public static ServerEntry Parse(string m, int retCode, bool addType)
    {
        char[] separator = { '#' };
        // RemoveEmptyEntries drops the empty piece before the leading '#', so
        // "#Field_0~X#Field_8~2" yields two pairs.
        string[] structure = m.Split(separator, StringSplitOptions.RemoveEmptyEntries);

        ServerEntry resultObj = new ServerEntry();

        foreach (string curParam in structure)
        {
            char[] separator1 = { '~' };
            string[] paramStruct = curParam.Split(separator1);
            paramStruct[1] = AD_Utils.UnescapeString(paramStruct[1]);

            // Unknown names are ignored, and a repeated name overwrites, so the last one wins.
            switch (paramStruct[0])
            {
                case "Field_0": resultObj.Title = paramStruct[1]; break;
                case "Field_8":
                    // A value that fails to parse, such as "abc", sets Number to 0.
                    UInt32.TryParse(paramStruct[1], out resultObj.Number);
                    break;
                case "Field_11":
                    // Without addType, Address stays empty.
                    if (addType) resultObj.Address = paramStruct[1];
                    break;
            }
        }

        resultObj.Index = retCode;
        return resultObj;
    }
}
