/*
 * Static helper behind the web pages. Page_Load and infoPage_Load find labels, a text box and an
 * anchor in the control tree by ID, fill in the build version and license status, and choose what
 * the text box and the back link show. License state lives in the static Reusable fields:
 * Page_Load sets it and ShowLicenseInfo reads it. Reusable also declares Netapi32, advapi32 and
 * kernel32 entry points, and GetLogonError uses LogonUser to turn a credential check into a Win32
 * error code. AuditFile keeps an HTML audit table in memory and rewrites it on Save, while
 * AuditLogger appends XML records. The remaining helpers set file ACLs, pick the IIS worker
 * account from the w3wp.exe version, and search directories for a file.
 */
using System;
using System.Security.Principal;
using System.IO;
using System.Threading;
using System.Web.UI;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.AccessControl;
using System.Reflection;
using System.Xml;

using System.Diagnostics;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Drawing;
using System.Collections.Generic;

namespace PrivaLio
{
	public static class WBPC
	{
		public static class Reusable
		{

			/// <summary>
			/// Sets a user's password at info level 1003, which pairs with the USER_INFO_1003
			/// struct below; the status comes back as a NetAPIStatus.
			/// </summary>
			[DllImport("Netapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
			public extern static NetAPIStatus NetUserSetInfo(
				[MarshalAs(UnmanagedType.LPWStr)]string servername,
				[MarshalAs(UnmanagedType.LPWStr)] string username,
				int level,
				ref USER_INFO_1003 ui,
				ref int error);

			/// <summary>
			/// Unlike NetUserSetInfo, this call needs the old password as well as the new one.
			/// </summary>
			[DllImport("Netapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public extern static WBPC.Reusable.NetAPIStatus NetUserChangePassword(
				[MarshalAs(UnmanagedType.LPWStr)]string domainname,
				[MarshalAs(UnmanagedType.LPWStr)] string username,
				[MarshalAs(UnmanagedType.LPWStr)] string oldpassword,
				[MarshalAs(UnmanagedType.LPWStr)] string newpassword);

			/// <summary>
			/// Takes pointers rather than strings, so callers such as GetLogonError allocate and
			/// free the Unicode buffers themselves. SetLastError lets the failure code be read with
			/// Marshal.GetLastWin32Error.
			/// </summary>
			[DllImport("advapi32.dll", CharSet =CharSet.Unicode, SetLastError = true)]
			public extern static bool LogonUser(IntPtr lpszUsername, IntPtr lpszDomain, IntPtr lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

			[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
			public extern static bool CloseHandle(IntPtr handle);

			/// <summary>
			/// Only the listed codes have names; any other value returned by the native calls still
			/// fits the enum as an unnamed number.
			/// </summary>
			public enum NetAPIStatus
			{
				NERR_Success = 0,
				NERR_Access_Denied = 5,
				NERR_Invalid_Password = 86,
				NERR_InvalidComputer = 2351,
				NERR_NotPrimary = 2226,
				NERR_UserNotFound = 2221,
				NERR_PasswordTooShort = 2245
			}

			/// <summary>
			/// Sequential Unicode layout makes the single string field marshal as the wide-string
			/// pointer expected at level 1003.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
			public struct USER_INFO_1003
			{
				[MarshalAs(UnmanagedType.LPWStr)]
				public string usri1003_password;
			}

			/// <summary>
			/// Static, so it is shared by every request in the application domain.
			/// </summary>
			public static bool m_bFullVersion;
			/// <summary>
			/// Created on the first full-version Page_Load and reused after that.
			/// </summary>
			public static LicenseHelper m_lh;
		}

		public static string productcode;
		public static string productname;
		/// <summary>
		/// Passed to the LicenseHelper constructor; the static constructor gives it a single entry.
		/// </summary>
		public static string[] pcs;
		public static string version;
		/// <summary>
		/// Cleared on each non-postback Page_Load. When both this field and m_password are
		/// non-empty, Page_Load shows them in the changeable box.
		/// </summary>
		private static string m_user;
		private static string m_password;

		/// <summary>
		/// Stays null until a full-version Page_Load creates it.
		/// </summary>
		private static AuditLogger m_logger;

		static WBPC()
		{
			WBPC.productcode = string.Empty;
			WBPC.productname = string.Empty;
			WBPC.pcs = new string[1] { "asp.net" };
			WBPC.version = string.Empty;
			WBPC.m_user = null;
			WBPC.m_password = null;
			WBPC.m_logger = null;
		}

		/// <summary>
		/// One row of the HTML audit table. Raw is set only for rows that failed to parse, and Save
		/// writes such rows back unchanged.
		/// </summary>
		private struct AuditEntry
		{
			public DateTime Time;
			public string UserName;
			public string Action;
			public string Details;
			public string Raw;
		}

		/// <summary>
		/// Holds an audit file in memory as header text, a list of rows and footer text; Save
		/// rebuilds the whole file from these three parts.
		/// </summary>
		private sealed class AuditFile
		{
			private string m_path;
			private string m_headerFormat;
			private string m_footerTemplate;
			private string m_columnsRow;
			private Type m_globalType;
			private string m_header = string.Empty;
			private string m_footer = string.Empty;
			private List<AuditEntry> m_entries = new List<AuditEntry>();
			private IntPtr m_token = WindowsIdentity.GetCurrent().Token;

			public AuditFile(string path, Type globalType)
			{
				m_globalType = globalType;
				m_path = path;
				// Templates come from static string properties found by reflection on globalType.
				// A missing property makes GetProperty return null, and the constructor then
				// throws.
				m_headerFormat = (string)globalType.GetProperty("AuditHeader").GetValue(null, null);
				m_footerTemplate = (string)globalType.GetProperty("AuditFooter").GetValue(null, null);
				m_columnsRow = (string)globalType.GetProperty("AuditColumns").GetValue(null, null);
				if (File.Exists(path))
				{
					StreamReader reader = new StreamReader(path, true);
					string line;
					// The trimmed last line of the header template marks where the header ends in
					// an existing file. For a template "A\r\nB", the marker is "B".
					string lastHeaderLine = Trim(m_headerFormat.Remove(0, m_headerFormat.LastIndexOf("\r\n") + 2));
					// Lines are copied into m_header up to and including the marker line. If the
					// marker never appears, reading stops at end of file.
					do
					{
						line = reader.ReadLine();
						m_header = m_header + line + "\r\n";
					}
					while (line != null && Trim(line) != lastHeaderLine);
					// The line after the marker is kept in the header as the column row, without
					// parsing.
					m_header = m_header + reader.ReadLine() + "\r\n";
					line = reader.ReadLine();
					// Each non-empty line before the closing table tag becomes an entry.
					while (line != null && Trim(line) != "</table>")
					{
						if (line.Length > 0)
						{
							try
							{
								m_entries.Add(Parse(line));
							}
							catch
							{
								AuditEntry rawEntry = default(AuditEntry);
								rawEntry.Raw = line;
								m_entries.Add(rawEntry);
							}
						}
						line = reader.ReadLine();
					}
					// The closing tag and everything after it become the footer. If the file has
					// no closing tag, the footer is only a line break.
					m_footer = line + "\r\n" + reader.ReadToEnd();
					reader.Close();
					return;
				}
				// A new file gets the header template formatted with an empty placeholder. Nothing
				// reaches the disk until Save runs.
				m_header = string.Format(m_headerFormat, string.Empty) + "\r\n" + m_columnsRow + "\r\n";
				m_footer = m_footerTemplate;
			}

			/// <summary>
			/// Saving in the finalizer writes pending entries even without an explicit Save, at a
			/// time chosen by the garbage collector.
			/// </summary>
			~AuditFile()
			{
				Save();
			}

			public void Save()
			{
				FileSecurity security = null;
				try
				{
					// The existing ACL is captured before the file is overwritten and reapplied
					// afterwards, on failure as well.
					security = File.Exists(m_path) ? File.GetAccessControl(m_path) : null;
					StreamWriter writer = File.CreateText(m_path);
					writer.Write(m_header);
					foreach (AuditEntry entry in m_entries)
					{
						if (entry.Raw != null)
						{
							writer.WriteLine(entry.Raw);
							continue;
						}
						// Each field is HTML-encoded, so Parse can recover it with HtmlDecode; for
						// example, a user name containing "<" is stored as "&lt;".
						writer.WriteLine(string.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
							HttpUtility.HtmlEncode(entry.Time.ToString()), HttpUtility.HtmlEncode(entry.UserName),
							HttpUtility.HtmlEncode(entry.Action), HttpUtility.HtmlEncode(entry.Details)));
					}
					writer.Write(m_footer);
					writer.Close();
					if (security != null)
					{
						File.SetAccessControl(m_path, security);
					}
				}
				catch (Exception ex)
				{
					if (security != null)
					{
						File.SetAccessControl(m_path, security);
					}
					// Failures are only traced, and the caller is not told.
					Trace.TraceError(ex.Message);
				}
			}

			/// <summary>
			/// New entries stay in memory until Save or finalization.
			/// </summary>
			public void Add(DateTime time, string userName, string action, string details)
			{
				AuditEntry entry;
				entry.Time = time;
				entry.UserName = userName;
				entry.Action = action;
				entry.Details = details;
				entry.Raw = null;
				m_entries.Add(entry);
			}

			private AuditEntry Parse(string line)
			{
				AuditEntry entry = default(AuditEntry);
				string trimmed = Trim(line);
				// Splitting "<tr><td>t</td><td>u</td><td>a</td><td>d</td></tr>" yields t, u, a, d.
				// Empty cells are removed, so a row with one gives fewer than four parts; indexing
				// then throws, and the constructor keeps the line raw.
				string[] parts = trimmed.Split(new string[] { "<tr><td>", "</td><td>", "</td></tr>" }, StringSplitOptions.RemoveEmptyEntries);
				// An unreadable time leaves Time at DateTime.MinValue instead of failing.
				DateTime.TryParse(HttpUtility.HtmlDecode(parts[0]), out entry.Time);
				entry.UserName = HttpUtility.HtmlDecode(parts[1]);
				entry.Action = HttpUtility.HtmlDecode(parts[2]);
				entry.Details = HttpUtility.HtmlDecode(parts[3]);
				return entry;
			}

			/// <summary>
			/// Strips only tabs and spaces; null and empty input come back unchanged.
			/// </summary>
			private string Trim(string text)
			{
				if (string.IsNullOrEmpty(text))
				{
					return text;
				}
				return text.TrimStart('\t', ' ').TrimEnd('\t', ' ');
			}
		}

		/// <summary>
		/// Appends Record elements under an Audit root. Each Write loads, changes and saves the
		/// whole file.
		/// </summary>
		private sealed class AuditLogger
		{
			private string m_fileName;

			public AuditLogger(string fileName)
			{
				m_fileName = fileName;
			}

			private XmlElement CreateRecord(XmlDocument document, DateTime time, string userName, string action, string details)
			{
				XmlElement record = document.CreateElement("Record");
				record.SetAttribute("Time", time.ToString());
				record.SetAttribute("User", userName);
				record.SetAttribute("Action", action);
				record.SetAttribute("Details", details);
				return record;
			}

			public void Write(string userName, string action, string details)
			{
				XmlDocument document = new XmlDocument();
				// With a null resolver, the loader does not fetch external resources that the file
				// references.
				document.XmlResolver = null;
				if (File.Exists(m_fileName))
				{
					document.Load(m_fileName);
				}
				else
				{
					// A missing file starts from an empty Audit root, and the Save below creates
					// it.
					document.LoadXml("<Audit />");
				}
				XmlElement record = CreateRecord(document, DateTime.Now, userName, action, details);
				document.DocumentElement.AppendChild(record);
				document.Save(m_fileName);
			}
		}

		/// <summary>
		/// Checks every direct child's ID before descending into any child. It then recurses child
		/// by child and returns the first match, or null if none is found.
		/// </summary>
		private static object FindControl(ControlCollection a, string b)
		{
			object result = null;
			foreach (Control control in a)
			{
				if (control.ID != null && control.ID == b)
				{
					return control;
				}
			}
			foreach (Control control2 in a)
			{
				if ((result = WBPC.FindControl(control2.Controls, b)) != null)
				{
					break;
				}
			}
			return result;
		}

		public static void Page_Load(object sender, EventArgs e, Page Page, Type TResource)
		{
			// The first request for a page clears the stored credentials; postbacks keep them.
			if (!Page.IsPostBack)
			{
				WBPC.m_user = null;
				WBPC.m_password = null;
			}
			WBPC.Reusable.m_bFullVersion = AD_Utils.IsFullVersion(WBPC.productcode);
			if (WBPC.Reusable.m_bFullVersion && WBPC.Reusable.m_lh == null)
			{
				WBPC.Reusable.m_lh = new LicenseHelper(WBPC.productcode, WBPC.productname, WBPC.pcs, false, WBPC.Reusable.m_bFullVersion);
				WBPC.Reusable.m_lh.GetLicense();
			}
			// A control of a different type makes the cast throw, and a missing control fails at
			// its first use.
			Label label = (Label)WBPC.FindControl(Page.Controls, "LicExpires");
			Label label2 = (Label)WBPC.FindControl(Page.Controls, "BuildLabel");
			TextBox textBox = (TextBox)WBPC.FindControl(Page.Controls, "changeable");
			label2.Text = WBPC.version;
			if (WBPC.m_logger == null)
			{
				// Points to Audit.xml in the application's App_Data folder. In the free version
				// the logger stays null, and a later full-version load creates it.
				WBPC.m_logger = WBPC.Reusable.m_bFullVersion ? new WBPC.AuditLogger(HttpContext.Current.Server.MapPath("App_Data\\Audit.xml")) : null;
			}
			WBPC.ShowLicenseInfo(label, label2);
			// Only an empty box is filled, so text already in the box survives a postback.
			if (string.IsNullOrEmpty(textBox.Text))
			{
				if (string.IsNullOrEmpty(WBPC.m_user) || string.IsNullOrEmpty(WBPC.m_password))
				{
					textBox.Text = Page.User.Identity.Name;
					return;
				}
				textBox.Text = WBPC.m_user + "\\" + WBPC.m_password;
			}
		}

		public static void infoPage_Load(object sender, EventArgs e, Page Page)
		{
			Label label = (Label)WBPC.FindControl(Page.Controls, "LicExpires");
			Label label2 = (Label)WBPC.FindControl(Page.Controls, "BuildLabel");
			Label label3 = (Label)WBPC.FindControl(Page.Controls, "currentUser");
			HtmlAnchor htmlAnchor = (HtmlAnchor)WBPC.FindControl(Page.Controls, "gobackurl");
			htmlAnchor.Focus();
			label2.Text = WBPC.version;
			WBPC.ShowLicenseInfo(label, label2);
			// Session values are used without null checks; a missing EvalEnded entry makes the
			// bool unboxing throw.
			label3.Text = HttpUtility.HtmlEncode((string)Page.Session["UserLoggedName"]);
			if ((bool)Page.Session["EvalEnded"])
			{
				htmlAnchor.HRef = "javascript:history.back()";
				htmlAnchor.InnerText = "Back";
				return;
			}
			htmlAnchor.HRef = "Main.aspx";
			htmlAnchor.InnerText = "BackToMainPage";
		}

		/// <summary>
		/// Returns 0 when LogonUser accepts the credentials, otherwise the Win32 error code, which
		/// is also traced. The arguments a, b and c are passed as user name, domain and password.
		/// </summary>
		private static int GetLogonError(string a, string b, string c)
		{
			IntPtr zero = new IntPtr(0);
			IntPtr ptr = Marshal.StringToHGlobalUni(a);
			IntPtr ptr2 = Marshal.StringToHGlobalUni(b);
			IntPtr ptr3 = Marshal.StringToHGlobalUni(c);
			int num = 0;
			if (!WBPC.Reusable.LogonUser(ptr, ptr2, ptr3, 3, 0, ref zero))
			{
				num = Marshal.GetLastWin32Error();
				Trace.TraceError(new Win32Exception(num).Message);
			}
			// A token obtained on success is closed at once; only the error code is kept.
			if (zero != IntPtr.Zero)
			{
				WBPC.Reusable.CloseHandle(zero);
			}
			// ZeroFree clears the unmanaged copies before freeing them.
			Marshal.ZeroFreeGlobalAllocUnicode(ptr);
			Marshal.ZeroFreeGlobalAllocUnicode(ptr2);
			Marshal.ZeroFreeGlobalAllocUnicode(ptr3);
			return num;
		}

		/// <summary>
		/// Any exception, such as a null m_lh or a control that is not a Label, is swallowed,
		/// leaving the labels as they stand at that point.
		/// </summary>
		private static void ShowLicenseInfo(Control a, Control b)
		{
			try
			{
				Label licenseLabel = (Label)a;
				Label buildLabel = (Label)b;
				if (WBPC.Reusable.m_bFullVersion)
				{
					int daysLeft = WBPC.Reusable.m_lh.GetDaysLicenseLeft();
					bool show = false;
					string text = string.Empty;
					if (WBPC.Reusable.m_lh.IsEval())
					{
						text = string.Format(LicenseMessages.EvaluationDaysLeft(), daysLeft);
						show = true;
					}
					else
					{
						int supportDaysLeft = WBPC.Reusable.m_lh.GetDaysSupportLeft();
						// License days take priority, so a support warning shows only when at
						// least 30 license days remain. For example, daysLeft 10 gives
						// LicenseDaysLeft with 10, and daysLeft 0 gives LicenseExpired.
						if (daysLeft < 30)
						{
							text = daysLeft < 1 ? LicenseMessages.LicenseExpired() : string.Format(LicenseMessages.LicenseDaysLeft(), daysLeft.ToString());
							show = true;
						}
						else if (supportDaysLeft < 30)
						{
							// supportDaysLeft 1 gives SupportEndsSoon, 0 or less gives
							// SupportExpired with the product name, and 2 to 29 gives
							// SupportDaysLeft. The text starts with a line break.
							text = Environment.NewLine + (supportDaysLeft <= 1
								? (supportDaysLeft > 0 ? LicenseMessages.SupportEndsSoon() : string.Format(LicenseMessages.SupportExpired(), WBPC.productname))
								: string.Format(LicenseMessages.SupportDaysLeft(), supportDaysLeft.ToString()));
							show = true;
						}
					}
					if (show)
					{
						licenseLabel.ForeColor = Color.Red;
						licenseLabel.Text = text;
						licenseLabel.Visible = true;
					}
					else
					{
						licenseLabel.Visible = false;
					}
					// The edition suffix is appended whether or not a warning is shown.
					buildLabel.Text += " (Full version)";
				}
				else
				{
					buildLabel.Text += " (Free version)";
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Protects the ACL without keeping inherited entries. It grants full control to NETWORK
		/// SERVICE, TrustedInstaller and the current user, and read access to the getIISAccount
		/// account. If adding a rule throws, the remaining rules are skipped, but the rules added
		/// so far are still applied.
		/// </summary>
		public static void setFileAccessSecurity(string fileName)
		{
			FileSecurity fileSecurity = new FileSecurity();
			string iISAccount = WBPC.getIISAccount();
			try
			{
				fileSecurity.SetAccessRuleProtection(true, false);
				fileSecurity.AddAccessRule(new FileSystemAccessRule("NT AUTHORITY\\NETWORK SERVICE", FileSystemRights.FullControl, AccessControlType.Allow));
				fileSecurity.AddAccessRule(new FileSystemAccessRule("NT Service\\TrustedInstaller", FileSystemRights.FullControl, AccessControlType.Allow));
				fileSecurity.AddAccessRule(new FileSystemAccessRule(iISAccount, FileSystemRights.Read, AccessControlType.Allow));
				fileSecurity.AddAccessRule(new FileSystemAccessRule(Environment.UserName, FileSystemRights.FullControl, AccessControlType.Allow));
			}
			catch {}
			File.SetAccessControl(fileName, fileSecurity);
		}

		[Obsolete("Use class WinUserHelper with user Network Service")]
		public static string getIISAccount()
		{
			// Defaults to the IIS_IUSRS group. Only a w3wp.exe with major version 5 switches the
			// result to ASPNET, and any lookup error keeps the default.
			string result = "BUILTIN\\IIS_IUSRS";
			try
			{
				int iISVersion = WBPC.getIISVersion();
				if (iISVersion == 5)
				{
					result = "ASPNET";
				}
			}
			catch {}

			return result;
		}

		/// <summary>
		/// Reads the major file version of w3wp.exe in the system directory's InetSrv folder. A
		/// missing file rethrows FileNotFoundException.
		/// </summary>
		public static int getIISVersion()
		{
			int fileMajorPart;
			try
			{
				string systemDirectory = Environment.SystemDirectory;
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(systemDirectory + "\\InetSrv\\W3WP.exe");
				fileMajorPart = versionInfo.FileMajorPart;
			}
			catch (FileNotFoundException ex)
			{
				throw ex;
			}
			return fileMajorPart;
		}

		/// <summary>
		/// Depth-limited search that checks dir first, then subdirectories in order, and stops at
		/// the first path found; it returns an empty string otherwise. Depth 1 checks only dir, and
		/// depth 2 also checks its direct subdirectories.
		/// </summary>
		public static string FindFile(string dir, string file, int depth)
		{
			string path = string.Empty;
			if (File.Exists(Path.Combine(dir, file)))
			{
				return Path.Combine(dir, file);
			}
			depth--;
			string[] directories = Directory.GetDirectories(dir);
			path = string.Empty;
			for (int i = 0; i < directories.Length; i++)
			{
				if (string.IsNullOrEmpty(path) && depth > 0)
				{
					path = FindFile(directories[i], file, depth);
				}
			}
			return path;
		}
	}
}
