/*
 * Wraps the ReportingService2005 proxy to publish to a Reporting Services server. Connect sets the
 * endpoint URL and credentials that every later call uses, so it comes first. ConfigureDataSource
 * makes a root folder, a shared data source in it and, if a database check passes, a report model.
 * UploadReportDefintion mirrors the local RDL directory tree as server folders until DirFlg turns
 * true, then uploads one report and rebinds its first data source to a shared one. BaseUrl,
 * Model_Name and DirFlg carry state between these calls.
 */
using System;

namespace PrivaLio.SRS
{
    using System.Net;
    using System.IO;
    using System.Diagnostics;
    using System.Collections.Generic;
    using Microsoft.SqlServer.ReportingServices2005;
    using System.Windows.Forms;
    using System.Data.SqlClient;

    /// <summary>
    /// Class for processing SQL Server Reposting Services
    /// </summary>
    public class SRS_Util:ReportingService2005, IDisposable
    {
        /// <summary>
        /// Becomes true once CreatedAllDirsAndSubDirs has handled a subdirectory; while true,
        /// UploadReportDefintion skips folder creation, so reset it to false to mirror another tree
        /// with the same instance.
        /// </summary>
        public bool DirFlg = false;
        /// <summary>
        /// Server root as passed to Connect, always ending in '/' after Connect has run.
        /// </summary>
        string BaseUrl = string.Empty;
        /// <summary>
        /// Set by ConfigureDataSource to the folder name; it names both the generated model and the
        /// item looked for before generating one.
        /// </summary>
        string Model_Name = string.Empty;

        public SRS_Util()
        {
        }

        /// <summary>
        /// Conntect to SSRS service with default credentials
        /// </summary>
        /// <param name="baseUrl"></param>
        public void Connect(string baseUrl)
        {
            // A null or empty URL throws before any state changes, and the last-character check
            // below needs at least one character.
            if (String.IsNullOrEmpty(baseUrl))
                throw new ArgumentException("baseUrl");

            if (baseUrl[baseUrl.Length - 1].Equals('/'))
            {
                // Default credentials are those of the account running this process.
                Credentials = CredentialCache.DefaultCredentials;
                this.Url = baseUrl + "/ReportService2005.asmx";
                BaseUrl = baseUrl;
            }
            else
            {
                baseUrl = baseUrl + "/";
                Credentials = CredentialCache.DefaultCredentials;
                this.Url = baseUrl + "/ReportService2005.asmx";
                BaseUrl = baseUrl;
            }
        }

        /// <summary>
        /// Conntect to SSRS service
        /// </summary>
        /// <param name="baseUrl"> The base URL of the Reporting Services server. The server is the same as the 
        ///                        machine that is running Web Service, with portocol HTTP or HTTPS
        /// </param>
        /// <param name="windowsAuthentication"> Use default credentials when true </param>
        /// <param name="userName"> username for the Reporting Services Server </param>
        /// <param name="userPassword"> userpasword for the Reporting Services Server </param>
        public void Connect(string baseUrl, string userName, string userPassword, bool windowsAuthentication)
        {
            // With Windows authentication the user name and password are ignored and the
            // default-credential overload is used.
            if (windowsAuthentication)
                Connect(baseUrl);
            else
                Connect(baseUrl, userName, userPassword);
        }

        /// <summary>
        /// Conntect to SSRS service
        /// </summary>
        /// <param name="baseUrl"> The base URL of the Reporting Services server. The server is the same as the 
        ///                        machine that is running Web Service, with portocol HTTP or HTTPS
        /// </param>
        /// <param name="userName"> username for the Reporting Services Server </param>
        /// <param name="userPassword"> userpasword for the Reporting Services Server </param>
        public void Connect(string baseUrl, string userName, string userPassword)
        {
            // With both user name and password empty there is nothing to build a NetworkCredential
            // from, so default credentials are used; if only one is empty, a NetworkCredential is
            // still built below with an empty string in its place.
            if (String.IsNullOrEmpty(userName) && String.IsNullOrEmpty(userPassword)) //DefaultCredentials
            {
                Connect(baseUrl);
                return;
            }

            #region Connection   with Username & Userpassword specified
            if (String.IsNullOrEmpty(baseUrl))
                throw new ArgumentException("baseUrl");

            // The two branches differ only in the '/' appended by the else branch; both leave
            // BaseUrl ending in '/'.
            if (baseUrl[baseUrl.Length - 1].Equals('/'))
            {
                if (String.IsNullOrEmpty(userName)) userName = String.Empty;
                if (String.IsNullOrEmpty(userPassword)) userPassword = String.Empty;

                string domainUser = string.Empty;
                if (userName.Split('\\').Length == 2)
                {
                    domainUser = userName.Split('\\')[0];
                    userName = userName.Split('\\')[1];
                }
                
                NetworkCredential mycredential = new NetworkCredential(userName, userPassword, domainUser);
                Credentials = mycredential;
                this.Url = baseUrl + "/ReportService2005.asmx";
                BaseUrl = baseUrl;
            }
            else
            {
                baseUrl = baseUrl + "/";

                if (String.IsNullOrEmpty(userName)) userName = String.Empty;
                if (String.IsNullOrEmpty(userPassword)) userPassword = String.Empty;

                string domainUser = string.Empty;
                if (userName.Split('\\').Length == 2)
                {
                    domainUser = userName.Split('\\')[0];
                    userName = userName.Split('\\')[1];
                }

                NetworkCredential mycredential = new NetworkCredential(userName, userPassword, domainUser);
                Credentials = mycredential;
                this.Url = baseUrl + "/ReportService2005.asmx";
                BaseUrl = baseUrl;
            }
            #endregion
        }

        /// <summary>
        /// Checks if Catalog Item exists 
        /// </summary>
        /// <param name="name">Name of catalog item to check</param>
        /// <param name="parent">Parent folder of the catalog item</param>
        /// <returns>true - found, false - not found</returns>
        public bool ItemExists(string name, string parent)
        {
            // Returns true on the first found item whose path equals parent plus name; an empty
            // result leaves it false.
            bool exists = false;
            SearchCondition nameComparison = new SearchCondition();
            nameComparison.Condition = ConditionEnum.Equals;
            nameComparison.ConditionSpecified = true;
            nameComparison.Name = "Name";
            nameComparison.Value = name;

            SearchCondition[] searchConditions = { nameComparison };

            CatalogItem[] reportsFound = FindItems(parent, BooleanOperatorEnum.And, searchConditions);
            foreach (CatalogItem report in reportsFound)
            {
                // FindItems matches on Name under parent, and this case-insensitive path
                // comparison keeps only a direct child: parent "/" with name "Sales" wants
                // "/Sales", parent "/Top" wants "/Top/Sales".
                if (string.Compare(report.Path, parent == "/" ? string.Format("{0}{1}", parent, name) : string.Format("{0}/{1}", parent, name), true) == 0)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }

        /// <summary>
        /// Configure data source in SSRS
        /// </summary>
        /// <param name="name">Object name</param>
        /// <param name="folderName">Folder name</param>
        /// <param name="productName">Product which define the source of datasource</param>
        /// <param name="connectionString">Connection String</param>
        ///<param name="userName">SSRS credential UserName</param>
        /// <param name="password">SSRS credential password</param>
        public void ConfigureDataSource(string name, string folderName, string productName, string connectionString, string userName, string password)
        {
            object objTrace;
            // The folder is always checked and created at the server root, so folderName is one
            // folder name and the data source path is "/" + folderName.
            if (!ItemExists(folderName, "/"))
            {
                CreateFolder(folderName, "/", null);
            }

            DataSourceDefinition definition = new DataSourceDefinition();
            definition.ConnectString = connectionString;
            // A user name switches the data source to stored credentials with the given password;
            // without one it uses Integrated retrieval, connecting as the requesting user's
            // Windows identity.
            if (!string.IsNullOrEmpty(userName))
            {
                definition.CredentialRetrieval = CredentialRetrievalEnum.Store;
                definition.UserName = userName;
                definition.Password = password;
            }
            else
            {
                definition.CredentialRetrieval = CredentialRetrievalEnum.Integrated;
            }

            definition.Enabled = true;
            definition.EnabledSpecified = true;
            // "SQL" selects the SQL Server data processing extension.
            definition.Extension = "SQL";
            definition.ImpersonateUserSpecified = false;
            definition.Prompt = null;
            definition.WindowsCredentials = false;

            bool trace;
            // Trace defaults to true when the setting is null or when reading or converting it
            // throws; only an explicit false turns it off.
            try
            {
                objTrace = DB_Utils.GetRegistryDBSetting("tools", productName, "Trace");
                trace = (objTrace == null || Convert.ToBoolean(objTrace));
            }
            catch
            {
                trace = true;
            }

            // Any failure creating the data source is only traced, never rethrown, so model
            // generation below still runs.
            try
            {
                CreateDataSource(name, "/" + folderName, trace, definition, null);
            }
            catch (Exception ex)
            {
                if (trace)
                {
                    Trace.TraceError("--->  || Error on ConfigureDataSource : " + ex.ToString());
                }
            }

            // Model_Name is set even when creating the data source failed.
            Model_Name = folderName;

            try
            {
                // A model is generated only if no item named after the folder exists inside it, so
                // a repeated call for the same folder skips generation.
                if (!(ItemExists(Model_Name, "/" + folderName)))
                {
                    // The database check uses the tools connection string for productName, not
                    // connectionString; an empty one throws and ends in the catch below.
                    string connString = DB_Utils.GetDBConnectString("tools", productName);
                    if (String.IsNullOrEmpty(connString))
                        throw new Exception(UiResources.GetText55());
                    
                    SqlConnection conn = new SqlConnection(connString);
                    conn.Open();
                    // Only the first online database name is read; with no rows, rd[0] throws and
                    // is traced by the catch below.
                    string qry = "SELECT name FROM sys.databases WHERE state_desc = 'ONLINE'";
                    SqlCommand cmd = new SqlCommand(qry, conn);
                    SqlDataReader rd = cmd.ExecuteReader();
                    if(rd.FieldCount != 0)
                    {
                        rd.Read();
                        Object obj = rd[0];
                        string inSQLServer = Convert.ToString(obj);
                        conn.Close();
                        // Generation proceeds only if that name is non-empty and contains neither
                        // phrase; otherwise the method ends without a trace.
                        if (!String.IsNullOrEmpty(inSQLServer) && !inSQLServer.Contains("is unable to open the physical file") && !inSQLServer.Contains("incorrect pages"))
                        {
                            // The model is built from the data source at "/folder/name", named
                            // after the folder and stored inside it.
                            GenerateModel("/" + folderName + @"/" + name, Model_Name, "/" + folderName, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the data-source step, this error is traced regardless of the trace
                // setting.
                Trace.TraceError("--->  || Error on ConfigureDataSource : " + ex.Message + "  Exception Stack : " + ex.StackTrace);
            }
        }              

        /// <summary>
        /// Hides the base Dispose so that calls through an SRS_Util reference run Dispose(true) and
        /// skip finalization.
        /// </summary>
        public new void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Adds no cleanup of its own; the proxy base releases its resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Upload Report Definition to SSRS server
        /// </summary>
        /// <param name="rdlPath">contains the rdl folder path</param>
        /// <param name="rdlFileName">contains the rdl file path</param>
        /// <param name="folderName">folder name to store report in SSRS</param>
        /// <param name="reportName">new report name</param>
        /// <param name="dataSourceName">used to identify data source.</param>
        public void UploadReportDefintion(string rdlPath, string rdlFileName, string folderName, string reportName, string dataSourceName)
        {
            // While DirFlg is false, the top folder is made at the root and each top-level
            // subdirectory of rdlPath is recreated beneath it. DirFlg only turns true once a
            // subdirectory is processed, so with none this check repeats on every upload.
            if (!DirFlg)
            {
                if (!ItemExists(folderName, "/"))
                {
                    CreateFolder(folderName, "/", null);
                }

                string[] subDirs = Directory.GetDirectories(rdlPath, "*", SearchOption.TopDirectoryOnly);
                for (int index = 0; index < subDirs.Length; index++)
                {
                    DirFlg = CreatedAllDirsAndSubDirs(subDirs[index], rdlPath, folderName);
                }
            }

            string destPath = string.Empty;

            // destPath is the server folder derived from where the file sits under rdlPath. The
            // report name and the next four characters are cut at its last occurrence: with
            // rdlPath C:\R\, file C:\R\Sales\Q1.rdl, report "Q1" and folder "Top", the path goes
            // C:\R\Sales\ → Top/Sales\ → Top/Sales/ → Top/Sales.
            if (!String.IsNullOrEmpty(rdlFileName))
            {
                int k = rdlFileName.LastIndexOf(reportName, StringComparison.OrdinalIgnoreCase);
                // If reportName does not occur in the file path, destPath stays empty and the
                // report goes to the root "/".
                if (k != -1)
                {
                    destPath = rdlFileName.Remove(k, reportName.Length + 4);
                    // A file directly in rdlPath leaves nothing longer than rdlPath, e.g.
                    // C:\R\Q1.rdl gives C:\R\, so it goes straight into folderName.
                    if (destPath.Length > rdlPath.Length)
                    {
                        destPath = destPath.Replace(rdlPath, folderName + @"/");
                        if (destPath.Contains(@"\"))
                        {
                            destPath = destPath.Replace(@"\", "/");
                        }
                        destPath = destPath.Remove(destPath.Length - 1);
                    }
                    else
                        destPath = folderName;
                }
            }

            // The whole file is read into memory as the definition; CreateReport's true argument
            // lets an existing report of that name be replaced.
            FileStream stream = File.Open(rdlFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] definition = new byte[stream.Length];
            stream.Read(definition, 0, definition.Length);
            stream.Close();
            CreateReport(reportName, "/" + destPath, true, definition, null);
            // The report's data source entries are read back by its full server path so they can
            // be rebound.
            DataSource[] dataSources = GetItemDataSources("/" + destPath + "/" + reportName);

            DataSourceReference reference = new DataSourceReference();
            reference.Reference = dataSourceName;

            // Only entry 0 is repointed, using dataSourceName as the reference path; a report with
            // no data sources has no entry 0, and this line throws.
            dataSources[0].Item = reference;

            // The server sees the new binding only when the edited array is written back here.
            SetItemDataSources("/" + destPath + "/" + reportName, dataSources);
        }

        /// <summary>
        /// Recreates one local directory, and recursively its subdirectories, as server folders
        /// under folderName, returning true on both paths. The relative part is DirPath minus
        /// DirParentPath with backslashes turned into '/': C:\R\Sales under C:\R\ gives "Sales",
        /// created under "/Top".
        /// </summary>
        private bool CreatedAllDirsAndSubDirs(string DirPath, string DirParentPath, string folderName)
        {
            string tmp = DirPath;
            string path = string.Empty;

            // If DirPath is no longer than its parent, path stays empty.
            if (tmp.Length > DirParentPath.Length)
            {
                tmp = tmp.Remove(0, DirParentPath.Length);
                path = tmp;
                if (path.Contains(@"\"))
                {
                    path = path.Replace(@"\", "/");
                }
            }
            else
            {
                tmp = string.Empty;
            }

            if (!string.IsNullOrEmpty(tmp))
            {
                tmp = folderName + "/" + tmp;
            }
            else
            {
                tmp = folderName;
            }

            string[] subDirs = Directory.GetDirectories(DirPath, "*", SearchOption.TopDirectoryOnly);

            if (subDirs.Length > 0)
            {

                // A folder name of "/" is used as the parent as it is; any other name gets a
                // leading '/', so "Top" becomes "/Top".
                if (!ItemExists(path, (folderName != "/" ? "/" + folderName  : folderName)))
                {
                    CreateFolder(path, (folderName != "/" ? "/" + folderName : folderName), null);
                }
                // Children go under the folder just made: folderName becomes Top/Sales, and the
                // parent path passed down gets '/' appended, so C:\R\Sales\2020 minus C:\R\Sales/
                // leaves "2020", created under "/Top/Sales".
                folderName = folderName + "/" + path;
                for (int index = 0; index < subDirs.Length; index++)
                {
                    DirFlg = CreatedAllDirsAndSubDirs(subDirs[index], DirPath + @"/", folderName);
                }
            }
            else
            {
                // A leaf directory is created the same way and ends the recursion.
                if (!ItemExists(path, (folderName != "/" ? "/" + folderName : folderName)))
                {
                    CreateFolder(path, (folderName != "/" ? "/" + folderName : folderName), null);
                }
                return true;
            }
            return true;
        }
        /// <summary>
        /// Test connectivity to Reporting Services
        /// </summary>
        public void ValidateServer()
        {
            // Lists the root non-recursively only to make one round trip; any connection or
            // credential failure surfaces as this call's exception.
            ListChildren(@"/", false);
        }        
    }
}
