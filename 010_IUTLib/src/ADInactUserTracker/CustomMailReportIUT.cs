/*
 * Reads a mail report template, either from a file path or from text passed to the constructor,
 * and splits it into a subject line, a leading HTML block, two comma-separated column lists and a
 * footer block, all exposed through read-only properties. The constructor picks ReadFileReport or
 * ParseFileReport; the latter writes the text to a file beside the running assembly and then reads
 * it the same way. Both readers make three passes over the file: one counts lines and looks for a
 * closing marker, one collects the subject and leading block, and one collects the column lists
 * and footer. GetPropNames then pulls the marked property names out of the body columns, and any
 * part that comes out null is replaced by an empty array with flgEmptyReportFile set.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace IUTLib.ADInactUserTracker
{
    public class CustomMailReportIUT
    {
        /// <summary>
        /// True when the template has no lines, when a column list or the property name list comes
        /// out null, or when construction throws.
        /// </summary>
        public bool flgEmptyReportFile = false;
        /// <summary>
        /// Holds the constructor's bParse, so it is true exactly when the report came from a file
        /// path rather than from template text.
        /// </summary>
        public bool flgProgramFullVersion = false;
        /// <summary>
        /// Property names found between markers in the body columns, in first-seen order;
        /// GetPropNames fills it after the column pass.
        /// </summary>
        string[] strPropName;
        /// <summary>
        /// Column header and body lists as split by ParsePropNames; ReadFileReport pads them to
        /// equal length, ParseFileReport does not.
        /// </summary>
        string[] strColHeader;
        string[] strColBody;
        string ReportTtlHTML = string.Empty;    //Header of report
        string ReportBodyHTML = string.Empty;   //Body of report
        string ReportEndHTML = string.Empty;    //Footer of report
        string endReportHTML = string.Empty;    //End of report

        /// <summary>
        /// When bParse is true the argument is a file path, otherwise it is the template text
        /// itself. Any exception leaves subject, header, footer and column arrays empty and marks
        /// the report as empty.
        /// </summary>
        public CustomMailReportIUT(string fileNameorRepTemplate, bool bParse)
        {
            try
            {
                this.flgProgramFullVersion = bParse;
                if (bParse) ReadFileReport(fileNameorRepTemplate);
                else ParseFileReport(fileNameorRepTemplate);
            }
            catch (Exception)
            {
                this.flgEmptyReportFile = true;
                this.strPropName = new string[0];
                this.strColHeader = new string[0];
                this.strColBody = new string[0];
                this.ReportTtlHTML = string.Empty;
                this.ReportBodyHTML = string.Empty;
                this.ReportEndHTML = string.Empty;
            }
        }

        /// <summary>
        /// Each array property returns the field itself, so callers share the array rather than
        /// getting a copy.
        /// </summary>
        public string[] PropNames { get { return strPropName; } }
        //Columns Header
        public string[] ParseColumnsHeader { get { return strColHeader; } }
        //Columns Body
        public string[] ParseColumnsBody { get { return strColBody; } }

        //Subject report file
        public string Subject { get { return ReportTtlHTML; } }
        //Header report file
        public string Header { get { return ReportBodyHTML; } }
        //Footer report file
        public string Footer { get { return ReportEndHTML; } }
        //End report file
        public string EndReport { get { return endReportHTML; } }

        /// <summary>
        /// Makes three sequential passes, reopening the file each time. The first counts lines and
        /// notes whether any line holds the LoadString(-1758945509) marker, which decides whether
        /// the block after the subject is closed by that marker.
        /// </summary>
        private void ReadFileReport(string fileName)
        {
            flgEmptyReportFile = false;
            StreamReader sr = File.OpenText(fileName);
            string s = string.Empty;

            bool flgSubj = true;
            bool flgReadRepTitle = false;
            bool flgReadColHeader = true;
            bool flgReadColBody = false;
            bool flgHaveSubject = false;
            int foundLinesCount = 0;

            // An empty file (zero lines) skips both later passes and lands in the else branch,
            // which clears every part.
            while ((s = sr.ReadLine()) != null)
            {
                foundLinesCount ++;
                if (s.Contains(EmbeddedResources.LoadString(-1758945509)))
                    flgHaveSubject = true;
            }
            sr.Close();
            if (foundLinesCount == 0) flgEmptyReportFile = true;
            if (flgEmptyReportFile == false)
            {
                sr = File.OpenText(fileName);
                //Read Title
                while ((s = sr.ReadLine()) != null)
                {
                    // The first line holding the LoadString(-1758945303) marker becomes Subject,
                    // minus its first 8 characters; later lines with that marker are dropped and
                    // added nowhere.
                    if (s.IndexOf(EmbeddedResources.LoadString(-1758945303)) != -1)
                    {
                        if (flgSubj == true)
                        {
                            ReportTtlHTML = s.Substring(8);
                            flgSubj = false;
                            if (flgHaveSubject == true) flgReadRepTitle = true;
                        }
                    }
                    else if (flgReadRepTitle == true)
                    {
                        // While in this mode, lines go into ReportBodyHTML with the
                        // LoadString(-1758945306) separator until the line with the closing
                        // marker. On that line the text before the marker and the text from 7
                        // characters past its start are kept, and no separator follows.
                        if (!s.Contains(EmbeddedResources.LoadString(-1758945509)))
                        {
                            ReportBodyHTML += s + EmbeddedResources.LoadString(-1758945306);
                        }
                        else
                        {
                            ReportBodyHTML += s.Substring(0, s.IndexOf(EmbeddedResources.LoadString(-1758945509)));
                            ReportBodyHTML += s.Substring(s.IndexOf(EmbeddedResources.LoadString(-1758945509)) + 7);
                            flgReadRepTitle = false;
                        }
                    }
                    else
                    {
                        // Outside that mode, lines before the subject and after the closing marker
                        // also join ReportBodyHTML. The pass stops at the first line holding
                        // either column marker, so column and footer lines never reach it.
                        if (s.Contains(EmbeddedResources.LoadString(-1758945282)) || s.Contains(EmbeddedResources.LoadString(-1758945339))) break;
                        ReportBodyHTML += s + EmbeddedResources.LoadString(-1758945306);
                    }
                }
                sr.Close();
                //Read column header and body
                sr = File.OpenText(fileName);			
                // The third pass waits for the header-column line, then for a later body-column
                // line, then copies every following line into ReportEndHTML. Lines between the two
                // column lines are dropped, and a body marker on the header line itself is not
                // seen.
                while ((s = sr.ReadLine()) != null)
                {
                    if (flgReadColHeader == true)
                    {
                        if (s.Contains(EmbeddedResources.LoadString(-1758945282)))
                        {
                            // The header list is parsed from 14 characters past the start of the
                            // marker, and the body list below from 13.
                            strColHeader = ParsePropNames(s.Substring(s.IndexOf(EmbeddedResources.LoadString(-1758945282)) + 14));
                            flgReadColHeader = false;
                            flgReadColBody = true;
                        }
                    }
                    else if (flgReadColBody == true)
                    {
                        if (s.Contains(EmbeddedResources.LoadString(-1758945339)))
                        {
                            strColBody = ParsePropNames(s.Substring(s.IndexOf(EmbeddedResources.LoadString(-1758945339)) + 13));
                            flgReadColBody = false;
                        }
                    }
                    else
                    {
                        // Each footer line has the LoadString(-1758945367) marker replaced by
                        // PrivaLio.AD_Utils.GetServer() and gets the separator appended. If no
                        // header-column line appears, the footer stays empty and both column
                        // arrays stay null.
                        if (s.Contains(EmbeddedResources.LoadString(-1758945367))) ReportEndHTML += s.Replace(EmbeddedResources.LoadString(-1758945367), PrivaLio.AD_Utils.GetServer());
                        else ReportEndHTML += s;
                        ReportEndHTML += EmbeddedResources.LoadString(-1758945306);
                    }
                }
                sr.Close();

                // The shorter of the two column arrays is padded with empty strings so headers and
                // bodies pair up by index. For example, 3 headers and 1 body give bodies [b0, "",
                // ""]. If either array is null here, padding is skipped.
                if (strColBody != null && strColHeader != null && strColBody.Length != strColHeader.Length)
                {
                    if (strColHeader.Length > strColBody.Length)
                    {
                        string[] dest = new string[strColHeader.Length];
                        for (int i = 0; i < strColBody.Length; i++) dest[i] = strColBody[i];
                        for (int i = strColBody.Length; i < strColBody.Length + (strColHeader.Length - strColBody.Length); i++)
                            dest[i] = string.Empty;
                        strColBody = dest;
                    }
                    else
                    {
                        string[] dest = new string[strColBody.Length];
                        for (int i = 0; i < strColHeader.Length; i++) dest[i] = strColHeader[i];
                        for (int i = strColHeader.Length; i < strColHeader.Length + (strColBody.Length - strColHeader.Length); i++)
                            dest[i] = string.Empty;
                        strColHeader = dest;
                    }
                }

                // The null checks below run after the padding step. Any null result marks the
                // report as empty.
                strPropName = GetPropNames(strColBody);
                if (strPropName == null)
                {
                    strPropName = new string[0];
                    flgEmptyReportFile = true;
                }
                if (strColHeader == null)
                {
                    strColHeader = new string[0];
                    flgEmptyReportFile = true;
                }
                if (strColBody == null)
                {
                    strColBody = new string[0];
                    flgEmptyReportFile = true;
                }
            }
            else
            {
                strPropName = new string[0];
                strColHeader = new string[0];
                strColBody = new string[0];
                this.ReportTtlHTML = string.Empty;
                this.ReportBodyHTML = string.Empty;
                this.ReportEndHTML = string.Empty;
                this.endReportHTML = string.Empty;
            }
        }

        /// <summary>
        /// Finds the folder of the entry assembly, falling back to the calling and then the
        /// executing assembly, by cutting the manifest module name off the end of Location. If
        /// Location does not end with that name, folder stays empty and Path.Combine yields a bare
        /// file name, which resolves against the current directory.
        /// </summary>
        private void ParseFileReport(string fileReportTemplate)
        {
            string folder = string.Empty;
            Assembly exeAssembly = Assembly.GetEntryAssembly();
            if (exeAssembly == null)
            {
                exeAssembly = Assembly.GetCallingAssembly();
                if (exeAssembly == null) exeAssembly = Assembly.GetExecutingAssembly();
            }
            if (exeAssembly.Location.EndsWith(exeAssembly.ManifestModule.Name))
            {
                int lastIndex = exeAssembly.Location.LastIndexOf(exeAssembly.ManifestModule.Name);
                folder = exeAssembly.Location.Remove(lastIndex, exeAssembly.ManifestModule.Name.Length);
            }
            string newFileName = Path.Combine(folder, EmbeddedResources.LoadString(-1758945350));
            // File.CreateText creates or overwrites the file, and the template is written to it so
            // the same line-by-line passes as in ReadFileReport can run.
            StreamWriter sw = File.CreateText(newFileName);
            sw.Write(fileReportTemplate);
            sw.Close();

            flgEmptyReportFile = false;
            StreamReader sr = File.OpenText(newFileName);
            string s = string.Empty;
            bool flgSubj = true;
            bool flgReadRepTitle = false;
            bool flgReadColHeader = true;
            bool flgReadColBody = false;
            bool flgHaveSubject = false;
            int foundLinesCount = 0;

            while ((s = sr.ReadLine()) != null)
            {
                foundLinesCount ++;
                if (s.Contains(EmbeddedResources.LoadString(-1758945509)))
                    flgHaveSubject = true;
            }
            sr.Close();
            if (foundLinesCount == 0) flgEmptyReportFile = true;
            if (flgEmptyReportFile == false)
            {
                sr = File.OpenText(newFileName);
                //Read Title
                while ((s = sr.ReadLine()) != null)
                {
                    if (s.IndexOf(EmbeddedResources.LoadString(-1758945303)) != -1)
                    {
                        if (flgSubj == true)
                        {
                            ReportTtlHTML = s.Substring(8);
                            flgSubj = false;
                            if (flgHaveSubject == true) flgReadRepTitle = true;
                        }
                    }
                    else if (flgReadRepTitle == true)
                    {
                        if (!s.Contains(EmbeddedResources.LoadString(-1758945509)))
                        {
                            ReportBodyHTML += s + EmbeddedResources.LoadString(-1758945306);
                        }
                        else
                        {
                            ReportBodyHTML += s.Substring(0, s.IndexOf(EmbeddedResources.LoadString(-1758945509)));
                            ReportBodyHTML += s.Substring(s.IndexOf(EmbeddedResources.LoadString(-1758945509)) + 7);
                            flgReadRepTitle = false;
                        }
                    }
                    else
                    {
                        if (s.Contains(EmbeddedResources.LoadString(-1758945282)) || s.Contains(EmbeddedResources.LoadString(-1758945339))) break;
                        ReportBodyHTML += s + EmbeddedResources.LoadString(-1758945306);
                    }
                }
                sr.Close();
                //Read column header and body
                sr = File.OpenText(newFileName);
                while ((s = sr.ReadLine()) != null)
                {
                    if (flgReadColHeader == true)
                    {
                        if (s.Contains(EmbeddedResources.LoadString(-1758945282)))
                        {
                            strColHeader = ParsePropNames(s.Substring(s.IndexOf(EmbeddedResources.LoadString(-1758945282)) + 14));
                            flgReadColHeader = false;
                            flgReadColBody = true;
                        }
                    }
                    else if (flgReadColBody == true)
                    {
                        if (s.Contains(EmbeddedResources.LoadString(-1758945339)))
                        {
                            strColBody = ParsePropNames(s.Substring(s.IndexOf(EmbeddedResources.LoadString(-1758945339)) + 13));
                            flgReadColBody = false;
                        }
                    }
                    else
                    {
                        if (s.Contains(EmbeddedResources.LoadString(-1758945367))) ReportEndHTML += s.Replace(EmbeddedResources.LoadString(-1758945367), PrivaLio.AD_Utils.GetServer());
                        else ReportEndHTML += s;
                        ReportEndHTML += EmbeddedResources.LoadString(-1758945306);
                    }
                }
                sr.Close();

                // No padding step runs before this, so here the header and body arrays may differ
                // in length.
                strPropName = GetPropNames(strColBody);

                if (strPropName == null)
                {
                    strPropName = new string[0];
                    flgEmptyReportFile = true;
                }
                if (strColHeader == null)
                {
                    strColHeader = new string[0];
                    flgEmptyReportFile = true;
                }
                if (strColBody == null)
                {
                    strColBody = new string[0];
                    flgEmptyReportFile = true;
                }
            }
            else
            {
                strPropName = new string[0];
                strColHeader = new string[0];
                strColBody = new string[0];
                this.ReportTtlHTML = string.Empty;
                this.ReportBodyHTML = string.Empty;
                this.ReportEndHTML = string.Empty;
                this.endReportHTML = string.Empty;
            }
            File.Delete(newFileName);
        }

        /// <summary>
        /// Splits a comma-separated list into tokens. A pair of backslashes yields one literal
        /// backslash and a lone backslash is dropped; empty tokens between commas are kept but a
        /// trailing empty one is not. For example, a,,b followed by two backslashes and c gives a,
        /// an empty token, and b\c. Returns null for null or empty input or when no token results.
        /// </summary>
        private string[] ParsePropNames(string allProps)
        {
            string oneToken = string.Empty;
            char replaceChar = ' ';
            int charNum = 0;
            ArrayList arrFromEnum = new ArrayList();
            if (!string.IsNullOrEmpty(allProps))
            {
                foreach (char c in allProps)
                {
                    charNum++;
                    switch (c)
                    {
                        case ',':    //comma--end of line
                            if (replaceChar != '\\')
                            {
                                arrFromEnum.Add(oneToken);
                                // allProps is cut past the consumed text so that allProps[charNum]
                                // in the backslash case points at the character after the current
                                // one. foreach keeps walking the original string, since
                                // reassigning the variable does not change the instance being
                                // enumerated.
                                allProps = allProps.Remove(0, charNum);
                                oneToken = string.Empty;
                                replaceChar = ' ';
                                charNum = 0;
                            }
                            else
                            {
                                oneToken += c;
                                replaceChar = ' ';
                            }
                            break;
                        // A lone backslash at the very end sets replaceChar, but no character
                        // follows to use it.
                        case '\\':
                            //Replacing
                            if (replaceChar == '\\')
                            {
                                oneToken += c;
                                replaceChar = ' ';
                            }
                            else
                            {
                                // The look-ahead compares the next character in the shortened
                                // allProps, and treats a backslash at the end as escaping.
                                if (allProps.Length < charNum + 1 || allProps[charNum] == '\\') replaceChar = c;
                                else replaceChar = ' ';
                            }
                            break;
                        default:     oneToken += c;
                            break;
                    }
                }
                if (oneToken != string.Empty) arrFromEnum.Add(oneToken);
                //convert to array (string[])
                if (arrFromEnum.Count != 0)
                {
                    // Copies the untyped ArrayList contents into a typed string array.
                    object[] dest = arrFromEnum.ToArray();
                    string[] ret = new string[dest.Length];
                    int i = 0;
                    foreach (string str in dest)
                    {
                        ret[i] = str; i++;
                    }
                    return ret;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// For each body column, repeatedly takes the text from one character after the first
        /// LoadString(-1758945407) marker up to the first LoadString(-1758945383) marker, then
        /// continues after the end marker. Each name is added once, in first-seen order. An empty
        /// column adds the LoadString(-1758945464) name instead, without the duplicate check.
        /// Returns null for null input or when no name is found.
        /// </summary>
        private string[] GetPropNames(string[] tokens)
        {
            if (tokens != null)
            {
                string namePar = string.Empty;
                string oneTok = string.Empty;
                ArrayList arrPropName = new ArrayList();

                foreach (string tok in tokens)
                {
                    oneTok = tok;
                    #region parse string and get prop name
                    while (oneTok.Contains(EmbeddedResources.LoadString(-1758945407)))
                    {
                        int startInd = -1, endInd = -1;
                        // The loop stops once no end marker remains, leaving any unclosed start
                        // marker unprocessed.
                        if (oneTok.IndexOf(EmbeddedResources.LoadString(-1758945407)) == -1) break;
                        if ((endInd = oneTok.IndexOf(EmbeddedResources.LoadString(-1758945383))) == -1) break;
                        startInd = oneTok.IndexOf(EmbeddedResources.LoadString(-1758945407));
                        namePar = oneTok.Substring(startInd + 1, endInd - startInd - 1);

                        if (oneTok.Length >= endInd + 1) oneTok = oneTok.Substring(endInd + 1);
                        else oneTok = string.Empty;

                        if (arrPropName.Contains(namePar) == false) arrPropName.Add(namePar);
                    }
                    #endregion

                    #region add needed props if string is empty
                    if (tok == string.Empty) arrPropName.Add(EmbeddedResources.LoadString(-1758945464));
                    #endregion
                }
                if (arrPropName.Count != 0)
                {
                    string[] retPropNames;
                    retPropNames = new string[arrPropName.Count];
                    int i = 0;
                    foreach (string tok in arrPropName)
                    {
                        retPropNames[i] = tok; i++;
                    }
                    return retPropNames;
                }
                return null;
            }
            return null;
        }
    }
}
