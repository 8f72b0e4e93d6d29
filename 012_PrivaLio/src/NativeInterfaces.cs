/*
 * Declares three COM interfaces reached through IUnknown and identified by their GUIDs, for
 * calling native objects from managed code. Calls go by vtable slot, so each method's position
 * must match the native layout; inserting, removing or reordering a member shifts every later
 * slot. Methods without PreserveSig have failing HRESULTs turned into exceptions.
 */
using System;
using System.Runtime.InteropServices;

[Guid( "4086658a-cbbb-11cf-b604-00c04fd8d565" ),
InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
internal interface IObjectCallback
{
	void GetHandleFor( [In] int index, [In] bool flag, out IntPtr handle );
}

[Guid( "148BD524-A2AB-11CE-B11F-00AA00530503" ),
InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
internal interface IMemberDirectory
{
	/// <summary>
	/// Indices here are 16-bit, so they run from 0 to 65535.
	/// </summary>
	void GetEntry( out UInt16 index, [MarshalAs( UnmanagedType.Interface )] out IMemberEntry entry );
	void Select( [In] UInt16 index );
	void GetSelected( out UInt16 index );
	void GetChild( [In] UInt16 index, [MarshalAs( UnmanagedType.Interface )] out IMemberEntry entry );
	void GetHandle( [In] UInt16 index, out IntPtr handle );
	/// <summary>
	/// count is passed by reference so native code can read it and write a value back; result comes
	/// back as a raw pointer.
	/// </summary>
	void FindRange( [In, MarshalAs( UnmanagedType.Struct )] ref WordBlock start,
		[In, MarshalAs( UnmanagedType.Struct )] ref WordBlock end, ref UInt16 count, out IntPtr result );
	void Remove( [In, Out, MarshalAs( UnmanagedType.Struct )] ref WordBlock block );
	void Move( [In] UInt16 source, [In] UInt16 target );
	void GetSize( out UInt16 width, out UInt16 height );
	void Reset();
	void Commit();
	void SetRange( [In] UInt32 first, [In] UInt32 last );
	void Fetch( [In, Out, MarshalAs( UnmanagedType.Struct )] ref WordBlock block );
	void GetErrorCode( [MarshalAs( UnmanagedType.Error )] out int errorCode );
	void GetCount( out UInt32 count );
	void SetTitle( [In, MarshalAs( UnmanagedType.LPWStr )] string title );
	void GetBuffer( out IntPtr buffer );
	void SetLabel( [In, MarshalAs( UnmanagedType.LPWStr )] string label );
	void GetLabel( out IntPtr label );
	/// <summary>
	/// The array is passed as a pointer to its first byte, and SizeConst of zero fixes no size, so
	/// length is the only count native code receives.
	/// </summary>
	void WriteData( [In] UInt16 length,
		[In, MarshalAs( UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeConst = 0 )] byte[] data );
	void ReadData( out UInt16 length, out IntPtr data );
	void Activate( [In] UInt16 index );
	void GetActive( out UInt16 index );
	void Deactivate( [In] UInt16 index );
	void GetStatus( out UInt16 status );
	void SetFlags( [In] UInt32 flags );
	void GetFlags( out UInt32 flags );
	void Rename( [In, MarshalAs( UnmanagedType.LPWStr )] string oldName,
		[In, MarshalAs( UnmanagedType.LPWStr )] string newName );
	void GetPath( out IntPtr path );
	void Open( [In, MarshalAs( UnmanagedType.LPWStr )] string path );
	void GetOwner( out IntPtr owner );
	void Attach( [In, MarshalAs( UnmanagedType.LPWStr )] string name );
	void GetAttachment( out IntPtr attachment );
	void Register( [In, MarshalAs( UnmanagedType.LPWStr )] string name );
	void GetRegistration( out IntPtr registration );
	void SetPriority( [In] UInt32 priority );
	void GetPriority( out UInt32 priority );
	void SetTimeout( [In] UInt32 timeout );
	void GetTimeout( out UInt32 timeout );
	void SetLimit( [In] UInt32 limit );
	void GetLimit( out UInt32 limit );
}

[Guid( "148BD528-A2AB-11CE-B11F-00AA00530503" ),
InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
internal interface IStreamCursor
{
	/// <summary>
	/// PreserveSig keeps the native HRESULT as the int result instead of throwing, so callers must
	/// test it; fetched gives how many of count were actually returned.
	/// </summary>
	[PreserveSig]
	int ReadNext( [In] UInt32 count, out IntPtr items, out UInt32 fetched );
	void Skip( [In] UInt32 count );
	void Reset();
	void Clone( [MarshalAs( UnmanagedType.Interface )] out IStreamCursor clone );
}
