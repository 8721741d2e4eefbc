#pragma warning disable 1591

namespace RenneRex
{

    #region Structures

    /// <summary>
    /// Pack = 1 removes all padding, so the native layout is Bufferlen at offset 0, the three
    /// single-byte fields at offsets 2, 3 and 4, and UserData inline from offset 5. That gives 2 +
    /// 3 + 4097 = 4102 bytes. Changing the pack value or the field order shifts every offset the
    /// native side reads.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct MBUSBUFFER
    {
        /// <summary>
        /// A 16-bit signed length kept apart from UserData; nothing in the marshaling ties it to
        /// the array, so whatever value the caller stores is copied as is.
        /// </summary>
        public short Bufferlen;

        /// <summary>
        /// C_Feld, A_Feld and CI_Feld are single bytes placed directly after Bufferlen with no gap,
        /// because of Pack = 1.
        /// </summary>
        public byte C_Feld;

        public byte A_Feld;

        public byte CI_Feld;

        /// <summary>
        /// ByValArray embeds exactly 4097 bytes in the struct rather than a pointer, so the managed
        /// array should be allocated with that length before the struct is handed to native code.
        /// For an out parameter such as in MBus2_Read, the marshaler builds a new array from the
        /// native bytes.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4097)]
        public byte[] UserData;
    }

    /// <summary>
    /// Pack = 4 caps field alignment at four bytes. The eight shorts fill offsets 0 to 15 and the
    /// three bytes sit at 16, 17 and 18. One padding byte follows, lpstat starts at 20, and the
    /// struct is 24 bytes.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct SOPTOMODE
    {
        /// <summary>
        /// The eight shorts from Mode to K3K0 are copied in declaration order, two bytes each, so
        /// keep their order and widths unchanged or every later offset moves.
        /// </summary>
        public short Mode;

        public short Z;

        public short P;

        public short M;

        public short B;

        public short B3B0;

        public short SelKMd;

        public short K3K0;

        /// <summary>
        /// The three bKomParam bytes are packed back to back at offsets 16 to 18, with no padding
        /// between them.
        /// </summary>
        public byte bKomParam1;

        public byte bKomParam2;

        public byte bKomParam3;

        /// <summary>
        /// A 32-bit int rather than a pointer-sized type, so its size stays four bytes in both 32-
        /// and 64-bit processes and the struct stays 24 bytes.
        /// </summary>
        public int lpstat;
    }

    /// <summary>
    /// With Pack = 4, Kennung sits at offset 0, Status inline at 1 to 9, and the first string
    /// pointer is aligned up to offset 12. The seven BSTR pointers then take 28 bytes in a 32-bit
    /// process (40 in total) or 56 bytes in a 64-bit one (68 in total), so this struct's size
    /// depends on process bitness.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct SOPTOSTATUS
    {
        public byte Kennung;

        /// <summary>
        /// ByValArray embeds exactly nine status bytes in the struct, directly after Kennung.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 9)]
        public byte[] Status;

        /// <summary>
        /// Each UnmanagedType.BStr field is a pointer to a length-prefixed BSTR in native memory;
        /// Opto_GetStatus receives this struct through out, and the marshaler converts each pointer
        /// into a managed string.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string BDElk;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string BDOpto;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string Mode;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string LastMode;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string RX_ZVEI;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string IrdaPulse;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string AutoPower;
    }

    #endregion

    #region Interfaces

    /// <summary>
    /// A dual, dispatchable COM interface imported by GUID. The runtime calls through vtable slots
    /// in declaration order, so adding, removing or reordering members misaligns every later call,
    /// even though each member also carries a DispId for late binding.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("FADFD2F8-E0A3-4064-B55C-38CDB0F6E31E")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface ISerielle
    {
        /// <summary>
        /// InternalCall marks the body as supplied by the runtime's COM interop rather than by
        /// managed code. hwnd is declared as a 32-bit int, and aCom and aBaudrate go as short and
        /// int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        int MBus2_Open([System.Runtime.InteropServices.In()]  int hwnd, [System.Runtime.InteropServices.In()]  short aCom, [System.Runtime.InteropServices.In()]  int aBaudrate);

        /// <summary>
        /// Buffer goes by [In] ref, so the 4102-byte MBUSBUFFER is copied into native memory for
        /// the call; with only [In] on this non-blittable struct, native changes are not copied
        /// back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        void MBus2_Write([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()]  ref MBUSBUFFER Buffer);

        /// <summary>
        /// Returns a short and hands back a fresh MBUSBUFFER through out, so the caller need not
        /// prepare a buffer; Bufferlen and UserData in the result are whatever the native side
        /// wrote.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        short MBus2_Read([System.Runtime.InteropServices.In()]  short aCid, out MBUSBUFFER Buffer);

        /// <summary>
        /// The baud rate is an int here and in MBus2_GetBaudrate and MBus2_SetOptoBaudrate, while
        /// the channel number aCid is a short.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        void MBus2_SetBaudrate([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()]  int aBaudrate);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(5)]
        void MBus2_Close([System.Runtime.InteropServices.In()]  short aCid);

        /// <summary>
        /// lpMBBuffer is a single MBUSBUFFER passed by [In] ref, with NoOfEntrys passed as a
        /// separate short count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(6)]
        void MBus2_SendAll([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()]  ref MBUSBUFFER lpMBBuffer, [System.Runtime.InteropServices.In()]  short NoOfEntrys);

        /// <summary>
        /// The version text comes back as an out BSTR that the marshaler turns into a managed
        /// string; len is passed as a plain short.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(7)]
        void MBus2_Version([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string lpVerStr, [System.Runtime.InteropServices.In()]  short len);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(8)]
        int MBus2_GetBaudrate([System.Runtime.InteropServices.In()]  short aCid);

        /// <summary>
        /// The result arrives through out int RealCID, so the method itself returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(9)]
        void MBus2_GetRealCid([System.Runtime.InteropServices.In()]  short aCid, out int RealCID);

        /// <summary>
        /// Enable is declared as short, not bool, so callers pass a numeric value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(10)]
        void MBus2_EnableOptoCom([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()]  short Enable);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(11)]
        void MBus2_SetOptoBaudrate([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()]  int aBaudrate);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(12)]
        short MBus2_GetCommMode([System.Runtime.InteropServices.In()]  short aCid);

        /// <summary>
        /// MBus2_Protokoll and MBus2_StartProtokoll share one signature: a window handle as int,
        /// the channel, a BSTR FileName and a short ProtID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(13)]
        void MBus2_Protokoll([System.Runtime.InteropServices.In()]  int aProtHwnd, [System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]  string FileName, [System.Runtime.InteropServices.In()]  short ProtID);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(14)]
        void MBus2_StartProtokoll([System.Runtime.InteropServices.In()]  int aProtHwnd, [System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]  string FileName, [System.Runtime.InteropServices.In()]  short ProtID);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(15)]
        void MBus2_StopProtokoll([System.Runtime.InteropServices.In()]  short aCid);

        /// <summary>
        /// ProtDat travels as a BSTR; the A variant below takes an extra TProtData by [In] ref.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(16)]
        void MBus2_AddToProtokoll([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]  string ProtDat);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(17)]
        void MBus2_AddToProtokollA([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]  string szProtDat, [System.Runtime.InteropServices.In()]  ref TProtData Prot);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(18)]
        void MBus2_SetTrys([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()]  short Trys);

        /// <summary>
        /// TimeoutInMs is a 16-bit short, so the largest value that can be passed is 32767.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(19)]
        void MBus2_SetTimeout([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()]  short TimeoutInMs);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(20)]
        void MBus2_GetMSR([System.Runtime.InteropServices.In()]  short aCid, out int MSR);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(21)]
        void MBus2_Cancel([System.Runtime.InteropServices.In()]  short aCid);

        /// <summary>
        /// Opto_GetStatus through Opto_SetMode take aCid as int, unlike the short used by the
        /// MBus2_ methods and by the later Opto_ parameter calls, so callers widen the channel
        /// number only for these five.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(22)]
        void Opto_GetStatus([System.Runtime.InteropServices.In()]  int aCid, out SOPTOSTATUS lpsOptoStatus);

        /// <summary>
        /// A bool result without MarshalAs on a COM interface method is marshaled as VARIANT_BOOL
        /// and surfaces as an ordinary C# bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(23)]
        bool Opto_ButtonPress([System.Runtime.InteropServices.In()]  int aCid);

        /// <summary>
        /// The SOPTOMODE goes in by [In] ref, together with the duration ms as an int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(24)]
        void Opto_PulseForMs([System.Runtime.InteropServices.In()]  int aCid, [System.Runtime.InteropServices.In()]  ref SOPTOMODE lpsOptomode, [System.Runtime.InteropServices.In()]  int ms);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(25)]
        void Opto_Reset([System.Runtime.InteropServices.In()]  int aCid);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(26)]
        void Opto_SetMode([System.Runtime.InteropServices.In()]  int aCid, [System.Runtime.InteropServices.In()]  ref SOPTOMODE lpsOptomode);

        /// <summary>
        /// Buffer is a ref to a single byte, so native code receives that byte's address rather
        /// than an array. StartPos and EndPos are shorts, so positions above 32767 cannot be
        /// expressed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(27)]
        short CalcCRC([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()] ref byte Buffer, [System.Runtime.InteropServices.In()]  short StartPos, [System.Runtime.InteropServices.In()]  short EndPos);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(28)]
        void MBus2_CommRequest([System.Runtime.InteropServices.In()]  short aCid);

        /// <summary>
        /// Both results arrive through out parameters: sXML as a BSTR turned into a managed string,
        /// and GrtVer as a short.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(29)]
        void MBus2_GetFDB([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]  out string sXML, out short GrtVer);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(30)]
        void LII_BTConfiguration([System.Runtime.InteropServices.In()]  short aCid);

        /// <summary>
        /// Parameter is a single out sbyte with a separate short len. Opto_SetParameter, Opto_DoCmd
        /// and BT_DoCmd use the same shape with ref instead of out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(31)]
        void Opto_GetParameter([System.Runtime.InteropServices.In()]  short aCid, out sbyte Parameter, [System.Runtime.InteropServices.In()]  short len);

        /// <summary>
        /// [In] and [Out] together on a ref parameter make the marshaler copy Parameter to the
        /// native call and back again afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(32)]
        void Opto_SetParameter([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref sbyte Parameter, [System.Runtime.InteropServices.In()]  short len);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(33)]
        void Opto_DoCmd([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref sbyte Parameter, [System.Runtime.InteropServices.In()]  short len);
    }


    /// <summary>
    /// A second dual interface imported by GUID. As with ISerielle, its vtable follows declaration
    /// order, so members must stay in this sequence.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("4AF4CD70-34B4-4612-A35F-F70CBEFCFB04")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface ISW_Id_Patch
    {
        /// <summary>
        /// SW_SetPatch and SW_GetPatch take the same ID, Man and Med parameters; Set receives SW_ID
        /// as input, while Get returns it through out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void SW_SetPatch([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()]  int ID, [System.Runtime.InteropServices.In()]  short Man, [System.Runtime.InteropServices.In()]  short Med, [System.Runtime.InteropServices.In()]  short SW_ID);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        void SW_GetPatch([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()]  int ID, [System.Runtime.InteropServices.In()]  short Man, [System.Runtime.InteropServices.In()]  short Med, out short SW_ID);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        void SW_DeleteAllPatches([System.Runtime.InteropServices.In()]  short aCid);

        /// <summary>
        /// Takes the ID, Man and Med triple without SW_ID, whereas SW_DeleteAllPatches takes only
        /// the channel number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        void SW_DeletPatch([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()]  int ID, [System.Runtime.InteropServices.In()]  short Man, [System.Runtime.InteropServices.In()]  short Med);
    }


    /// <summary>
    /// Shares ISerielle's GUID and adds CoClassAttribute, which lets C# code write new Serielle()
    /// and have the runtime create SerielleClass. It also inherits the event interface, so one
    /// reference exposes both the calls and the events.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("FADFD2F8-E0A3-4064-B55C-38CDB0F6E31E")]
    [System.Runtime.InteropServices.CoClassAttribute(typeof(SerielleClass))]
    public interface Serielle : ISerielle, _IZenvoriaCommEvents_Event
    {
    }


    /// <summary>
    /// ComEventInterfaceAttribute pairs the source interface with the provider type, so the runtime
    /// uses an _IZenvoriaCommEvents_EventProvider for event subscriptions on this interface.
    /// FHidden and ComVisible(false) keep it out of type-library browsing and COM exposure.
    /// </summary>
    [System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_IZenvoriaCommEvents), typeof(_IZenvoriaCommEvents_EventProvider))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface _IZenvoriaCommEvents_Event
    {
    }


    /// <summary>
    /// ClassInterfaceType.None means COM sees only the implemented events interface, not an
    /// automatic class interface. As the provider uses it, each instance is one advised sink with
    /// one cookie and at most one delegate set.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IZenvoriaCommEvents_SinkHelper : _IZenvoriaCommEvents
    {
        
        /// <summary>
        /// Cookie returned by IConnectionPoint.Advise; the remove_ methods pass it back to Unadvise
        /// to detach exactly this sink.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Only the delegate for the event the sink was created for gets set; the other three stay
        /// null, so their callbacks do nothing on this sink.
        /// </summary>
        public _IZenvoriaCommEvents_OnErrorEventHandler m_OnErrorDelegate;
        public _IZenvoriaCommEvents_OnLIIDeviceConnectedEventHandler m_OnLIIDeviceConnectedDelegate;
        public _IZenvoriaCommEvents_OnLIIGetOKPowerStateEventHandler m_OnLIIGetOKPowerStateDelegate;
        public _IZenvoriaCommEvents_OnLIIGetBluetoothStateEventHandler m_OnLIIGetBluetoothStateDelegate;
        
        /// <summary>
        /// Called by the COM source for every advised sink; the null check turns the call into a
        /// no-op on sinks created for a different event.
        /// </summary>
        public void OnError(short number, short kind, string source, string description)
        {
            if (m_OnErrorDelegate == null) return;
            m_OnErrorDelegate(number, kind, source, description);
        }
        public void OnLIIDeviceConnected(string device, short state)
        {
            if (m_OnLIIDeviceConnectedDelegate == null) return;
            m_OnLIIDeviceConnectedDelegate(device, state);
        }
        public void OnLIIGetOKPowerState(int state)
        {
            if (m_OnLIIGetOKPowerStateDelegate == null) return;
            m_OnLIIGetOKPowerStateDelegate(state);
        }
        public void OnLIIGetBluetoothState(int state)
        {
            if (m_OnLIIGetBluetoothStateDelegate == null) return;
            m_OnLIIGetBluetoothStateDelegate(state);
        }
        /// <summary>
        /// Internal, so only code in this assembly creates sinks. Because it starts with cookie 0
        /// and null delegates, a callback that arrives after Advise but before the provider assigns
        /// the delegate is dropped by the null checks.
        /// </summary>
        internal _IZenvoriaCommEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnErrorDelegate = null;
            m_OnLIIDeviceConnectedDelegate = null;
            m_OnLIIGetOKPowerStateDelegate = null;
            m_OnLIIGetBluetoothStateDelegate = null;
        }
    }


    internal sealed partial class _IZenvoriaCommEvents_EventProvider : _IZenvoriaCommEvents_Event, System.IDisposable
    {
        
        /// <summary>
        /// Set once from the source object in the constructor and kept for the provider's lifetime,
        /// so Init can ask it for the connection point again after a release.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One entry per add_ call that succeeded. It is null before the first Init and again after
        /// the last sink is removed, which is why the remove_ methods check it before searching.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means either not yet initialized or already released; the add_ methods treat null
        /// as the signal to run Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point for the events interface by its IID, given as a 16-byte
        /// array to the Guid constructor, and starts an empty sink list.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp = null;
            System.Guid tmpGuid = new System.Guid(new byte[] {
                    133, 
                    186, 
                    198, 
                    127, 
                    38, 
                    208, 
                    215, 
                    74, 
                    149, 
                    157, 
                    201, 
                    45, 
                    112, 
                    48, 
                    127, 
                    149});
            // FindConnectionPoint takes the IID by ref and returns the connection point through
            // out.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tmp);
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tmp));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each subscription gets its own sink and its own Advise, so the source calls every sink
        /// for every event and each sink's null checks filter down to its one handler. Adding the
        /// same handler twice creates two sinks and two calls per event.
        /// </summary>
        public void add_OnError(_IZenvoriaCommEvents_OnErrorEventHandler handler)
        {
            // lock(this) serializes the add and remove methods on this provider, so Init, Advise
            // and list changes do not interleave between threads.
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IZenvoriaCommEvents_SinkHelper sink = new _IZenvoriaCommEvents_SinkHelper();
                int cookie = 0;
                // Advise runs before the sink is stored, so if Advise throws, nothing is added to
                // the list and the delegate is never attached.
                m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_OnErrorDelegate = handler;
                m_aEventSinkHelpers.Add(sink);
            }
        }

        /// <summary>
        /// Finds the first sink whose OnError delegate equals handler under Delegate.Equals, which
        /// compares target and method. A handler that was never added, or a null one, matches
        /// nothing, and the call then changes nothing.
        /// </summary>
        public void remove_OnError(_IZenvoriaCommEvents_OnErrorEventHandler handler)
        {
            lock (this)
            {
                if ((m_aEventSinkHelpers != null))
                {
                    // cnt is the count before removal; the loop breaks right after RemoveAt, so
                    // the shrinking list is never indexed past its end.
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < cnt); i = (i + 1))
                    {
                        _IZenvoriaCommEvents_SinkHelper sink = ((_IZenvoriaCommEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        if (((sink.m_OnErrorDelegate != null)
                                    && sink.m_OnErrorDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            // Example: after add_OnError(h1) and add_OnLIIDeviceConnected(h2) the
                            // list holds 2 sinks. Removing h1 sees cnt = 2 and keeps the
                            // connection point; removing h2 then sees cnt = 1 and releases it.
                            if ((cnt > 1))
                            {
                                break;
                            }
                            else
                            {
                                // With the last sink gone, the connection point's runtime wrapper
                                // is released and both fields are nulled, so the next add_ call
                                // runs Init again against the stored container.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnError, but the handler goes into the device-connected slot of a new
        /// sink.
        /// </summary>
        public void add_OnLIIDeviceConnected(_IZenvoriaCommEvents_OnLIIDeviceConnectedEventHandler handler)
        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IZenvoriaCommEvents_SinkHelper sink = new _IZenvoriaCommEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_OnLIIDeviceConnectedDelegate = handler;
                m_aEventSinkHelpers.Add(sink);
            }
        }

        /// <summary>
        /// Mirrors remove_OnError but matches only the device-connected slot; an equal delegate
        /// held in another slot of some sink is not matched.
        /// </summary>
        public void remove_OnLIIDeviceConnected(_IZenvoriaCommEvents_OnLIIDeviceConnectedEventHandler handler)
        {
            lock (this)
            {
                if ((m_aEventSinkHelpers != null))
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < cnt); i = (i + 1))
                    {
                        _IZenvoriaCommEvents_SinkHelper sink = ((_IZenvoriaCommEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        if (((sink.m_OnLIIDeviceConnectedDelegate != null)
                                    && sink.m_OnLIIDeviceConnectedDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            if ((cnt > 1))
                            {
                                break;
                            }
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnError, storing the handler in the power-state slot of a new sink.
        /// </summary>
        public void add_OnLIIGetOKPowerState(_IZenvoriaCommEvents_OnLIIGetOKPowerStateEventHandler handler)
        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IZenvoriaCommEvents_SinkHelper sink = new _IZenvoriaCommEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_OnLIIGetOKPowerStateDelegate = handler;
                m_aEventSinkHelpers.Add(sink);
            }
        }

        /// <summary>
        /// Mirrors remove_OnError, matching only the power-state slot and releasing the connection
        /// point when the list held one sink.
        /// </summary>
        public void remove_OnLIIGetOKPowerState(_IZenvoriaCommEvents_OnLIIGetOKPowerStateEventHandler handler)
        {
            lock (this)
            {
                if ((m_aEventSinkHelpers != null))
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < cnt); i = (i + 1))
                    {
                        _IZenvoriaCommEvents_SinkHelper sink = ((_IZenvoriaCommEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        if (((sink.m_OnLIIGetOKPowerStateDelegate != null)
                                    && sink.m_OnLIIGetOKPowerStateDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            if ((cnt > 1))
                            {
                                break;
                            }
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnError, storing the handler in the Bluetooth-state slot of a new
        /// sink.
        /// </summary>
        public void add_OnLIIGetBluetoothState(_IZenvoriaCommEvents_OnLIIGetBluetoothStateEventHandler handler)
        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                _IZenvoriaCommEvents_SinkHelper sink = new _IZenvoriaCommEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sink, out cookie);
                sink.m_dwCookie = cookie;
                sink.m_OnLIIGetBluetoothStateDelegate = handler;
                m_aEventSinkHelpers.Add(sink);
            }
        }

        /// <summary>
        /// Mirrors remove_OnError, matching only the Bluetooth-state slot; with two identical
        /// subscriptions, one call removes only the first.
        /// </summary>
        public void remove_OnLIIGetBluetoothState(_IZenvoriaCommEvents_OnLIIGetBluetoothStateEventHandler handler)
        {
            lock (this)
            {
                if ((m_aEventSinkHelpers != null))
                {
                    int cnt = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < cnt); i = (i + 1))
                    {
                        _IZenvoriaCommEvents_SinkHelper sink = ((_IZenvoriaCommEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        if (((sink.m_OnLIIGetBluetoothStateDelegate != null)
                                    && sink.m_OnLIIGetBluetoothStateDelegate.Equals(handler)))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                            if ((cnt > 1))
                            {
                                break;
                            }
                            else
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Casting source to IConnectionPointContainer queries the COM object for that interface
        /// and throws InvalidCastException if it is not supported. No connection point is looked up
        /// until the first add_ call.
        /// </summary>
        public _IZenvoriaCommEvents_EventProvider(object source)
        {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(source));
        }
        
        /// <summary>
        /// Invokes, through reflection, the Finalize method declared on object for this instance,
        /// then removes it from the finalization queue. Sinks still in the list stay advised; only
        /// the remove_ methods unadvise them.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }


    /// <summary>
    /// A third dual interface imported by GUID; its vtable slots again follow declaration order.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("2CB75DA5-BA26-47DE-8F5B-7C8E29CCD06F")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IBTKonfig
    {
        /// <summary>
        /// The address travels as a BSTR: inward for BT_SetBTAdr and back through out for
        /// BT_GetBTAdr, where the marshaler produces a managed string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1)]
        void BT_SetBTAdr([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]  string BtAdr);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        void BT_GetBTAdr([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]  out string BtAdr);

        /// <summary>
        /// BT_Connect and BT_Disconnect take only the channel number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        void BT_Connect([System.Runtime.InteropServices.In()]  short aCid);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(4)]
        void BT_Disconnect([System.Runtime.InteropServices.In()]  short aCid);

        /// <summary>
        /// Parameter is an [In][Out] ref sbyte with a separate short len, so its value is copied to
        /// the native call and back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(5)]
        void BT_DoCmd([System.Runtime.InteropServices.In()]  short aCid, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref sbyte Parameter, [System.Runtime.InteropServices.In()]  short len);
    }
    #endregion
}

#pragma warning restore 1591
