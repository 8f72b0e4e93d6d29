/*
 * Wraps Kernel32 GlobalLock, which turns a global memory handle into a pointer, and GlobalUnlock,
 * which releases that lock.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class MemoryLockNative
{
	[DllImport( "Kernel32.dll", EntryPoint = "GlobalLock" )]
	public static extern IntPtr GlobalLock( IntPtr hMem );
	[DllImport( "Kernel32.dll", EntryPoint = "GlobalUnlock" )]
	public static extern bool GlobalUnlock( IntPtr hMem );
}
