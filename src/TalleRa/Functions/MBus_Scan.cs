using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Timers;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using System.Text.RegularExpressions;
using System.Threading;



namespace TalleRa.Functions
{
    /// <summary>
    /// Scans the M-Bus by primary address or by secondary address mask, and reads out lists of
    /// found devices. Progress and results go only through eDataLoggerDataReceived. It is raised
    /// from System.Timers thread pool threads or from the communicator's callback.
    /// </summary>
    public class MBus_Scan
    {
        /// <summary>
        /// One found device. The _value setters keep the old value when the input does not match.
        /// </summary>
        public class DeviceData
        {
            public Byte MBusAdress//primaeradresse
            {
                get;
                set;
            }
            public string SecondaryAdress//sekundaeradresse
            {
                get;
                set;
            }
            public string SecondaryAdress_value
            {
                get { return SecondaryAdress; }
                // IsMatch is not anchored, so any string containing eight consecutive digits is
                // accepted, e.g. "12345678" or "ID 123456789". Other input is dropped silently.
                set
                {
                    Regex regexPrintableChars = new Regex(@"[0-9]{8}");
                    if (regexPrintableChars.IsMatch(value))
                    {
                        SecondaryAdress = value;
                    }
                }
            }
            public string Manufacturer//hersteller
            {
                get;
                set;
            }
            public Byte Medium//medium
            {
                get;
                set;
            }

            public Byte Version//version
            {
                get;
                set;
            }

            public string DeviceType//geraetetyp
            {
                get;
                set;
            }
            public int intDeviceType
            {
                get;
                set;
            }

            public string DataLines//wieviele datenlinien
            {
                get;
                set;
            }
            public string DataLines_value
            {
                get { return DataLines; }
                // Accepts any string that contains at least one digit.
                set
                {
                    Regex regexPrintableChars = new Regex(@"[0-9]");
                    if (regexPrintableChars.IsMatch(value))
                    {
                        DataLines = value;
                    }
                }
            }

            public Datensatz_Objects deviceData
            {
                get;
                set;
            }
            public DD_Meter_V01.MonthValues monthvalues_ws
            {
                get;
                set;
            }
            public DD_Meter_V01.MonthValues monthvalues_ss
            {
                get;
                set;
            }
            public string comment
            {
                set;
                get;
            }
            public DateTime lastReadingPoint_CurrentValues
            {
                set;
                get;
            }
            public DateTime lastReadingPoint_Monthvalues
            {
                set;
                get;
            }
        };

        private const int DEFAULT = 0; //Keine Aktion
        private const int SCANPRIMARY = 1; //Primärscan
        private const int SCANSECONDARY = 2; //Sekundärscan
        private const int READOUTSECONDARY = 3; //register auslesen von sekundärscan
        private const int LIST_READOUTPRIMARY = 4;//register von geraeten in liste aus primaerscan
        private const int LIST_READOUTSECOND = 5; //register von geraete in liste aus sekundaerscan

        public const int DEVICE_FOUND = 100; //callback welches signalisiert, dass ein neues Gerät gefunden wurde
        public const int UPDATE_LOG = 101; //callback welches signalisiert, dass sich der aktuell ausgeführte schritt geändert hat
        public const int PRIM_SCAN_STOPPED = 102; //callback welches signalisiert, dass der primärtscan gestoppt wurde
        public const int SECOND_SCAN_STOPPED = 103; //callback welches signalisiert, dass der sekundärscan gestoppt wurde
        public const int DEVICE_READED = 104;// callback signalisiert das geraet ausgelesen wurde
        public const int DEVICE_READED_NOT_FOUND = 105;
        public const int LIST_READOUTFINISH = 106;
        public const int STEP = 1099; //Callback wie viele Schritte gemacht werden müssen

        /// <summary>
        /// Default answer timeout of 4500 ms. A secondary scan overwrites the interval with its
        /// waittime, and that value stays in effect for later scans and readouts.
        /// </summary>
        private const int DEFAULT_WAIT_TIME = 3 * 1500; //4500 default antwortzeit

        /// <summary>
        /// communicationState that comes with a complete readout answer; only then is data cast to
        /// Datensatz_Objects.
        /// </summary>
        private const int WAITANSWER_FINISH = 1006;

        public delegate void DataLogger_ReceivedData(object sender, int communicationState, object data);
        public event DataLogger_ReceivedData eDataLoggerDataReceived;

        private int localcommunicationState;

        private MBusCommunicator mbuscom;
        private Generation1 generation1;
        private string[] language;

        private byte currentAdress;
        private byte endAdress;

        private List<DeviceData> devicesFound = null;
        private List<DeviceData> devicesScan = null;
        private int devicesScanMax;

        private string secondStartAdress;
        private string secondStopAdress;

        /// <summary>
        /// Position in secondStartAdress of the digit being counted. The address has eight
        /// characters, and trailing "F" characters are wildcards.
        /// </summary>
        private int secondaryOffset;
        /// <summary>
        /// Only the first reply after each select is acted upon. The flag is cleared when the next
        /// select or readout is sent.
        /// </summary>
        private bool secondarySomeThingReceived = false;
        /// <summary>
        /// Set when D_SOMETHING arrives during a readout, so a timeout then narrows the mask
        /// instead of moving on.
        /// </summary>
        private bool secondaryReadoutSomeThingReceived = false;

        private System.Timers.Timer tinextStep;
        private System.Timers.Timer tiTimeOut;

        private string[] local_languages;

        /// <summary>
        /// When false, incoming notifications leave the timeout running. This is used while a
        /// selected device is read out, so only the final answer stops it.
        /// </summary>
        private bool enableTimeSwitchOff = true;

        //----------------------------------------------------------------------------


        public MBus_Scan(MBusCommunicator mbuscom, string[] language, string[] local_languages)
        {
            // local_languages needs at least five entries: 0 device type text, 1 not-found
            // comment, 2 and 3 log prefixes for primary and secondary scan, 4 readout log prefix.
            // A handler must be attached to eDataLoggerDataReceived before any scan starts; most
            // raises do not test for null.
            this.mbuscom = mbuscom;
            devicesFound = new List<DeviceData>();
            this.language = language;
            this.local_languages = local_languages;
            generation1 = new Generation1(this.mbuscom);
            generation1.eDeviceDataReceived += new Ralbevel_Device.Device_ReceivedData(mbusscan_eDeviceDataReceived);
            tiTimeOut = new System.Timers.Timer(DEFAULT_WAIT_TIME);
            tiTimeOut.Elapsed += new ElapsedEventHandler(tick_tiTimeOut);
            tinextStep = new System.Timers.Timer();
            tinextStep.Elapsed += new ElapsedEventHandler(tick_nextStep);
            // Both timers work as one-shots: handlers stop or disable them before acting.
            tinextStep.Interval = 200;
            localcommunicationState = DEFAULT;
        }

        //----------------------------------------------------------------------------

        #region timer

        private void tick_tiTimeOut(Object sender, EventArgs e)
        {
            tiTimeOut.Enabled = false;

            switch (localcommunicationState)
            {
                case LIST_READOUTPRIMARY:
                case LIST_READOUTSECOND:
                    // A timeout in a list readout counts as "not found". The head is reported and
                    // removed, and the next device follows after 200 ms.
                    if (devicesScan.Count > 0)
                    {
                        DeviceData d = devicesScan[0];
                        d.comment = local_languages[1];
                        eDataLoggerDataReceived(this, DEVICE_READED_NOT_FOUND, d);
                        devicesScan.RemoveAt(0);
                        tinextStep.Start();
                    }
                    else
                    {
                        eDataLoggerDataReceived(this, LIST_READOUTFINISH , null);
                    }
                    break;
                case SCANSECONDARY:
                    // If part of a readout answer came in but no complete answer, the mask is
                    // narrowed one digit deeper, as for D_SOMETHING. With no reply at all the
                    // count simply advances.
                    generation1.setReadOutDeviceState_ToDefault();
                    if (secondaryReadoutSomeThingReceived)
                    {
                        secondaryReadoutSomeThingReceived = false;
                        checkSecondaryScanAnswer(true);
                    }
                    else
                    {
                        tinextStep.Start();
                    }
                    break;
            }

        }

        private void tick_nextStep(Object sender, EventArgs args)
        {
            tinextStep.Stop();
            switch (localcommunicationState)
            {
                case SCANPRIMARY:
                    eDataLoggerDataReceived(this, UPDATE_LOG , local_languages[2] + ": " + currentAdress);
                    // Primary progress is a byte array {address, end}. List and secondary progress
                    // use int arrays, so handlers must accept both.
                    eDataLoggerDataReceived(this, STEP, new byte[] { currentAdress, endAdress });
                    generation1.ReadOutDevice(currentAdress, language);
                    // Incremented after the request, so currentAdress <= endAdress afterwards
                    // means addresses remain.
                    currentAdress++;
                    break;
                case SCANSECONDARY:
                    //sekundaerscan count
                    if (countOneDigit()) //wenn max nicht erreicht ist
                    {
                        secondarySomeThingReceived = false;
                        tiTimeOut.Enabled = true;
                        generation1.setReadOutDeviceState_ToDefault();
                        mbuscom.sendSlaveSelect(secondStartAdress);
                        eDataLoggerDataReceived(this, UPDATE_LOG , local_languages[3] + ": " + secondStartAdress);
                        string ersteZiffer = secondStartAdress.Substring(0, 1);
                        // Progress is the first digit out of 9; it is not reported while that
                        // digit is still a wildcard.
                        if (!ersteZiffer.Equals("F"))
                        {
                            try
                            {
                                byte ersteZifferByte = Convert.ToByte(ersteZiffer);
                                eDataLoggerDataReceived(this, STEP, new int[] { ersteZifferByte, 9 });
                            }
                            catch { }
                        }
                    }
                    break;
                case READOUTSECONDARY:
                    secondarySomeThingReceived = false;
                    secondaryReadoutSomeThingReceived = false;
                    // Set back before the request so the readout answer goes through the secondary
                    // branch of the receiver.
                    localcommunicationState = SCANSECONDARY;
                    tiTimeOut.Enabled = true;
                    // 253 is the M-Bus primary address that reaches the device chosen by the
                    // preceding secondary select.
                    generation1.ReadOutDevice(253, language);
                    return;

                case LIST_READOUTPRIMARY:
                    if (devicesScan.Count > 0)
                    {
                        enableTimeSwitchOff = true;
                        tiTimeOut.Enabled = true;
                        generation1.ReadOutDevice(devicesScan[0].MBusAdress, language);
                        // Progress {n, total}: e.g. 5 devices with 5 left gives {1, 5}.
                        eDataLoggerDataReceived(this, STEP, new int[] { devicesScanMax - (devicesScan.Count) + 1, devicesScanMax });
                    }
                    else
                    {
                        eDataLoggerDataReceived(this, LIST_READOUTFINISH, null);
                    }
                    break;
                case LIST_READOUTSECOND:
                    if (devicesScan.Count > 0)
                    {
                        enableTimeSwitchOff = true;
                        tiTimeOut.Enabled = true;
                        // Selects the listed device by secondary address, then reads it through
                        // address 253.
                        mbuscom.setSlaveSelect(true, devicesScan[0].SecondaryAdress.ToString());

                        generation1.ReadOutDevice(253, language);
                        eDataLoggerDataReceived(this, STEP, new int[] { devicesScanMax - (devicesScan.Count) + 1, devicesScanMax });
                    }
                    else
                    {
                        eDataLoggerDataReceived(this, LIST_READOUTFINISH, null);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        private void mbusscan_eDeviceDataReceived(object sender, int communicationState, object data)
        {
            // While enableTimeSwitchOff is false, only the WAITANSWER_FINISH case below stops the
            // timeout.
            if (enableTimeSwitchOff)
            {
                tiTimeOut.Enabled = false;
            }
            if (data.Equals(DD_General.D_NOANSWER))
            {
                switch (localcommunicationState)
                {
                    case LIST_READOUTPRIMARY:
                    case LIST_READOUTSECOND:
                        if (devicesScan.Count > 0)
                        {
                            DeviceData nd = devicesScan[0];
                            nd.comment = local_languages[1];
                            eDataLoggerDataReceived(this, DEVICE_READED_NOT_FOUND, nd);
                            devicesScan.RemoveAt(0);
                            tinextStep.Start();
                        }
                        break;
                    case SCANPRIMARY:
                        if (currentAdress <= endAdress)
                        {
                            tinextStep.Start();
                        }
                        else
                        {
                            StopPrimaryAdressScan();
                        }
                        break;
                    // No answer to a secondary select: the mask advances.
                    default:
                        tinextStep.Start();
                        break;
                }
            }
            else
            {
                switch (localcommunicationState)
                {
                    case SCANPRIMARY:
                        switch (communicationState)
                        {
                            case WAITANSWER_FINISH:
                                eDataLoggerDataReceived(this, UPDATE_LOG , local_languages[4] + "...");
                                checkPrimaryScanAnswer((Datensatz_Objects)data);
                                break;
                        }
                        break;
                    case SCANSECONDARY:
                        if (data.GetType() == typeof(string))
                        {
                            // A clean acknowledgement to the select means one matching device, so
                            // it is read out.
                            if (data.Equals(DD_General.D_CONFIRMED))
                            {
                                if (communicationState != WAITANSWER_FINISH)
                                {
                                    checkSecondaryScanAnswer(false);
                                }
                            }
                            else if (data.Equals(DD_General.D_SOMETHING))
                            {
                                // Something arrived but no clean acknowledgement, so the mask is
                                // narrowed by one more digit.
                                if (communicationState != WAITANSWER_FINISH)
                                {
                                    checkSecondaryScanAnswer(true);
                                }
                                else
                                {
                                    // During a readout, partial data restarts a running timeout,
                                    // giving the rest of the answer a full interval.
                                    if (tiTimeOut.Enabled)
                                    {
                                        tiTimeOut.Stop();
                                        tiTimeOut.Start();
                                    }
                                    secondaryReadoutSomeThingReceived = true;
                                }
                            }
                        }
                        else
                        {
                            switch (communicationState)
                            {
                                case WAITANSWER_FINISH:
                                    tiTimeOut.Stop();
                                    secondaryReadoutSomeThingReceived = false;
                                    eDataLoggerDataReceived(this, UPDATE_LOG , local_languages[4] + "...");
                                    MBUSSecoundReadOutAnswer((Datensatz_Objects)data);
                                    break;
                            }
                        }
                        break;
                    case LIST_READOUTPRIMARY:
                    case LIST_READOUTSECOND:
                        switch (communicationState)
                        {
                            case WAITANSWER_FINISH:
                                // Answers belong to the head of devicesScan, so the list is
                                // processed strictly in order.
                                DeviceData d = devicesScan[0];
                                d.deviceData = (Datensatz_Objects)data;
                                eDataLoggerDataReceived(this, DEVICE_READED, d);
                                devicesScan.RemoveAt(0);
                                tinextStep.Start();
                                break;
                        }
                        break;
                }
            }
        }

        //----------------------------------------------------------------------------


        public void StartPrimaryAdressScan(byte startAdress, byte endAdress)
        {
            // With startAdress above endAdress, one request still goes to startAdress before the
            // scan stops.
            localcommunicationState = SCANPRIMARY;
            mbuscom.setSecondaryScanMode(false);
            this.currentAdress = startAdress;
            this.endAdress = endAdress;
            devicesFound = new List<DeviceData>();

            tinextStep.Start();
        }

        public void StopPrimaryAdressScan()
        {
            localcommunicationState = DEFAULT;
            tiTimeOut.Enabled = false;
            eDataLoggerDataReceived(this, PRIM_SCAN_STOPPED, null);
        }

        public void StartSecondaryAdressScan(String startadress, String stopadress, int waittime)
        {
            this.secondStartAdress = startadress;
            this.secondStopAdress = stopadress;
            localcommunicationState = SCANSECONDARY;
            secondaryOffset = 0;
            // Counting starts at the first wildcard; a start address without "F" counts only the
            // last digit.
            secondaryOffset = secondStartAdress.IndexOf("F");
            if (secondaryOffset < 0)
            {
                secondaryOffset = 7;
            }
            mbuscom.sendNKE(255);

            mbuscom.setSecondaryScanMode(true);
            // The port stays open between selects for the whole scan; StopSecondaryAdressScan
            // releases it.
            mbuscom.setCOMPortAlwayOpen(true);
            tiTimeOut.Interval = waittime;
            devicesFound = new List<DeviceData>();
            tinextStep.Start();
        }

        public void StopSecondaryAdressScan()
        {
            tiTimeOut.Stop();
            tinextStep.Stop();
            localcommunicationState = DEFAULT;
            mbuscom.setSecondaryScanMode(false);
            mbuscom.setCOMPortAlwayOpen(false);
            eDataLoggerDataReceived(this, SECOND_SCAN_STOPPED, null);
        }

        //----------------------------------------------------------------------------



        private void checkPrimaryScanAnswer(Datensatz_Objects daten)
        {
            DeviceData deviceData = new DeviceData();
            // DataLines needs at least five entries: 0 secondary address, 1 primary address, 2
            // manufacturer, 3 version, 4 medium. Convert.ToByte throws for values that are not
            // numbers from 0 to 255.
            if (daten.DataLines != null)
            {
                deviceData.MBusAdress = Convert.ToByte(daten.DataLines[1].Value);
                deviceData.SecondaryAdress = daten.DataLines[0].Value;
                deviceData.Manufacturer = daten.DataLines[2].Value;
                deviceData.Version = Convert.ToByte(daten.DataLines[3].Value);
                deviceData.Medium = Convert.ToByte(daten.DataLines[4].Value);
                deviceData.deviceData = daten;
                deviceData.DeviceType = local_languages[0];

                string linien = "";

                // Lists the line numbers, e.g. three lines give "1,2,3".
                for (int i = 0; i < daten.DataLines.Length; i++)
                {
                    linien += (i + 1);
                    if (i + 1 < daten.DataLines.Length)
                        linien += ",";
                }

                deviceData.DataLines = linien;

                devicesFound.Add(deviceData);
                if (eDataLoggerDataReceived != null)
                {
                    eDataLoggerDataReceived(this, DEVICE_FOUND, deviceData);
                }
            }
            // The scan moves on even when the answer had no data lines.
            if (currentAdress <= endAdress)
            {
                tinextStep.Start();
            }
            else
            {
                StopPrimaryAdressScan();
            }
        }

        private void checkSecondaryScanAnswer(bool nextStep)
        {
            // Later replies to the same select are ignored until the next select clears the flag.
            if (!secondarySomeThingReceived)
            {
                secondarySomeThingReceived = true;
                if (nextStep)
                {
                    // Offset 7 is the last digit, so at full depth it is not moved further.
                    if (secondaryOffset < 7)
                    {
                        secondaryOffset++;
                    }
                    enableTimeSwitchOff = true;
                    tinextStep.Enabled = nextStep;
                }
                else
                {
                    // Keeps the timeout running through the readout's intermediate notifications.
                    enableTimeSwitchOff = false;
                    localcommunicationState = READOUTSECONDARY;
                    tinextStep.Start();
                }
            }
        }

        private void MBUSSecoundReadOutAnswer(Datensatz_Objects daten)
        {
            DeviceData deviceData = new DeviceData();
            if (daten.DataLines != null)
            {
                deviceData.MBusAdress = Convert.ToByte(daten.DataLines[1].Value);
                deviceData.SecondaryAdress = daten.DataLines[0].Value;
                deviceData.Manufacturer = daten.DataLines[2].Value;
                deviceData.Version = Convert.ToByte(daten.DataLines[3].Value);
                deviceData.Medium = Convert.ToByte(daten.DataLines[4].Value);
                deviceData.deviceData = daten;
                deviceData.DeviceType = local_languages[0];

                string linien = "";

                for (int i = 0; i < daten.DataLines.Length; i++)
                {
                    linien += (i + 1);
                    if (i + 1 < daten.DataLines.Length)
                        linien += ",";
                }

                deviceData.DataLines = linien;

                devicesFound.Add(deviceData);
                if (eDataLoggerDataReceived != null)
                {
                    eDataLoggerDataReceived(this, DEVICE_FOUND, deviceData);
                }
                if (secondaryOffset < 7)
                {
                    secondaryOffset--;
                }
            }
            tinextStep.Start();
        }

        //----------------------------------------------------------------------------

        private bool countOneDigit()
        {
            // Advances the mask one step at secondaryOffset: a wildcard becomes 0 and a digit is
            // incremented. On 9 the digit turns back into "F" and the carry moves one place left.
            // E.g. "09FFFFFF" at offset 1 becomes "1FFFFFFF" at offset 0. Overflow at offset 0
            // ends the scan. Returns false once the scan was stopped.
            bool allWasOk = true;
            string ziffer = secondStartAdress.Substring(secondaryOffset, 1);
            int ziffer2;
            if (!ziffer.Equals("F"))
            {
                ziffer2 = Convert.ToInt32(ziffer);
                ziffer2++;

                if (ziffer2 > 9)
                {
                    if (secondaryOffset > 0)
                    {
                        secondStartAdress = secondStartAdress.Remove(secondaryOffset, 1);
                        secondStartAdress = secondStartAdress.Insert(secondaryOffset, "F");
                        secondaryOffset--;
                        ziffer = secondStartAdress.Substring(secondaryOffset, 1);
                        ziffer2 = Convert.ToInt32(ziffer);
                        ziffer2++;
                        if (ziffer2 > 9)
                        {
                            // A run of 9s carries further left by recursion. The outer call then
                            // writes nothing, because its ziffer2 stays above 9.
                            allWasOk = countOneDigit();
                        }
                    }
                    else
                    {
                        allWasOk = false;
                        ziffer2 = 9;
                        StopSecondaryAdressScan();
                    }
                }
            }
            else
            {
                ziffer2 = 0;
            }
            // The end test sees the mask before the new digit is written below, and stops the scan
            // once that prefix reaches the stop address.
            if (checkIfCurrentAdressIsLowerOrEqualToEndAdress(secondStartAdress, secondStopAdress))
            {
                allWasOk = false;
                ziffer2 = 9;
                StopSecondaryAdressScan();
            }
            if (ziffer2 <= 9)
            {
                secondStartAdress = secondStartAdress.Remove(secondaryOffset, 1);
                secondStartAdress = secondStartAdress.Insert(secondaryOffset, ziffer2.ToString());
            }
            return allWasOk;
        }

        private bool checkIfCurrentAdressIsLowerOrEqualToEndAdress(string currentNumber, string stopNumber)
        {
            // Returns true once current has reached or passed stop. Each address is reduced to the
            // digits before its first "F", scaled to seven places: "12FFFFFF" gives 12 * 10^5 =
            // 1200000. An all-wildcard stop gives 100000000, which current never reaches. An
            // all-wildcard current gives 0. Without "F" only the first seven digits count.
            bool wasOk = false;
            int offsetCurrent = currentNumber.IndexOf("F");
            int offsetStop = stopNumber.IndexOf("F");
            int currentAsNumber = 0;
            int stopAsNumber = 0;
            if (offsetCurrent < 0)
            {
                offsetCurrent = 7;
            }
            if (offsetStop < 0)
            {
                offsetStop = 7;
            }
            if (offsetCurrent == 0)
            {
                currentAsNumber = 0;
            }
            else
            {
                currentAsNumber = int.Parse(currentNumber.Substring(0, offsetCurrent));
                currentAsNumber *= (int)Math.Pow(10, (7 - offsetCurrent));
            }
            if (offsetStop == 0)
            {
                stopAsNumber = 100000000;
            }
            else
            {
                stopAsNumber = int.Parse(stopNumber.Substring(0, offsetStop));
                stopAsNumber *= (int)Math.Pow(10, (7 - offsetStop));
            }

            if (currentAsNumber >= stopAsNumber)
            {
                wasOk = true;
            }
            return wasOk;
        }

        //----------------------------------------------------------------------------


        public void startReadOutPrimary(List<DeviceData> deviceList)
        {
            // The caller's list is used directly and emptied as devices are reported; its order is
            // the readout order.
            devicesScan = deviceList;
            devicesScanMax = deviceList.Count;
            localcommunicationState = LIST_READOUTPRIMARY;
            mbuscom.setSecondaryScanMode(false);
            // Requests go to primary addresses, not through a secondary select.
            mbuscom.setSlaveSelect(false, null);
            tinextStep.Start();
        }

        public void stopReadOutPrimary()
        {
            // With state DEFAULT, an answer or timeout still pending has no effect.
            localcommunicationState = DEFAULT;
            tinextStep.Stop();
        }

        public void startReadOutSecondary(List<DeviceData> deviceList)
        {
            devicesScan = deviceList;
            devicesScanMax = deviceList.Count;
            localcommunicationState = LIST_READOUTSECOND;
            mbuscom.setSecondaryScanMode(false);
            tinextStep.Start();
        }

        public void stopReadOutReadOutSecondary()
        {
            localcommunicationState = DEFAULT;
            tinextStep.Stop();
        }
    }
}
