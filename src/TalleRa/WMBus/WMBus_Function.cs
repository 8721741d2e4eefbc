/*
 * Connects a choice of wireless M-Bus receivers to the rest of the program and turns what they
 * deliver into OMS_Telegramm objects raised through eWMBusDataReceived. setWMBusReceiver creates
 * the hardware object, subscribes to it and makes it the target of all pass-through calls.
 * Receivers that already decode telegrams go through TelegramReceived. Receivers that deliver raw
 * bytes go through dataReceived. That method appends the bytes to a shared buffer and has
 * parseBuffer_light cut out complete length-prefixed frames, under a semaphore. The send methods
 * build fixed 23-byte request frames and always write them through the Amber stick object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TalleRa.ES_Device_Communication;
using System.Threading;
using TalleRa.WMBus.Hardware;

namespace TalleRa.WMBus {
    public class WMBus_Function {
        /// <summary>
        /// Signature of the raw-byte event: subscribers get the exact byte chunk one receiver
        /// delivered, before any framing.
        /// </summary>
        public delegate void DataReceived(Object sender, Byte[] e);

        /// <summary>
        /// Signature of the decoded-telegram event raised once per complete frame or per telegram a
        /// receiver hands over.
        /// </summary>
        public delegate void WMBUSDataReceived(Object sender, OMS_Telegramm device);

        /// <summary>
        /// Command values read from byte 1 of a buffered frame, right after the length byte;
        /// parseBuffer_light uses them to resync and to pick the decoding branch.
        /// </summary>
        private const byte WMBUS_SEND_DATA          = 0x44;
        private const byte WMBUS_INSTALLATION_MODE  = 0x46;
        private const byte WMBUS_ACK                = 0x00;
        private const byte WMBUS_SEND_UD            = 0x53;
        private const byte WMBUS_SEND_REQ_UD2       = 0x5B;
        private const byte WMBUS_RSP_UD             = 0x08;
        /// <summary>
        /// Initial size of the receive list, which starts zero-filled; copyDataIntoBuffer can grow
        /// it past this size.
        /// </summary>
        private const Int32 BUFFER_LENGTH           = 2048;

        /// <summary>
        /// Kept apart from wmbus_hardware because sendSND_UD, sendREQ_UD2 and sendNKE always write
        /// through this object, whichever receiver is selected.
        /// </summary>
        private AmberWireless_Stick                 amberstick;
        private MBT1BLUE_868                        mbt1blue;
        /// <summary>
        /// Target of every pass-through call such as setMode or openConnection; replaced on each
        /// setWMBusReceiver call with a known number.
        /// </summary>
        private WMBUS_Hardware                      wmbus_hardware;
		private MUC									muc;
        private MADDALENA_RADIO                     maddaRadio;
        private Innotas_Radiocraft_new              innotasRadio_new;

        /// <summary>
        /// One instance is shared with every OMS_Telegramm built here, so loading or resetting
        /// signatures applies to telegrams created afterwards.
        /// </summary>
        private Format_Signature                    fSignature;
        private Int32                               oldReceiver;
        /// <summary>
        /// Unparsed received bytes; index 0 is always the length byte of the frame being assembled.
        /// Its Count is kept above bufferPosition so that buffer[bufferPosition] can always be read
        /// or written.
        /// </summary>
        private List<Byte>                          buffer;
        /// <summary>
        /// Number of valid bytes in buffer, and therefore the index where copyDataIntoBuffer writes
        /// the next byte.
        /// </summary>
        private Int32                               bufferPosition;

        public event DataReceived mDataReceived                         = null;
        public event WMBUSDataReceived eWMBusDataReceived               = null;

        /// <summary>
        /// Static, so all instances share whichever semaphore the most recent constructor created;
        /// with a count of one it lets only one caller at a time copy and parse.
        /// </summary>
        private static Semaphore _parsePool;

        private MBusHelpClass mbushelpclass;
        
        private Boolean filterCIField                                   = false;

        /// <summary>
        /// Passed to WMBus_Telegramm.setTelegrammData for each frame parsed here; setCalcRSSIMeter
        /// also forwards it to receivers that decode telegrams themselves.
        /// </summary>
        private Boolean calcRSSIMeter                                   = false;

        private String[] mbus_texts;

        //Constructor

        public WMBus_Function( String[] mbus_texts, String appPath ) {

            // Signatures are set up before any receiver exists, because every decoded telegram
            // receives this object.
            this.fSignature                                             = new Format_Signature( appPath );
            this.fSignature.copyStandardSignatures( "App_Layer\\Formatsignatures\\formatsignature_standard.xml" );

            // Starts with the Amber stick (receiver 0), so amberstick is never null for the send
            // methods. This runs before mbus_texts is stored, which is possible because case 0
            // does not use it.
            setWMBusReceiver( 0 );

            // Fills the list with BUFFER_LENGTH zeros so indexed writes at bufferPosition work
            // immediately.
            this.buffer = new List<Byte>( BUFFER_LENGTH );
            for ( Int32 i = 0; i < BUFFER_LENGTH; i++ ) this.buffer.Add( 0x00 );
            this.bufferPosition                                         = 0;

            this.mbus_texts                                             = mbus_texts;
            this.mbushelpclass                                          = new MBusHelpClass( this.mbus_texts );

            // Created with one free slot, so the first WaitOne in dataReceived passes.
            _parsePool                                                  = new Semaphore( 1, 1 );
            
        }

        /// <summary>
        /// Current receiver:
        /// 0 = Amber Wireless Stick
        /// 1 = MBT1Blue-Receiver
        /// 2 = MUC-Receiver
		/// 3 = Maddalena radio
        /// 4 = Innotas Radiocraft
        /// </summary>
        /// <param name="receiver"></param>
        public void setWMBusReceiver( Int32 receiver ) {
            //new receiver
            switch ( receiver ) {
                // Every call builds a new hardware object. The previous one is not closed or
                // unsubscribed here, and its field keeps its value. A number outside 0 to 4 leaves
                // wmbus_hardware unchanged but is still stored in oldReceiver.
                case 0: //amber_addReceiver
                    this.amberstick                             = new AmberWireless_Stick();
                    // The new stick is closed right after construction, so a connection exists
                    // only after openConnection.
                    this.amberstick.closeConnection();
                    this.amberstick.mDataReceived               += new AmberWireless_Stick.DataReceived( dataReceived );
                    this.wmbus_hardware                         = amberstick;
                    break;

                // Receivers 1, 3 and 4 deliver decoded WMBus_Telegramm objects and skip the byte
                // buffer. Receivers 0 and 2 deliver raw bytes to dataReceived.
                case 1: //mbt1blue
                    this.mbt1blue                               = new MBT1BLUE_868( mbus_texts );
                    this.mbt1blue.mTelegramReceived             += new MBT1BLUE_868.TelegramReceived( TelegramReceived );
                    this.wmbus_hardware                         = mbt1blue;
                    break;

				case 2:
					this.muc                                    = new MUC();
					this.muc.mDataReceived						+= new MUC.DataReceived( dataReceived );
					this.wmbus_hardware							= muc;
					break;

                case 3:
                    this.maddaRadio                             = new MADDALENA_RADIO( mbus_texts );
                    this.maddaRadio.mTelegramReceived           += new MADDALENA_RADIO.TelegramReceived( TelegramReceived );
                    this.wmbus_hardware                         = maddaRadio;
                    break;

                case 4:
                    this.innotasRadio_new                       = new Innotas_Radiocraft_new( mbus_texts );
                    this.innotasRadio_new.mTelegramReceived     += new WMBUS_Hardware.TelegramReceived( TelegramReceived );
                    this.wmbus_hardware                         = innotasRadio_new;
                    break;
            }

            this.oldReceiver                                    = receiver;
        }

        /// <summary>
        /// The flag is stored for the byte-parsing path and also pushed to the MBT1BLUE and
        /// Maddalena objects. It reaches them only if setWMBusReceiver created them at some point,
        /// even if another receiver is current now.
        /// </summary>
        public void setCalcRSSIMeter( Boolean value ) {
            this.calcRSSIMeter = value;

            if (this.mbt1blue != null) {
                this.mbt1blue.setCalcRSSIMeter(value);
            }
            if (this.maddaRadio != null) {
                this.maddaRadio.setCalcRSSIMeter(value);
            }
        }

        /// <summary>
        /// Returns a fixed list of three display names, built fresh on every call. It is not
        /// derived from the receiver numbers that setWMBusReceiver accepts.
        /// </summary>
        public String[] getWMBusReceiverList() {
            String[] wmbusReceiver                              = new String[3];
            wmbusReceiver[0]                                    = "Amber Wireless Stick";
            wmbusReceiver[1]                                    = "Wireless M-Bus USB Receiver";
            wmbusReceiver[2]                                    = "Maddalena Receiver";
            return wmbusReceiver;
        }

        /// <summary>
        /// Handler for receivers that decode telegrams themselves. It only wraps the telegram with
        /// the shared help class and signatures, with no buffering or locking.
        /// </summary>
        private void TelegramReceived( Object sender, WMBus_Telegramm wMbusTelegramm) {
            OMS_Telegramm oms_telegramm                         = new OMS_Telegramm( this.mbushelpclass, wMbusTelegramm, this.fSignature );
            // The event is raised without a null check, so a handler must be attached before the
            // receiver delivers data.
            this.eWMBusDataReceived( this, oms_telegramm );
        }

        /// <summary>
        /// Handler for raw-byte receivers (Amber stick, MUC). calcRSSIType comes from the receiver
        /// and is handed through to header and payload decoding of each frame parsed from this
        /// chunk.
        /// </summary>
        private void dataReceived( Object sender, Byte[] data, Int32 calcRSSIType ) {
            // Copying and parsing both change buffer and bufferPosition, so they run under the
            // semaphore as one unit. eWMBusDataReceived handlers run inside this section, because
            // parseBuffer_light raises the event.
            _parsePool.WaitOne();

            try {
                this.copyDataIntoBuffer( data );
                this.parseBuffer_light( calcRSSIType );
            }
            finally {
                // Any exception from Release is swallowed, so it cannot replace an exception from
                // parsing or escape the finally block.
                try {
                    _parsePool.Release();
                }
                catch { }
            }

            // Raw bytes go out only after the lock is released and only if someone subscribed.
            // This happens even when the chunk completed no frame.
            if ( this.mDataReceived != null )
                this.mDataReceived( sender, data );
        }

        /// <summary>
        /// This and the following pass-through methods act on the receiver currently selected by
        /// setWMBusReceiver.
        /// </summary>
        public String[] getModes() {
            return this.wmbus_hardware.getModes();
        }

        public void setMode( Int32 mode ) {
            this.wmbus_hardware.setMode( mode );
        }

        public void enableRSSI() {
            this.wmbus_hardware.enableRSSI();
        }

        public void setReadoutMode( Byte u8Mode, Byte[] u32SerialNo, Byte[] u32AESKey, Byte[] time, Byte u8Option, Byte[] u16ManCode,Byte u8Version, Byte u8Medium) {
            this.wmbus_hardware.setReadoutMode(u8Mode, u32SerialNo, u32AESKey, time, u8Option, u16ManCode, u8Version, u8Medium);
        }

        public void setErrorMode( Byte u8Mode ) {
            this.wmbus_hardware.setErrorMode( u8Mode );
        }

        public void setSendPower( Byte power ) {
            this.wmbus_hardware.setSendPower( power );
        }

        public Boolean openConnection( String mode ) {
            // Leftover bytes from an earlier session are dropped first, so a partial frame cannot
            // join the new stream.
            this.clearBuffer();
            return this.wmbus_hardware.openConnection( mode );
        }

        public void closeConnection() {
            this.wmbus_hardware.closeConnection();
        }

        public Boolean isConnectionOpen() {
            return this.wmbus_hardware.isConnectionOpen();
        }

        public void setfilterCIField( Boolean value ) {
            this.filterCIField                                  = value;
        }

        /// <summary>
        /// Resets to the same zero-filled state the constructor sets up. Position 0 makes the next
        /// received byte the length byte.
        /// </summary>
        private void clearBuffer() {
            this.bufferPosition                                 = 0;
            this.buffer                                         = new List<Byte>( BUFFER_LENGTH );
            for ( Int32 i = 0; i < BUFFER_LENGTH; i++ ) this.buffer.Add( 0x00 );
        }

        /// <summary>
        /// Parses as many complete frames from the front of buffer as possible, raising one
        /// telegram event each. It drops bytes until a plausible frame start sits at index 0, then
        /// decodes the frame if all of its bytes have arrived. After each decoded frame it shifts
        /// the rest down and calls itself again. An incomplete frame is left in place until more
        /// bytes arrive.
        /// </summary>
        private void parseBuffer_light( Int32 calcRSSIType ) {
            WMBus_Telegramm wmbus_telegramm;
            OMS_Telegramm oms_telegramm;
            Byte[] derData;
            Int32 laenge                                        = 0;
            Int32 speicher                                      = 0;

            laenge                                              = Convert.ToInt32( this.buffer[0] );

            //So können wir zwar eventuell eine gültige Telegrammlänge haben, aber im Telegramm steht dann schon ein weiteres Telegramm.
            //Dann wird dieses verworfen.
            //This is just a workaround, cause we still have buffer overflow.
            while ( ( this.buffer[1] != WMBUS_SEND_DATA ) && ( this.bufferPosition >= 2 ) ) {
                // Resync loop: while byte 1 is not 0x44, the front byte is dropped by RemoveAt(0)
                // plus Add(0). This keeps Count constant and lowers bufferPosition by one. A
                // length byte 0x0F followed by 0x00 is accepted as is for the RSSI branch below.
                if ( ( this.buffer[1] == WMBUS_ACK ) && ( this.buffer[0] == 0x0f ) )
                    break;
                else if ( ( this.buffer[1] == WMBUS_INSTALLATION_MODE ) && ( this.bufferPosition >= 2 ) ) {
                    // For 0x46 at index 1, a run of repeated 0x46 bytes is consumed one byte per
                    // pass. The loop stops once 0x46 is followed by another value. For example,
                    // [0x1E, 0x46, 0x46, 0x2C] becomes [0x46, 0x46, 0x2C], and 0x46 then serves as
                    // the length byte.
                    if ( this.buffer[2] != WMBUS_INSTALLATION_MODE )
                        break;

                    this.buffer.RemoveAt( 0 );
                    this.buffer.Add( 0x00 );
                    this.bufferPosition--;
                }
                else if ((this.buffer[1] == WMBUS_RSP_UD) && (this.bufferPosition >= 2)) {
                    // Unlike the 0x46 case, a doubled 0x08 drops only a single byte and then stops
                    // resyncing.
                    if (this.buffer[2] != WMBUS_RSP_UD)
                        break;

                    this.buffer.RemoveAt(0);
                    this.buffer.Add(0x00);
                    this.bufferPosition--;
                    break;
                }
                else {
                    // Any other value at index 1 means index 0 is not a frame start, so one byte
                    // is discarded and the test repeats. The loop also ends once fewer than two
                    // bytes remain.
                    this.buffer.RemoveAt( 0 );
                    this.buffer.Add( 0x00 );
                    this.bufferPosition--;
                }
            }
            // The length byte counts the bytes that follow it, so a frame occupies indices 0
            // through laenge, which is laenge + 1 bytes.
            laenge                                              = Convert.ToInt32( this.buffer[0] );

            // A frame is complete once bufferPosition is at least laenge + 1. A zero length is
            // never treated as a frame.
            if ( ( laenge <= this.bufferPosition - 1 ) && ( laenge != 0 ) ) {
                if ( ( this.buffer[1] == WMBUS_SEND_DATA ) || ( buffer[1] == WMBUS_INSTALLATION_MODE ) || ( this.buffer[1] == WMBUS_RSP_UD ) ) {
                    speicher                                    = 0;

                    //Empfangene Daten decodieren
                    wmbus_telegramm                             = new WMBus_Telegramm(this.mbushelpclass);
                    // The first 11 bytes, the length byte included, are always read as the fixed
                    // header. speicher ends at 11 and becomes the start of the payload.
                    wmbus_telegramm.setHeaderData(this.buffer[speicher++],  //Länge
                                                                this.buffer[speicher++],  //Ctrl
                                                                this.buffer[speicher++],  //Type
                                                                this.buffer[speicher++],  //Id0
                                                                this.buffer[speicher++],  //Id1
                                                                this.buffer[speicher++],  //Id2
                                                                this.buffer[speicher++],  //Id3
                                                                this.buffer[speicher++],  //Manid0
                                                                this.buffer[speicher++],  //Manid1
                                                                this.buffer[speicher++],  //Version
                                                                this.buffer[speicher++],  //Medium
                                                                calcRSSIType);

                    // Header bytes are zeroed in place. If the return below is taken,
                    // bufferPosition is not lowered and no event is raised. The resync loop then
                    // discards these bytes on the next call.
                    this.buffer[0]                              = 0x00;
                    this.buffer[1]                              = 0x00;
                    this.buffer[2]                              = 0x00;
                    this.buffer[3]                              = 0x00;
                    this.buffer[4]                              = 0x00;
                    this.buffer[5]                              = 0x00;
                    this.buffer[6]                              = 0x00;
                    this.buffer[7]                              = 0x00;
                    this.buffer[8]                              = 0x00;
                    this.buffer[9]                              = 0x00;
                    this.buffer[10]                             = 0x00;

                    //Telegramm auf Länge überprüfen: kein Datenanteil
                    if ( laenge <= speicher ) return;

                    //Nutzdaten sichern
                    derData                                     = new Byte[ laenge - speicher + 1 ];
                    // Payload runs from index 11 to laenge inclusive, which is laenge - 10 bytes.
                    // For example, laenge 0x1E (30) gives a 31-byte frame with a 20-byte payload
                    // taken from indices 11 to 30.
                    Int32 i                                     = 0;
                    for ( Int32 j = speicher; j < laenge + 1; j++ ) {
                        derData[i]                              = this.buffer[j];
                        this.buffer[j]                          = 0x00;
                        i++;
                    }

                    // The caller's RSSI type is used here. The RSSI branch below always uses the
                    // Amber type instead.
                    wmbus_telegramm.setTelegrammData( derData, calcRSSIType, this.calcRSSIMeter );
                    oms_telegramm                               = new OMS_Telegramm( this.mbushelpclass, wmbus_telegramm, this.fSignature );

                    //Nutzdaten mit dem Event weiterleiten.
                    this.eWMBusDataReceived( this, oms_telegramm );

                    //Buffer shiften
                    i                                           = 0;
                    // Bytes after the frame move to the front. The copy also takes index
                    // bufferPosition, which is why Count must stay above it. Example:
                    // bufferPosition 40 and laenge 30 move indices 31 to 40 down to 0 to 9, and
                    // bufferPosition becomes 9.
                    for ( Int32 j = laenge + 1; j <= this.bufferPosition; j++ ) {
                        this.buffer[i]                          = this.buffer[j];
                        this.buffer[j]                          = 0x00;
                        i++;
                    }

                    this.bufferPosition -= laenge + 1;
                    // One recursive call per decoded frame, so several frames from one chunk are
                    // all emitted before dataReceived returns.
                    this.parseBuffer_light( calcRSSIType );
                    return;
                }
            }
            //Falls es sich um eine RSSI-Message handelt.
            if ( ( laenge <= this.bufferPosition - 1 ) && ( laenge != 0 ) && ( this.buffer[1] == WMBUS_ACK ) && ( this.buffer[0] == 0x0f ) ) {
                speicher                                        = 0;

                //Empfangene Daten decodieren
                wmbus_telegramm                                 = new WMBus_Telegramm(this.mbushelpclass);
                wmbus_telegramm.setHeaderData(this.buffer[speicher++],  //Länge
                                                            this.buffer[speicher++],  //Ctrl
                                                            this.buffer[speicher++],  //Type
                                                            this.buffer[speicher++],  //Id0
                                                            this.buffer[speicher++],  //Id1
                                                            this.buffer[speicher++],  //Id2
                                                            this.buffer[speicher++],  //Id3
                                                            this.buffer[speicher++],  //Manid0
                                                            this.buffer[speicher++],  //Manid1
                                                            this.buffer[speicher++],  //Version
                                                            this.buffer[speicher++],  //Medium
                                                            calcRSSIType);
                this.buffer[0]                                  = 0x00;
                this.buffer[1]                                  = 0x00;
                this.buffer[2]                                  = 0x00;
                this.buffer[3]                                  = 0x00;
                this.buffer[4]                                  = 0x00;
                this.buffer[5]                                  = 0x00;
                this.buffer[6]                                  = 0x00;
                this.buffer[7]                                  = 0x00;
                this.buffer[8]                                  = 0x00;
                this.buffer[9]                                  = 0x00;
                this.buffer[10]                                 = 0x00;

                //Nutzdaten sichern
                derData                                         = new Byte[ laenge ];
                // The array has laenge (15) slots, but only indices 11 to 15 are copied. That puts
                // 5 bytes at the start, and the remaining 10 stay zero.
                Int32 i                                         = 0;
                for ( Int32 j = speicher; j < laenge + 1; j++ ) {
                    derData[i]                                  = this.buffer[j];
                    this.buffer[j]                              = 0x00;
                    i++;
                }

                // The RSSI type is fixed to the Amber variant here, whatever type the receiver
                // passed in.
                wmbus_telegramm.setTelegrammData(derData, WMBus_Telegramm.calcRSSIAMBER, this.calcRSSIMeter );
                oms_telegramm                                   = new OMS_Telegramm( this.mbushelpclass, wmbus_telegramm, this.fSignature );

                //Nutzdaten mit dem Event weiterleiten.
                this.eWMBusDataReceived( this, oms_telegramm );

                //Buffer shiften
                i                                               = 0;
                // Same shift and recursion as for data frames: 16 bytes are removed from the
                // front.
                for ( Int32 j = laenge + 1; j <= this.bufferPosition; j++ ) {
                    this.buffer[i]                              = this.buffer[j];
                    this.buffer[j]                              = 0x00;
                    i++;
                }
                this.bufferPosition                             -= laenge + 1;
                this.parseBuffer_light( calcRSSIType );
                return;
            }
            // A zero length byte at the front is removed without adding a zero at the end, so the
            // list shrinks by one. This is unlike the resync loop, which keeps Count constant.
            if ( laenge == 0 ) {
                this.buffer.RemoveAt( 0 );
                if ( this.bufferPosition > 0 ) this.bufferPosition--;
            }
        }

        /// <summary>
        /// Maps any integer, negative included, into 0 to BUFFER_LENGTH - 1. C# % keeps the sign of
        /// the left operand, so negatives need the extra addition.
        /// </summary>
        private Int32 calcBufferPosition( Int32 position ) {
            //positions: fixed 50
            //buffer:    dynamic growing
            Int32 position_err  = position % BUFFER_LENGTH;
            Int32 position_rel  = 0;
            // Example: -1 % 2048 is -1, which maps to 2047. 2050 maps to 2 through the else
            // branch.
            if ( position_err < 0 ) {
                position_rel    = BUFFER_LENGTH + position_err;
            }
            else {
                position_rel    = position_err;
            }
            return position_rel;
        }

        /// <summary>
        /// Appends a received chunk at bufferPosition. Callers must hold the semaphore, as
        /// dataReceived does, because the parser uses the same fields.
        /// </summary>
        private void copyDataIntoBuffer( Byte[] data ) {
            for ( Int32 i = 0; i < data.Length; i++ ) {
                this.buffer[ this.bufferPosition ] = data[ i ];
                this.bufferPosition++;

                // Adds a zero slot whenever the write index reaches the end of the list. This
                // keeps Count at least bufferPosition + 1 for the next write and for the parser's
                // shift loop.
                if ( this.bufferPosition >= this.buffer.Count )
                    this.buffer.Add( 0x00 );

            }
            //This is to avoid dynamic growing buffer
            if ( this.bufferPosition >= BUFFER_LENGTH ) {
                // Once past BUFFER_LENGTH, slots beyond index bufferPosition are cut so that Count
                // becomes exactly bufferPosition + 1. Unparsed data is never dropped, so the list
                // can stay longer than BUFFER_LENGTH.
                Int32 amount = this.buffer.Count - this.bufferPosition - 1;
                for ( Int32 i = 0; i < amount; i++ ) {
                    this.buffer.RemoveAt( this.buffer.Count - 1 );
                }
            }
        }

        /// <summary>
        /// Builds a 23-byte frame for the Amber stick. The first byte 0x16 (22) counts the bytes
        /// after it. Byte 1 is the command 0x53, equal to WMBUS_SEND_UD.
        /// </summary>
        public void sendSND_UD( String meterID, Byte[] manufacturer, String version, String devicetype, Byte u8TransmissionCounter ) {
            Int32 position = 0;
            Byte[] sendBytes = new Byte[23];
            sendBytes[position++] = 0x16;                                           //Laenge
            sendBytes[position++] = 0x53;                                           //Sende-Befehl (SND_UD)
            sendBytes[position++] = 0xc5;                                           //Senderonly Treiber
            sendBytes[position++] = 0x14;                                           //Amber ID
            sendBytes[position++] = 0x11;                                           //WMBus ID
            sendBytes[position++] = 0x12;                                           //WMBus ID
            sendBytes[position++] = 0x13;                                           //WMBus ID
            sendBytes[position++] = 0x14;                                           //WMBus ID
            sendBytes[position++] = 0x14;                                           //WMBus ID
            sendBytes[position++] = 0x14;                                           //WMBus ID
            sendBytes[position++] = 0x5b;                                           //WMBus Control Byte
            // meterID needs at least 8 hex characters, which are stored last pair first. For
            // example, "12345678" is sent as 0x78, 0x56, 0x34, 0x12. Non-hex text makes
            // Convert.ToByte throw before anything is sent.
            sendBytes[position++] = Convert.ToByte( meterID.Substring( 6, 2 ), 16 );    //ID of meter
            sendBytes[position++] = Convert.ToByte( meterID.Substring( 4, 2 ), 16 );    //ID of meter
            sendBytes[position++] = Convert.ToByte( meterID.Substring( 2, 2 ), 16 );    //ID of meter
            sendBytes[position++] = Convert.ToByte( meterID.Substring( 0, 2 ), 16 );    //ID of meter
            sendBytes[position++] = manufacturer[0];                                //Manufacturer code, Structure: example "ESY"
            sendBytes[position++] = manufacturer[1];                                //Manufacturer code, Structure: example "ESY"
            sendBytes[position++] = Convert.ToByte( version, 16 );                                   //Version of meter
            sendBytes[position++] = Convert.ToByte( devicetype, 16 );                               //Gerätetyp-Code: Stromversorgungssystem
            sendBytes[position++] = u8TransmissionCounter;                          //Fortlaufender Sendezähler
            sendBytes[position++] = 0xab;                                           //Header AFL
            sendBytes[position++] = 0x01;                                           //AFL
            sendBytes[position++] = 0x10;                                           //AFL
            // manufacturer must hold at least two bytes. version and devicetype must each be hex
            // text that fits in one byte.
            this.amberstick.sendData( sendBytes );
        }

        /// <summary>
        /// Same layout as sendSND_UD, except command 0x5B (equal to WMBUS_SEND_REQ_UD2) and control
        /// byte 0x80 at index 10.
        /// </summary>
        public void sendREQ_UD2( String meterID, Byte[] manufacturer, String version, String devicetype, Byte u8TransmissionCounter ) {
            Int32 position = 0;
            Byte[] sendBytes = new Byte[23];
            sendBytes[position++] = 0x16;                                           //Laenge
            sendBytes[position++] = 0x5b;                                           //Sende-Befehl (REQ_UD2)
            sendBytes[position++] = 0xc5;                                           //Senderonly Treiber
            sendBytes[position++] = 0x14;                                           //Amber ID
            sendBytes[position++] = 0x11;                                           //WMBus ID
            sendBytes[position++] = 0x12;                                           //WMBus ID
            sendBytes[position++] = 0x13;                                           //WMBus ID
            sendBytes[position++] = 0x14;                                           //WMBus ID
            sendBytes[position++] = 0x14;                                           //WMBus ID
            sendBytes[position++] = 0x14;                                           //WMBus ID
            sendBytes[position++] = 0x80;                                           //WMBus Control Byte
            sendBytes[position++] = Convert.ToByte( meterID.Substring( 6, 2 ), 16 );    //ID of meter
            sendBytes[position++] = Convert.ToByte( meterID.Substring( 4, 2 ), 16 );    //ID of meter
            sendBytes[position++] = Convert.ToByte( meterID.Substring( 2, 2 ), 16 );    //ID of meter
            sendBytes[position++] = Convert.ToByte( meterID.Substring( 0, 2 ), 16 );    //ID of meter
            sendBytes[position++] = manufacturer[0];                                //Manufacturer code, Structure: example "ESY"
            sendBytes[position++] = manufacturer[1];                                //Manufacturer code, Structure: example "ESY"
            sendBytes[position++] = Convert.ToByte( version, 16 );                                   //Version of meter
            sendBytes[position++] = Convert.ToByte( devicetype, 16 );                               //Gerätetyp-Code: Stromversorgungssystem
            sendBytes[position++] = u8TransmissionCounter;                          //Fortlaufender Sendezähler
            sendBytes[position++] = 0xab;                                           //Header AFL
            sendBytes[position++] = 0x01;                                           //AFL
            sendBytes[position++] = 0x10;                                           //AFL
            this.amberstick.sendData( sendBytes );
        }
        /// <summary>
        /// Same layout again, with command 0x40 and control byte 0x80. Like the other two, it
        /// always goes out through amberstick.
        /// </summary>
        public void sendNKE(String meterID, Byte[] manufacturer, String version, String devicetype, Byte u8TransmissionCounter)
        {
            Int32 position = 0;
            Byte[] sendBytes = new Byte[23];
            sendBytes[position++] = 0x16;                                           //Laenge
            sendBytes[position++] = 0x40;                                           //Sende-Befehl (SND_NKE)
            sendBytes[position++] = 0xc5;                                           //Senderonly Treiber
            sendBytes[position++] = 0x14;                                           //Amber ID
            sendBytes[position++] = 0x11;                                           //WMBus ID
            sendBytes[position++] = 0x12;                                           //WMBus ID
            sendBytes[position++] = 0x13;                                           //WMBus ID
            sendBytes[position++] = 0x14;                                           //WMBus ID
            sendBytes[position++] = 0x14;                                           //WMBus ID
            sendBytes[position++] = 0x14;                                           //WMBus ID
            sendBytes[position++] = 0x80;                                           //WMBus Control Byte
            sendBytes[position++] = Convert.ToByte(meterID.Substring(6, 2), 16);    //ID of meter
            sendBytes[position++] = Convert.ToByte(meterID.Substring(4, 2), 16);    //ID of meter
            sendBytes[position++] = Convert.ToByte(meterID.Substring(2, 2), 16);    //ID of meter
            sendBytes[position++] = Convert.ToByte(meterID.Substring(0, 2), 16);    //ID of meter
            sendBytes[position++] = manufacturer[0];                                //Manufacturer code, Structure: example "ESY"
            sendBytes[position++] = manufacturer[1];                                //Manufacturer code, Structure: example "ESY"
            sendBytes[position++] = Convert.ToByte(version, 16);                                   //Version of meter
            sendBytes[position++] = Convert.ToByte(devicetype, 16);                               //Gerätetyp-Code: Stromversorgungssystem
            sendBytes[position++] = u8TransmissionCounter;                          //Fortlaufender Sendezähler
            sendBytes[position++] = 0xab;                                           //Header AFL
            sendBytes[position++] = 0x01;                                           //AFL
            sendBytes[position++] = 0x10;                                           //AFL
            this.amberstick.sendData(sendBytes);
        }

        /// <summary>
        /// CRC-16 with polynomial 0x3D65, starting at zero and with no final XOR. For each of the
        /// first 8 bytes it feeds in only the top bit, so crcData needs at least 8 entries.
        /// </summary>
        private UInt16 calcCRC( Byte[] crcData ) {
            UInt16 u16Value = 0;
            Int32 u8Pos;
            Int32 POLY = (Int32)0x3d65;
            for ( u8Pos = 0; u8Pos < 8; u8Pos++ ) {
                // XOR of the register's top bit (moved to bit 7) with the byte's top bit. For
                // example, a first byte of 0x80 on a zero register gives (0 << 1) ^ 0x3D65 =
                // 0x3D65.
                if ( ( ( ( u16Value & 0x8000 ) >> 8 ) ^ ( crcData[u8Pos] & 0x80 ) ) > 0 ) // XOR
                    u16Value = (UInt16)( ( u16Value << 1 ) ^ POLY );
                else
                    u16Value <<= 1;
            }
            // Shifts on UInt16 are truncated back to 16 bits by the cast or the compound
            // assignment, so the result stays in 0 to 0xFFFF.
            return u16Value;
        }

        /// <summary>
        /// Applies to the current receiver only; a receiver selected later starts with its own
        /// settings.
        /// </summary>
        public void setComPort(String port) {
            this.wmbus_hardware.setComPort(port);
        }

        public void setBaudrate(Int32 baudrate) {
            this.wmbus_hardware.setBaudrate(baudrate);
        }

        /// <summary>
        /// Acts on the device's buffer, not on this class's receive buffer, which is cleared only
        /// by openConnection.
        /// </summary>
        public void deleteDeviceBuffer() {
            this.wmbus_hardware.deleteDeviceBuffer();
        }

        /// <summary>
        /// Reloads signatures into the object shared with every OMS_Telegramm built here.
        /// </summary>
        public void loadSignatureData() {
            this.fSignature.loadFile();
        }

        public void resetSignatureData() {
            this.fSignature.resetSignatureData();
        }

    }
}
