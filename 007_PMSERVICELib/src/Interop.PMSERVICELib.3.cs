namespace PMSERVICELib {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// SortBy
    /// </summary>
    public enum SortBy {
        
        /// <summary>
        /// sbNone (-1)
        /// </summary>
        sbNone = -1,
        
        /// <summary>
        /// sbName (0)
        /// </summary>
        sbName = 0,
        
        /// <summary>
        /// sbWorkstation (1)
        /// </summary>
        sbWorkstation = 1,
        
        /// <summary>
        /// sbDC (2)
        /// </summary>
        sbDC = 2,
        
        /// <summary>
        /// sbBadPwCount (3)
        /// </summary>
        sbBadPwCount = 3,
        
        /// <summary>
        /// sbLockoutTime (4)
        /// </summary>
        sbLockoutTime = 4,
        
        /// <summary>
        /// sbLockoutCount (5)
        /// </summary>
        sbLockoutCount = 5,
        
        /// <summary>
        /// sbStatus (6)
        /// </summary>
        sbStatus = 6,
    }
    
    /// <summary>
    /// SortOrder
    /// </summary>
    public enum SortOrder {
        
        /// <summary>
        /// soAscending (0)
        /// </summary>
        soAscending = 0,
        
        /// <summary>
        /// soDescending (1)
        /// </summary>
        soDescending = 1,
    }
    
    /// <summary>
    /// TaskType
    /// </summary>
    public enum TaskType {
        
        /// <summary>
        /// ttUnlock (0)
        /// </summary>
        ttUnlock = 0,
        
        /// <summary>
        /// ttInvestigate (1)
        /// </summary>
        ttInvestigate = 1,
        
        /// <summary>
        /// ttCheckState (2)
        /// </summary>
        ttCheckState = 2,
        
        /// <summary>
        /// ttPasswordReset (3)
        /// </summary>
        ttPasswordReset = 3,
    }
    
    /// <summary>
    /// UpdateType
    /// </summary>
    public enum UpdateType {
        
        /// <summary>
        /// utNothing (0)
        /// </summary>
        utNothing = 0,
        
        /// <summary>
        /// utAddReference (1)
        /// </summary>
        utAddReference = 1,
        
        /// <summary>
        /// utAddSession (2)
        /// </summary>
        utAddSession = 2,
        
        /// <summary>
        /// utFinished (3)
        /// </summary>
        utFinished = 3,
    }
    
    /// <summary>
    /// _IALInfoEvents
    /// </summary>
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    [GuidAttribute("2BDC21DF-DAE5-4B1B-847A-02EB02065539")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface _IALInfoEvents {
        
        /// <summary>
        /// Update
        /// </summary>
        /// <param name="ni">[in] 
        /// Interface*:
        /// the sender
        /// </param>
        /// <param name="l">[in] 
        /// Long integer:
        /// AlLocationID of the object
        /// </param>
        /// <param name="bUpdateSecond">[in] 
        /// Long integer:
        /// Indicates whether the gui tab with information of the object which differs from <b>l</b> should be updated
        /// </param>
        /// <param name="utUpdateType">[in] 
        /// One of utNothing, utAddReference, utAddSession, utFinished:
        /// Indicates what kind of activity should be performed during update
        /// </param>
        /// <param name="bs">[in] Bstr:
        /// the description field of the object</param>
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Update([InAttribute] [MarshalAsAttribute(UnmanagedType.Interface)] alobj ni, [InAttribute()] int l, [InAttribute()] int bUpdateSecond, [InAttribute()] int utUpdateType, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string bs) ;
    }
    
    /// <summary>
    /// _IALInfoEvents_UpdateEventHandler
    /// </summary>
    /// <param name="ni">[in] 
    /// Interface*:
    /// the sender
    /// </param>
    /// <param name="l">[in] 
    /// Long integer:
    /// AlLocationID of the object
    /// </param>
    /// <param name="bUpdateSecond">[in] 
    /// Long integer:
    /// Indicates whether the gui tab with information of the object which differs from <b>l</b> should be updated
    /// </param>
    /// <param name="utUpdateType">[in] 
    /// One of utNothing, utAddReference, utAddSession, utFinished:
    /// Indicates what kind of activity should be performed during update
    /// </param>
    /// <param name="bs">[in] Bstr:
    /// the description field of the object</param>
    [ComVisibleAttribute(false)]
    public delegate void _IALInfoEvents_UpdateEventHandler([InAttribute] [MarshalAsAttribute(UnmanagedType.Interface)] alobj ni, [InAttribute()] int l, [InAttribute()] int bUpdateSecond, [InAttribute()] int utUpdateType, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string bs) ;
    
    /// <summary>
    /// mtMSType
    /// </summary>
    public enum mtMSType {
        
        /// <summary>
        /// mtPOP3 (0)
        /// </summary>
        mtPOP3 = 0,
        
        /// <summary>
        /// mtEXCH (1)
        /// </summary>
        mtEXCH = 1,
    }
    
    /// <summary>
    /// alobjClass
    /// </summary>
    [ComImport()]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [GuidAttribute("5A8EAF48-F320-4A24-8307-4D2224112935")]
    public class alobjClass : IALObj, alobj {
        
        /// <summary>
        /// SessionAdd
        /// </summary>
        [DispIdAttribute(8)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern SessionObj SessionAdd() ;
        
        /// <summary>
        /// GetAccountDisplayName
        /// </summary>
        [DispIdAttribute(10)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        public virtual extern string GetAccountDisplayName() ;
        
        /// <summary>
        /// AddLockoutCount
        /// </summary>
        [DispIdAttribute(11)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void AddLockoutCount(int lc) ;
        
        /// <summary>
        /// ResolveAccountDisplayName
        /// </summary>
        [DispIdAttribute(12)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        public virtual extern string ResolveAccountDisplayName() ;
        
        /// <summary>
        /// SetLockoutCount
        /// </summary>
        [DispIdAttribute(13)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void SetLockoutCount(int lc) ;
        
        /// <summary>
        /// CheckoutPassword
        /// </summary>
        [DispIdAttribute(18)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void CheckoutPassword() ;
        
        /// <summary>
        /// CheckinPassword
        /// </summary>
        [DispIdAttribute(19)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void CheckinPassword() ;
        
        /// <summary>
        /// GetCheckedoutAccountSid
        /// </summary>
        [DispIdAttribute(20)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        public virtual extern string GetCheckedoutAccountSid() ;
        
        /// <summary>
        /// GetPassword
        /// </summary>
        [DispIdAttribute(21)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        public virtual extern string GetPassword() ;
        
        /// <summary>
        /// GetADAttributes
        /// </summary>
        /// <param name="login">[in] </param>
        /// <param name="attributes">[in] </param>
        [DispIdAttribute(23)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        public virtual extern string GetADAttributes([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string login, [InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string attributes) ;
    }
}
