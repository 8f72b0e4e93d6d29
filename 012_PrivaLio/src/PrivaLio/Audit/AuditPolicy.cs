/*
 * Reads the system's audit policy for each subcategory through the advapi32 audit functions and
 * reports it keyed by a local enumeration. The constructor fills a case-insensitive map from GUID
 * text to enum value. GetSubauditEventTypeInformation lists every subcategory GUID, queries the
 * policy for all of them in one call, and translates each returned record through that map,
 * dropping GUIDs the map does not hold. CheckSubauditState builds on that query to test one
 * subcategory against a set of option flags. Native buffers and the pinned array are released in a
 * finally block whether the query succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace PrivaLio.Audit
{
	/// <summary>
	/// Class of function & structure for support audit policy manipilatiion
	/// </summary>
	public class AuditPolicy : Policy
	{
		/// <summary>
		/// Subaudit event type type
		/// </summary>
		public enum SubauditEventType
		{
			System_SecurityStateChange,
			System_SecuritySubsystemExtension,
			System_Integrity,
			System_IPSecDriverEvents,
			System_Others,

			Logon_Logon,
			Logon_Logoff,
			Logon_AccountLockout,
			Logon_IPSecMainMode,
			Logon_IPSecQuickMode,
			Logon_IPSecUserMode,
			Logon_SpecialLogon,
			Logon_Others,

			ObjectAccess_FileSystem,
			ObjectAccess_Registry,
			ObjectAccess_Kernel,
			ObjectAccess_Sam,
			ObjectAccess_CertificationServices,
			ObjectAccess_ApplicationGenerated,
			ObjectAccess_Handle,
			ObjectAccess_Share,
			ObjectAccess_FirewallPacketDrops,
			ObjectAccess_FirewallConnection,
			ObjectAccess_Other,

			PrivilegeUse_Sensitive,
			PrivilegeUse_NonSensitive,
			PrivilegeUse_Others,

			DetailedTracking_ProcessCreation,
			DetailedTracking_ProcessTermination,
			DetailedTracking_DpapiActivity,
			DetailedTracking_RpcCall,

			PolicyChange_AuditPolicy,
			PolicyChange_AuthenticationPolicy,
			PolicyChange_AuthorizationPolicy,
			PolicyChange_MpsscvRulePolicy,
			PolicyChange_WfpIPSecPolicy,
			PolicyChange_Others,

			AccountManagement_UserAccount,
			AccountManagement_ComputerAccount,
			AccountManagement_SecurityGroup,
			AccountManagement_DistributionGroup,
			AccountManagement_ApplicationGroup,
			AccountManagement_Others,

			DSAccess_DSAccess,
			DsAccess_AdAuditChanges,

			Ds_Replication,
			Ds_DetailedReplication,

			AccountLogon_CredentialValidation,
			AccountLogon_Kerberos,
			AccountLogon_Others,
			AccountLogon_KerbCredentialValidation,

			Logon_NPS,
			/// <summary>
			/// GetSubauditEventTypeByGUID returns this for a GUID absent from dicGUID. It has no
			/// GUID of its own, and GetSubauditEventTypeInformation filters it out, so it never
			/// appears as a result key.
			/// </summary>
			IncorrectGUID
		}

		/// <summary>
		/// Field order and sizes must match the native record returned by AuditQuerySystemPolicy.
		/// Sequential layout keeps the declared order, so PtrToStructure finds the subcategory
		/// GUID, the option flags and the category GUID at the right offsets. SizeOf of this struct
		/// is also used as the stride between records.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct AuditRecord
		{
			public Guid SubCategoryGuid;
			public AuditEventOption AuditingInformation;
			public Guid CategoryGuid;
		}

		/// <summary>
		/// Lookups use the braced text from Guid.ToString("B"), and keys are compared without
		/// regard to case.
		/// </summary>
		private Dictionary<string, SubauditEventType> dicGUID;

		/// <summary>
		/// Builds the GUID map once per instance, so every lookup made by the query methods sees
		/// the full table.
		/// </summary>
		public AuditPolicy()
		{
			InitGUIDtoEnumCorrespond();
		}

		/// <summary>
		/// IntPtr.Zero as the category with RetrieveAllSubCategories set to true asks for the
		/// subcategories of every category. The GUID array comes back in a buffer that must be
		/// released with AuditFree.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		static extern bool AuditEnumerateSubCategories(IntPtr AuditCategoryGuid, bool RetrieveAllSubCategories,	out IntPtr pAuditSubCategoryGuids, ref UInt32 countReturned);

		/// <summary>
		/// Takes a pointer to PolicyCount contiguous GUIDs and returns one allocated buffer holding
		/// one policy record per GUID.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		static extern bool AuditQuerySystemPolicy(IntPtr pSubCategoryGuids, uint PolicyCount, out IntPtr pAuditPolicy);

		[DllImport("advapi32.dll", SetLastError = true)]
		static extern void AuditFree(IntPtr pDsptrbuffer);

		/// <summary>
		/// Retrieves all subcategory audit policy 
		/// </summary>
		/// <returns>Dictionary of subcategory of audit event types as a key and system "Audit Base" parameters as a value. </returns>
		public Dictionary<SubauditEventType, AuditEventOption> GetSubauditEventTypeInformation()
		{
			UInt32 count = 0;
			// A default handle is unallocated, so the finally block can test IsAllocated even if
			// enumeration throws before the array is pinned.
			GCHandle guidArrayHandle = new GCHandle();
			Dictionary<SubauditEventType, AuditEventOption> dicSubAuditEventResults = new Dictionary<SubauditEventType, AuditEventOption>();
			IntPtr infoArrayPtr = IntPtr.Zero;
			IntPtr pSubCategoryGuids = IntPtr.Zero;

			try
			{
				// SetLastError = true lets GetHRForLastWin32Error turn the Win32 error into an
				// HRESULT. ThrowExceptionForHR then raises the matching exception, which the catch
				// below wraps.
				if (!(AuditEnumerateSubCategories(IntPtr.Zero, true, out pSubCategoryGuids, ref count)))
				{
					Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
				}

				// Copy the byte array to a new array of Guid.
				Guid[] guidArray = new Guid[count];
				for (int i = 0; i < count; i++)
				{
					// GUID i is read at byte offset i * 16, the size of a Guid. For count = 3 the
					// reads start at offsets 0, 16 and 32.
					guidArray[i] = (Guid)Marshal.PtrToStructure(new IntPtr(pSubCategoryGuids.ToInt64() + i * Marshal.SizeOf(typeof(Guid))), typeof(Guid));
				}

				// Pinned so the garbage collector cannot move the managed array while
				// AuditQuerySystemPolicy reads it through the raw address.
				guidArrayHandle = GCHandle.Alloc(guidArray, GCHandleType.Pinned);

				// Passes the same count, so the returned buffer holds count records in the same
				// order as guidArray.
				if (!(AuditQuerySystemPolicy(guidArrayHandle.AddrOfPinnedObject(), count, out infoArrayPtr)))
				{
					Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
				}

				// In the unmanaged API, the structures returned as an array of structures
				//   beginning with the first structure immediately after the returned PVOID.
				// So, this loop accesses the native memory as individual structures.
				for (long nativeArrayIterator = 0; nativeArrayIterator < count; nativeArrayIterator++)
				{
					// Record n starts n * SizeOf(AuditRecord) bytes past the returned pointer. The
					// offset is computed in 64-bit arithmetic before it is wrapped in an IntPtr.
					AuditRecord info = (AuditRecord)Marshal.PtrToStructure(new IntPtr(infoArrayPtr.ToInt64() + nativeArrayIterator * Marshal.SizeOf(typeof(AuditRecord))), typeof(AuditRecord));

					SubauditEventType res = GetSubauditEventTypeByGUID(info.SubCategoryGuid);
					// Unknown GUIDs are skipped rather than treated as failure. Because of the
					// indexer assignment, a repeated subcategory keeps the last record read.
					if (res != SubauditEventType.IncorrectGUID)
						dicSubAuditEventResults[res] = info.AuditingInformation;
				}

				return dicSubAuditEventResults;
			}
			catch (Exception ex)
			{
				// Logs the full exception text before rethrowing a wrapper whose message is
				// prefixed with the method name; the original is kept as InnerException.
				Trace.TraceError(ex.ToString());
				throw new Exception("Can not GetSubauditEventTypeInformation. " + ex.Message, ex);
			}
			finally
			{
				// Cleanup runs on success and on failure. Each resource is released only if it was
				// acquired, so a failure at any step frees nothing that was never allocated.
				if (guidArrayHandle.IsAllocated)
				{
					guidArrayHandle.Free();
				}
				if (infoArrayPtr != IntPtr.Zero)
				{
					AuditFree(infoArrayPtr);
				}
				if (pSubCategoryGuids != IntPtr.Zero)
				{
					AuditFree(pSubCategoryGuids);
				}

			}			
		}

		/// <summary>
		/// Checks the correspondence between subcategory audit event and "Audit Base" parameter  
		/// </summary>
		/// <param name="auditType">Audit type of the policy</param>
		/// <param name="state">state of subaudit</param>
		/// <returns>Returns true, if subcategory type correspond to the audit mode.</returns>
		public bool CheckSubauditState(SubauditEventType auditType, AuditEventOption state)
		{
			// Runs a full native query on every call. A subcategory missing from the result,
			// because its GUID is unknown or it was not returned, gives false.
			var resultCollection = GetSubauditEventTypeInformation();
			// Bitwise test that is true only when every flag in state is also set in the stored
			// value. With stored 3 and state 1, 3 & 1 = 1 equals 1, so the result is true. With
			// stored 1 and state 3, 1 & 3 = 1 differs from 3, so the result is false. A state of 0
			// passes for any subcategory that is present.
			if (resultCollection.ContainsKey(auditType) && (resultCollection[auditType] & state) == state)
				return true;
			return false;
		}

		/// <summary>
		/// Gets SubAuditEvent by its GUID
		/// </summary>
		/// <param name="guid">Subaudit GUID</param>
		/// <returns><code>SubAuditEvent</code></returns>
		private SubauditEventType GetSubauditEventTypeByGUID(Guid guid)
		{
			// The key is the braced text form of the GUID.
			string guidStr = guid.ToString("B");
			// ToString("B") yields lowercase hex, while many keys in the table are written in
			// uppercase; the OrdinalIgnoreCase comparer lets them match.
			if (dicGUID.ContainsKey(guidStr))
				return dicGUID[guidStr];
			return SubauditEventType.IncorrectGUID;
		}


		private void InitGUIDtoEnumCorrespond()
		{
			// The comparer chosen here makes the mixed-case keys below match. Because indexer
			// assignment is used, a repeated key would overwrite the earlier value without error.
			dicGUID = new Dictionary<string, SubauditEventType>(StringComparer.OrdinalIgnoreCase);
			// System
			dicGUID["{69979850-797a-11d9-bed3-505054503030}"] = SubauditEventType.System_SecurityStateChange;
			dicGUID["{69979851-797a-11d9-bed3-505054503030}"] = SubauditEventType.System_SecuritySubsystemExtension;
			dicGUID["{69979852-797a-11d9-bed3-505054503030}"] = SubauditEventType.System_Integrity;
			dicGUID["{6997984E-797a-11d9-bed3-505054503030}"] = SubauditEventType.System_IPSecDriverEvents;
			dicGUID["{6997984F-797a-11d9-bed3-505054503030}"] = SubauditEventType.System_Others;

			// Logon/Logoff
			dicGUID["{69979841-797a-11d9-bed3-505054503030}"] = SubauditEventType.Logon_Logon;
			dicGUID["{69979842-797a-11d9-bed3-505054503030}"] = SubauditEventType.Logon_Logoff;
			dicGUID["{69979843-797a-11d9-bed3-505054503030}"] = SubauditEventType.Logon_AccountLockout;
			dicGUID["{69979844-797a-11d9-bed3-505054503030}"] = SubauditEventType.Logon_IPSecMainMode;
			dicGUID["{69979845-797a-11d9-bed3-505054503030}"] = SubauditEventType.Logon_IPSecQuickMode;
			dicGUID["{69979846-797a-11d9-bed3-505054503030}"] = SubauditEventType.Logon_IPSecUserMode;
			dicGUID["{69979847-797a-11d9-bed3-505054503030}"] = SubauditEventType.Logon_SpecialLogon;
			dicGUID["{69979849-797a-11d9-bed3-505054503030}"] = SubauditEventType.Logon_Others;
			dicGUID["{0CCE9249-69AE-11D9-BED3-505054503030}"] = SubauditEventType.Logon_NPS;

			// ObjectAccess
			dicGUID["{6997984A-797a-11d9-bed3-505054503030}"] = SubauditEventType.ObjectAccess_FileSystem;
			dicGUID["{6997984B-797a-11d9-bed3-505054503030}"] = SubauditEventType.ObjectAccess_Registry;
			dicGUID["{6997984C-797a-11d9-bed3-505054503030}"] = SubauditEventType.ObjectAccess_Kernel;
			dicGUID["{6997984D-797a-11d9-bed3-505054503030}"] = SubauditEventType.ObjectAccess_Sam;
			dicGUID["{0CCE9221-69AE-11D9-BED3-505054503030}"] = SubauditEventType.ObjectAccess_CertificationServices;
			dicGUID["{0CCE9222-69AE-11D9-BED3-505054503030}"] = SubauditEventType.ObjectAccess_ApplicationGenerated;
			dicGUID["{0CCE9223-69AE-11D9-BED3-505054503030}"] = SubauditEventType.ObjectAccess_Handle;
			dicGUID["{0CCE9224-69AE-11D9-BED3-505054503030}"] = SubauditEventType.ObjectAccess_Share;
			dicGUID["{0CCE9225-69AE-11D9-BED3-505054503030}"] = SubauditEventType.ObjectAccess_FirewallPacketDrops;
			dicGUID["{0CCE9226-69AE-11D9-BED3-505054503030}"] = SubauditEventType.ObjectAccess_FirewallConnection;
			dicGUID["{0CCE9227-69AE-11D9-BED3-505054503030}"] = SubauditEventType.ObjectAccess_Other;

			// Privilege Use
			dicGUID["{0CCE9228-69AE-11D9-BED3-505054503030}"] = SubauditEventType.PrivilegeUse_Sensitive;
			dicGUID["{0CCE9229-69AE-11D9-BED3-505054503030}"] = SubauditEventType.PrivilegeUse_NonSensitive;
			dicGUID["{0CCE922A-69AE-11D9-BED3-505054503030}"] = SubauditEventType.PrivilegeUse_Others;

			// DetailedTracking
			dicGUID["{0CCE922B-69AE-11D9-BED3-505054503030}"] = SubauditEventType.DetailedTracking_ProcessCreation;
			dicGUID["{0CCE922C-69AE-11D9-BED3-505054503030}"] = SubauditEventType.DetailedTracking_ProcessTermination;
			dicGUID["{0CCE922D-69AE-11D9-BED3-505054503030}"] = SubauditEventType.DetailedTracking_DpapiActivity;
			dicGUID["{0CCE922E-69AE-11D9-BED3-505054503030}"] = SubauditEventType.DetailedTracking_RpcCall;

			// Policy Change
			dicGUID["{0CCE922F-69AE-11D9-BED3-505054503030}"] = SubauditEventType.PolicyChange_AuditPolicy;
			dicGUID["{0CCE9230-69AE-11D9-BED3-505054503030}"] = SubauditEventType.PolicyChange_AuthenticationPolicy;
			dicGUID["{0CCE9231-69AE-11D9-BED3-505054503030}"] = SubauditEventType.PolicyChange_AuthorizationPolicy;
			dicGUID["{0CCE9232-69AE-11D9-BED3-505054503030}"] = SubauditEventType.PolicyChange_MpsscvRulePolicy;
			dicGUID["{0CCE9233-69AE-11D9-BED3-505054503030}"] = SubauditEventType.PolicyChange_WfpIPSecPolicy;
			dicGUID["{0CCE9234-69AE-11D9-BED3-505054503030}"] = SubauditEventType.PolicyChange_Others;

			// Account Management
			dicGUID["{0CCE9235-69AE-11D9-BED3-505054503030}"] = SubauditEventType.AccountManagement_UserAccount;
			dicGUID["{0CCE9236-69AE-11D9-BED3-505054503030}"] = SubauditEventType.AccountManagement_ComputerAccount;
			dicGUID["{0CCE9237-69AE-11D9-BED3-505054503030}"] = SubauditEventType.AccountManagement_SecurityGroup;
			dicGUID["{0CCE9238-69AE-11D9-BED3-505054503030}"] = SubauditEventType.AccountManagement_DistributionGroup;
			dicGUID["{0CCE9239-69AE-11D9-BED3-505054503030}"] = SubauditEventType.AccountManagement_ApplicationGroup;
			dicGUID["{0CCE923A-69AE-11D9-BED3-505054503030}"] = SubauditEventType.AccountManagement_Others;

			//// DS Access
			dicGUID["{0CCE923B-69AE-11D9-BED3-505054503030}"] = SubauditEventType.DSAccess_DSAccess;
			dicGUID["{0CCE923C-69AE-11D9-BED3-505054503030}"] = SubauditEventType.DsAccess_AdAuditChanges;
			dicGUID["{0CCE923D-69AE-11D9-BED3-505054503030}"] = SubauditEventType.Ds_Replication;
			dicGUID["{0CCE923E-69AE-11D9-BED3-505054503030}"] = SubauditEventType.Ds_DetailedReplication;

			// Account Logon
			dicGUID["{0CCE923F-69AE-11D9-BED3-505054503030}"] = SubauditEventType.AccountLogon_CredentialValidation;
			dicGUID["{0CCE9240-69AE-11D9-BED3-505054503030}"] = SubauditEventType.AccountLogon_Kerberos;
			dicGUID["{0CCE9241-69AE-11D9-BED3-505054503030}"] = SubauditEventType.AccountLogon_Others;
			dicGUID["{0CCE9242-69AE-11D9-BED3-505054503030}"] = SubauditEventType.AccountLogon_KerbCredentialValidation;
		}
	}
}
