/*
 * Declares managed bindings for a COM type library, namely an enum of service states and a
 * COM-imported class whose extern members the runtime forwards to the registered COM object.
 */
#pragma warning disable 1634, 1691

namespace PMSERVICELib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Numeric values are explicit because they cross the COM boundary as integers.
    /// </summary>
    public enum ServiceState
    {
        
        ssInitializing = 0,
        
        ssEnumerate = 1,
        
        ssRunning = 2,
    }
    
    /// <summary>
    /// Constructing this class with new activates the COM coclass identified by this Guid.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("0D9F049B-F39B-471A-96FB-351AE84119FD")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class SessionObjClass : ISessionObj, SessionObj
    {
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern SessionElem SessionElemObjAdd();
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName()]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ReferenceObj get_ReferenceObjItem(int index);
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ReferenceObj ReferenceObjAdd();
    }
}
