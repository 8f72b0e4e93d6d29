/*
 * Stores database settings for each product in the machine registry, builds connection strings
 * from them, checks an existing database before settings are saved, creates and drops databases,
 * and opens the configuration dialog or wizard. Registry paths come from a 32-bit or 64-bit
 * pattern, chosen by the OS bitness found in the static constructor and by the process pointer
 * size. The save checks run in a chain: a master connection, a sysdatabases lookup, a product row
 * match, a flag check and then a minimal version check. These checks share static state: the g_
 * fields keep the last settings and _UncompatibleDB keeps the last failure message, which callers
 * read through UncompatibleDB.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

using System.Diagnostics;
using System.IO;
using System.Text;

using Microsoft.Win32;

using System.ServiceProcess;

using System.Runtime.InteropServices;
using System.Management;


using System.Drawing;

using PrivaLio.ConfigureDBWizard;

using PrivaLio.ConfigureDBWizard.Pages;

namespace PrivaLio
{
    /// <summary>
    /// Класс DB_Utils содержит вспомогательные методы для работы с базами данных
    /// </summary>
    public class DB_Utils
    {
        /// <summary>
        /// Vendor prefix of a full product name; GetShortProductName strips it, so
        /// KEY_DB_PATH + code names the same settings key as the code alone.
        /// </summary>
        public const string KEY_DB_PATH = "Ellavan ";

        /// <summary>
        /// Value in the settings key holding the connection timeout in seconds, read by GetDBConnectString.
        /// </summary>
        public const string SQL_TIMEOUT_PARAM = "SecondsTimeOut";

        /// <summary>
        /// Holds the last failure message built by the check, connect and version methods; an empty
        /// string means there is no message. Only SQLVersion and the explicit-settings
        /// CheckDBVersionBeforeSaveProductChanges overload clear it at the start. After other calls
        /// it can still hold text from an earlier call. Some false returns also leave it untouched:
        /// a missing registry key, or empty server, database or user arguments.
        /// </summary>
        private static string _UncompatibleDB = string.Empty;
        /// <summary>
        /// Read-only access to _UncompatibleDB, for callers that show the reason after a check or
        /// version method returns false.
        /// </summary>
        public static string UncompatibleDB
        {
            get
            {
                return _UncompatibleDB;
            }
        }

        /// <summary>
        /// Settings used by the last check. The explicit-settings check overload copies its
        /// arguments here. The registry-based overloads fill these fields through the ref
        /// parameters of GetDBConnectString. CheckMinimalDBVersion uses g_db and g_server in its
        /// failure messages.
        /// </summary>
        private static string g_server = string.Empty;
        private static string g_username = string.Empty;
        private static string g_password = string.Empty;
        private static string g_db = string.Empty;
        private static bool g_bIntegrated = false;
        /// <summary>
        /// Product name of the last check. The parameterless CreateDBStructure(conn) overload
        /// passes it to GetPathForSQL, so a check must have run first for that overload to find the
        /// right install folder.
        /// </summary>
        private static string g_ProductNameToCheck = string.Empty;
        /// <summary>
        /// Only the explicit-settings check overload assigns this field. CheckMinimalDBVersion
        /// reads it to accept an empty version result when the value is 6. The two registry-based
        /// overloads therefore see the id stored by an earlier call, or 0 if there was none.
        /// </summary>
        private static int g_ProductIdToCheck = 0;

        /// <summary>
        /// Set once by the static constructor. Every key-selection method treats Unknown the same
        /// way as x32.
        /// </summary>
        private static OSBits.Platform m_MachineOSBits = OSBits.Platform.Unknown;

        /// <summary>
        /// Format patterns for the settings key path, read from resources when the type loads. The
        /// two SQL patterns take the short product name as {0} and the product subkey as {1}; the
        /// other two take a single path argument. The path-based overloads use sRegistryPattern as
        /// the 64-bit form and sRegistryPattern2 as the 32-bit form.
        /// </summary>
        private static string sRegistryPatternForSQL64 = ResourceLookup.GetResourceString(631200100);
        private static string sRegistryPattern = ResourceLookup.GetResourceString(631200009);
        private static string sRegistryPatternForSQL32 = ResourceLookup.GetResourceString(631200046);
        private static string sRegistryPattern2 = ResourceLookup.GetResourceString(631200463);

        /// <summary>
        /// Detects the OS bitness once, so every registry lookup in the class uses the same
        /// platform decision and does not query the OS again.
        /// </summary>
        static DB_Utils()
        {
            OSBits OSBitsOperations = new OSBits();
            m_MachineOSBits = OSBitsOperations.GetPlatform();

        }

        /// <summary>
        /// Runs a non-query built by joining resource fragments around ProductId (used twice) and
        /// the product name. It runs on a connection the caller has already opened; this method
        /// neither opens nor closes it. The command is disposed by the using block.
        /// </summary>
        public static void PopulateDBVersion(SqlConnection conn, int ProductId, string ProductName)
        {
            using (SqlCommand cmd = conn.CreateCommand())
            {
                // Doubling single quotes keeps a name such as O'Name inside its SQL string literal
                // as O''Name. A null name stays null and string.Concat adds it as empty text.
                string safeProductName = ProductName == null ? null : ProductName.Replace("'", "''");

                cmd.CommandText = string.Concat(new object[] {
                    ResourceLookup.GetResourceString(631200472), ProductId,
                    ResourceLookup.GetResourceString(631200417), ProductId,
                    ResourceLookup.GetResourceString(631200262), safeProductName,
                    ResourceLookup.GetResourceString(631200264) });

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Connects to master on serverName and reads SERVERPROPERTY productversion and
        /// productlevel. NumberSQLVersion receives the major number of the version string and
        /// FullSQLName receives the level text. Both ref values stay unchanged when no row comes
        /// back. When opening or querying fails, the method returns false and _UncompatibleDB holds
        /// the GetText20 message, built from the server name and the error text.
        /// </summary>
        public static bool SQLVersion(string serverName,
                                      string UserName,
                                      string UserPassword,
                                      bool WindowsAuth,
                                      ref int NumberSQLVersion,
                                      ref string FullSQLName)
        {
            _UncompatibleDB = string.Empty;

            // The wait cursor covers the whole call. The saved cursor is put back on each
            // connection failure and before the successful return.
            Cursor tmp = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            using (SqlConnection conn = new SqlConnection())
            {
                try
                {
                    // With Windows authentication only SSPI and master are appended. Otherwise the
                    // user name and password are placed into the string as given.
                    string ConnectString = "data source=" + serverName + ";";
                    if (WindowsAuth == true)
                    {
                        ConnectString = ConnectString + "Integrated Security=SSPI;Initial Catalog=master";
                    }
                    else
                    {
                        ConnectString = ConnectString + "Initial Catalog=master;User ID=" + UserName + ";Password=" + UserPassword + ";";
                    }

                    conn.ConnectionString = ConnectString;

                    // Opening master rather than a product database lets this run before any
                    // product database exists.
                    conn.Open();
                }
                catch (SqlException ex)
                {
                    // All three catch blocks build the same GetText20 message. Only the
                    // exception's Message text differs between them.
                    _UncompatibleDB = string.Format(UiResources.GetText20(), serverName, ex.Message);
                    Cursor.Current = tmp;
                    return false;
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    _UncompatibleDB = string.Format(UiResources.GetText20(), serverName, ex.Message);
                    Cursor.Current = tmp;
                    return false;
                }
                catch (System.Exception ex)
                {
                    _UncompatibleDB = string.Format(UiResources.GetText20(), serverName, ex.Message);
                    Cursor.Current = tmp;
                    return false;
                }

                try
                {
                    SqlCommand cmd = conn.CreateCommand();

                    // Both properties come back as one row with two columns, read below by
                    // position 0 and 1.
                    cmd.CommandText = "select SERVERPROPERTY('productversion'), SERVERPROPERTY ('productlevel')";

                    SqlDataReader reader = cmd.ExecuteReader();


                    bool bHasRows = reader.HasRows;

                    if (bHasRows)
                    {
                        reader.Read();

                        object oversion = null, oname = null;


                        oversion = reader.GetValue(0);
                        oname = reader.GetValue(1);

                        if (oversion != null)
                        {
                            string[] a_NumberSQLVersion = System.Convert.ToString(oversion).Split('.');// 9.00.4035.00 -> 9, ...
                            if (a_NumberSQLVersion.Length > 0)
                                NumberSQLVersion = System.Convert.ToInt32(a_NumberSQLVersion[0]);
                        }

                        // ProductLevel is text such as RTM or a service pack label, copied as it
                        // is.
                        if (oname != null)
                            FullSQLName = System.Convert.ToString(oname);
                    }
                    // The reader is closed before the connection. The using block still disposes
                    // the connection on every exit path, including the early returns in the
                    // catches.
                    reader.Close();
                    conn.Close();

                }
                catch (SqlException ex)
                {
                    _UncompatibleDB = string.Format(UiResources.GetText20(), serverName, ex.Message);
                    return false;
                }
                catch (System.Exception ex)
                {
                    _UncompatibleDB = string.Format(UiResources.GetText20(), serverName, ex.Message);
                    return false;
                }

                Cursor.Current = tmp;
                return true;
            }


        }

        /// <summary>
        /// Checks a database given by explicit settings. It returns false without a message if the
        /// server or database name is empty, or if SQL authentication is chosen with no user name.
        /// The settings are kept in the g_ fields for later messages and for CheckMinimalDBVersion.
        /// A database that does not exist yet, or whose product query returns no rows, passes as
        /// true. Otherwise a matching product row is required before CheckDBVersionFlag makes the
        /// final decision.
        /// </summary>
        public static bool CheckDBVersionBeforeSaveProductChanges(int ProductId, string ProductName, string server,
                                                                  string databaseName, string username, string password,
                                                                  bool bIntegrated)
        {
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(databaseName) || (!bIntegrated && string.IsNullOrEmpty(username)))
            {
                return false;
            }

            g_server = server;
            g_db = databaseName;
            g_password = password;
            g_username = username;
            g_bIntegrated = bIntegrated;
            g_ProductNameToCheck = ProductName;
            g_ProductIdToCheck = ProductId;
            _UncompatibleDB = string.Empty;

            // This string targets the product database itself. It is used only after the master
            // lookup shows that the database exists.
            string connectString = "data source=" + server + ";database=" + databaseName + ";";
            if (bIntegrated)
            {
                connectString = connectString + "Integrated Security=SSPI;";
            }
            else
            {
                connectString = connectString + "User ID=" + username + ";Password=" + password + ";";
            }

            Cursor tmp0 = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            SqlConnection conn = null;

            try
            {
                // The first connection goes to master, because the target database may not exist
                // yet and a connection naming it would fail.
                string oldConnectString = "data source=" + server + ";";
                if (bIntegrated)
                {
                    oldConnectString = oldConnectString + "Integrated Security=SSPI;Initial Catalog=master";
                }
                else
                {
                    oldConnectString = oldConnectString + "Initial Catalog=master;User ID=" + username + ";Password=" + password + ";";
                }

                conn = new SqlConnection(oldConnectString);
                conn.Open();
            }
            catch (SqlException ex)
            {
                _UncompatibleDB = string.Format(UiResources.GetText20(), server, ex.Message);
                // The full exception, including its stack, goes to the trace through a resource
                // format. The user-facing text stays the shorter GetText20 message.
                Trace.TraceError(string.Format(ResourceLookup.GetResourceString(631200749), ex.ToString()));
                Cursor.Current = tmp0;
                return false;
            }

            SqlCommand cmd = conn.CreateCommand();

            // The database name is passed as a parameter, so quotes or brackets in it don't change
            // the query text.
            cmd.CommandText = "select * from master.dbo.sysdatabases where  (name=@name)";
            cmd.Parameters.AddWithValue("@name", databaseName);

            SqlDataReader reader = cmd.ExecuteReader();

            bool bHasRows = reader.HasRows;

            reader.Close();

            conn.Close();

            // A database that is not on the server yet returns true, so settings can be saved for
            // a database still to be created.
            if (!bHasRows)
            {
                Cursor.Current = tmp0;

                return true;
            }

            try
            {
                conn = new SqlConnection(connectString);
                conn.Open();
            }
            catch (SqlException ex)
            {
                _UncompatibleDB = string.Format(UiResources.GetText20(), server, ex.Message);
                Cursor.Current = tmp0;
                Trace.TraceError(string.Format(ResourceLookup.GetResourceString(631200749), ex.ToString()));
                return false;
            }

            cmd = conn.CreateCommand();

            // The loop below reads column 0 of this resource query as the product name and column
            // 1 as its version.
            cmd.CommandText = ResourceLookup.GetResourceString(631200647);

            reader = cmd.ExecuteReader();
            bHasRows = reader.HasRows;

            // No product rows means there is nothing to compare, so the check passes without
            // looking at flags or versions.
            if (!bHasRows)
            {
                reader.Close();

                conn.Close();

                Cursor.Current = tmp0;

                return true;
            }

            bool bFoundDBVersion = false;

            while (reader.Read() == true)
            {
                object oProdName = reader.GetValue(0);
                object oDBVersion = reader.GetValue(1);

                // Each row becomes "(name) (version)". For example, name N and version 4 give "(N)
                // (4)", which is compared with one resource string. The first equal row ends the
                // loop, and later rows are not read.
                if (string.Format("({0}) ({1})", oProdName, oDBVersion) == ResourceLookup.GetResourceString(631211655))
                {
                    bFoundDBVersion = true;
                    break;
                }
            }

            if (bFoundDBVersion == false)
            {
                reader.Close();

                conn.Close();

                Cursor.Current = tmp0;

                // When no row matches, the GetText50 message names the database and the full
                // product name given to this call.
                _UncompatibleDB = string.Format(UiResources.GetText50(), databaseName, g_ProductNameToCheck);

                return false;
            }

            reader.Close();

            conn.Close();

            Cursor.Current = tmp0;

            // The target-database string is passed on, so flags and the minimal version are read
            // from the product database rather than from master.
            return CheckDBVersionFlag(connectString, ProductId);
        }

        /// <summary>
        /// Runs the same check chain, but the server, database and credentials come from the
        /// registry settings of product under the short product name. It returns false with only a
        /// trace when the settings key is missing. It returns false with GetText53 when
        /// GetDBConnectString yields an empty string, and false with the exception text when
        /// anything inside the try throws. It ends in CheckDBVersionFlag, which requires minimal
        /// version 1.
        /// </summary>
        public static bool CheckDBVersionBeforeSaveProductChanges(string product,
                                                                  string FullProductName,
                                                                  int ProductId)
        {

            string connectString = string.Empty;

            // FullDBName is the product name with the vendor prefix removed, the form used inside
            // the registry path patterns.
            string FullDBName = GetShortProductName(FullProductName);

            g_ProductNameToCheck = FullProductName;

            // Keeps the part before the first backslash, for example "A\B" becomes "A". This part
            // is used only in the mismatch message.
            string FullProdName = g_ProductNameToCheck;
            if (FullProdName.Contains("\\"))
            {
                FullProdName = FullProdName.Split(new char[] { '\\' })[0];
            }

            // This lookup only tests that the settings key exists. The values themselves are read
            // again by GetDBConnectString.
            Microsoft.Win32.RegistryKey rkey_test = GetWorkedRegistryKey(FullDBName, product, false);

            if (rkey_test == null)
            {
                Trace.TraceError("Unable to find registry key for given DBName: " + FullDBName + "\\" + product);
                return false;
            }

            try
            {
                // The ref arguments are the static g_ fields, so the registry values replace the
                // last check's settings before any connection is made.
                connectString = DB_Utils.GetDBConnectString(product, FullProductName, ref g_server, ref g_db, ref g_username,
                                                            ref g_password, ref g_bIntegrated);

                if (!string.IsNullOrEmpty(connectString))
                {
                    string oldConnectString;

                    Cursor tmp0 = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    SqlConnection conn = null;

                    try
                    {
                        // Built from the g_ fields that GetDBConnectString has just filled, so
                        // master is reached with the same server and credentials as the product
                        // database.
                        oldConnectString = "data source=" + g_server + ";";
                        if (g_bIntegrated == true)
                        {
                            oldConnectString = oldConnectString + "Integrated Security=SSPI;Initial Catalog=master";
                        }
                        else
                        {
                            oldConnectString = oldConnectString + "Initial Catalog=master;User ID=" + g_username + ";Password=" + g_password + ";";
                        }

                        conn = new SqlConnection(oldConnectString);
                        conn.Open();
                    }
                    catch (SqlException ex)
                    {
                        _UncompatibleDB = string.Format(UiResources.GetText20(), g_server, ex.Message);

                        Cursor.Current = tmp0;
                        return false;
                    }

                    SqlCommand cmd = conn.CreateCommand();

                    cmd.CommandText = "select * from master.dbo.sysdatabases where  (name=@name)";
                    cmd.Parameters.AddWithValue("@name", g_db);

                    SqlDataReader reader = cmd.ExecuteReader();

                    bool bHasRows = reader.HasRows;

                    reader.Close();

                    conn.Close();

                    if (!bHasRows)
                    {
                        Cursor.Current = tmp0;

                        return true;
                    }

                    try
                    {
                        // connectString comes from GetDBConnectString and may carry a Connect
                        // Timeout from the registry. The master connection above uses the provider
                        // default timeout instead.
                        conn = new SqlConnection(connectString);
                        conn.Open();
                    }
                    catch (SqlException ex)
                    {
                        _UncompatibleDB = string.Format(UiResources.GetText20(), g_server, ex.Message);

                        Cursor.Current = tmp0;
                        return false;
                    }

                    cmd = conn.CreateCommand();

                    cmd.CommandText = ResourceLookup.GetResourceString(631200647);

                    reader = cmd.ExecuteReader();
                    bHasRows = reader.HasRows;

                    if (!bHasRows)
                    {
                        reader.Close();

                        conn.Close();

                        Cursor.Current = tmp0;

                        return true;
                    }

                    bool bFoundDBVersion = false;

                    while (reader.Read() == true)
                    {
                        object oProdName = reader.GetValue(0);
                        object oDBVersion = reader.GetValue(1);

                        if (string.Format("({0}) ({1})", oProdName, oDBVersion) == ResourceLookup.GetResourceString(631211655))
                        {
                            bFoundDBVersion = true;
                            break;
                        }
                    }

                    if (bFoundDBVersion == false)
                    {
                        Cursor.Current = tmp0;

                        reader.Close();

                        conn.Close();

                        // The message uses the registry database name and the product name cut at
                        // its first backslash.
                        _UncompatibleDB = string.Format(UiResources.GetText50(), g_db, FullProdName);

                        return false;
                    }

                    reader.Close();

                    conn.Close();

                    Cursor.Current = tmp0;

                    // Without NeededDBVersion, the flag check requires minimal version 1 from
                    // CheckMinimalDBVersion.
                    return CheckDBVersionFlag(connectString, ProductId);
                }
                else
                {
                    // An empty string means the registry lacks a server, a database, or a user
                    // name while SQL authentication is chosen.
                    _UncompatibleDB = UiResources.GetText53();
                    Trace.TraceWarning(string.Format("Empty DB connection string for product {0}: [{1}]", product, FullProductName));
                    return false;
                }
            }
            catch (Exception ex)
            {                
                _UncompatibleDB = ex.Message;
                Trace.TraceError("Exception: " + ex.Message);
                Trace.TraceError("StackTrace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Same registry-driven chain as the overload above. It ends in CheckDbVersion, which
        /// requires NeededDBVersion as the minimal version and treats product ids 3 and 7
        /// differently when flag 1 is present.
        /// </summary>
        public static bool CheckDBVersionBeforeSaveProductChanges(string product,
                                                                  string FullProductName,
                                                                  int ProductId, int NeededDBVersion)
        {

            string connectString = string.Empty;

            string FullDBName = GetShortProductName(FullProductName);

            g_ProductNameToCheck = FullProductName;

            string FullProdName = g_ProductNameToCheck;
            if (FullProdName.Contains("\\"))
            {
                FullProdName = FullProdName.Split(new char[] { '\\' })[0];
            }

            Microsoft.Win32.RegistryKey rkey_test = GetWorkedRegistryKey(FullDBName, product, false);

            if (rkey_test == null)
            {
                Trace.TraceError("Unable to find registry key for given DBName: " + FullDBName + "\\" + product);
                return false;
            }

            try
            {
                // As above, the g_ fields are overwritten with the registry values before the
                // master connection is opened.
                connectString = DB_Utils.GetDBConnectString(product, FullProductName, ref g_server, ref g_db, ref g_username,
                                                            ref g_password, ref g_bIntegrated);

                if (!string.IsNullOrEmpty(connectString))
                {
                    string oldConnectString;

                    Cursor tmp0 = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    SqlConnection conn = null;

                    try
                    {
                        oldConnectString = "data source=" + g_server + ";";
                        if (g_bIntegrated == true)
                        {
                            oldConnectString = oldConnectString + "Integrated Security=SSPI;Initial Catalog=master";
                        }
                        else
                        {
                            oldConnectString = oldConnectString + "Initial Catalog=master;User ID=" + g_username + ";Password=" + g_password + ";";
                        }

                        conn = new SqlConnection(oldConnectString);
                        conn.Open();
                    }
                    catch (SqlException ex)
                    {
                        _UncompatibleDB = string.Format(UiResources.GetText20(), g_server, ex.Message);

                        Cursor.Current = tmp0;
                        return false;
                    }

                    SqlCommand cmd = conn.CreateCommand();

                    cmd.CommandText = "select * from master.dbo.sysdatabases where  (name=@name)";
                    cmd.Parameters.AddWithValue("@name", g_db);

                    SqlDataReader reader = cmd.ExecuteReader();

                    bool bHasRows = reader.HasRows;

                    reader.Close();

                    conn.Close();

                    if (!bHasRows)
                    {
                        Cursor.Current = tmp0;

                        return true;
                    }

                    try
                    {
                        // A failure to open the product database after it was found in
                        // sysdatabases is reported with the same GetText20 message as a master
                        // failure.
                        conn = new SqlConnection(connectString);
                        conn.Open();
                    }
                    catch (SqlException ex)
                    {
                        _UncompatibleDB = string.Format(UiResources.GetText20(), g_server, ex.Message);

                        Cursor.Current = tmp0;
                        return false;
                    }

                    cmd = conn.CreateCommand();

                    cmd.CommandText = ResourceLookup.GetResourceString(631200647);

                    reader = cmd.ExecuteReader();
                    bHasRows = reader.HasRows;

                    if (!bHasRows)
                    {
                        reader.Close();

                        conn.Close();

                        Cursor.Current = tmp0;

                        return true;
                    }

                    bool bFoundDBVersion = false;

                    while (reader.Read() == true)
                    {
                        object oProdName = reader.GetValue(0);
                        object oDBVersion = reader.GetValue(1);

                        if (string.Format("({0}) ({1})", oProdName, oDBVersion) == ResourceLookup.GetResourceString(631211655))
                        {
                            bFoundDBVersion = true;
                            break;
                        }
                    }

                    if (bFoundDBVersion == false)
                    {
                        Cursor.Current = tmp0;

                        reader.Close();

                        conn.Close();

                        _UncompatibleDB = string.Format(UiResources.GetText50(), g_db, FullProdName);

                        return false;
                    }

                    reader.Close();

                    conn.Close();

                    Cursor.Current = tmp0;

                    // NeededDBVersion is forwarded so the final minimal-version test compares
                    // against it instead of 1.
                    return CheckDbVersion(connectString, ProductId, NeededDBVersion);
                }
                else
                {
                    _UncompatibleDB = UiResources.GetText53();
                    Trace.TraceWarning(string.Format("Empty DB connection string for product {0}: [{1}]", product, FullProductName));
                    return false;
                }

            }
            catch (Exception ex)
            {
                _UncompatibleDB = ex.Message;
                Trace.TraceError("Exception: " + ex.Message);
                Trace.TraceError("StackTrace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Reads flag rows from the product database: column 0 is a flag and column 1 a name. No
        /// rows means a pass. Any flag of 1, 3 or 7 also means a pass. Otherwise, flags that
        /// contain ProductId pass unless the loop finds an offending flag. Any other set fails with
        /// the name of the smallest flag. After a pass, CheckMinimalDBVersion requires version 1.
        /// Despite its name, the parameter receives the product database string.
        /// </summary>
        private static bool CheckDBVersionFlag(string oldConnectString,
                                               int ProductId)
        {
            Cursor tmp = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            SqlConnection conn = new SqlConnection(oldConnectString);

            conn.Open();

            // The minimal version demanded by this path is fixed at 1.
            int needed_db_version = 1;
            bool retVal = false;

            SqlCommand cmd = conn.CreateCommand();

            cmd.CommandText = ResourceLookup.GetResourceString(631194811);

            SqlDataReader reader = null;

            reader = cmd.ExecuteReader();

            if (reader == null)
            {
                retVal = false;
            }
            else
            {
                bool bHasRows = reader.HasRows;

                if (bHasRows)
                {
                    // Both lists are filled in step, one entry per row, so the same index links a
                    // flag to its name when a message is built.
                    List<int> got_flags = new List<int>();
                    List<string> db_names = new List<string>();

                    while (reader.Read() == true)
                    {
                        object oFlag = null;
                        object ocol2 = null;

                        oFlag = reader.GetValue(0);
                        ocol2 = reader.GetValue(1);
                        if (oFlag != null)
                            got_flags.Add(Convert.ToInt32(oFlag));
                        if (ocol2 != null)
                            db_names.Add(Convert.ToString(ocol2));
                    }
                    bool error = false;
                    int i = -1;
                    // A flag of 1, 3 or 7 anywhere in the result passes whatever ProductId is; for
                    // example, flags [2, 7] pass for ProductId 5.
                    if (got_flags.Exists(IsCompatibleFlag))
                    {
                        retVal = true;
                        conn.Close();
                        Cursor.Current = tmp;
                    }
                    else if (got_flags.Contains(ProductId))
                    {
                        if (ProductId == 1)
                        {
                            conn.Close();
                            Cursor.Current = tmp;
                            retVal = true;
                        }
                        else
                        {
                            foreach (int flag in got_flags)
                            {
                                i++;
                                if (flag < ProductId && flag == 1 && ProductId != 3 && ProductId != 7)
                                {
                                    error = true;
                                    break;
                                }
                            }
                            if (error)
                            {
                                _UncompatibleDB = string.Format(UiResources.GetText59(), db_names[i]);
                                conn.Close();
                                Cursor.Current = tmp;
                                retVal = false;
                            }
                            else
                            {
                                conn.Close();
                                Cursor.Current = tmp;
                                retVal = true;
                            }
                        }
                    }
                    else
                    {
                        // No acceptable flag: the name of the smallest flag goes into GetText59.
                        // The >= test picks the last of equal minimums, so flags [5, 2, 2] give
                        // index 2.
                        int least = got_flags[0];
                        int found_i = -1;
                        foreach (int flag in got_flags)
                        {
                            found_i++;
                            if (least >= flag)
                            {
                                i = found_i;
                                least = flag;
                            }
                        }

                        _UncompatibleDB = string.Format(UiResources.GetText59(), db_names[i]);
                        conn.Close();
                        Cursor.Current = tmp;
                        retVal = false;
                    }
                }
                else
                {
                    conn.Close();
                    Cursor.Current = tmp;
                    retVal = true;
                }
            }

            // Each branch above has already closed conn. CheckMinimalDBVersion opens the same
            // connection object again, and Open on an already open connection throws.
            if (retVal)
            {
                retVal = CheckMinimalDBVersion(needed_db_version, conn);
            }

            conn.Close();
            Cursor.Current = tmp;
            return retVal;
        }

        /// <summary>
        /// Flags 1, 3 and 7 are the values that pass CheckDBVersionFlag outright.
        /// </summary>
        private static bool IsCompatibleFlag(int flag)
        {
            return flag == 1 || flag == 3 || flag == 7;
        }

        /// <summary>
        /// Moves settings under HKEY_LOCAL_MACHINE.
        /// </summary>
        public static void MoveDbSettings(string productName)
        {
            RegistryKey softwareKey = Registry.LocalMachine;
            MoveDbSettings(softwareKey, productName);
        }

        /// <summary>
        /// For each subkey of SOFTWARE\productName under root, copies nine values into the key
        /// built from the path pattern. On both sides the values live in a DataBase child, except
        /// when the subkey is itself named DataBase. ARenabled, ShowDBConfigureDialog and
        /// DBIntegratedSecurity are written as DWORD numbers; the other six are written as strings.
        /// DBPassword is copied in its stored form, without decoding.
        /// </summary>
        public static void MoveDbSettings(RegistryKey root, string productName)
        {
            RegistryKey rkeys = root.OpenSubKey(string.Format(@"SOFTWARE\{0}", productName));

            // A missing product key means there is nothing to move.
            if (rkeys == null)
            {
                return;
            }

            string[] allkeys = rkeys.GetSubKeyNames();

            foreach (string key in allkeys)
            {
                try
                {
                    // The target key is created if needed, so it exists even when the copy below
                    // is skipped or fails.
                    RegistryKey newkeys = GetOrCreateWorkedRegistryKey(string.Format(@"SOFTWARE\{0}\{1}", productName, key), root);
                    if (!key.Equals("DataBase"))
                        newkeys = newkeys.OpenSubKey("DataBase", true);
                    RegistryKey oldkeys = rkeys.OpenSubKey(key);

                    if (oldkeys != null && !key.Equals("DataBase"))
                        oldkeys = oldkeys.OpenSubKey("DataBase");

                    if (newkeys != null && oldkeys != null)
                    {
                        // A missing source value makes ToString throw. The catch below then skips
                        // the rest of this subkey, while values copied before it stay written.
                        string value = oldkeys.GetValue("ARenabled").ToString();
                        newkeys.SetValue("ARenabled", Convert.ToInt32(value), RegistryValueKind.DWord);

                        value = oldkeys.GetValue("ShowDBConfigureDialog").ToString();
                        newkeys.SetValue("ShowDBConfigureDialog", Convert.ToInt32(value), RegistryValueKind.DWord);

                        value = oldkeys.GetValue("DBServer").ToString();
                        newkeys.SetValue("DBServer", value);

                        value = oldkeys.GetValue("SQLDBName").ToString();
                        newkeys.SetValue("SQLDBName", value);

                        value = oldkeys.GetValue("DBUserName").ToString();
                        newkeys.SetValue("DBUserName", value);

                        value = oldkeys.GetValue("DBPassword").ToString();
                        newkeys.SetValue("DBPassword", value);

                        value = oldkeys.GetValue("DBIntegratedSecurity").ToString();
                        newkeys.SetValue("DBIntegratedSecurity", Convert.ToInt32(value), RegistryValueKind.DWord);

                        value = oldkeys.GetValue("DBReportServer").ToString();
                        newkeys.SetValue("DBReportServer", value);

                        value = oldkeys.GetValue("DBReportManager").ToString();
                        newkeys.SetValue("DBReportManager", value);
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Fills both two-argument SQL patterns with the short product name and product, then lets
        /// the bitness rule pick one.
        /// </summary>
        public static RegistryKey GetOrCreateWorkedRegistryKey(string shortProductName, string m_Product, RegistryKey baseKey)
        {
            string keyName32 = string.Format(sRegistryPatternForSQL32, shortProductName, m_Product);
            string keyName64 = string.Format(sRegistryPatternForSQL64, shortProductName, m_Product);

            return GetOrCreateWorkedRegistryKey(baseKey, keyName32, keyName64);
        }

        public static RegistryKey GetOrCreateWorkedRegistryKey(string shortProductName, string m_Product)
        {
            return GetOrCreateWorkedRegistryKey(shortProductName, m_Product, Registry.LocalMachine);
        }

        public static RegistryKey GetOrCreateWorkedRegistryKey(string path, RegistryKey baseKey)
        {
            string keyName64 = string.Format(sRegistryPattern, path);
            string keyName32 = string.Format(sRegistryPattern2, path);

            return GetOrCreateWorkedRegistryKey(baseKey, keyName32, keyName64);
        }

        /// <summary>
        /// The 64-bit pattern is used only when the OS is X64 and the process is 64-bit, that is
        /// when IntPtr.Size is 8. A 32-bit process on a 64-bit OS, x32 and Unknown all use the
        /// 32-bit pattern. CreateSubKey opens an existing key or creates the whole path, and
        /// returns it writable.
        /// </summary>
        public static RegistryKey GetOrCreateWorkedRegistryKey(RegistryKey baseKey, string pattern32, string pattern64)
        {
            RegistryKey rkey = null;

            if (m_MachineOSBits == OSBits.Platform.x32)
            {
                rkey = baseKey.CreateSubKey(pattern32, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            else if (m_MachineOSBits == OSBits.Platform.X64)
            {
                if (IntPtr.Size == 8)
                {
                    rkey = baseKey.CreateSubKey(pattern64, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                else
                {
                    rkey = baseKey.CreateSubKey(pattern32, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
            }
            else
            {
                rkey = baseKey.CreateSubKey(pattern32, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            return rkey;
        }

        /// <summary>
        /// Same path choice as the create overloads, but this one only opens the key. It returns
        /// null when the key is missing, and callers read that as "no settings yet".
        /// </summary>
        public static RegistryKey GetWorkedRegistryKey(string shortProductName, string m_Product, bool writable)
        {

            string keyName32 = string.Format(sRegistryPatternForSQL32, shortProductName, m_Product);
            string keyName64 = string.Format(sRegistryPatternForSQL64, shortProductName, m_Product);

            return GetWorkedRegistryKey(Registry.LocalMachine, keyName32, keyName64, writable);

        }

        /// <summary>
        /// With writable false the key is read-only. Callers that later write still succeed,
        /// because they use Registry.SetValue with rkey.Name rather than the key object.
        /// </summary>
        public static RegistryKey GetWorkedRegistryKey(RegistryKey baseKey, string pattern32with2args, string pattern64with2args, bool writable)
        {

            RegistryKey rkey = null;

            if (m_MachineOSBits == OSBits.Platform.x32)
            {
                rkey = baseKey.OpenSubKey(pattern32with2args, writable);
            }
            else if (m_MachineOSBits == OSBits.Platform.X64)
            {
                if (IntPtr.Size == 8)
                {
                    rkey = baseKey.OpenSubKey(pattern64with2args, writable);
                }
                else
                {
                    rkey = baseKey.OpenSubKey(pattern32with2args, writable);
                }
            }
            else
            {
                rkey = baseKey.OpenSubKey(pattern32with2args, writable);
            }

            return rkey;

        }

        /// <summary>
        /// Path-based form: sRegistryPattern gives the 64-bit name and sRegistryPattern2 the 32-bit
        /// name, each formatted with the single path argument.
        /// </summary>
        public static RegistryKey GetWorkedRegistryKey(string path, RegistryKey baseKey, bool writable)
        {

            string keyName64 = string.Format(sRegistryPattern, path);
            string keyName32 = string.Format(sRegistryPattern2, path);

            return GetWorkedRegistryKey(baseKey, keyName32, keyName64, writable);

        }

        /// <summary>
        /// Reads the same flag rows as CheckDBVersionFlag, but a flag of 1 passes only for product
        /// ids 3 and 7, and the final minimal version is NeededDBVersion. Traces: flags [1] with
        /// ProductId 3 pass. Flags [1] with ProductId 2 fail, reporting db_names[0]. Flags [1, 2]
        /// with ProductId 2 contain the id, but the loop hits flag 1 at index 0 and fails with that
        /// name.
        /// </summary>
        private static bool CheckDbVersion(string oldConnectString,
                                           int ProductId, int NeededDBVersion)
        {
            Cursor tmp = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            SqlConnection conn = new SqlConnection(oldConnectString);

            conn.Open();
            // Kept so that the final CheckMinimalDBVersion call compares against the caller's
            // required version.
            int db_connecteds_number = NeededDBVersion;
            bool retVal = false;

            SqlCommand cmd = conn.CreateCommand();

            cmd.CommandText = ResourceLookup.GetResourceString(631194811);

            SqlDataReader reader = null;

            reader = cmd.ExecuteReader();

            if (reader == null)
            {
                retVal = false;
            }
            else
            {
                bool bHasRows = reader.HasRows;

                if (bHasRows)
                {
                    List<int> got_flags = new List<int>();
                    List<string> db_names = new List<string>();

                    while (reader.Read() == true)
                    {
                        object oFlag = null;
                        object ocol2 = null;

                        oFlag = reader.GetValue(0);
                        ocol2 = reader.GetValue(1);
                        if (oFlag != null)
                            got_flags.Add(Convert.ToInt32(oFlag));
                        if (ocol2 != null)
                            db_names.Add(Convert.ToString(ocol2));
                    }
                    bool error = false;
                    int i = -1;
                    // A flag of 1 alone decides the case only for products 3 and 7; every other id
                    // goes on to the following branches.
                    if (got_flags.Contains(1) && (ProductId == 3 || ProductId == 7))
                    {
                        retVal = true;
                        conn.Close();
                        Cursor.Current = tmp;
                    }
                    else if (got_flags.Contains(ProductId))
                    {
                        if (ProductId == 1)
                        {
                            conn.Close();
                            Cursor.Current = tmp;
                            retVal = true;
                        }
                        else
                        {
                            foreach (int flag in got_flags)
                            {
                                i++;
                                if (flag < ProductId && flag == 1 && ProductId != 3 && ProductId != 7)
                                {
                                    error = true;
                                    break;
                                }
                            }
                            if (error)
                            {
                                _UncompatibleDB = string.Format(UiResources.GetText59(), db_names[i]);
                                conn.Close();
                                Cursor.Current = tmp;
                                retVal = false;
                            }
                            else
                            {
                                conn.Close();
                                Cursor.Current = tmp;
                                retVal = true;
                            }
                        }

                    }
                    else
                    {
                        // As in CheckDBVersionFlag, the last of equal minimum flags names the
                        // database in the failure message.
                        int least = got_flags[0];
                        int found_i = -1;
                        foreach (int flag in got_flags)
                        {
                            found_i++;
                            if (least >= flag)
                            {
                                i = found_i;
                                least = flag;
                            }
                        }

                        _UncompatibleDB = string.Format(UiResources.GetText59(), db_names[i]);
                        conn.Close();
                        Cursor.Current = tmp;
                        retVal = false;
                    }
                }
                else
                {
                    conn.Close();
                    Cursor.Current = tmp;
                    retVal = true;
                }
            }

            // conn is closed in every branch above, which CheckMinimalDBVersion needs because it
            // calls Open on the same connection.
            if (retVal)
            {
                retVal = CheckMinimalDBVersion(db_connecteds_number, conn);
            }

            conn.Close();
            Cursor.Current = tmp;
            return retVal;
        }

        /// <summary>
        /// Adds the vendor prefix to a code that does not already start with the other prefix. The
        /// other prefix is then replaced by a resource string wherever it appears. The prefix test
        /// ignores case but Replace matches case exactly, so a code starting with the other prefix
        /// in different casing comes back unchanged.
        /// </summary>
        public static string GetProviderDefaultDatabaseName(string productCode)
        {
            if (!productCode.StartsWith(@"ZenroVia ", StringComparison.OrdinalIgnoreCase))
            {
                productCode = "Ellavan " + productCode;
            }

            productCode = productCode.Replace(@"ZenroVia ", ResourceLookup.GetResourceString(631238542));
            return productCode;
        }

        /// <summary>
        /// Opens the connection, which the caller has already closed, and reads the first row of a
        /// resource query that must have at least three columns. The version is column 2 only when
        /// column 0 equals 0; otherwise it stays 0 and fails any needed version of 1 or more. For
        /// example, row (0, x, 4) with needed 5 fails with GetText61, while needed 4 passes. Fewer
        /// than three columns returns false with only a trace message.
        /// </summary>
        private static bool CheckMinimalDBVersion(int neededVersion, SqlConnection conn)
        {
            conn.Open();

            SqlCommand cmd = conn.CreateCommand();

            cmd.CommandText = ResourceLookup.GetResourceString(631194749);

            SqlDataReader reader = null;

            reader = cmd.ExecuteReader();

            // ExecuteReader returns a reader or throws, so the usual failure here is an exception
            // that reaches the caller.
            if (reader == null)
            {
                _UncompatibleDB = string.Format(UiResources.GetText18(), ResourceLookup.GetResourceString(631236871), g_db);
                conn.Close();
                return false;
            }

            bool bHasRows = reader.HasRows;

            if (bHasRows)
            {
                int nFields = 0;
                nFields = reader.FieldCount;

                if (nFields >= 3)
                {
                    reader.Read();

                    object oFirst = null;
                    object oVersion = null;
                    int version = 0;

                    oFirst = reader.GetValue(0);
                    // Column 0 works as a selector: only a zero row supplies a version, and any
                    // other value leaves version at 0.
                    if (Convert.ToInt32(oFirst) == 0)
                    {
                        oVersion = reader.GetValue(2);
                    }

                    if (oVersion != null)
                    {
                        version = Convert.ToInt32(oVersion);
                    }

                    if (version < neededVersion)
                    {
                        _UncompatibleDB = string.Format(UiResources.GetText61(), g_db, g_server);
                        conn.Close();
                        return false;
                    }

                    conn.Close();
                    return true;
                }

                // The column count is traced before returning false; _UncompatibleDB keeps
                // whatever it held before.
                Trace.TraceInformation(ResourceLookup.GetResourceString(631194679) + nFields);
                conn.Close();
                return false;
            }

            // An empty version result is accepted only for product id 6, read from
            // g_ProductIdToCheck rather than from a parameter.
            if (g_ProductIdToCheck == 6)
            {
                return true;
            }

            _UncompatibleDB = string.Format(UiResources.GetText61(), g_db, g_server);
            conn.Close();
            return false;
        }

        /// <summary>
        /// Вывод диалога Configure для настройки JDA и удачное
        /// заполнение всех полей этого диалога без создания самого БД.
        /// </summary>
        /// <param name="product">Наименование продукта</param>
        /// <param name="SRSProductFolder">Полное имя продукта</param>
        /// <param name="bTopMost">Выводить ли диалог Configure как окно с признаком "поверх всех" ?</param>
        /// <param name="ProductId">Идентификатор продукта</param>
        /// <param name="DBVersion"></param>
        /// <returns>Возвращает true - если диалог был закрыт по нажатию кнопки OK и false - если нажата кнопка Cancel</returns>
        public static bool ConfigureDB(string product,
                                       string SRSProductFolder,
                                       bool bTopMost, int ProductId, int DBVersion)
        {
            // The literal false binds to the object Owner parameter of the six-argument overload.
            // Owner therefore travels on as a boxed false, together with bShowRetention false,
            // MMC_Default false and SRSProductFolder as the registry path.
            return ConfigureDB(product, SRSProductFolder, bTopMost, ProductId, DBVersion, false);
        }

        /// <summary>
        /// Shows DBSelDialog modally. It returns true only when the dialog closes with OK, and
        /// false for Cancel or any other result.
        /// </summary>
        private static bool Dialog_ConfigureDB(string product,
                                              string SRSProductFolder,
                                              bool bTopMost, int ProductId, int DBVersion,
                                              bool bShowRetention, bool MMC_Default, string RegistryPathToWrite)
        {
            bool RetVal = false;

            DBSelDialog DBSelForm = new DBSelDialog(product, SRSProductFolder, bTopMost, ProductId, DBVersion, bShowRetention, MMC_Default, RegistryPathToWrite);

            if (DBSelForm.ShowDialog() == DialogResult.OK)
            {
                RetVal = true;
            }

            return RetVal;
        }

        /// <summary>
        /// Builds the same dialog with the same eight arguments as the overload above, and reports
        /// OK in the same way.
        /// </summary>
        private static bool Dialog_ConfigureDB(string product,
                                              string SRSProductFolder,
                                              bool bTopMost, int ProductId, int DBVersion,
                                              bool bShowRetention, bool MMC_Default,
                                              string RegistryPathToWrite, bool enableAdvancedReportingCheckBox)
        {
            bool RetVal = false;

            DBSelDialog DBSelForm = new DBSelDialog(product, SRSProductFolder, bTopMost, ProductId, DBVersion, bShowRetention, MMC_Default, RegistryPathToWrite);

            if (DBSelForm.ShowDialog() == DialogResult.OK)
            {
                RetVal = true;
            }

            return RetVal;
        }



        /// <summary>
        /// Вывод диалога Configure для настройки JDA и удачное
        /// заполнение всех полей этого диалога без создания самого БД.
        /// </summary>
        /// <param name="product">Наименование продукта</param>
        /// <param name="SRSProductFolder">Полное имя продукта</param>
        /// <param name="bTopMost">Выводить ли диалог Configure как окно с признаком "поверх всех" ?</param>
        /// <param name="ProductId">Идентификатор продукта</param>
        /// <param name="DBVersion"></param>
        /// <returns>Возвращает true - если диалог был закрыт по нажатию кнопки OK и false - если нажата кнопка Cancel</returns>
        public static bool ConfigureDB(string product, string SRSProductFolder, 
                                       bool bTopMost, int ProductId, int DBVersion, object Owner,
                                       bool bShowRetention, bool MMC_Default, string RegistryPathToWrite)
        {

            bool RetVal = false;

            // The flag is read for the fixed product "DataBase", whatever product was passed in.
            // The value 0 selects the classic dialog and any other value selects the wizard.
            // GetShowDBConfigureDialog writes 1 when the value or key is missing, so a first run
            // goes to the wizard.
            int such_blyad_param = GetShowDBConfigureDialog("DataBase", SRSProductFolder);

            if (such_blyad_param == 0)
            {
                RetVal = Dialog_ConfigureDB("DataBase", SRSProductFolder, bTopMost, ProductId, DBVersion, bShowRetention, MMC_Default, RegistryPathToWrite);
            }
            else
            {
                RetVal = ConfigureDB_Wizard("DataBase", SRSProductFolder, bTopMost, ProductId, DBVersion, Owner, bShowRetention, MMC_Default, RegistryPathToWrite);
            }
            return RetVal;
        }

        public static bool ConfigureDB(string product, string SRSProductFolder,
                                       bool bTopMost, int ProductId, int DBVersion, object Owner,
                                       bool bShowRetention, bool MMC_Default, string RegistryPathToWrite, bool enableAdvancedReportingCheckBox)
        {

            bool RetVal = false;

            int such_blyad_param = GetShowDBConfigureDialog("DataBase", SRSProductFolder);

            // Same choice as the overload above. enableAdvancedReportingCheckBox is passed only on
            // the dialog path, never to the wizard.
            if (such_blyad_param == 0)
            {
                RetVal = Dialog_ConfigureDB("DataBase", SRSProductFolder, bTopMost, ProductId, DBVersion, bShowRetention, MMC_Default, RegistryPathToWrite, enableAdvancedReportingCheckBox);
            }
            else
            {
                RetVal = ConfigureDB_Wizard("DataBase", SRSProductFolder, bTopMost, ProductId, DBVersion, Owner, bShowRetention, MMC_Default, RegistryPathToWrite);
            }
            return RetVal;
        }

        public static bool ConfigureDB(string product, string SRSProductFolder,
                                       bool bTopMost, int ProductId, int DBVersion, object Owner,
                                       bool bShowRetention, bool enableAdvancedReportingCheckBox)
        {
            // Forwards with MMC_Default false and SRSProductFolder used as the registry path to
            // write.
            return ConfigureDB(product, SRSProductFolder, bTopMost, ProductId, DBVersion, Owner, bShowRetention, false, SRSProductFolder, enableAdvancedReportingCheckBox);
        }

        public static bool ConfigureDB(string product, string SRSProductFolder,
                                       bool bTopMost, int ProductId, int DBVersion, object Owner,
                                       bool bShowRetention)
        {
            // Same defaults as the overload above, reaching the nine-argument ConfigureDB.
            return ConfigureDB(product, SRSProductFolder, bTopMost, ProductId, DBVersion, Owner, bShowRetention, false, SRSProductFolder);
        }

        /// <summary>
        /// Builds the wizard with its five pages (welcome, three steps, finish) before showing it
        /// modally. The result is the wizard's Success property, not the DialogResult of
        /// ShowDialog.
        /// </summary>
        public static bool ConfigureDB_Wizard(string product, string SRSProductFolder,
                                       bool bTopMost, int ProductId, int DBVersion, object Owner,
                                       bool bShowRetention, bool MMC_Default, string RegistryPathToWrite)
        {
            bool RetVal = false;

            Wizard wiz = new Wizard(Owner, SRSProductFolder, ProductId, DBVersion, bShowRetention, MMC_Default, RegistryPathToWrite);
            if (wiz != null)
            {
                wiz.UseHighTraceLevel = false;

                wiz.Pages.Add(new WelcomePage());
                wiz.Pages.Add(new StepOnePage());
                wiz.Pages.Add(new StepTwoPage());
                wiz.Pages.Add(new StepThreePage());
                wiz.Pages.Add(new FinishPage());

                wiz.ShowDialog();
            }

            RetVal = wiz.Success;

            return RetVal;
        }

        /// <summary>
        /// Builds the same five-page wizard with a null owner and returns it without showing it.
        /// The caller chooses when to show it and reads Success itself.
        /// </summary>
        public static Wizard ConfigureDB_Wizard(string product, string SRSProductFolder,
                                       bool bTopMost, int ProductId, int DBVersion, bool bShowRetention, bool MMC_Default, string RegistryPathToWrite)
        {
            Wizard wiz = new Wizard(null, SRSProductFolder, ProductId, DBVersion, bShowRetention, MMC_Default, RegistryPathToWrite);
            if (wiz != null)
            {
                wiz.UseHighTraceLevel = false;

                wiz.Pages.Add(new WelcomePage());
                wiz.Pages.Add(new StepOnePage());
                wiz.Pages.Add(new StepTwoPage());
                wiz.Pages.Add(new StepThreePage());
                wiz.Pages.Add(new FinishPage());
            }

            return wiz;
        }

        /// <summary>
        /// Same as the overload above, but ShowAbout goes to the other Wizard constructor.
        /// </summary>
        public static Wizard ConfigureDB_Wizard(bool ShowAbout, string product, string SRSProductFolder,
                                       bool bTopMost, int ProductId, int DBVersion, bool bShowRetention, bool MMC_Default, string RegistryPathToWrite)
        {
            Wizard wiz = new Wizard(ShowAbout, null, SRSProductFolder, ProductId, DBVersion, bShowRetention, MMC_Default, RegistryPathToWrite);
            if (wiz != null)
            {
                wiz.UseHighTraceLevel = false;

                wiz.Pages.Add(new WelcomePage());
                wiz.Pages.Add(new StepOnePage());
                wiz.Pages.Add(new StepTwoPage());
                wiz.Pages.Add(new StepThreePage());
                wiz.Pages.Add(new FinishPage());
            }

            return wiz;
        }

        public static bool ConfigureDB_Wizard(string product, string SRSProductFolder,
                                               bool bTopMost, int ProductId, int DBVersion, object Owner,
                                               bool bShowRetention )
        {
            // Forwards with MMC_Default false and SRSProductFolder as the registry path.
            return ConfigureDB_Wizard(product, SRSProductFolder, bTopMost, ProductId, DBVersion, Owner, bShowRetention, false, SRSProductFolder);
        }

        public static bool ConfigureDB(string product, string SRSProductFolder,
                                       bool bTopMost, int ProductId, int DBVersion, object Owner)
        {
            // Forwards with bShowRetention false, keeping the given Owner.
            return ConfigureDB(product, SRSProductFolder, bTopMost, ProductId, DBVersion, Owner, false);
        }

        /// <summary>
        /// Returns the stored ShowDBConfigureDialog value and writes defaults when they are
        /// missing. If the key exists but the value does not, it writes 1 and returns 1. If the key
        /// is missing, it creates the key with ShowDBConfigureDialog 1 and ARenabled 0 and returns
        /// 1. It returns 0 only for a stored 0 or a failed key creation, which is traced.
        /// </summary>
        public static int GetShowDBConfigureDialog(string product, string FullProductName)
        {
            string FullDBName = GetShortProductName(FullProductName);

            int retVal = 0;

            Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(FullDBName, product, false);

            if (rkey != null)
            {
                object reg_val = rkey.GetValue("ShowDBConfigureDialog");

                if (reg_val == null)
                {
                    // Registry.SetValue works from the full key name in rkey.Name, so the write
                    // succeeds even though rkey was opened read-only.
                    Registry.SetValue(rkey.Name, "ShowDBConfigureDialog", 1, RegistryValueKind.DWord);
                    retVal = 1;
                }
                else
                {
                    // The value is read a second time and converted, so a stored DWORD of 2 comes
                    // back as 2 and also selects the wizard in ConfigureDB.
                    retVal = Convert.ToInt32(rkey.GetValue("ShowDBConfigureDialog"));
                }
            }
            else
                try
                {
                    // A missing key is created through the same bitness rule used for reading, so
                    // a later GetWorkedRegistryKey finds it.
                    rkey = GetOrCreateWorkedRegistryKey(FullDBName, product);

                    if (rkey != null)
                    {
                        Registry.SetValue(rkey.Name, "ShowDBConfigureDialog", 1, RegistryValueKind.DWord);
                        Registry.SetValue(rkey.Name, "ARenabled", 0, RegistryValueKind.DWord);
                        retVal = 1;
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Exception: " + ex.Message);
                    Trace.TraceError("StackTrace: " + ex.StackTrace);
                }

            return retVal;
        }

        /// <summary>
        /// Opens the key, or creates it, then writes the value as a DWORD. Unlike the getter,
        /// exceptions from creation or writing reach the caller.
        /// </summary>
        public static void SetShowDBConfigureDialog(string product, string FullProductName, int value)
        {
            string FullDBName = GetShortProductName(FullProductName);

            Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(FullDBName, product, false);

            if (rkey == null)
            {
                rkey = GetOrCreateWorkedRegistryKey(FullDBName, product);
            }

            Registry.SetValue(rkey.Name, "ShowDBConfigureDialog", value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// A missing ARenabled value defaults to 0 and gives false; any nonzero DWORD gives true.
        /// </summary>
        public static bool GetAREnabled(string product, string FullProductName)
        {
            bool retVal = false;

            string FullDBName = GetShortProductName(FullProductName);

            Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(FullDBName, product, false);

            if (rkey != null)
            {
                retVal = Convert.ToBoolean(rkey.GetValue("ARenabled", 0));
            }

            return retVal;
        }

        /// <summary>
        /// Returns an empty string when the key or the value is missing. The report info builders
        /// test this emptiness to choose their text.
        /// </summary>
        public static string GetDBReportServer(string product, string FullProductName)
        {
            string FullDBName = GetShortProductName(FullProductName);
            string retVal = string.Empty;

            Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(FullDBName, product, false);

            if (rkey != null)
            {
                retVal = rkey.GetValue("DBReportServer", string.Empty).ToString();
            }

            return retVal;
        }

        /// <summary>
        /// Same rules as GetDBReportServer, for the DBReportManager value.
        /// </summary>
        public static string GetDBReportManager(string product, string FullProductName)
        {
            string FullDBName = GetShortProductName(FullProductName);
            string retVal = string.Empty;

            Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(FullDBName, product, false);

            if (rkey != null)
            {
                retVal = rkey.GetValue("DBReportManager", string.Empty).ToString();
            }

            return retVal;
        }

        /// <summary>
        /// Discards the ref outputs. The timeout passed on is 0, so the registry SecondsTimeOut
        /// decides the Connect Timeout.
        /// </summary>
        public static string GetDBConnectString(string product, string FullProductName)
        {
            string server = string.Empty;
            string db = string.Empty;
            string uname = string.Empty;
            string pwd = string.Empty;
            bool bIntegrated = false;

            return GetDBConnectString(product, FullProductName, ref server, ref db,
                                ref uname, ref pwd, ref bIntegrated);
        }

        /// <summary>
        /// Fills the ref outputs from the settings key and returns a connection string to the
        /// product database. The refs keep their incoming values when the key is missing. When the
        /// key exists they are overwritten even if the string comes back empty. The string is empty
        /// unless the server and database are set and either integrated security is chosen or a
        /// user name exists.
        /// </summary>
        public static string GetDBConnectString(string product, string FullProductName, ref string server, ref string db,
                                                ref string uname, ref string pwd, ref bool bIntegrated, int SecondsTimeOut)
        {
            string FullDBName = GetShortProductName(FullProductName);
            string strEllaVanConnectionString = string.Empty;

            Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(FullDBName, product, false);

            if (rkey != null)
            {
                server = rkey.GetValue("DBServer", string.Empty).ToString();
                db = rkey.GetValue("SQLDBName", string.Empty).ToString();
                uname = rkey.GetValue("DBUserName", string.Empty).ToString();
                // DBPassword is stored in encoded form and decoded here before it goes into the
                // connection string.
                pwd = AD_Utils.DecodeString(rkey.GetValue("DBPassword", string.Empty).ToString());
                bIntegrated = Convert.ToBoolean(rkey.GetValue("DBIntegratedSecurity", 0));

                try
                {
                    // A caller timeout of 15 or more is used as it is. A smaller value is replaced
                    // by the registry SecondsTimeOut (default 15), and an unparsable registry
                    // value falls back to 15. For example, caller 0 with registry 30 gives
                    // "Connect Timeout=30;"; caller 20 keeps 20 whatever the registry holds.
                    if (SecondsTimeOut < 15)
                    {
                        bool bFailed15S = !Int32.TryParse(rkey.GetValue("SecondsTimeOut", 15).ToString(), out SecondsTimeOut);

                        if (bFailed15S)
                        {
                            SecondsTimeOut = 15;
                        }
                    }
                }
                catch (Exception)
                {
                    // If reading the value throws, a timeout below 15 is raised to 15 so the
                    // string still gets a Connect Timeout.
                    if (SecondsTimeOut < 15)
                    {
                        SecondsTimeOut = 15;
                    }
                }

                // The key is closed after every value has been read; building the string below
                // needs only the local copies.
                rkey.Close();

                if (!string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(db))
                {
                    if (bIntegrated || !string.IsNullOrEmpty(uname))
                    {
                        // Create the connection string:
                        strEllaVanConnectionString = "data source=" + server + ";database=" + db + ";";

                        if (bIntegrated)
                        {
                            strEllaVanConnectionString = strEllaVanConnectionString + "Integrated Security=SSPI;";
                        }
                        else
                        {
                            strEllaVanConnectionString = strEllaVanConnectionString + "User ID=" + uname + ";Password=" + pwd + ";";
                        }

                        // A registry value below 15, such as 10, parses successfully but then adds
                        // no Connect Timeout, so the provider default applies.
                        if (SecondsTimeOut >= 15)
                        {
                            strEllaVanConnectionString = strEllaVanConnectionString + "Connect Timeout=" + SecondsTimeOut.ToString() + ";";
                        }

                        return strEllaVanConnectionString;
                    }

                }
            }

            return strEllaVanConnectionString;
        }

        /// <summary>
        /// Passes timeout 0, so the registry always supplies the timeout.
        /// </summary>
        public static string GetDBConnectString(string product, string FullProductName, ref string server, ref string db,
                                                ref string uname, ref string pwd, ref bool bIntegrated)
        {
            return GetDBConnectString(product, FullProductName, ref server, ref db,
                                      ref uname, ref pwd, ref bIntegrated, 0);
        }

        /// <summary>
        /// Returns the install folder of the product, always ending with a backslash. The product
        /// name has the other prefix removed and is cut at its first backslash; for example, "A\B"
        /// looks under "A". InstallDir is looked up first under WOW6432Node and then under the
        /// native SOFTWARE key. If neither has a value, the folder of the entry, calling or
        /// executing assembly is used.
        /// </summary>
        public static string GetPathForSQL(string product_name)
        {
            string prod = product_name.Replace(@"ZenroVia ", string.Empty).Trim();
            if (prod.Contains(@"\"))
            {
                string[] substr = prod.Split(new char[] { '\\' });
                prod = substr[0];
            }

            string path = string.Empty;

            RegistryKey rkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\" + prod);

            // The == operator compares object references here. It matches when GetValue returns
            // the very default object passed in, as it does for a missing InstallDir value, and
            // then the native key is tried.
            if (rkey == null || rkey.GetValue("InstallDir", string.Empty) == (object)string.Empty)
            {
                rkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + prod);
            }

            if (rkey != null)
            {
                path = rkey.GetValue("InstallDir", string.Empty).ToString();
            }

            if (string.IsNullOrEmpty(path))
            {
                Assembly CallingAssembly = Assembly.GetEntryAssembly();
                if (CallingAssembly == null)
                {
                    CallingAssembly = Assembly.GetCallingAssembly();
                    if (CallingAssembly == null)
                    {
                        CallingAssembly = Assembly.GetExecutingAssembly();
                    }
                }

                path = Path.GetDirectoryName(CallingAssembly.Location);
            }

            // The trailing backslash lets callers append the script file name directly.
            path += "\\";

            return path;
        }

        /// <summary>
        /// Static script file name shared by all callers. SetScriptName changes it for every later
        /// CreateDBStructure call and for the script path shown in CreateDB error messages.
        /// </summary>
        private static string ShemeScript = "EllaVan_DB_sql2005_script.txt";

        public static void SetScriptName(string strScriptName)
        {
            ShemeScript = strScriptName;
        }

        public static string GetScriptName()
        {
            return ShemeScript;
        }

        /// <summary>
        /// Uses g_ProductNameToCheck to locate the script folder, so a check method must have
        /// stored the product name first.
        /// </summary>
        public static void CreateDBStructure(SqlConnection conn)
        {
            CreateDBStructure(conn, g_ProductNameToCheck);
        }

        /// <summary>
        /// Reads the whole script from the install folder of productName with Encoding.Default, the
        /// system ANSI code page on .NET Framework. The text runs as a single command on the
        /// caller's open connection. GO separators are understood only by client tools, so the
        /// script text is sent to the server as one batch.
        /// </summary>
        public static void CreateDBStructure(SqlConnection conn, string productName)
        {
            using (SqlCommand exCmd = conn.CreateCommand())
            {
                string filePath = GetPathForSQL(productName);

                filePath = filePath + GetScriptName();

                using (StreamReader sr = new System.IO.StreamReader(filePath, Encoding.Default))
                {
                    exCmd.CommandText = sr.ReadToEnd();

                }

                exCmd.CommandTimeout = 180;   // 3 minutes needed to create database from script

                exCmd.ExecuteNonQuery();

            }
        }

        /// <summary>
        /// Get SQL server information from the registry
        /// </summary>
        /// <returns></returns>
        public static string GetSQLServer(string product, string FullProductName)
        {
            // DBServer of the settings key, or an empty string when the key or value is missing.
            string FullDBName = GetShortProductName(FullProductName);
            string retVal = string.Empty;
            Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(FullDBName, product, false);
            if (rkey != null)
            {
                retVal = rkey.GetValue("DBServer", string.Empty).ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Writes ARenabled as 1 for true and 0 for false, opening or creating the settings key
        /// first. Errors inside the try are swallowed, so a failed write leaves no trace.
        /// </summary>
        public static void SetDB_Off(string product, string FullProductName, bool setting_val)
        {
            string FullDBName = GetShortProductName(FullProductName);

            Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(FullDBName, product, false);
            int setting = 0;
            if (setting_val)
            {
                setting = 1;
            }

            if (rkey == null)
            {
                // This creation attempt is outside the try, so a failure here reaches the caller.
                rkey = GetOrCreateWorkedRegistryKey(FullDBName, product);
            }

            if (rkey != null)
            {
                try
                {
                    // The key is fetched again inside the try before writing; the write uses the
                    // full key name, so read-only access is enough.
                    rkey = GetOrCreateWorkedRegistryKey(FullDBName, product);

                    if (rkey != null)
                    {
                        Registry.SetValue(rkey.Name, "ARenabled", setting, RegistryValueKind.DWord);
                    }
                }
                catch
                {
                }
            }
        }

        public static string GetSQLDatabase(string product, string FullProductName)
        {
            // SQLDBName of the settings key, or an empty string when the key or value is missing.
            string FullDBName = GetShortProductName(FullProductName);
            string retVal = string.Empty;
            Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(FullDBName, product, false);
            if (rkey != null)
            {
                retVal = rkey.GetValue("SQLDBName", string.Empty).ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Strips the vendor prefix from the full product name.
        /// </summary>
        /// <param name="FullProductName"></param>
        /// <returns></returns>
        public static string GetShortProductName(string FullProductName)
        {
            // Null or empty input gives an empty string rather than an exception.
            if (!string.IsNullOrEmpty(FullProductName))
            {
                if (FullProductName.StartsWith("Ellavan ", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Eight is the length of the prefix including its trailing space. For example,
                    // the prefix followed by "Tool" gives "Tool"; the comparison ignores case
                    // under the current culture.
                    return FullProductName.Remove(0, 8);
                }
                return FullProductName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the value names in the settings key, not subkeys, or null when the key is
        /// missing. GetReportsInfo2 walks these names to collect the connection settings.
        /// </summary>
        public static string[] GetDatabaseSettingsKeys(string product, string productName)
        {
            productName = GetShortProductName(productName);
            string[] keys = null;
            Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(productName, product, false);
            if (rkey != null)
            {
                keys = rkey.GetValueNames();
            }

            return keys;
        }

        /// <summary>
        /// Builds the report status text. A version that is not full gets GetText97 with
        /// STR_COMM_VER. With advanced reporting off, GetText99 is used with the whole ProductName.
        /// Otherwise the report manager address is preferred over the report server address in
        /// GetText98, and GetText99 is used when neither is stored. A sub-product name, with its
        /// prefix swapped, replaces the short product name in the text.
        /// </summary>
        public static string GetReportsInfo(bool IsFullVersion, string ProductName, string STR_COMM_VER, string SubProductName)
        {
            string retVal = string.Empty;
            bool bReportServer = false;
            bool bReportManager = false;
            bool bSubProduct = false;
            string SRSReportManager = string.Empty;
            string SRSReportServer = string.Empty;
            string FullShortProdName = string.Empty;

            string ShortProdName = string.Empty;

            // ShortProdName is the part of ProductName before the first backslash.
            if (ProductName.Contains("\\"))
            {
                string[] substr = ProductName.Split(new char[] { '\\' });
                ShortProdName = substr[0];
            }
            else
            {
                ShortProdName = ProductName;
            }

            FullShortProdName = ShortProdName;
            // The other prefix is swapped for the vendor prefix for GetText98. FullShortProdName
            // keeps the unswapped form for GetText99.
            ShortProdName = ShortProdName.Replace(@"ZenroVia ", @"Ellavan ");

            string shortSubProdName = string.Empty;

            // Each address is read twice, once for these tests and again below for the text.
            bReportServer = GetDBReportServer("DataBase", ProductName) != string.Empty;

            bReportManager = GetDBReportManager("DataBase", ProductName) != string.Empty;

            bSubProduct = (!string.IsNullOrEmpty(SubProductName));

            if (bSubProduct)
            {
                shortSubProdName = SubProductName.Replace(@"ZenroVia ", @"Ellavan ");
            }

            if (bReportServer)
            {
                SRSReportServer = GetDBReportServer("DataBase", ProductName);

            }
            if (bReportManager)
            {
                SRSReportManager = GetDBReportManager("DataBase", ProductName);
            }

            if (IsFullVersion)
            {
                if (GetAREnabled("DataBase", ProductName))
                {
                    if (bReportServer && bReportManager != false)
                    {
                        if (!bSubProduct)
                        {
                            retVal = retVal + string.Format(UiResources.GetText98(), SRSReportManager, ShortProdName, SRSReportManager);
                        }
                        else
                        {
                            retVal = retVal + string.Format(UiResources.GetText98(), SRSReportManager, shortSubProdName, SRSReportManager);
                        }
                    }
                    else
                    {

                        // The else cases are mutually exclusive, so at most one text is appended:
                        // manager only, server only, or neither.
                        if (bReportManager && (!bReportServer))
                        {
                            if (!bSubProduct)
                            {
                                retVal = retVal + string.Format(UiResources.GetText98(), SRSReportManager, ShortProdName, SRSReportManager);
                            }
                            else
                            {
                                retVal = retVal + string.Format(UiResources.GetText98(), SRSReportManager, shortSubProdName, SRSReportManager);
                            }
                        }

                        if (!bReportManager)
                        {
                            if (bReportServer)
                            {
                                if (!bSubProduct)
                                {
                                    retVal = retVal + string.Format(UiResources.GetText98(), SRSReportServer, ShortProdName, SRSReportServer);
                                }
                                else
                                {
                                    retVal = retVal + string.Format(UiResources.GetText98(), SRSReportServer, shortSubProdName, SRSReportServer);
                                }
                            }
                        }
                        if (!bReportManager && !bReportServer)
                        {
                            if (!bSubProduct)
                            {
                                retVal = retVal + string.Format(UiResources.GetText99(), FullShortProdName);
                            }
                            else
                            {
                                retVal = retVal + string.Format(UiResources.GetText99(), SubProductName);
                            }
                        }
                    }
                }
                else
                {
                    // With advanced reporting off, the message gets the full ProductName,
                    // including any part after a backslash.
                    retVal = retVal + string.Format(UiResources.GetText99(), ProductName);
                }
            }
            else
            {
                retVal = retVal + string.Format(UiResources.GetText97(), STR_COMM_VER);
            }
            return retVal;
        }

        public static string GetReportsInfo2(bool IsFullVersion, string ProductName, string STR_COMM_VER, string SubProductName, string ProdNameForSRS)
        {
            return GetReportsInfo2(IsFullVersion, ProductName, STR_COMM_VER, SubProductName, ProdNameForSRS, string.Empty);
        }

        /// <summary>
        /// Works like GetReportsInfo, but first checks whether the configured database exists on
        /// its server, using the credentials in the registry. While advanced reporting is on, a
        /// missing database, missing settings or a failed connection give GetText99 with the
        /// caller's ProdNameForSRS instead of a report link. FullProductName is not read by this
        /// method.
        /// </summary>
        public static string GetReportsInfo2(bool IsFullVersion, string ProductName, string STR_COMM_VER, string SubProductName, string ProdNameForSRS,
                                             string FullProductName)
        {
            string retVal = string.Empty;
            bool bReportServer = false;
            bool bReportManager = false;
            bool bSubProduct = false;
            bool bDBExists = false;
            string SRSReportManager = string.Empty;
            string SRSReportServer = string.Empty;

            string ProdNameForSRS2 = ProdNameForSRS;

            string tmp = ProductName;

            if (tmp.Contains("\\"))
            {
                string[] substr = tmp.Split(new char[] { '\\' });
                tmp = substr[0];
            }

            string FullShortProdName = tmp;

            // The ProdNameForSRS parameter is overwritten with the short name and its prefix
            // swapped. The caller's value is kept in ProdNameForSRS2 for the GetText99 messages.
            ProdNameForSRS = FullShortProdName;

            ProdNameForSRS = ProdNameForSRS.Replace(@"ZenroVia ", @"Ellavan ");

            string shortSubProdName = string.Empty;

            try
            {
                string server = string.Empty;
                string db = string.Empty;
                string[] keys = null;
                string uname = string.Empty;
                string pwd = string.Empty;
                // Integrated security defaults to true when the settings have no
                // DBIntegratedSecurity value.
                bool bIntegrated = true;

                keys = DB_Utils.GetDatabaseSettingsKeys("DataBase", ProductName);
                if (keys != null)
                {
                    foreach (string key in keys)
                    {
                        // Value names are compared in lower case, so a name such as DBServer
                        // matches in any letter case.
                        switch (key.ToLower())
                        {
                            case "dbpassword":
                                pwd = Convert.ToString(DB_Utils.GetRegistryDBSetting("DataBase", ProductName, key));
                                if (string.IsNullOrEmpty(pwd))
                                {
                                    // An empty stored password skips decoding; continue moves on
                                    // to the next value name with pwd left empty.
                                    continue;
                                }
                                pwd = AD_Utils.DecodeString(pwd);
                                break;

                            case "dbusername":
                                uname = Convert.ToString(DB_Utils.GetRegistryDBSetting("DataBase", ProductName, key));
                                break;

                            case "dbintegratedsecurity":
                                bIntegrated = Convert.ToInt32(DB_Utils.GetRegistryDBSetting("DataBase", ProductName, key)) != 0;
                                break;

                            case "sqldbname":
                                db = Convert.ToString(DB_Utils.GetRegistryDBSetting("DataBase", ProductName, key));
                                break;

                            case "dbserver":
                                server = Convert.ToString(DB_Utils.GetRegistryDBSetting("DataBase", ProductName, key));
                                break;

                            default:
                                break;
                        }
                    }

                    if (!string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(db))
                    {
                        // DatabaseExists throws when the server can't be reached. The empty catch
                        // below swallows that, leaving bDBExists false.
                        bDBExists = DatabaseExists(server, db, bIntegrated, uname, pwd);
                    }
                    else
                    {
                        bDBExists = false;
                    }
                }
                else
                {
                    bDBExists = false;
                }
            }
            catch (Exception)
            {
            }

            bReportServer = GetDBReportServer("DataBase", ProductName) != string.Empty;

            bReportManager = GetDBReportManager("DataBase", ProductName) != string.Empty;

            bSubProduct = (!string.IsNullOrEmpty(SubProductName));

            if (bSubProduct)
            {
                shortSubProdName = SubProductName.Replace(@"ZenroVia ", @"Ellavan ");
            }

            if (bReportServer)
            {
                SRSReportServer = GetDBReportServer("DataBase", ProductName);
            }

            if (bReportManager)
            {
                SRSReportManager = GetDBReportManager("DataBase", ProductName);
            }


            if (IsFullVersion)
            {
                if (GetAREnabled("DataBase", ProductName))
                {
                    // Both addresses are set: a GetText98 link is shown only when the database
                    // exists, otherwise GetText99.
                    if (bReportServer && bReportManager != false)
                    {
                        if (bDBExists)
                        {
                            if (!bSubProduct)
                            {
                                retVal = retVal + string.Format(UiResources.GetText98(), SRSReportManager, ProdNameForSRS, SRSReportManager);
                            }
                            else
                            {
                                retVal = retVal + string.Format(UiResources.GetText98(), SRSReportManager, shortSubProdName, SRSReportManager);
                            }
                        }
                        else
                        {
                            retVal = retVal + string.Format(UiResources.GetText99(), ProdNameForSRS2);
                        }
                    }
                    else
                    {

                        if (bDBExists)
                        {
                            if (bReportManager && (!bReportServer))
                            {
                                if (!bSubProduct)
                                {
                                    retVal = retVal + string.Format(UiResources.GetText98(), SRSReportManager, ProdNameForSRS, SRSReportManager);
                                }
                                else
                                {
                                    retVal = retVal + string.Format(UiResources.GetText98(), SRSReportManager, shortSubProdName, SRSReportManager);
                                }
                            }

                            if (!bReportManager)
                            {
                                if (bReportServer)
                                {
                                    if (!bSubProduct)
                                    {
                                        retVal = retVal + string.Format(UiResources.GetText98(), SRSReportServer, ProdNameForSRS, SRSReportServer);
                                    }
                                    else
                                    {
                                        retVal = retVal + string.Format(UiResources.GetText98(), SRSReportServer, shortSubProdName, SRSReportServer);
                                    }
                                }
                            }
                            // Only in this case is SubProductName used without its prefix swapped,
                            // matching GetReportsInfo.
                            if (!bReportManager && !bReportServer)
                            {
                                if (!bSubProduct)
                                {
                                    retVal = retVal + string.Format(UiResources.GetText99(), ProdNameForSRS2);
                                }
                                else
                                {
                                    retVal = retVal + string.Format(UiResources.GetText99(), SubProductName);
                                }
                            }
                        }
                        else
                        {
                            retVal = retVal + string.Format(UiResources.GetText99(), ProdNameForSRS2);
                        }
                    }
                }
                else
                {
                    retVal = retVal + string.Format(UiResources.GetText99(), ProdNameForSRS2);
                }
            }
            else
            {
                retVal = retVal + string.Format(UiResources.GetText97(), STR_COMM_VER);
            }
            return retVal;
        }

        /// <summary>
        /// A missing key or value returns null, and Convert.ToBoolean of null is false; a stored 1
        /// gives true.
        /// </summary>
        public static bool GetDBIntegratedSecurity(string product, string FullProductName)
        {
            return Convert.ToBoolean(GetRegistryDBSetting(product, FullProductName, "DBIntegratedSecurity"));
        }

        public static string GetDBUserName(string product, string FullProductName)
        {
            return Convert.ToString(GetRegistryDBSetting(product, FullProductName, "DBUserName"));
        }

        /// <summary>
        /// Returns the password in its stored form; GetDBConnectString is the reader that decodes
        /// it.
        /// </summary>
        public static string GetDBPassword(string product, string FullProductName)
        {
            return Convert.ToString(GetRegistryDBSetting(product, FullProductName, "DBPassword"));
        }

        public static void SetSQLServer(string product, string FullProductName, string serverName)
        {
            SetRegistryDBSetting(product, FullProductName, "DBServer", serverName);
        }

        public static void SetSQLDatabase(string product, string FullProductName, string databaseName)
        {
            SetRegistryDBSetting(product, FullProductName, "SQLDBName", databaseName);
        }

        public static void SetDBReportServer(string product, string FullProductName, string serverName)
        {
            SetRegistryDBSetting(product, FullProductName, "DBReportServer", serverName);
        }

        public static void SetDBReportManager(string product, string FullProductName, string serverName)
        {
            SetRegistryDBSetting(product, FullProductName, "DBReportManager", serverName);
        }

        public static void SetDBUserName(string product, string FullProductName, string userName)
        {
            SetRegistryDBSetting(product, FullProductName, "DBUserName", userName);
        }

        public static void SetDBPassword(string product, string FullProductName, string password)
        {
            // Stored as given. GetDBConnectString and GetReportsInfo2 pass the stored value
            // through AD_Utils.DecodeString when reading it.
            SetRegistryDBSetting(product, FullProductName, "DBPassword", password);
        }

        public static void SetDBIntegratedSecurity(string product, string FullProductName, bool integratedSecurity)
        {
            // true is stored as 1 and false as 0; an int value becomes a DWORD.
            SetRegistryDBSetting(product, FullProductName, "DBIntegratedSecurity", Convert.ToInt32(integratedSecurity));
        }

        /// <summary>
        /// Opens or creates the settings key and writes one value. Registry.SetValue picks the kind
        /// from the object: a string becomes REG_SZ and an int becomes DWORD. A null value is
        /// skipped. All exceptions are swallowed, so the caller can't tell a failed write from a
        /// successful one.
        /// </summary>
        public static void SetRegistryDBSetting(string product, string FullProductName, string settingName, object settingValue)
        {
            string tmp = GetShortProductName(FullProductName);
            try
            {
                Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(tmp, product, false);

                try
                {
                    if (rkey == null)
                    {
                        rkey = GetOrCreateWorkedRegistryKey(tmp, product);
                    }
                }
                catch (Exception)
                {
                }

                if (rkey != null)
                {
                    if (settingValue != null)
                    {
                        Registry.SetValue(rkey.Name, settingName, settingValue);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the raw value, or null when the key or value is missing. It returns an empty
        /// string only when the lookup throws, and that case is traced.
        /// </summary>
        public static object GetRegistryDBSetting(string product, string FullProductName, string settingName)
        {
            string tmp = GetShortProductName(FullProductName);
            object retVal = string.Empty;
            try
            {
                Microsoft.Win32.RegistryKey rkey = GetWorkedRegistryKey(tmp, product, false);

                retVal = rkey != null ? rkey.GetValue(settingName) : null;
            }
            catch (Exception)
            {
                Trace.TraceError("No database settings info in registry for given setting: " + settingName + " for given DBName" +
                                  tmp + "\\" + product + " neither in" + tmp + "\\" + product);
            }

            return retVal;
        }

        /// <summary>
        /// Deletes the settings tree for product under the short product name. The short name "NW"
        /// is a special case: the NWServiceRB tree is removed instead. The delete path depends only
        /// on OS bitness, so on a 64-bit OS it is always under WOW6432Node, whatever the process
        /// size. Errors are traced, not thrown.
        /// </summary>
        public static void DeleteSQLSettings(string product, string productName)
        {
            productName = GetShortProductName(productName);
            try
            {
                RegistryKey oldkey = null;

                if (productName != "NW")
                {
                    // The existence test comes first because DeleteSubKeyTree throws when the
                    // subkey is missing.
                    RegistryKey rkey = GetWorkedRegistryKey(productName, product, false);

                    if (rkey != null)
                    {
                        if (m_MachineOSBits == OSBits.Platform.x32)
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\" + productName + @"\" + product);
                        }
                        else if (m_MachineOSBits == OSBits.Platform.X64)
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\WOW6432Node\" + productName + @"\" + product);
                        }
                        else
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\" + productName + @"\" + product);
                        }
                    }
                }
                else
                {
                    if (m_MachineOSBits == OSBits.Platform.x32)
                    {
                        oldkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\NWServiceRB");
                    }
                    else if (m_MachineOSBits == OSBits.Platform.X64)
                    {
                        oldkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\NWServiceRB");
                    }
                    else
                    {
                        oldkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\NWServiceRB");
                    }

                    if (oldkey != null)
                    {
                        if (m_MachineOSBits == OSBits.Platform.x32)
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\NWServiceRB");
                        }
                        else if (m_MachineOSBits == OSBits.Platform.X64)
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\WOW6432Node\NWServiceRB");
                        }
                        else
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\NWServiceRB");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Exception: Couldn't delete subkey tree NWServiceRB\\" + productName + "\\" + product + " or " + e.ToString());
            }
        }

        #region Database connection functions

        /// <summary>
        /// Connects to master and reports whether sysdatabases has a row for databaseName. A
        /// SqlException is rethrown as an Exception carrying the GetText20 message, with the
        /// original kept as inner exception. Other exceptions pass through unchanged. The reader
        /// and connection are closed in finally on every path.
        /// </summary>
        public static bool DatabaseExists(string server, string databaseName, bool bIntegrated, string username, string password)
        {
            SqlConnection conn = null;
            SqlDataReader rdr = null;
            bool bRetVal = false;

            try
            {
                string connectString;
                try
                {
                    connectString = "data source=" + server + ";";

                    if (bIntegrated)
                    {
                        connectString = connectString + "Integrated Security=SSPI;Initial Catalog=master";
                    }
                    else
                    {
                        connectString = connectString + "Initial Catalog=master;User ID=" + username + ";Password=" + password + ";";
                    }

                    conn = new SqlConnection(connectString);
                    conn.Open();

                    SqlCommand cmd = conn.CreateCommand();

                    cmd.CommandText = "select * from master.dbo.sysdatabases where  (name=@name)";
                    cmd.Parameters.AddWithValue("@name", databaseName);

                    rdr = cmd.ExecuteReader();

                    bRetVal = rdr.HasRows;

                }
                catch (SqlException ex)
                {
                    string msg = string.Format(UiResources.GetText20(), server, ex.Message);
                    throw new Exception(msg, ex);
                }
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
                if (conn != null)
                {
                    conn.Close();
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Only tests that the server accepts a connection to master with these credentials. A
        /// SqlException becomes an Exception with the GetText20 message; the original is not kept
        /// as inner exception.
        /// </summary>
        public static void ConnectSQLServer(string server, bool bIntegrated, string username, string password)
        {
            string connectionString;
            using (SqlConnection conn = new SqlConnection())
            {
                try
                {
                    connectionString = "data source=" + server + ";";
                    if (bIntegrated == true)
                    {
                        connectionString = connectionString + "Integrated Security=SSPI;Initial Catalog=master";
                    }
                    else
                    {
                        connectionString = connectionString + "Initial Catalog=master;User ID=" + username + ";Password=" + password + ";";
                    }

                    conn.ConnectionString = connectionString;

                    conn.Open();
                }
                catch (SqlException ex)
                {
                    string msg = string.Format(UiResources.GetText20(), server, ex.Message);
                    throw new Exception(msg);
                }
            }
        }

        /// <summary>
        /// Always uses Windows integrated security, with no credentials or timeout, unlike
        /// GetDBConnectString.
        /// </summary>
        public static string GetConnectionString(string server, string database)
        {
            return @"data source=" + server + @";database=" + database + @";Integrated Security=SSPI;";
        }

        /// <summary>
        /// Creates the database if needed, runs the schema script, then checks the DBINFO version.
        /// Failures are shown in message boxes rather than thrown, and the method returns nothing.
        /// A SqlException at any step stops the later steps. Exceptions of other types, such as a
        /// missing script file, reach the caller.
        /// </summary>
        public static void CreateDB(string server, string database, string user, string password, bool integratedSecurity,
            string productCode, int productId, int DBVersion)
        {
            bool retVal = true;

            using (SqlConnection conn = new SqlConnection())
            {
                string connectionString;
                try
                {
                    connectionString = "data source=" + server + ";";
                    if (integratedSecurity == true)
                    {
                        connectionString = connectionString + "Integrated Security=SSPI;Initial Catalog=master";
                    }
                    else
                    {
                        connectionString = connectionString + "Initial Catalog=master;User ID=" + user + ";Password=" + password + ";";
                    }

                    conn.ConnectionString = connectionString;
                    conn.Open();
                }
                catch (SqlException ex)
                {
                    string msg = string.Format(UiResources.GetText20(), server, ex.Message);
                    MessageBox.Show(msg, UiResources.GetText91(), MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    retVal = false;
                }

                if (retVal)
                {
                    try
                    {
                        SqlCommand exCmd = conn.CreateCommand();
                        exCmd.CommandText = "select * from master.dbo.sysdatabases where  (name=@name)";
                        exCmd.Parameters.AddWithValue("@name", database);

                        SqlDataReader rdr = exCmd.ExecuteReader();

                        bool bHasRows = rdr.HasRows;
                        rdr.Close();

                        // Only a database missing from sysdatabases gets the two resource commands
                        // built around its name.
                        if (!bHasRows)
                        {
                            exCmd = conn.CreateCommand();
                            exCmd.CommandText = ResourceLookup.GetResourceString(631237077) + database + ResourceLookup.GetResourceString(631237101);
                            exCmd.ExecuteNonQuery();

                            exCmd = conn.CreateCommand();
                            exCmd.CommandText = ResourceLookup.GetResourceString(631237109) + database + ResourceLookup.GetResourceString(631237101);
                            exCmd.ExecuteNonQuery();
                        }
                    }
                    catch (SqlException ex)
                    {
                        string msg = string.Format(UiResources.GetText21(), database, server, ex.Message);
                        MessageBox.Show(msg, UiResources.GetText91(), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        retVal = false;
                    }
                }

                if (retVal)
                {
                    try
                    {
                        SqlCommand exCmd = conn.CreateCommand();
                        // This resource command runs again on every path, before the schema
                        // script, whether or not the database was just created.
                        exCmd.CommandText = ResourceLookup.GetResourceString(631237109) + database + ResourceLookup.GetResourceString(631237101);
                        exCmd.ExecuteNonQuery();

                        CreateDBStructure(conn, productCode);

                        exCmd = conn.CreateCommand();
                        // DBVersion is an int, so it goes into the query as plain digits; for
                        // example, 5 gives "DBVersion=5".
                        exCmd.CommandText = "select * from NwService.DBINFO WHERE DBVersion=" + DBVersion;

                        SqlDataReader rdr = exCmd.ExecuteReader();
                        bool bHasRows = rdr.HasRows;
                        rdr.Close();

                        // Product 6 accepts a DBINFO table without the requested version.
                        if (!bHasRows && productId == 6)
                        {
                            retVal = true;
                            bHasRows = true;
                        }

                        if (!bHasRows)
                        {
                            retVal = false;
                            string sqlVersion = "select * from NwService.DBINFO";

                            SqlDataAdapter da = new SqlDataAdapter();
                            da.SelectCommand = new SqlCommand(sqlVersion, conn);

                            DataSet ds = new DataSet();
                            da.Fill(ds, "DBINFO");
                            DataTable dt = ds.Tables["DBINFO"];

                            DataRow dr = null;
                            if (dt.Rows != null && dt.Rows.Count > 0)
                            {
                                dr = dt.Rows[0];
                            }

                            int currentDBVersion = -1;
                            if (dr != null)
                            {
                                currentDBVersion = Convert.ToInt32(dr["DBVersion"]);
                            }

                            string strToErr = string.Empty;

                            // Only an older stored version produces the message. Requested 5 with
                            // stored 3 shows GetText61; stored 7 or an empty table shows nothing.
                            if (currentDBVersion != -1 && currentDBVersion < DBVersion)
                            {
                                strToErr = string.Format(UiResources.GetText61(), database, server);
                            }

                            if (!String.IsNullOrEmpty(strToErr))
                                MessageBox.Show(strToErr, UiResources.GetText91(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    catch (SqlException ex)
                    {
                        // The message includes the full script path, so the user can find the file
                        // that failed.
                        string scriptPath = GetPathForSQL(productCode);
                        scriptPath = scriptPath + GetScriptName();

                        string msg = string.Format(UiResources.GetText22(), new object[] { database, server, ex.Message, scriptPath });
                        MessageBox.Show(msg, UiResources.GetText91(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        retVal = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as CreateDB, but each failure throws a plain Exception with the localized
        /// message instead of showing a box. The original SqlException is not kept as inner
        /// exception.
        /// </summary>
        public static void CreateDB2(string server, string database, string user, string password, bool integratedSecurity,
            string productCode, int productId, int DBVersion)
        {
            using (SqlConnection conn = new SqlConnection())
            {
                string connectionString;
                try
                {
                    connectionString = "data source=" + server + ";";
                    if (integratedSecurity == true)
                    {
                        connectionString = connectionString + "Integrated Security=SSPI;Initial Catalog=master";
                    }
                    else
                    {
                        connectionString = connectionString + "Initial Catalog=master;User ID=" + user + ";Password=" + password + ";";
                    }

                    conn.ConnectionString = connectionString;
                    conn.Open();
                }
                catch (SqlException ex)
                {
                    string msg = string.Format(UiResources.GetText20(), server, ex.Message);
                    throw new Exception(msg);
                }

                try
                {
                    SqlCommand exCmd = conn.CreateCommand();
                    exCmd.CommandText = "select * from master.dbo.sysdatabases where  (name=@name)";
                    exCmd.Parameters.AddWithValue("@name", database);

                    SqlDataReader rdr = exCmd.ExecuteReader();
                    bool bHasRows = rdr.HasRows;
                    rdr.Close();

                    if (!bHasRows)
                    {
                        exCmd = conn.CreateCommand();
                        exCmd.CommandText = ResourceLookup.GetResourceString(631237077) + database + ResourceLookup.GetResourceString(631237101);
                        exCmd.ExecuteNonQuery();

                        exCmd = conn.CreateCommand();
                        exCmd.CommandText = ResourceLookup.GetResourceString(631237109) + database + ResourceLookup.GetResourceString(631237101);
                        exCmd.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    string msg = string.Format(UiResources.GetText21(), database, server, ex.Message);
                    throw new Exception(msg);
                }

                try
                {
                    SqlCommand exCmd = conn.CreateCommand();
                    exCmd.CommandText = ResourceLookup.GetResourceString(631237109) + database + ResourceLookup.GetResourceString(631237101);
                    exCmd.ExecuteNonQuery();

                    CreateDBStructure(conn, productCode);

                    exCmd = conn.CreateCommand();
                    exCmd.CommandText = "select * from NwService.DBINFO WHERE DBVersion=" + DBVersion;

                    SqlDataReader rdr = exCmd.ExecuteReader();
                    bool bHasRows = rdr.HasRows;
                    rdr.Close();

                    // As in CreateDB, product 6 accepts a missing version row.
                    if (!bHasRows && productId == 6)
                        bHasRows = true;

                    if (!bHasRows)
                    {
                        string sqlVersion = "select * from NwService.DBINFO";

                        SqlDataAdapter da = new SqlDataAdapter();
                        da.SelectCommand = new SqlCommand(sqlVersion, conn);

                        DataSet ds = new DataSet();
                        da.Fill(ds, "DBINFO");
                        DataTable dt = ds.Tables["DBINFO"];

                        DataRow dr = null;
                        if (dt.Rows != null && dt.Rows.Count > 0)
                        {
                            dr = dt.Rows[0];
                        }

                        int currentDBVersion = -1;
                        if (dr != null)
                        {
                            currentDBVersion = Convert.ToInt32(dr["DBVersion"]);
                        }

                        string strToErr = string.Empty;

                        if (currentDBVersion != -1 && currentDBVersion < DBVersion)
                        {
                            strToErr = string.Format(UiResources.GetText61(), database, server);
                        }

                        // This exception is not a SqlException, so the catch below lets it reach
                        // the caller unchanged.
                        if (!string.IsNullOrEmpty(strToErr))
                            throw new Exception(strToErr);
                    }
                }
                catch (SqlException ex)
                {
                    string scriptPath = GetPathForSQL(productCode);
                    scriptPath = scriptPath + GetScriptName();

                    string msg = string.Format(UiResources.GetText22(),
                                         new object[] { database, server, ex.Message, scriptPath });
                    throw new Exception(msg);
                }
            }
        }

        /// <summary>
        /// Derives a machine name from server: an empty server or "." becomes localhost; otherwise
        /// the part before the first backslash or slash is used. For example, "HOST\INST" gives
        /// "HOST" and "\INST" gives localhost. The result starts with "SourceServer=" plus that
        /// name. It continues with originalString from the first semicolon after the SourceServer=
        /// key; text before the key is dropped.
        /// </summary>
        public static string ChangeSRSDependentPath(string server, string originalString)
        {
            string shortMachineName = string.IsNullOrEmpty(server) ? "localhost" : server;

            if (!string.IsNullOrEmpty(shortMachineName))
            {
                if (String.Compare(server, ".", true) == 0)
                {
                    shortMachineName = "localhost";
                }
                else
                {
                    try
                    {
                        string[] nameParts = server.Split(new char[] { '\\', '/' });
                        if (nameParts.Length > 0)
                        {
                            if (string.Compare(nameParts[0], string.Empty, true) == 0)
                            {
                                shortMachineName = "localhost";
                            }
                            else
                            {
                                shortMachineName = nameParts[0];
                            }
                        }
                    }
                    catch
                    {
                        shortMachineName = server;
                    }
                }
            }

            // IndexOf ignores case, so the key is found in any casing; the semicolon search starts
            // inside the key text, which has no semicolon.
            int CutStartPos = originalString.IndexOf("SourceServer=", StringComparison.OrdinalIgnoreCase) + 7;
            int CutEndPos = originalString.IndexOf(";", CutStartPos + 1);
            return String.Format(@"SourceServer={0};{1}", shortMachineName, originalString.Substring(CutEndPos));
        }

        /// <summary>
        /// Connects to master and, if the database exists, drops a procedure, a view and then the
        /// database in one batch. A missing procedure or view raises a SQL error, reported through
        /// the GetText23 message. Connection failures use GetText20. Both are rethrown as plain
        /// Exceptions without the inner exception.
        /// </summary>
        public static void DeleteDb(string server, string database, string user, string password, bool integratedSecurity)
        {
            using (SqlConnection conn = new SqlConnection())
            {
                string connectionString;
                try
                {
                    connectionString = "data source=" + server + ";";
                    if (integratedSecurity == true)
                    {
                        connectionString = connectionString + "Integrated Security=SSPI;Initial Catalog=master";
                    }
                    else
                    {
                        connectionString = connectionString + "Initial Catalog=master;User ID=" + user + ";Password=" + password + ";";
                    }

                    conn.ConnectionString = connectionString;
                    conn.Open();
                }
                catch (SqlException ex)
                {
                    string msg = string.Format(UiResources.GetText20(), server, ex.Message);
                    throw new Exception(msg);
                }

                try
                {
                    SqlCommand exCmd = conn.CreateCommand();
                    exCmd.CommandText = "select * from master.dbo.sysdatabases where  (name=@name)";
                    exCmd.Parameters.AddWithValue("@name", database);

                    SqlDataReader rdr = exCmd.ExecuteReader();
                    bool bHasRows = rdr.HasRows;
                    rdr.Close();

                    if (bHasRows)
                    {
                        exCmd = conn.CreateCommand();
                        // The name is quoted once and reused in all three DROP statements of the
                        // batch.
                        string quotedDatabase = QuoteSqlIdentifier(database);
                        exCmd.CommandText = "DROP PROC " + quotedDatabase + ".dbo.insertNewAccessUser DROP VIEW "
                            + quotedDatabase + ".dbo.users DROP DATABASE " + quotedDatabase + ResourceLookup.GetResourceString(631195496);
                        exCmd.ExecuteNonQuery();
                    }
                }
                catch (SqlException ex)
                {
                    string msg = string.Format(UiResources.GetText23(), database, server, ex.Message);
                    throw new Exception(msg);
                }
            }
        }

        /// <summary>
        /// Wraps name in brackets and doubles each closing bracket; for example, "a]b" gives
        /// "[a]]b]" and null gives "[]".
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        #endregion
    }
}
