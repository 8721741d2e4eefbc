using System;
using TalleRa.ES_Device_Communication;
using TalleRa.Ralbevel_Devices;
using System.Threading;
using System.Timers;


namespace TalleRa.Functions
{
    /// <summary>
    /// Finds which device class answers at one primary address. A REQ_UD2 is tried as Generation3,
    /// then FAM_Modularis, then HCAe2, then SensoStar. A positive answer raises eDeviceDetected
    /// with DETECEDDEVICE. The later device info step raises it again with DETECEDDEVICE_IDENTIFY.
    /// </summary>
    public class Identify_Device
    {

        #region Constants and Delegates 
        /// <summary>
        /// DETECEDDEVICE is a constant and be used as state in an DeviceDetected event to 
        /// signaling that method detectDevice has been called.
        /// </summary>
        public const int DETECEDDEVICE = 50000;

        /// <summary>
        /// DETECEDDEVICE_IDENTIFY is a constant and be used as state in an DeviceDetected event to 
        /// signaling that method detectDevice has finished min. identification of one Ralbevel Sensors electronic
        /// device.
        /// </summary>
        public const int DETECEDDEVICE_IDENTIFY = 50001;
         
        /// <summary>
        /// DEFAULT is a constant and use as state and internal
        ///  state at the class initialisation.        
        /// </summary>
        public const int DEFAULT = 0;

        /// <summary>
        /// DeviceDetected is a delegate.
        /// this event-delegate must be used from the user of this class 
        /// to be informed of all the events from the Identify Device .
        /// </summary>
        /// <param name="sender">The object whom send that to caller.</param>
        /// <param name="communicationState">The constant value to identify the action of an object.
        /// </param>
        /// <param name="devicetype">This structure include in 
        /// " deviceTypeAnswer.deviceType" the device type as integer value: 
        /// For more details see the constants
        /// MBusHelpClass.SENSOSTAR
        /// MBusHelpClass.FAW
        /// MBusHelpClass.HCAe
        /// MBusHelpClass.generation3
        /// MBusHelpClass.generation3S
        /// MBusHelpClass.generation3_opt for details.
        /// in "deviceTypeAnswer.deviceType_internal" that save the connection-device-type number,
        /// in Formeln for example gt2_V21 Generation3 V2.1 
        /// </param>
        /// <param name="data">This value is normaly "null" but it can be used for future expansion
        /// of the interface.
        /// </param>	
        public delegate void DeviceDetected(object sender, int communicationState,
            MBusHelpClass.deviceTypeAnswer devicetype, object data);

        /// <summary>
        /// Internal steps of one detection run. In INIT, OnMbusDataReceive drops everything, so
        /// answers between runs are ignored.
        /// </summary>
        private const int INIT = 0;
        private const int REQ_UD2_Device = 1;
        private const int REQ_UD2_FAW = 2;
        private const int REQ_UD2_HCAe2 = 3;
        private const int REQ_UD2_SensoStar = 4;
        private const int DETECTED_DEVICE = 5;


        /// <summary>
        /// This event is emitted and called when the device ist detected.        
        /// </summary>	
        public event DeviceDetected eDeviceDetected;
        #endregion

        #region Class Members
        private MBusHelpClass myHelpClass;
        private MBusCommunicator mbuscom;
        private byte PbAdress;
        private string[] language;
        private int state;        
        private int internal_state;   
        private MBusHelpClass.deviceTypeAnswer currentDeviceResult;
        private Generation3 device;
        private SensoStar mySensoStar;
        private FAM_Modularis faw;
        private Heizkostenverteiler_HCAe2 myHCAe2;
        /// <summary>
        /// 1 while the HCAe2 REQ_UD2 is outstanding. A positive answer then makes the timer ask
        /// myHCAe2 for device info instead of the Generation3 object.
        /// </summary>
        private byte u8HCAe2;
        private System.Timers.Timer tiNextreadDevicInfo;
        #endregion

        #region Initialization Methods
        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="mbuscom">reference to the
        /// communication layer, normly the layer over the serial port, USB,..</param>
        public Identify_Device(MBusCommunicator mbuscom)
        {
            this.mbuscom = mbuscom;

            // All four device objects share mbuscom and this one handler. Answers are told apart
            // by communicationState and internal_state, never by sender.
            device = new Generation3(this.mbuscom);
            device.eDeviceDataReceived +=new Ralbevel_Devices.Ralbevel_Device.Device_ReceivedData(OnMbusDataReceive);


            mySensoStar = new SensoStar(this.mbuscom);
            mySensoStar.eDeviceDataReceived += new Ralbevel_Devices.Ralbevel_Device.Device_ReceivedData(OnMbusDataReceive);

            faw = new FAM_Modularis(this.mbuscom);
            faw.eDeviceDataReceived += new Ralbevel_Devices.Ralbevel_Device.Device_ReceivedData(OnMbusDataReceive);

            myHCAe2 = new Heizkostenverteiler_HCAe2(this.mbuscom);
            myHCAe2.eDeviceDataReceived += new Ralbevel_Devices.Ralbevel_Device.Device_ReceivedData(OnMbusDataReceive);
            
            myHelpClass = new MBusHelpClass();

            internal_state = INIT;
            currentDeviceResult = new MBusHelpClass.deviceTypeAnswer();
            // -1 marks a type not yet determined; 0 is reported when no class answers.
            currentDeviceResult.deviceType = -1;
            currentDeviceResult.deviceType_internal = -1;

            tiNextreadDevicInfo = new System.Timers.Timer();
            // Pause of 200 ms between a REQ_UD2 answer and the device info request.
            // System.Timers.Timer raises Elapsed on a thread pool thread, so eDeviceDetected can
            // arrive off the caller's thread.
            tiNextreadDevicInfo.Interval = 200;
            tiNextreadDevicInfo.Elapsed += new ElapsedEventHandler(tiNextreadDevicInfo_Tick);

        }

        private void tiNextreadDevicInfo_Tick(object sender, EventArgs e)
        {
            // Stopped first because the timer would otherwise repeat every 200 ms; each REQ_UD2
            // answer gives exactly one device info request.
            tiNextreadDevicInfo.Stop();
            // Set before the request so its answer passes the INIT check. Raising the previous
            // event has already reset internal_state to INIT.
            internal_state = DETECTED_DEVICE;
            state = DETECEDDEVICE_IDENTIFY;

            if (u8HCAe2 == 1)
            {
                // Cleared here so the next run starts with Generation3 again.
                u8HCAe2 = 0;
                myHCAe2.ReadDeviceInfo(PbAdress);              
            }
            else
            {
                device.ReadDeviceInfo(PbAdress);
            }           
        }
        #endregion

        #region Event Handler for received  Datas
        /// <summary>
        /// Represents the method that will handle a ReceiveData event.
        /// </summary>
        /// <param name="sender">The object whom send that to caller.</param>
        /// <param name="communicationState">
        /// The constant value to identify that the answer to the command was correct.
        /// </param>
        /// <param name="data">This parameter is set by MBusCommunicator and
        /// is parameter in MBusHelpClass.analyseRecoveryString 
        /// </param>
        private void OnMbusDataReceive(object sender, int communicationState, object data)
        {       
            if(internal_state == INIT)
            {
                return;
            }

            // Progress and acknowledgement notifications decide nothing; only an answer or a
            // missing answer moves the chain on.
            if (communicationState == Generation1.STEP)
            {
                return;
            }

            if (data.Equals(Ralbevel_Devices.DeviceDefinitions.DD_General.D_CONFIRMED))
            {
               return;
            }
            
            if (data.Equals(Ralbevel_Devices.DeviceDefinitions.DD_General.D_NOANSWER)) 
            {
                switch (communicationState)
                {
                    // Device info got no answer. The type from the REQ_UD2 step becomes the final
                    // result, under the DETECEDDEVICE_IDENTIFY state set by the timer.
                    case Generation3.READDEVICEINFO:
                        internal_state = INIT;
                        fire_eDeviceDetected_Event(state, currentDeviceResult,new object());
                        break;

                    // The REQ_UD2 of the current step got no answer; the next device class is
                    // tried.
                    default:
                        if (internal_state == REQ_UD2_Device)
                        {
                            // FAM_Modularis is asked with the preamble forced on. The caller's
                            // bsentVorspann setting is restored right after the request.
                            bool bsentVorspann = mbuscom.bsentVorspann;

                            mbuscom.bsentVorspann = true;

                            faw.SendVorspann2400();
                            faw.ReadOutDevice(PbAdress, language);
                            mbuscom.bsentVorspann = bsentVorspann;

                            internal_state = REQ_UD2_FAW;
                        }
                        else  
                        {
                            if (internal_state == REQ_UD2_FAW)
                            {
                                // Marks the HCAe2 attempt so a positive answer routes the device
                                // info request to myHCAe2.
                                u8HCAe2 = 1;
                                myHCAe2.ReadOutDevice(PbAdress, language);
                                internal_state = REQ_UD2_HCAe2;
                            }
                            else 
                            {
                                if (internal_state == REQ_UD2_HCAe2)
                                {
                                    // HCAe2 did not answer either; the flag is cleared before the
                                    // last attempt.
                                    u8HCAe2 = 0;
                                    mySensoStar.ReadOutDevice(PbAdress, language);
                                    internal_state = REQ_UD2_SensoStar;
                                }
                                else 
                                {
                                    // No class answered: type 0 is reported with DETECEDDEVICE and
                                    // the no-answer data.
                                    MBusHelpClass.deviceTypeAnswer result = new MBusHelpClass.deviceTypeAnswer();
                                    result.deviceType = 0;
                                    result.deviceType_internal = 0; 

                                    fire_eDeviceDetected_Event(DETECEDDEVICE, result, data); 
                                    internal_state = INIT;
                                }
                            }                            
                        }

                        break;
                }
            }
            else
            {        
                switch (communicationState)
                {
                    // A REQ_UD2 answer from any of the four objects arrives with this state.
                    case Generation1.READOUTDEVICE:
                        analyseREQUD2_Answer((Datensatz_Objects)data);
                        break;

                    case Generation3.READDEVICEINFO:
                        analyseDeviceInfo_Answer((Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01.DeviceInfo)data);
                        break;
                }                
            }
        }
        #endregion 

        #region Public Method
        /// <summary>
        /// This function start the REQ_UD2 command to reading values.
        /// </summary>
        /// <param name="PbAdress">This byte is the primary Adress of the meter</param>
        /// <param name="language">this parameter set the language of the definition
        /// strings "DD_MeterV_01...".
        /// the parameter is = null for no language support like englisch or
        /// "DE" for DE, "EN" for english ,...
        /// For more details see Constants
        /// DD_General.LANGUAGE_DE_STRING
        /// for details.
        /// </param>
        public void detectDevice(byte PbAdress, string[] language)
        {
            this.PbAdress = PbAdress;
            this.language = language;
            // Reset so a type from an earlier run is never reported for this one.
            currentDeviceResult.deviceType = -1;
            currentDeviceResult.deviceType_internal = -1;

            state = DETECEDDEVICE;
            internal_state = REQ_UD2_Device;
            u8HCAe2 = 0;
            
            device.ReadOutDevice(PbAdress, language);
        }
        #endregion 

        #region Help Methods
        private void analyseREQUD2_Answer(Datensatz_Objects daten)
        {            
            // The event below resets internal_state to INIT when a handler is attached. The timer
            // sets it again before the device info request.
            internal_state = REQ_UD2_Device;
            currentDeviceResult.deviceType = myHelpClass.detectDevice_REQUD2(daten);            

            fire_eDeviceDetected_Event(state, currentDeviceResult, new object());

            // For device type 4 no device info request follows and the run ends here.
            if (currentDeviceResult.deviceType != 4)
            {
                tiNextreadDevicInfo.Start();		
            }
            else
            {
                internal_state = INIT;
            }
        }

        /// <summary>
        /// Final step of a successful run: the reported type comes from the device info, not from
        /// the REQ_UD2 result.
        /// </summary>
        private void analyseDeviceInfo_Answer(Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01.DeviceInfo devinfo)
        {
            internal_state = INIT;
            fire_eDeviceDetected_Event(state,myHelpClass.detectDevice_DeviceInfo(devinfo), new object());                    
        }

        private void fire_eDeviceDetected_Event(int state,
            MBusHelpClass.deviceTypeAnswer deviceType, object data)
        {
            if (eDeviceDetected != null)
            {
                // After the event, answers are ignored until the timer or detectDevice sets a new
                // state. Without a handler neither the event nor this reset happens.
                internal_state = INIT;
                eDeviceDetected(this, state, deviceType, data);
            }
        }
        #endregion
    }

}
