/*
 * Plain value structs for interop, where OverlayValue lets one storage area be read as any of four
 * shapes. These structs default to sequential layout, so field order and types set the native
 * layout and must not change.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Every field starts at offset 0, so writing one overwrites the others, and the struct is as large
/// as its largest member.
/// </summary>
[StructLayout( LayoutKind.Explicit )]
internal struct OverlayValue
{
	[FieldOffset( 0 )]
	public SingleWord AsSingleWord;
	[FieldOffset( 0 )]
	public WordPair AsWordPair;
	[FieldOffset( 0 )]
	public SixByteValue AsSixByte;
	[FieldOffset( 0 )]
	public UShortTriple AsTriple;
}

internal struct TaggedValue
{
	public UInt32 Flags;
	public IntPtr Handle;
	public object Payload;
}

internal struct UShortTriple
{
	public UInt16 First;
	public UInt16 Second;
	public UInt16 Third;
}

internal struct SixByteValue
{
	public UInt32 LowPart;
	public UInt16 HighPart;
}

internal struct ExtendedHeader
{
	public UInt16 Width;
	public UInt16 Height;
	public UInt16 Depth;
	public UInt16 Left;
	public UInt16 Top;
	public UInt16 Right;
	public UInt16 Bottom;
	public UInt16 Padding;
	public UInt16 Spacing;
	public UInt16 Margin;
	public UInt32 Mask;
	public UInt32 Extra;
	public UInt32 Stamp;
	public InfoBlock Info;
	public OverlayValue Overlay;
	public UInt16 Tag;
	public UInt16 Version;
}

internal struct HandleInfo
{
	public Int32 Status;
	public IntPtr Context;
	public UInt32 Size;
	public Int32 Mode;
	public UInt32 Token;
}

internal struct SheetHeaderData
{
	public UInt32 Size;
	public UInt32 Flags;
	public IntPtr Owner;
	public IntPtr Icon;
	public IntPtr Reserved;
	/// <summary>
	/// With no CharSet given, this string field is marshalled as an ANSI character pointer.
	/// </summary>
	public String Caption;
	public UInt32 StartPage;
	public UInt32 PageCount;
	public IntPtr Callback;
	public IntPtr Pages;
	public IntPtr CurrentPage;
	public IntPtr Parent;
	public IntPtr Data;
}

internal struct WordPair
{
	public UInt16 Low;
	public UInt16 High;
}

internal struct SingleWord
{
	public UInt16 Word;
}

internal struct WordBlock
{
	public UInt16 Left;
	public UInt16 Top;
	public UInt16 Right;
	public UInt16 Bottom;
	public UInt16 Width;
	public UInt16 Height;
	public UInt16 Depth;
	public UInt16 Extra;
}
