using System;
using System.Runtime.InteropServices;

namespace PrivaLio.Audit
{
	/// <summary>
	/// Base of the LSA policy classes: frees LSA memory and turns NTSTATUS into Win32 errors.
	/// </summary>
	public class Policy
	{
		[DllImport("advapi32.dll")]
		protected static extern uint LsaFreeMemory(IntPtr buffer);

		[DllImport("advapi32.dll")]
		protected static extern int LsaNtStatusToWinError(uint status);
	}

	/// <summary>
	/// POLICY_AUDIT_EVENT_* options of an audit category or subcategory.
	/// </summary>
	[Flags]
	public enum AuditEventOption : uint
	{
		Success = 0x00000001,
		Failure = 0x00000002
	}
}
