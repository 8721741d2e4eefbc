/*
 * Declares the managed side of a COM component so that .NET code can drive it. The declarations
 * cover a creatable class whose extern methods forward every call into the native object, a packed
 * protocol-data struct, an IDispatch event interface and one delegate per event. No managed state
 * exists here, so all channel, port and protocol state lives inside the COM object. MBus2_Open is
 * the only call that takes a window handle, port and baud rate and returns an integer. Every other
 * method except MBus2_Version takes an aCid handle, and errors and device state come back through
 * the event interface.
 */
namespace RenneRex {
    using System.Runtime.InteropServices;
    using System;
    
    
    /// <summary>
    /// ComImport with this Guid means constructing SerielleClass creates the registered COM object,
    /// and the runtime binds each extern InternalCall method to that object's interface slots
    /// instead of a managed body. ComSourceInterfaces uses the standard null-separated,
    /// double-null-terminated list format and names _IZenvoriaCommEvents as the outgoing interface.
    /// Event handlers attached from .NET are therefore hooked to the object's connection point for
    /// that interface.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("07899355-527A-4C65-9C39-78DCAEB2A525")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("RenneRex._IZenvoriaCommEvents\0\0")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(2)))]
    public class SerielleClass : ISerielle, Serielle, _IZenvoriaCommEvents_Event, IBTKonfig, ISW_Id_Patch {
        
        /// <summary>
        /// The window handle and baud rate are 32-bit ints and the port is a 16-bit short. The int
        /// result goes back to the caller unchanged, while most later calls expect aCid as a short,
        /// and an unchecked narrowing cast wraps any value above 32767.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int MBus2_Open([System.Runtime.InteropServices.InAttribute()] int hwnd, [System.Runtime.InteropServices.InAttribute()] short aCom, [System.Runtime.InteropServices.InAttribute()] int aBaudrate);
        
        /// <summary>
        /// Buffer goes by reference, but InAttribute only obliges the marshaller to copy it toward
        /// the native side. Code should not rely on seeing changes the callee makes to Buffer after
        /// the call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_Write([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] ref MBUSBUFFER Buffer);
        
        /// <summary>
        /// Because Buffer is out, no caller contents are sent and the native side fills the struct.
        /// The short result is returned as-is and its meaning is set by the component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern short MBus2_Read([System.Runtime.InteropServices.InAttribute()] short aCid, out MBUSBUFFER Buffer);
        
        /// <summary>
        /// Pairs with MBus2_GetBaudrate, which reads the rate back for the same aCid as an int, so
        /// both sides use the full 32-bit range.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_SetBaudrate([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] int aBaudrate);
        
        /// <summary>
        /// Takes only the channel handle; the object keeps whatever it needs to release internally,
        /// since no managed field tracks open channels.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_Close([System.Runtime.InteropServices.InAttribute()] short aCid);
        
        /// <summary>
        /// Unlike MBus2_Write, this passes a MBUSBUFFER by reference together with a separate
        /// 16-bit NoOfEntrys count, so the count can be at most 32767.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_SendAll([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] ref MBUSBUFFER lpMBBuffer, [System.Runtime.InteropServices.InAttribute()] short NoOfEntrys);
        
        /// <summary>
        /// The BSTR produced by the callee is converted to a managed string by the marshaller; len
        /// is passed as a plain 16-bit value alongside it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_Version([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string lpVerStr, [System.Runtime.InteropServices.InAttribute()] short len);
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int MBus2_GetBaudrate([System.Runtime.InteropServices.InAttribute()] short aCid);
        
        /// <summary>
        /// Returns its answer through an out int rather than a return value, so a 32-bit value
        /// comes back even though aCid itself is only 16-bit.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_GetRealCid([System.Runtime.InteropServices.InAttribute()] short aCid, out int RealCID);
        
        /// <summary>
        /// Enable is a 16-bit short, not a bool, so the raw numeric value reaches the component
        /// unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_EnableOptoCom([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] short Enable);
        
        /// <summary>
        /// Separate from MBus2_SetBaudrate, so the optical path's rate is set by its own call on
        /// the same aCid.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_SetOptoBaudrate([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] int aBaudrate);
        
        /// <summary>
        /// The mode comes back as a 16-bit return value rather than through an out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern short MBus2_GetCommMode([System.Runtime.InteropServices.InAttribute()] short aCid);
        
        /// <summary>
        /// FileName is marshalled as a BSTR and aProtHwnd as a 32-bit int; ProtID is a 16-bit
        /// identifier passed through unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_Protokoll([System.Runtime.InteropServices.InAttribute()] int aProtHwnd, [System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.InAttribute()] short ProtID);
        
        /// <summary>
        /// Has exactly the same parameter list as MBus2_Protokoll and differs only in its dispatch
        /// identifier, so the two are distinct entry points on the object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_StartProtokoll([System.Runtime.InteropServices.InAttribute()] int aProtHwnd, [System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.InAttribute()] short ProtID);
        
        /// <summary>
        /// Needs only the channel handle, so whatever the start call set up is held inside the COM
        /// object under that aCid.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_StopProtokoll([System.Runtime.InteropServices.InAttribute()] short aCid);
        
        /// <summary>
        /// ProtDat travels as a BSTR; the A variant below adds a structured TProtData record next
        /// to the text.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_AddToProtokoll([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ProtDat);
        
        /// <summary>
        /// Prot is passed by reference with InAttribute, so the marshaller copies the packed
        /// 1026-byte TProtData toward the native side. Its Daten array must be allocated to the
        /// 1024 bytes the layout fixes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_AddToProtokollA([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string szProtDat, [System.Runtime.InteropServices.InAttribute()] ref TProtData Prot);
        
        /// <summary>
        /// Trys is a 16-bit short, so the largest count that can be expressed is 32767.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_SetTrys([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] short Trys);
        
        /// <summary>
        /// TimeoutInMs is a signed 16-bit value, so the longest timeout expressible is 32767 ms,
        /// about 32.7 seconds. For example, passing (short)40000 wraps to -25536 under an unchecked
        /// cast.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_SetTimeout([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] short TimeoutInMs);
        
        /// <summary>
        /// The value arrives through an out int, so the callee writes it directly into the caller's
        /// variable.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_GetMSR([System.Runtime.InteropServices.InAttribute()] short aCid, out int MSR);
        
        /// <summary>
        /// Takes only aCid, so any pending work to cancel is identified by the channel alone.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_Cancel([System.Runtime.InteropServices.InAttribute()] short aCid);
        
        /// <summary>
        /// The Opto_ methods take aCid as a 32-bit int rather than the 16-bit short used by the
        /// MBus2_ calls, so the same handle needs no narrowing here. The status struct is filled
        /// through the out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Opto_GetStatus([System.Runtime.InteropServices.InAttribute()] int aCid, out SOPTOSTATUS lpsOptoStatus);
        
        /// <summary>
        /// Under default COM interop marshalling the bool result travels as a VARIANT_BOOL and is
        /// converted to a managed bool on return.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool Opto_ButtonPress([System.Runtime.InteropServices.InAttribute()] int aCid);
        
        /// <summary>
        /// The mode struct goes by reference with InAttribute, and the duration ms is a full 32-bit
        /// int, unlike the 16-bit timeout in MBus2_SetTimeout.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Opto_PulseForMs([System.Runtime.InteropServices.InAttribute()] int aCid, [System.Runtime.InteropServices.InAttribute()] ref SOPTOMODE lpsOptomode, [System.Runtime.InteropServices.InAttribute()] int ms);
        
        /// <summary>
        /// Takes only the int handle; no mode or parameter data is sent.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Opto_Reset([System.Runtime.InteropServices.InAttribute()] int aCid);
        
        /// <summary>
        /// Shares the SOPTOMODE by-reference, in-only passing with Opto_PulseForMs but carries no
        /// duration.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Opto_SetMode([System.Runtime.InteropServices.InAttribute()] int aCid, [System.Runtime.InteropServices.InAttribute()] ref SOPTOMODE lpsOptomode);
        
        /// <summary>
        /// Buffer is a single byte by reference, so the callee receives an address while StartPos
        /// and EndPos travel as separate 16-bit values. The 16-bit result is returned unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern short CalcCRC([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] ref byte Buffer, [System.Runtime.InteropServices.InAttribute()] short StartPos, [System.Runtime.InteropServices.InAttribute()] short EndPos);
        
        /// <summary>
        /// Takes only the channel handle and returns nothing; any answer has to come through
        /// another call or an event.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_CommRequest([System.Runtime.InteropServices.InAttribute()] short aCid);
        
        /// <summary>
        /// Yields the same pair of values, an XML BSTR and a 16-bit GrtVer, that
        /// OnLIIDeviceConnected delivers. This gives a polled route to data the event pushes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MBus2_GetFDB([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string sXML, out short GrtVer);
        
        /// <summary>
        /// Takes only aCid; the related OnLIIGetBluetoothState event carries a Bluetooth state as
        /// an int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LII_BTConfiguration([System.Runtime.InteropServices.InAttribute()] short aCid);
        
        /// <summary>
        /// Parameter is a single out sbyte, so the marshalled signature returns one signed byte
        /// through the reference while len is passed separately.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Opto_GetParameter([System.Runtime.InteropServices.InAttribute()] short aCid, out sbyte Parameter, [System.Runtime.InteropServices.InAttribute()] short len);
        
        /// <summary>
        /// With both In and Out on a by-reference sbyte, the value is sent to the callee and
        /// whatever it writes is visible to the caller afterward.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Opto_SetParameter([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref sbyte Parameter, [System.Runtime.InteropServices.InAttribute()] short len);
        
        /// <summary>
        /// Uses the same in-and-out sbyte plus length shape as Opto_SetParameter and BT_DoCmd.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Opto_DoCmd([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref sbyte Parameter, [System.Runtime.InteropServices.InAttribute()] short len);
        
        /// <summary>
        /// Carries no DispId of its own, like the other BT_ and SW_ methods. Calls reach the object
        /// through whichever imported interface of the class declares this signature, and BtAdr is
        /// sent as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BT_SetBTAdr([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string BtAdr);
        
        /// <summary>
        /// The address comes back as a BSTR that the marshaller turns into a managed string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BT_GetBTAdr([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string BtAdr);
        
        /// <summary>
        /// Needs only aCid, so the address to use is whatever the object already holds for that
        /// channel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BT_Connect([System.Runtime.InteropServices.InAttribute()] short aCid);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BT_Disconnect([System.Runtime.InteropServices.InAttribute()] short aCid);
        
        /// <summary>
        /// Same in-and-out sbyte plus length shape as Opto_DoCmd, but reaches the component through
        /// the Bluetooth-side interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BT_DoCmd([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref sbyte Parameter, [System.Runtime.InteropServices.InAttribute()] short len);
        
        /// <summary>
        /// A patch is addressed by ID (32-bit) together with Man and Med (16-bit each), and SW_ID
        /// is the 16-bit value stored for it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SW_SetPatch([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] int ID, [System.Runtime.InteropServices.InAttribute()] short Man, [System.Runtime.InteropServices.InAttribute()] short Med, [System.Runtime.InteropServices.InAttribute()] short SW_ID);
        
        /// <summary>
        /// Uses the same ID, Man and Med key as SW_SetPatch and returns the stored SW_ID through an
        /// out short.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SW_GetPatch([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] int ID, [System.Runtime.InteropServices.InAttribute()] short Man, [System.Runtime.InteropServices.InAttribute()] short Med, out short SW_ID);
        
        /// <summary>
        /// Takes only aCid, so it is not limited to a single ID, Man and Med key.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SW_DeleteAllPatches([System.Runtime.InteropServices.InAttribute()] short aCid);
        
        /// <summary>
        /// Takes the same three-part key as SW_SetPatch and SW_GetPatch but no SW_ID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SW_DeletPatch([System.Runtime.InteropServices.InAttribute()] short aCid, [System.Runtime.InteropServices.InAttribute()] int ID, [System.Runtime.InteropServices.InAttribute()] short Man, [System.Runtime.InteropServices.InAttribute()] short Med);
    }
    
    /// <summary>
    /// Sequential layout with Pack=2 puts the 2-byte size first and the 1024-byte Daten block right
    /// after it. That gives 1026 bytes in total, with no extra padding between the fields.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=2)]
    public struct TProtData {
        
        /// <summary>
        /// A 16-bit count stored ahead of the data block, up to 32767; it is separate from the
        /// array, so the array length never changes it.
        /// </summary>
        public short size;
        
        /// <summary>
        /// ByValArray embeds exactly 1024 bytes inline in the struct, so allocate Daten as new
        /// byte[1024]. An array of a different length does not match the declared layout when
        /// marshalled.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=1024, ArraySubType=((System.Runtime.InteropServices.UnmanagedType)(80)))]
        public byte[] Daten;
    }
    
    /// <summary>
    /// InterfaceIsIDispatch means the component raises these events through IDispatch::Invoke using
    /// the DispId numbers. Each method therefore has to keep its DispId, while names and
    /// declaration order do not select the call.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("7FC6BA85-D026-4AD7-959D-C92D70307F95")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    public interface _IZenvoriaCommEvents {
        
        /// <summary>
        /// Errortext and Timestamp arrive as BSTRs and Cid and Errorno as 16-bit values, so a
        /// handler can tie an error to the channel it came from.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnError([System.Runtime.InteropServices.InAttribute()] short Cid, [System.Runtime.InteropServices.InAttribute()] short Errorno, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Errortext, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Timestamp);
        
        /// <summary>
        /// Delivers the same XML string and GrtVer version pair that MBus2_GetFDB returns on
        /// request.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnLIIDeviceConnected([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string sXML, [System.Runtime.InteropServices.InAttribute()] short GrtVer);
        
        /// <summary>
        /// The power state arrives as a raw 32-bit int whose values the component defines.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnLIIGetOKPowerState([System.Runtime.InteropServices.InAttribute()] int Powerstate);
        
        /// <summary>
        /// The Bluetooth state arrives as a raw 32-bit int, matching in width the power-state event
        /// above.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnLIIGetBluetoothState([System.Runtime.InteropServices.InAttribute()] int BluetoothState);
    }
    
    /// <summary>
    /// Matches OnError parameter for parameter, including BSTR marshalling of both strings;
    /// ComVisible(false) keeps this delegate out of what is exposed to COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IZenvoriaCommEvents_OnErrorEventHandler([System.Runtime.InteropServices.InAttribute()] short Cid, [System.Runtime.InteropServices.InAttribute()] short Errorno, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Errortext, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Timestamp);
    
    /// <summary>
    /// Matches OnLIIDeviceConnected, so a handler receives the XML text and 16-bit version exactly
    /// as the component sends them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IZenvoriaCommEvents_OnLIIDeviceConnectedEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string sXML, [System.Runtime.InteropServices.InAttribute()] short GrtVer);
    
    /// <summary>
    /// Matches OnLIIGetBluetoothState with its single int argument.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IZenvoriaCommEvents_OnLIIGetBluetoothStateEventHandler([System.Runtime.InteropServices.InAttribute()] int BluetoothState);
    
    /// <summary>
    /// Matches OnLIIGetOKPowerState with its single int argument, completing one delegate for each
    /// of the four event methods.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IZenvoriaCommEvents_OnLIIGetOKPowerStateEventHandler([System.Runtime.InteropServices.InAttribute()] int Powerstate);
}
