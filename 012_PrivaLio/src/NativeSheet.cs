/*
 * Declares comctl32 property sheet entry points: one takes a SheetHeaderData, and the wide variant
 * takes a SheetPageData and sets SetLastError so Marshal.GetLastWin32Error can read failures.
 */
using System.Runtime.InteropServices;

internal sealed class NativeSheet
{
	[DllImport( "comctl32.dll", EntryPoint = "PropertySheet" )]
	public static extern int PropertySheet( [In, MarshalAs( UnmanagedType.Struct )] ref SheetHeaderData header );
}

internal sealed class NativeSheetW
{
	[DllImport( "comctl32.dll", EntryPoint = "PropertySheetW", SetLastError = true )]
	public static extern int PropertySheetW( [In, MarshalAs( UnmanagedType.Struct )] ref SheetPageData header );
}
