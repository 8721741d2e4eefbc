/*
 * Drives one kind of meter over an MBusCommunicator. Each public method stores the pending command
 * in communicationState, sends the request and returns whether it could be sent.
 * RalbevelDevice_ReceivedData later routes the reply by that state. Replies reach subscribers
 * through On_eDeviceDataReceived as confirmation codes, as a MonthValues object built by
 * ReadMonthValues_handleanswer, or as a copy of the raw error log. SwitchToPruefbetrieb works in
 * two stages: devicedata_handleanswer parses its data reply into the shared devicedata field, and
 * SwitchToPruefbetrieb1 then sends values taken from that field. Only one command can be tracked
 * at a time, because every call overwrites communicationState.
 */
using System;
using System.Collections.Generic;
using TalleRa.ES_Device_Communication;
using static TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01;
using TalleRa.Functions;
using TalleRa.Ralbevel_Devices;

namespace TalleRa.Ralbevel_Devices
{
    /// <summary>
    /// Adds commands for this meter to Generation1, using the state, timer and communicator members
    /// it inherits.
    /// </summary>
    public class SensoStar : Generation1
    {
        #region variables

        /// <summary>
        /// These codes are stored in communicationState while a reply is awaited, and are passed
        /// back with results and exceptions. SWITCHTOPRUEFBETRIEB1 has its own value so that the
        /// reply to the second stage is routed apart from the first.
        /// </summary>
        public const int READERRORLOG = 1101;
        public const int READMONTHVALUES = 1106;
        public const int SETYEARSOFCALIBRATION = 1107;
        public const int CLEARMEMORY = 1108;
        public const int SWITCHTOPRUEFBETRIEB = 1109;
        public const int SWITCHTOPRUEFBETRIEB1 = 11091;

        /// <summary>
        /// Shared between the two stages of SwitchToPruefbetrieb. devicedata_handleanswer writes
        /// into this instance and returns it, and SwitchToPruefbetrieb1 reads u8DayPB, u8YearPB and
        /// u32SerialNoPB from it. Any field whose type tag is not recognised keeps its earlier
        /// value.
        /// </summary>
        DeviceDefinitions.DD_SS.DeviceData1 devicedata;
        /// <summary>
        /// Holds the option and address given to SwitchToPruefbetrieb, because the second stage is
        /// started from the receive handler, which gets neither value as a parameter.
        /// </summary>
        byte u8Option;
        byte u8Address;

        #endregion variables

        #region Delegates
        public delegate void ExceptionHappend(object sender, string exception, int command);
        /// <summary>
        /// Raised only when parsing a reply throws IndexOutOfRangeException, for example when the
        /// telegram is shorter than the offsets the parsers read. It carries the message and the
        /// command state that was active.
        /// </summary>
        public event ExceptionHappend eRaiseException;
        #endregion Delegates

        #region Help_Functions
        Functions.Help_Functions hlpFunctions;
        #endregion
        
        #region Constructor
        public SensoStar(MBusCommunicator mbus_Communicator)
            : base(mbus_Communicator)
        {
            hlpFunctions = new Help_Functions();
            // Created here so that SwitchToPruefbetrieb1 always has an instance to read, even
            // before any reply has been parsed.
            devicedata = new DeviceDefinitions.DD_SS.DeviceData1();
        } 
        #endregion

        /// <summary>
        /// Recceived Data of the Mbus Communicator
        /// </summary>
        /// <param name="sender">Mbus_Communicator</param>
        /// <param name="e">string which contents the sended byte</param>
        /// <param name="data">data, received from the meter</param>
        /// <param name="length">length of the dataarray</param>
        public override void RalbevelDevice_ReceivedData(object sender, string e, byte[] data, byte length)
        {
            try
            {
                // The base handler runs first, for every reply. The switch below only acts on the
                // states this class defines; for any other state it does nothing here.
                base.RalbevelDevice_ReceivedData(sender, e, data, length);

                switch (communicationState)
                {
                    case SETYEARSOFCALIBRATION:
                    case CLEARMEMORY:
                        // "E5" is treated as confirmation and "SOMETHING" as the alternative
                        // result. For any other string the state stays unchanged, so a later reply
                        // can still complete the command.
                        if (e.Equals("E5"))
                        {
                            On_eDeviceDataReceived(this, communicationState, DeviceDefinitions.DD_General.D_CONFIRMED);
                            communicationState = DEFAULT;
                        }
                        else
                        {
                            if (e.Equals("SOMETHING"))
                            {
                                On_eDeviceDataReceived(this, communicationState, DeviceDefinitions.DD_General.D_SOMETHING);
                                communicationState = DEFAULT;
                            }
                        }
                        break;
                    // This is the reply to the second stage, which was sent from the
                    // SWITCHTOPRUEFBETRIEB case below. It is judged the same way as the
                    // confirmation-only commands above.
                    case SWITCHTOPRUEFBETRIEB1:
                        if (e.Equals("E5"))
                        {
                            On_eDeviceDataReceived(this, communicationState, DeviceDefinitions.DD_General.D_CONFIRMED);
                            communicationState = DEFAULT;
                        }
                        else
                        {
                            if (e.Equals("SOMETHING"))
                            {
                                On_eDeviceDataReceived(this, communicationState, DeviceDefinitions.DD_General.D_SOMETHING);
                                communicationState = DEFAULT;
                            }
                        }
                        break;
                    case READMONTHVALUES:
                        // The parsed MonthValues object goes to subscribers in place of raw bytes.
                        // Any index error inside the parser ends up in the catch block below.
                        On_eDeviceDataReceived(sender, communicationState, ReadMonthValues_handleanswer(data));
                        communicationState = DEFAULT;
                        break;
                    case READERRORLOG:
                        // Only the first length bytes are copied, so subscribers get an array
                        // sized to the received telegram that does not share the communicator's
                        // buffer.
                        byte[] errorlog = new byte[length];
                        Array.Copy(data, errorlog, length);
                        On_eDeviceDataReceived(sender, communicationState, errorlog);
                        communicationState = DEFAULT;
                        break;
                    case SWITCHTOPRUEFBETRIEB:
                        // The state is not reset here: SwitchToPruefbetrieb1 moves it to
                        // SWITCHTOPRUEFBETRIEB1. That call must come after parsing, because it
                        // sends the day, year and serial values just stored in devicedata.
                        devicedata = devicedata_handleanswer(data);
                        SwitchToPruefbetrieb1(u8Address, u8Option);
                        break;
                    default:
                        break;
                }
            }
            catch (IndexOutOfRangeException exc)
            {

                // The communicator is closed and the event raised only when a subscriber is
                // attached. The message is passed together with the command state that was being
                // handled.
                if (this.eRaiseException != null)
                {
                    this.Mbus_Communicator.CloseCommunication();
                    this.eRaiseException(this , exc.Message , this.communicationState);
                }
            }
        }
        /// <summary>
        /// Read out the information from the device
        /// </summary>
        /// <param name="PbAddress">meter address</param>
        /// <param name="language">language for the description of the meter information</param>
        /// <returns>true if the command could be sended otherwhise false</returns>
        public bool ReadOutDevice(byte PbAddress, string[] language)
        {
            // The no-device timer is enabled before sending. The chosen language is stored in
            // ActualLanguage and also passed to the communicator with the request.
            tiNoDevice.Enabled = true;
            communicationState = READOUTDEVICE;
            ActualLanguage = language;
            return Mbus_Communicator.SendVorspann_REQ_UD2(PbAddress, ActualLanguage);
        }
        /// <summary>
        /// set a new primary address of the device
        /// </summary>
        /// <param name="PbAdress">old primary address</param>
        /// <param name="PbNewAdress">new primary address</param>
        /// <returns>true if the command could be send</returns>
        public bool setMBusAdress(byte PbAdress, byte PbNewAdress)
        {
            // The state is set before anything is sent, so a reply that arrives quickly is already
            // routed to this command. SendVorspann is sent ahead of the actual request, and the
            // same pattern is used by the setters below.
            communicationState = SETMBUSDADRESS;
            Mbus_Communicator.SendVorspann();
            return Mbus_Communicator.SetPrimaryMBusAdress(PbAdress, PbNewAdress);
        }
        /// <summary>
        /// set a new UserID of the device
        /// </summary>
        /// <param name="PbAdress">meter address</param>
        /// <param name="PnUserID">new UserID</param>
        /// <returns>true if the command could be send</returns>
        public bool setZaehlerID(byte PbAdress, Int32 PnUserID)
        {
            // Only the result of SetUserID is returned; whether SendVorspann succeeded is not
            // checked.
            communicationState = SETZAEHLERID;
            Mbus_Communicator.SendVorspann();
            return Mbus_Communicator.SetUserID(PbAdress, PnUserID);
        }
        /// <summary>
        /// set a new billing date of the device
        /// </summary>
        /// <param name="PbAdress">meter address</param>
        /// <param name="PbDay">new day of billing date</param>
        /// <param name="PbMonth">new month of billing date</param>
        /// <returns>true if the command could be send</returns>
        public bool setBillingDate(byte PbAdress, byte PbDay, byte PbMonth)
        {
            // The day and month are passed on unchanged; this method does no range checks.
            communicationState = SETBILLINGDATE;
            Mbus_Communicator.SendVorspann();
            return Mbus_Communicator.SetBillingDate(PbAdress, PbDay, PbMonth);
        }
        /// <summary>
        /// set date and time of the device
        /// </summary>
        /// <param name="PbAdress">meter address</param>
        /// <param name="PdtDateTime">new DateTime</param>
        /// <param name="deviceType">device type (necassary for version 1.0)</param>
        /// <returns>true if the command could be send</returns>
        public bool SetDateAndTime(byte PbAdress, DateTime PdtDateTime, int deviceType)
        {
            // deviceType is accepted, but only the address and the DateTime are forwarded to
            // SensoStar_SetDateAndTime.
            communicationState = SETDATETIME;
            Mbus_Communicator.SendVorspann();
            return Mbus_Communicator.SensoStar_SetDateAndTime(PbAdress, PdtDateTime);
        }
        /// <summary>
        /// set years of calibration of the device
        /// </summary>
        /// <param name="PbAdress">meter address</param>
        /// <param name="PbYears">new years of calibration</param>
        /// <returns>true if the command could be send</returns>
        public bool setYearsOfCalibration(byte PbAdress, byte PbYears)
        {
            // The reply is handled in RalbevelDevice_ReceivedData, where "E5" or "SOMETHING"
            // produces the result and resets the state to DEFAULT.
            communicationState = SETYEARSOFCALIBRATION;
            Mbus_Communicator.SendVorspann();
            return Mbus_Communicator.SensoStar_SetYearsOfCalibration(PbAdress, PbYears);
        }
        /// <summary>
        /// clear max-values of the device
        /// </summary>
        /// <param name="PbAdress">meter address</param>
        /// <returns>true if the command could be send</returns>
        public bool clearMaxValues(byte PbAdress)
        {
            // CLEARMAXVALUES has no case in this class's receive switch, so any reply is left to
            // the base handler.
            communicationState = CLEARMAXVALUES;
            Mbus_Communicator.SendVorspann();
            return Mbus_Communicator.SensoStar_ClearMaxValues(PbAdress);
        }
        /// <summary>
        /// reset error messages of the device
        /// </summary>
        /// <param name="PbAdress">meter address</param>
        /// <returns>true if the command could be send</returns>
        public bool clearMemory(byte PbAdress) // CLEAR_ERRORS
        {
            // The reply is confirmed through the same case as SETYEARSOFCALIBRATION.
            communicationState = CLEARMEMORY;
            Mbus_Communicator.SendVorspann();
            return Mbus_Communicator.SensoStar_ClearMemory(PbAdress);
        }
        /// <summary>
        /// Switch the device to test mode
        /// </summary>
        /// <param name="PbAdress">meter address</param>
        /// <returns>true if the command could be send</returns>
        public bool SwitchToPruefbetrieb(byte PbAdress, byte PbOption)
        {
            // Stage one: the address and option are stored for the second stage, and the device
            // data is requested with REQ_UD2. The reply is parsed in the SWITCHTOPRUEFBETRIEB
            // case, which then calls SwitchToPruefbetrieb1 automatically.
            communicationState = SWITCHTOPRUEFBETRIEB;
            u8Option = PbOption;
            u8Address = PbAdress;
            Mbus_Communicator.SendVorspann();
            return Mbus_Communicator.REQ_UD2(PbAdress, null);
        }
        /// <summary>
        /// continues the command to switch the device to test mode
        /// </summary>
        /// <param name="PbAdress">meter address</param>
        /// <returns>true if the command could be send</returns>
        public bool SwitchToPruefbetrieb1(byte PbAdress, byte PbOption)
        {
            communicationState = SWITCHTOPRUEFBETRIEB1;
            // Sends the option together with u8DayPB, u8YearPB and u32SerialNoPB taken from the
            // last parsed reply. Called directly, without stage one, it sends whatever devicedata
            // currently holds.
            return Mbus_Communicator.SensoStar_SwitchToPruefbetrieb(PbAdress, PbOption,devicedata.u8DayPB,devicedata.u8YearPB,devicedata.u32SerialNoPB);
        }
        /// <summary>
        /// read month values of the device
        /// </summary>
        /// <param name="Address">meter address</param>
        /// <returns>true if the command could be send</returns>
        public bool ReadMonthValues(byte Address)
        {
            // The timer is enabled before the state is set and the request sent. The reply is
            // parsed by ReadMonthValues_handleanswer.
            tiNoDevice.Enabled = true;
            communicationState = READMONTHVALUES;
            tiNoDevice.Enabled = true;
            return Mbus_Communicator.SendVorspann_ReadMonthValues(Address);
        }

        /// <summary>
        /// read error log of the device
        /// </summary>
        /// <param name="PbAdress">meter address</param>
        public void ReadErrorLog(byte PbAdress)
        {
            // Returns nothing; the raw bytes of the reply reach subscribers through the
            // READERRORLOG case.
            tiNoDevice.Enabled = true;
            communicationState = READERRORLOG;
            Mbus_Communicator.ReadErrorLogTelegram(PbAdress);
        }

        /// <summary>
        /// interpretates the received data of month values
        /// </summary>
        /// <param name="data">received data</param>
        /// <returns>interpretated data in MonthValues</returns>
        private MonthValues ReadMonthValues_handleanswer(byte[] data)
        {
            // Parses twelve fixed records that begin at offset 12, each 12 bytes long: a type tag,
            // a 4-byte little-endian value, 3 skipped bytes, a 2-byte date and 2 more skipped
            // bytes. The first record fills stichtagswerte[0], and the next eleven fill
            // values[0..10], so data must hold at least 156 bytes.
            byte count = 0;
            double einheit = 1;
            double wert = 0;
            string unit_cap = "";
            byte value_index, tag, monat;
            UInt16 jahr;

            MonthValues monthvalues = new MonthValues();
            monthvalues.stichtagswerte = new List<MonthValueLine>();
            monthvalues.stichtagswerte.Add(new MonthValueLine());
            monthvalues.stichtagswerte[0].Line = 1;
            monthvalues.values = new List<MonthValueLine>();
            // Lines are numbered from 1 up to 11, matching the record order in the telegram.
            for (Int32 n = 0; n < 11; n++)
            {
                monthvalues.values.Add(new MonthValueLine());
                monthvalues.values[n].Line = n + 1;
            }
            count = 12;
            // The tag byte selects the divisor and unit. For example, tag 0x05 with the bytes 10
            // 27 00 00 gives 0x2710 = 10000, and 10000 / 10 = 1000.0 kWh. Tag 0x06 divides by 1000
            // and tag 0x07 by 100, both reported in MWh.
            switch (data[count++])
            {
                case 0x05:
                    einheit = 10; unit_cap = "kWh";
                    wert = ((data[count++] + data[count++] * 256) + data[count++] * 65536 + data[count++] * 16777216) / einheit;
                    break;
                case 0x06:
                    einheit = 1000; unit_cap = "MWh";
                    wert = ((data[count++] + data[count++] * 256) + data[count++] * 65536 + data[count++] * 16777216) / einheit;
                    break;
                case 0x07:
                    einheit = 100; unit_cap = "MWh";
                    wert = ((data[count++] + data[count++] * 256) + data[count++] * 65536 + data[count++] * 16777216) / einheit;
                    break;
            }
            monthvalues.stichtagswerte[0].Heatenergy = wert;
            // The unit is stored once for the whole object, so it is overwritten by each later
            // record and ends up as the unit of the last one.
            monthvalues.Heatenergy_Unit_SS = unit_cap;
            // Skips 3 bytes so that count points at the first of the two date bytes.
            count += 3;
            //Datum
            tag = (byte)(data[count] & 31);
            monat = (byte)(data[count + 1] & 15);
            jahr = (UInt16)((data[count + 1] & 240) >> 1 | data[count] >> 5);
            // Two-digit years from 92 to 99 map to 1992–1999, and smaller values map to 2000 and
            // later. The year field can reach 127, which would give 2027.
            if (jahr >= 92)
            {
                jahr += 1900;
            }
            else
            {
                jahr += 2000;
            }
            // A zero month or day is raised to 1, so an empty date still builds a DateTime.
            if (monat == 0)
            {
                monat++;
            }
            if (tag == 0)
            {
                tag++;
            }
            // Other invalid dates, such as month 13 or day 31 in a 30-day month, make the
            // constructor throw. The empty catch then leaves Date unset for this line.
            try
            {
                monthvalues.stichtagswerte[0].Date = new DateTime(jahr, monat, tag);
            }
            catch
            {

            }
            // Skips the two date bytes and two more, so count lands on the tag of the next record,
            // 12 bytes after this record's tag.
            count += 4;
            for (value_index = 0; value_index < 11; value_index++)
            {
                switch (data[count++])
                {
                    case 0x05:
                        einheit = 10; unit_cap = "kWh";
                        wert = ((data[count++] + data[count++] * 256) + data[count++] * 65536 + data[count++] * 16777216) / einheit;
                        break;
                    case 0x06:
                        einheit = 1000; unit_cap = "MWh";
                        wert = ((data[count++] + data[count++] * 256) + data[count++] * 65536 + data[count++] * 16777216) / einheit;
                        break;
                    case 0x07:
                        einheit = 100; unit_cap = "MWh";
                        wert = ((data[count++] + data[count++] * 256) + data[count++] * 65536 + data[count++] * 16777216) / einheit;
                        break;
                }
                monthvalues.values[value_index].Heatenergy = wert;
                monthvalues.Heatenergy_Unit_SS = unit_cap;
                count += 3;
                //Datum
                tag = (byte)(data[count] & 31);
                monat = (byte)(data[count + 1] & 15);
                jahr = (UInt16)((data[count + 1] & 240) >> 1 | data[count] >> 5);
                if (jahr >= 92)
                {
                    jahr += 1900;
                }
                else
                {
                    jahr += 2000;
                }
                if (monat == 0)
                {
                    monat++;
                }
                if (tag == 0)
                {
                    tag++;
                }
                try
                {
                    monthvalues.values[value_index].Date = new DateTime(jahr, monat, tag);
                }
                catch
                {

                }
                count += 4;
            }
            return monthvalues;
        }
        /// <summary>
        /// interpretates the received data of reading out the device
        /// </summary>
        /// <param name="data">received data</param>
        /// <returns>interpretated data in DD_SS.DeviceData1</returns>
        private DeviceDefinitions.DD_SS.DeviceData1 devicedata_handleanswer(byte[] data)
        {
            // Reads fields at fixed offsets starting at index 1. Each one is a tag byte followed
            // by a value, and the other bytes are skipped with count increments. For example, the
            // volume tag is at 1 with its value at 2–5, and the three dates are at 8, 13 and 19.
            // An unknown tag skips the value bytes so that the later offsets stay aligned.
            byte count = 1;
            double einheit;

            byte tag,monat;
            byte seks;

            ushort jahr;

            byte stunde, minuten, sekunde;
            uint seriennummer;

            //Volumen
            switch (data[count++])
            {
                case 0x13:
                    einheit = 1000; devicedata.sTotalVolumeUnit = "m³";
                    // The division is done in double and then cast to uint, which truncates. Tag
                    // 0x14 with a raw value of 12345 gives 123.45, stored as 123.
                    devicedata.u32TotalVolume = (uint)(((data[count++] + data[count++] * 256)
                                           + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                case 0x14:
                    einheit = 100; devicedata.sTotalVolumeUnit = "m³";
                    devicedata.u32TotalVolume = (uint)(((data[count++] + data[count++] * 256)
                                           + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                case 0x015:
                    einheit = 10; devicedata.sTotalVolumeUnit = "m³";
                    devicedata.u32TotalVolume = (uint)(((data[count++] + data[count++] * 256)
                                           + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                default:
                    count += 4;
                    break;
            }
            count += 2;
            //Datum und Zeit vom letzten Speichervorgang 
            tag = (byte)(data[count] & 31);
            monat = (byte)(data[count + 1] & 15);
            jahr = (ushort)((data[count + 1] & 240) >> 1 | data[count] >> 5);
            if (jahr >= 92)
            {
                jahr += 1900;
            }
            else
            {
                jahr += 2000;
            }
            // Dates here are stored as dd.MM.yyyy strings, so invalid day or month values are kept
            // as they are instead of being corrected.
            devicedata.sFirstSaveTime = tag.ToString("00") + "." + monat.ToString("00") + "." + jahr.ToString("0000");
            count += 2;
            // Skips the two date bytes and then 3 more, which puts the next date at offset 13.
            count += 3;

            //Datum und Zeit vom Monatsabschneidepunkt
            tag = (byte)(data[count] & 31);
            monat = (byte)(data[count + 1] & 15);
            jahr = (ushort)((data[count + 1] & 240) >> 1 | data[count] >> 5);
            if (jahr >= 92)
            {
                jahr += 1900;
            }
            else
            {
                jahr += 2000;
            }
            devicedata.sDateMonthOne = tag.ToString("00") + "." + monat.ToString("00") + "." + jahr.ToString("0000");
            count += 2;
            count += 2;

            //Datum und Zeit des nächsten Abrechnungsdatums 
            tag = (byte)(data[count] & 31);
            monat = (byte)(data[count + 1] & 15);
            jahr = (ushort)((data[count + 1] & 240) >> 1 | data[count] >> 5);
            if (jahr >= 92)
            {
                jahr += 1900;
            }
            else
            {
                jahr += 2000;
            }
            devicedata.sNextBillingDate = tag.ToString("00") + "." + monat.ToString("00") + "." + jahr.ToString("0000");
            count += 2;
            count += 2;

            //Anzahl der Fehltage
            devicedata.u16Errordays = (ushort)(data[count] + data[count + 1] * 256);
            count += 2;
            count += 2;
            //Integrationszeit
            devicedata.u8IntegrationTime = data[count];
            // Two increments are needed: one past the integration time byte and one past the byte
            // that follows it, so that the next tag is read at the right offset.
            count++;
            count++;
            //max Durchfluss im letzten Abrechnungszeitraum
            switch (data[count++])
            {
                // The maximum and current flow and power fields all share this layout: a tag byte,
                // then four value bytes divided by 1000 and truncated. A single count++ between
                // fields skips one byte before the next tag.
                case 0x3b:
                    einheit = 1000; devicedata.sFlowMaxBillingDateUnit = "m³/h";
                    devicedata.u32FlowMaxBillingDate = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                default:
                    count += 4;
                    break;
            }
            count++;
            //max Leistung im letzten Abrechnungszeitraum
            switch (data[count++])
            {
                case 0x2b:
                    einheit = 1000;
                    devicedata.sPowerMaxBillingDateUnit = "kW";
                    devicedata.u32PowerMaxBillingDate = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                default:
                    count += 4;
                    break;
            }
            count++;
            //max Durchfluss im letzten Monat
            switch (data[count++])
            {
                case 0x3b:
                    einheit = 1000; devicedata.sFlowMaxUnit = "m³/h";
                    devicedata.u32FlowMax = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                default:
                    count += 4;
                    break;
            }
            count++;
            //max Leistung im letzten Monat
            switch (data[count++])
            {
                case 0x2b:
                    einheit = 1000; devicedata.sPowerMaxUnit = "kW";
                    devicedata.u32PowerMax = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                default:
                    count += 4;
                    break;
            }
            count++;
            //letzter Durchfluss
            switch (data[count++])
            {
                case 0x3b:
                    einheit = 1000; devicedata.sFlowUnit = "m³/h";
                    devicedata.u32Flow = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                default:
                    count += 4;
                    break;
            }
            count++;
            //letzte Leistung
            switch (data[count++])
            {
                case 0x2b:
                    einheit = 1000; devicedata.sPowerUnit = "kW";
                    devicedata.u32Power = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                default:
                    count += 4;
                    break;
            }

            count++;
            //Vorlauftemperatur
            switch (data[count++])
            {
                case 0x5b:
                    einheit = 1;
                    devicedata.sTempVLUnit = "°C";
                    // Only the low two bytes are read, and they are cast to short. A raw value
                    // above 32767 therefore becomes negative after the cast.
                    devicedata.s16TempVL = (short)((data[count++] + data[count++] * 256) / einheit);
                    break;
                default:
                    count += 2;
                    break;
            }

            count++;
            //Rücklauftemperatur
            switch (data[count++])
            {
                case 0x5f:
                    einheit = 1;
                    devicedata.sTempRLUnit = "°C";
                    devicedata.s16TempRL = (short)((data[count++] + data[count++] * 256) / einheit);
                    break;
                default:
                    count += 2;
                    break;
            }

            count++;
            //Temperaturdifferenz
            switch (data[count++])
            {
                case 0x61:
                    einheit = 100;
                    devicedata.sTempDiffUnit = "°C";
                    // Divides by 100 and truncates: a raw value of 1234 gives 12.34, stored as 12.
                    devicedata.s16TempDiff = (short)((data[count++] + data[count++] * 256) / einheit);
                    break;
                default:
                    count += 2;
                    break;
            }

            count++;
            //Messenergie
            switch (data[count++])
            {
                case 0x05:
                    einheit = 10;
                    devicedata.sHeatEnergyUnit = "kWh";
                    // Tags 0x05, 0x06 and 0x07 use the same scaling as the month values. Because
                    // the result is cast to uint, a raw value of 12345 with tag 0x05 is stored as
                    // 1234 kWh.
                    devicedata.u32HeatEnergy = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                case 0x06:
                    einheit = 1000;
                    devicedata.sHeatEnergyUnit = "MWh";
                    devicedata.u32HeatEnergy = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                case 0x07:
                    einheit = 100;
                    devicedata.sHeatEnergyUnit = "MWh";
                    devicedata.u32HeatEnergy = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                default:
                    count += 4;
                    break;
            }
            count++;
            //Wert zum letztem Speicherzeitpunkt
            switch (data[count++])
            {
                case 0x05:
                    einheit = 10;
                    devicedata.sValueAtFirstSaveTimeUnit = "kWh";
                    devicedata.u32ValueAtFirstSaveTime = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                case 0x06:
                    einheit = 1000;
                    devicedata.sValueAtFirstSaveTimeUnit = "MWh";
                    devicedata.u32ValueAtFirstSaveTime = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                case 0x07:
                    einheit = 100;
                    devicedata.sValueAtFirstSaveTimeUnit = "MWh";
                    devicedata.u32ValueAtFirstSaveTime = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                default:
                    count += 4;
                    break;
            }

            // Two bytes are skipped here rather than one, which places the next tag two bytes
            // after the end of the previous value.
            count += 2;
            //Wert am Monatsabschneidepunkt
            switch (data[count++])
            {
                case 0x05:
                    einheit = 10; 
                    devicedata.sValueMonthOneUnit = "kWh";
                    devicedata.u32ValueMonthOne = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                case 0x06:
                    einheit = 1000;
                    devicedata.sValueMonthOneUnit = "MWh";
                    devicedata.u32ValueMonthOne = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                case 0x07:
                    einheit = 100;
                    devicedata.sValueMonthOneUnit = "MWh";
                    devicedata.u32ValueMonthOne = (uint)(((data[count++] + data[count++] * 256)
                                                 + data[count++] * 65536 + data[count++] * 16777216) / einheit);
                    break;
                default:
                    count += 4;
                    break;
            }
            count += 2;
            //Zeit
            seks = (byte)(data[count] & 63);
            minuten = (byte)(data[count + 1] & 31);
            stunde = (byte)(data[count + 2] & 31);
            devicedata.u8DayPB = stunde;
            tag = (byte)(data[count + 3] & 15);
            jahr = (ushort)(((data[count + 3] & 240) >> 1 | data[count + 2] >> 5));
            devicedata.u8YearPB = (byte)jahr;
            if (jahr >= 92)
            {
                jahr += 1900;
            }
            else
            {
                jahr += 2000;
            }
            // sTime is set here with two fields and overwritten near the end of the method, once
            // the third field has been read.
            devicedata.sTime = minuten.ToString("00") + ":" + seks.ToString("00");
            devicedata.sDate = stunde.ToString("00") + "." + tag.ToString("00") + "." + jahr.ToString("0000");
            count += 4;
            count += 2;
            //Seriennummer
            seriennummer = (uint)(data[count] + data[count + 1] * 256 + (data[count + 2] & 0x0F) * 65536);
            // The full raw 32-bit value is kept apart from the decimal form, for use by
            // SwitchToPruefbetrieb1.
            devicedata.u32SerialNoPB = (uint)(data[count] + data[count + 1] * 256 + data[count + 2] * 65536 + data[count + 3] * 16777216);
            jahr = (ushort)(data[count + 3] >> 4);
            tag = (byte)((data[count + 2] >> 4) + (data[count + 3] & 0x0F) * 16);
            devicedata.u32SerialNo = (uint)(seriennummer + tag * 100000 + jahr * 10000000);
            count += 4;
            count++;
            //Fehlercode (Status)
            devicedata.u8ErrorCode = data[count++];
            //;Zeit
            count += 2;
            // This byte is read last, after the status byte and two skipped bytes. The method
            // therefore needs the telegram to reach this offset, or it throws
            // IndexOutOfRangeException.
            sekunde = data[count];
            devicedata.sTime = minuten.ToString("00") + ":" + seks.ToString("00") + ":" + sekunde.ToString("00");

            // Returns the same instance that is held in the devicedata field, so the caller's
            // assignment only re-stores that reference.
            return devicedata;
        }
    }
}
