using System;
using System.Runtime.InteropServices;

/// <summary>
/// The trigger type field of ExtendedHeader, an int-sized value.
/// </summary>
internal enum InfoBlock
{
}

[Guid( "148BD52B-A2AB-11CE-B11F-00AA00530503" ),
InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
internal interface IMemberEntry
{
}
