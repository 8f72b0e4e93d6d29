/*
 * Two interop structs: SheetPageData pins each field to a fixed byte offset with 8-byte steps for
 * pointers, and NamedStringRecord holds wide strings in declaration order.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout( LayoutKind.Explicit, Pack = 8 )]
internal struct SheetPageData
{
	[FieldOffset( 0 )]
	public UInt32 Size;

	[FieldOffset( 4 )]
	public UInt32 Flags;
	[FieldOffset( 8 )]
	public IntPtr Instance;
	[FieldOffset( 16 )]
	public IntPtr Icon;
	[FieldOffset( 24 )]
	public IntPtr Reserved;
	[FieldOffset( 32 )]
	public String Title;
	/// <summary>
	/// StartPage fills only four of the eight bytes before offset 48.
	/// </summary>
	[FieldOffset( 40 )]
	public UInt32 StartPage;
	[FieldOffset( 48 )]
	public String HeaderTitle;
	[FieldOffset( 56 )]
	public IntPtr HeaderIcon;
	[FieldOffset( 64 )]
	public IntPtr Callback;
	[FieldOffset( 72 )]
	public IntPtr ProcRef;
	[FieldOffset( 80 )]
	public IntPtr UserData;
	[FieldOffset( 88 )]
	public IntPtr Context;
}

[StructLayout( LayoutKind.Sequential,
	CharSet = CharSet.Auto )]
internal struct NamedStringRecord
{
	/// <summary>
	/// The explicit LPWStr overrides CharSet.Auto, so these strings are always passed as UTF-16
	/// pointers.
	/// </summary>
	[MarshalAs( UnmanagedType.LPWStr )]
	public String Name;
	[MarshalAs( UnmanagedType.LPWStr )]
	public String Path;
	[MarshalAs( UnmanagedType.LPWStr )]
	public String Arguments;
	[MarshalAs( UnmanagedType.LPWStr )]
	public String WorkingDirectory;
	public IntPtr Icon;
	public UInt32 Flags;
}
