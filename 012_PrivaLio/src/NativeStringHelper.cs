using System;
using System.Runtime.InteropServices;

/// <summary>
/// Helper for reading native strings.
/// </summary>
internal sealed class NativeStringHelper
{
	/// <summary>
	/// Reads a Unicode string from the pointer and frees its memory.
	/// </summary>
	/// <param name="ptr">Pointer object.</param>
	/// <returns>String read from the pointer.</returns>
	public static string ReadUnicodeStringAndFree(IntPtr ptr)
	{
		// The pointer must come from CoTaskMem allocation; it is freed after reading, so it must
		// not be used or freed again by the caller.
		string resultString = Marshal.PtrToStringUni(ptr);
		Marshal.FreeCoTaskMem(ptr);
		return resultString;
	}
}
