/*
 * Holds the data description of one meter device type: constants for a version that cannot be
 * read, nested holders for setup, boot, calibration, device-parameter and other values, and lists
 * of display texts and radio-chip register names with their addresses. None of these types call
 * each other. SetupData ties four holders together by reference, and the two list classes fill
 * themselves in their constructors. When code names a nested type through DD_FAMMod, it gets the
 * type declared here, not one that DD_Meter_V01 may declare under the same name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    /// <summary>
    /// Derives from DD_Meter_V01 and adds no instance fields or methods of its own. All it
    /// contributes is constants and nested types, so an instance carries only the state the base
    /// gives it.
    /// </summary>
    public class DD_FAMMod: DD_Meter_V01
    {
        /// <summary>
        /// VERR and VERRLength are public compile-time constants, so their values are copied into
        /// every assembly that uses them. A change to -1 or 0 here reaches those assemblies only
        /// after they are rebuilt.
        /// </summary>
        public const int VERR = -1;                             // Default
        public const int VERRLength = 0;                        // Default
        /// <summary>
        /// Message text kept next to VERR and VERRLength; as a const string it is also inlined at
        /// each use.
        /// </summary>
        public const string VERRText = "Version kann nicht ermittelt werden";

        /// <summary>
        /// Does no setup of its own, since the empty statement is the whole body. The implicit
        /// base() call runs the parameterless DD_Meter_V01 constructor first, so the base must keep
        /// an accessible one.
        /// </summary>
        public DD_FAMMod()
        {
            ;
        }

        /// <summary>
        /// Extends the base SetupData with four sections held by reference. Nothing here creates
        /// them, so boot, cali1, devParam and other all start null. Code that fills or reads a
        /// SetupData must assign them first, or the first member access throws
        /// NullReferenceException.
        /// </summary>
        public new class SetupData: DD_Meter_V01.SetupData
        {
            public BootData                     boot;
            public DeviceData1                  cali1;
            public DevParData                   devParam;
            public OtherData                    other;
        }

        /// <summary>
        /// Plain holder whose fields all start at zero; unlike SetupData it derives only from
        /// object, so it shares no fields with any base type. Vol_VolSum and Vol_VolSumReturn are
        /// 64-bit, Sta_Secounds and Boot_LockDate 32-bit and Boot_CheckSum 16-bit, so values moved
        /// into them need matching widths or explicit casts.
        /// </summary>
        public new class BootData
        {
            public uint                         Sta_Secounds;
            public ulong                        Vol_VolSum;
            public ulong                        Vol_VolSumReturn;
            public uint                         Boot_LockDate;
            public ushort                       Boot_CheckSum;
        }

        /// <summary>
        /// Builds five new lists on each construction, so every instance owns its own copies and
        /// editing one does not touch another. ChipRegister and ChipRegisterAddress are parallel:
        /// both get 176 entries, and entry i of one belongs to entry i of the other.
        /// </summary>
        public new class SetupLists
        {
            public SetupLists()
            {
                // Index equals bit number: entry i labels bit i, eight entries for bits 0 to 7.
                // For example, a value of 0x21 has bits 0 and 5 set, which select entries 0 and 5.
                // Inserting or reordering entries moves every later label onto the wrong bit.
                ErrorDescription = new List<string>();
                ErrorDescription.Add("Bit 0: Spule defekt");
                ErrorDescription.Add("Bit 1: Reset");
                ErrorDescription.Add("Bit 2: Checksummenfehler");
                ErrorDescription.Add("Bit 3: Aufsatzerkennung");
                ErrorDescription.Add("Bit 4: magnetische Manipulation");
                ErrorDescription.Add("Bit 5: Leckage");
                ErrorDescription.Add("Bit 6: Blockade");
                ErrorDescription.Add("Bit 7: zu hohes Rücklaufvolumen");

                // PCBSetup and VolumeUnit each hold a single choice, so index 0 is their only
                // valid index.
                PCBSetup = new List<string>();
                PCBSetup.Add("1 FAM");

                VolumeUnit = new List<string>();
                VolumeUnit.Add("m³");

                // Names in the same order as ChipRegisterAddress. Adding, removing or moving a
                // name here without the same change there pairs every later name with the wrong
                // address; for example, IF_MIX_CFG at index 47 would no longer meet 0x2F00.
                ChipRegister = new List<string>();
                ChipRegister.Add("CC112X_IOCFG3");
                ChipRegister.Add("CC112X_IOCFG2");
                ChipRegister.Add("CC112X_IOCFG1");
                ChipRegister.Add("CC112X_IOCFG0");
                ChipRegister.Add("CC112X_SYNC3");
                ChipRegister.Add("CC112X_SYNC2");
                ChipRegister.Add("CC112X_SYNC1");
                ChipRegister.Add("CC112X_SYNC0");
                ChipRegister.Add("CC112X_SYNC_CFG1");
                ChipRegister.Add("CC112X_SYNC_CFG0"); 
                ChipRegister.Add("CC112X_DEVIATION_M"); 
                ChipRegister.Add("CC112X_MODCFG_DEV_E"); 
                ChipRegister.Add("CC112X_DCFILT_CFG"); 
                ChipRegister.Add("CC112X_PREAMBLE_CFG1"); 
                ChipRegister.Add("CC112X_PREAMBLE_CFG0"); 
                ChipRegister.Add("CC112X_FREQ_IF_CFG"); 
                ChipRegister.Add("CC112X_IQIC"); 
                ChipRegister.Add("CC112X_CHAN_BW"); 
                ChipRegister.Add("CC112X_MDMCFG1"); 
                ChipRegister.Add("CC112X_MDMCFG0"); 
                ChipRegister.Add("CC112X_DRATE2"); 
                ChipRegister.Add("CC112X_DRATE1"); 
                ChipRegister.Add("CC112X_DRATE0"); 
                ChipRegister.Add("CC112X_AGC_REF"); 
                ChipRegister.Add("CC112X_AGC_CS_THR"); 
                ChipRegister.Add("CC112X_AGC_GAIN_ADJUST"); 
                ChipRegister.Add("CC112X_AGC_CFG3"); 
                ChipRegister.Add("CC112X_AGC_CFG2"); 
                ChipRegister.Add("CC112X_AGC_CFG1"); 
                ChipRegister.Add("CC112X_AGC_CFG0"); 
                ChipRegister.Add("CC112X_FIFO_CFG"); 
                ChipRegister.Add("CC112X_DEV_ADDR"); 
                ChipRegister.Add("CC112X_SETTLING_CFG"); 
                ChipRegister.Add("CC112X_FS_CFG"); 
                ChipRegister.Add("CC112X_WOR_CFG1"); 
                ChipRegister.Add("CC112X_WOR_CFG0"); 
                ChipRegister.Add("CC112X_WOR_EVENT0_MSB"); 
                ChipRegister.Add("CC112X_WOR_EVENT0_LSB"); 
                ChipRegister.Add("CC112X_PKT_CFG2"); 
                ChipRegister.Add("CC112X_PKT_CFG1"); 
                ChipRegister.Add("CC112X_PKT_CFG0"); 
                ChipRegister.Add("CC112X_RFEND_CFG1"); 
                ChipRegister.Add("CC112X_RFEND_CFG0"); 
                ChipRegister.Add("CC112X_PA_CFG2"); 
                ChipRegister.Add("CC112X_PA_CFG1"); 
                ChipRegister.Add("CC112X_PA_CFG0"); 
                ChipRegister.Add("CC112X_PKT_LEN"); 
                // Index 47: from here on, names pair with addresses whose high byte is 0x2F,
                // starting with 0x2F00.
                ChipRegister.Add("CC112X_IF_MIX_CFG"); 
                ChipRegister.Add("CC112X_FREQOFF_CFG"); 
                ChipRegister.Add("CC112X_TOC_CFG"); 
                ChipRegister.Add("CC112X_MARC_SPARE"); 
                ChipRegister.Add("CC112X_ECG_CFG"); 
                ChipRegister.Add("CC112X_SOFT_TX_DATA_CFG"); 
                ChipRegister.Add("CC112X_EXT_CTRL"); 
                ChipRegister.Add("CC112X_RCCAL_FINE"); 
                ChipRegister.Add("CC112X_RCCAL_COARSE"); 
                ChipRegister.Add("CC112X_RCCAL_OFFSET"); 
                ChipRegister.Add("CC112X_FREQOFF1"); 
                ChipRegister.Add("CC112X_FREQOFF0"); 
                ChipRegister.Add("CC112X_FREQ2"); 
                ChipRegister.Add("CC112X_FREQ1"); 
                ChipRegister.Add("CC112X_FREQ0"); 
                ChipRegister.Add("CC112X_IF_ADC2"); 
                ChipRegister.Add("CC112X_IF_ADC1"); 
                ChipRegister.Add("CC112X_IF_ADC0"); 
                ChipRegister.Add("CC112X_FS_DIG1"); 
                ChipRegister.Add("CC112X_FS_DIG0");
                ChipRegister.Add("CC112X_FS_CAL3");
                ChipRegister.Add("CC112X_FS_CAL2");
                ChipRegister.Add("CC112X_FS_CAL1");
                ChipRegister.Add("CC112X_FS_CAL0");
                ChipRegister.Add("CC112X_FS_CHP");
                ChipRegister.Add("CC112X_FS_DIVTWO");
                ChipRegister.Add("CC112X_FS_DSM1");
                ChipRegister.Add("CC112X_FS_DSM0"); 
                ChipRegister.Add("CC112X_FS_DVC1");
                ChipRegister.Add("CC112X_FS_DVC0");
                ChipRegister.Add("CC112X_FS_LBI");
                ChipRegister.Add("CC112X_FS_PFD");
                ChipRegister.Add("CC112X_FS_PRE");
                ChipRegister.Add("CC112X_FS_REG_DIV_CML");
                ChipRegister.Add("CC112X_FS_SPARE");
                ChipRegister.Add("CC112X_FS_VCO4");
                ChipRegister.Add("CC112X_FS_VCO3");
                ChipRegister.Add("CC112X_FS_VCO2");
                ChipRegister.Add("CC112X_FS_VCO1");
                ChipRegister.Add("CC112X_FS_VCO0");
                ChipRegister.Add("CC112X_GBIAS6");
                ChipRegister.Add("CC112X_GBIAS5");
                ChipRegister.Add("CC112X_GBIAS4");
                ChipRegister.Add("CC112X_GBIAS3");
                ChipRegister.Add("CC112X_GBIAS2");
                ChipRegister.Add("CC112X_GBIAS1");
                ChipRegister.Add("CC112X_GBIAS0");
                ChipRegister.Add("CC112X_IFAMP");
                ChipRegister.Add("CC112X_LNA");
                ChipRegister.Add("CC112X_RXMIX");
                ChipRegister.Add("CC112X_XOSC5");
                ChipRegister.Add("CC112X_XOSC4");
                ChipRegister.Add("CC112X_XOSC3");
                ChipRegister.Add("CC112X_XOSC2");
                ChipRegister.Add("CC112X_XOSC1");
                ChipRegister.Add("CC112X_XOSC0");
                ChipRegister.Add("CC112X_ANALOG_SPARE");
                ChipRegister.Add("CC112X_PA_CFG3");
                ChipRegister.Add("CC112X_IRQ0M");
                ChipRegister.Add("CC112X_IRQ0F");
                // Pairs with 0x2F64; the addresses jump there from 0x2F40, so this name is not at
                // IRQ0F's address plus one.
                ChipRegister.Add("CC112X_WOR_TIME1");
                ChipRegister.Add("CC112X_WOR_TIME0");              
                ChipRegister.Add("CC112X_WOR_CAPTURE1");                      
                ChipRegister.Add("CC112X_WOR_CAPTURE0");
                ChipRegister.Add("CC112X_BIST");
                ChipRegister.Add("CC112X_DCFILTOFFSET_I1");
                ChipRegister.Add("CC112X_DCFILTOFFSET_I0");
                ChipRegister.Add("CC112X_DCFILTOFFSET_Q1");
                ChipRegister.Add("CC112X_DCFILTOFFSET_Q0");
                ChipRegister.Add("CC112X_IQIE_I1");
                ChipRegister.Add("CC112X_IQIE_I0");
                ChipRegister.Add("CC112X_IQIE_Q1");
                ChipRegister.Add("CC112X_IQIE_Q0");
                ChipRegister.Add("CC112X_RSSI1");
                ChipRegister.Add("CC112X_RSSI0");
                ChipRegister.Add("CC112X_MARCSTATE");
                ChipRegister.Add("CC112X_LQI_VAL");
                ChipRegister.Add("CC112X_PQT_SYNC_ERR");
                ChipRegister.Add("CC112X_DEM_STATUS");
                ChipRegister.Add("CC112X_FREQOFF_EST1");
                ChipRegister.Add("CC112X_FREQOFF_EST0");               
                ChipRegister.Add("CC112X_AGC_GAIN3");
                ChipRegister.Add("CC112X_AGC_GAIN2");
                ChipRegister.Add("CC112X_AGC_GAIN1");
                ChipRegister.Add("CC112X_AGC_GAIN0");
                ChipRegister.Add("CC112X_SOFT_RX_DATA_OUT");
                ChipRegister.Add("CC112X_SOFT_TX_DATA_IN");
                ChipRegister.Add("CC112X_ASK_SOFT_RX_DATA");
                ChipRegister.Add("CC112X_RNDGEN");
                ChipRegister.Add("CC112X_MAGN2");
                ChipRegister.Add("CC112X_MAGN1");
                ChipRegister.Add("CC112X_MAGN0");
                ChipRegister.Add("CC112X_ANG1");
                ChipRegister.Add("CC112X_ANG0");
                ChipRegister.Add("CC112X_CHFILT_I2");
                ChipRegister.Add("CC112X_CHFILT_I1");
                ChipRegister.Add("CC112X_CHFILT_I0");
                ChipRegister.Add("CC112X_CHFILT_Q2");
                ChipRegister.Add("CC112X_CHFILT_Q1");
                ChipRegister.Add("CC112X_CHFILT_Q0");              
                ChipRegister.Add("CC112X_GPIO_STATUS");
                ChipRegister.Add("CC112X_FSCAL_CTRL");
                ChipRegister.Add("CC112X_PHASE_ADJUST");
                ChipRegister.Add("CC112X_PARTNUMBER");
                ChipRegister.Add("CC112X_PARTVERSION");
                ChipRegister.Add("CC112X_SERIAL_STATUS");
                ChipRegister.Add("CC112X_RX_STATUS");
                ChipRegister.Add("CC112X_TX_STATUS");
                ChipRegister.Add("CC112X_MARC_STATUS1");
                ChipRegister.Add("CC112X_MARC_STATUS0");                           
                ChipRegister.Add("CC112X_PA_IFAMP_TEST");
                ChipRegister.Add("CC112X_FSRF_TEST");
                ChipRegister.Add("CC112X_PRE_TEST");
                ChipRegister.Add("CC112X_PRE_OVR");
                ChipRegister.Add("CC112X_ADC_TEST");
                ChipRegister.Add("CC112X_DVC_TEST");
                ChipRegister.Add("CC112X_ATEST");
                ChipRegister.Add("CC112X_ATEST_LVDS");
                ChipRegister.Add("CC112X_ATEST_MODE");
                ChipRegister.Add("CC112X_XOSC_TEST1");
                ChipRegister.Add("CC112X_XOSC_TEST0");
                // Pairs with 0x2FD2, which follows 0x2FA0 with a gap. This and the next seven
                // names take the final eight addresses.
                ChipRegister.Add("CC112X_RXFIRST");
                ChipRegister.Add("CC112X_TXFIRST");
                ChipRegister.Add("CC112X_RXLAST");
                ChipRegister.Add("CC112X_TXLAST");
                ChipRegister.Add("CC112X_NUM_TXBYTES");
                ChipRegister.Add("CC112X_NUM_RXBYTES");
                ChipRegister.Add("CC112X_FIFO_NUM_TXBYTES");
                ChipRegister.Add("CC112X_FIFO_NUM_RXBYTES");

                // Sixteen-bit addresses in ChipRegister order. Indexes 0 to 46 run 0x0000 to
                // 0x002E, and the remaining 129 entries carry high byte 0x2F, for 176 in all.
                // Because the values skip from 0x002E to 0x2F00 and later leave further gaps, an
                // address cannot be computed from an index; it must be read from this list.
                ChipRegisterAddress = new List<UInt16>();
                ChipRegisterAddress.Add(0x0000);
                ChipRegisterAddress.Add(0x0001);
                ChipRegisterAddress.Add(0x0002);
                ChipRegisterAddress.Add(0x0003);
                ChipRegisterAddress.Add(0x0004);
                ChipRegisterAddress.Add(0x0005);
                ChipRegisterAddress.Add(0x0006);
                ChipRegisterAddress.Add(0x0007);
                ChipRegisterAddress.Add(0x0008);
                ChipRegisterAddress.Add(0x0009);
                ChipRegisterAddress.Add(0x000A);
                ChipRegisterAddress.Add(0x000B);
                ChipRegisterAddress.Add(0x000C);
                ChipRegisterAddress.Add(0x000D);
                ChipRegisterAddress.Add(0x000E);
                ChipRegisterAddress.Add(0x000F);
                ChipRegisterAddress.Add(0x0010);
                ChipRegisterAddress.Add(0x0011);
                ChipRegisterAddress.Add(0x0012);
                ChipRegisterAddress.Add(0x0013);
                ChipRegisterAddress.Add(0x0014);
                ChipRegisterAddress.Add(0x0015);
                ChipRegisterAddress.Add(0x0016);
                ChipRegisterAddress.Add(0x0017);
                ChipRegisterAddress.Add(0x0018);
                ChipRegisterAddress.Add(0x0019);
                ChipRegisterAddress.Add(0x001A);
                ChipRegisterAddress.Add(0x001B);
                ChipRegisterAddress.Add(0x001C);
                ChipRegisterAddress.Add(0x001D);
                ChipRegisterAddress.Add(0x001E);
                ChipRegisterAddress.Add(0x001F);
                ChipRegisterAddress.Add(0x0020);
                ChipRegisterAddress.Add(0x0021);
                ChipRegisterAddress.Add(0x0022);
                ChipRegisterAddress.Add(0x0023);
                ChipRegisterAddress.Add(0x0024);
                ChipRegisterAddress.Add(0x0025);
                ChipRegisterAddress.Add(0x0026);
                ChipRegisterAddress.Add(0x0027);
                ChipRegisterAddress.Add(0x0028);
                ChipRegisterAddress.Add(0x0029);
                ChipRegisterAddress.Add(0x002A);
                ChipRegisterAddress.Add(0x002B);
                ChipRegisterAddress.Add(0x002C);
                ChipRegisterAddress.Add(0x002D);
                ChipRegisterAddress.Add(0x002E);
                // First entry with high byte 0x2F, at index 47, paired with IF_MIX_CFG.
                ChipRegisterAddress.Add(0x2F00);
                ChipRegisterAddress.Add(0x2F01);
                ChipRegisterAddress.Add(0x2F02);
                ChipRegisterAddress.Add(0x2F03);
                ChipRegisterAddress.Add(0x2F04);
                ChipRegisterAddress.Add(0x2F05);
                ChipRegisterAddress.Add(0x2F06);
                ChipRegisterAddress.Add(0x2F07);
                ChipRegisterAddress.Add(0x2F08);
                ChipRegisterAddress.Add(0x2F09);
                ChipRegisterAddress.Add(0x2F0A);
                ChipRegisterAddress.Add(0x2F0B);
                ChipRegisterAddress.Add(0x2F0C);
                ChipRegisterAddress.Add(0x2F0D);
                ChipRegisterAddress.Add(0x2F0E);
                ChipRegisterAddress.Add(0x2F0F);
                ChipRegisterAddress.Add(0x2F10);
                ChipRegisterAddress.Add(0x2F11);
                ChipRegisterAddress.Add(0x2F12);
                ChipRegisterAddress.Add(0x2F13);
                ChipRegisterAddress.Add(0x2F14);
                ChipRegisterAddress.Add(0x2F15);
                ChipRegisterAddress.Add(0x2F16);
                ChipRegisterAddress.Add(0x2F17);
                ChipRegisterAddress.Add(0x2F18);
                ChipRegisterAddress.Add(0x2F19);
                ChipRegisterAddress.Add(0x2F1A);
                ChipRegisterAddress.Add(0x2F1B);
                ChipRegisterAddress.Add(0x2F1C);
                ChipRegisterAddress.Add(0x2F1D);
                ChipRegisterAddress.Add(0x2F1E);
                ChipRegisterAddress.Add(0x2F1F);
                ChipRegisterAddress.Add(0x2F20);
                ChipRegisterAddress.Add(0x2F21);
                ChipRegisterAddress.Add(0x2F22);
                ChipRegisterAddress.Add(0x2F23);
                ChipRegisterAddress.Add(0x2F24);
                ChipRegisterAddress.Add(0x2F25);
                ChipRegisterAddress.Add(0x2F26);
                ChipRegisterAddress.Add(0x2F27);
                ChipRegisterAddress.Add(0x2F28);
                ChipRegisterAddress.Add(0x2F29);
                ChipRegisterAddress.Add(0x2F2A);
                ChipRegisterAddress.Add(0x2F2B);
                ChipRegisterAddress.Add(0x2F2C);
                ChipRegisterAddress.Add(0x2F2D);
                ChipRegisterAddress.Add(0x2F2E);
                ChipRegisterAddress.Add(0x2F2F);
                ChipRegisterAddress.Add(0x2F30);
                ChipRegisterAddress.Add(0x2F31);
                ChipRegisterAddress.Add(0x2F32);
                ChipRegisterAddress.Add(0x2F33);
                ChipRegisterAddress.Add(0x2F34);
                ChipRegisterAddress.Add(0x2F35);
                ChipRegisterAddress.Add(0x2F36);
                ChipRegisterAddress.Add(0x2F37);
                ChipRegisterAddress.Add(0x2F38);
                ChipRegisterAddress.Add(0x2F39);
                // Skips 0x2F3A to 0x2F3E; this entry pairs with IRQ0M.
                ChipRegisterAddress.Add(0x2F3F);
                ChipRegisterAddress.Add(0x2F40);
                // Skips 0x2F41 to 0x2F63; this entry pairs with WOR_TIME1.
                ChipRegisterAddress.Add(0x2F64);
                ChipRegisterAddress.Add(0x2F65);
                ChipRegisterAddress.Add(0x2F66);
                ChipRegisterAddress.Add(0x2F67);
                ChipRegisterAddress.Add(0x2F68);
                ChipRegisterAddress.Add(0x2F69);
                ChipRegisterAddress.Add(0x2F6A);
                ChipRegisterAddress.Add(0x2F6B);
                ChipRegisterAddress.Add(0x2F6C);
                ChipRegisterAddress.Add(0x2F6D);
                ChipRegisterAddress.Add(0x2F6E);
                ChipRegisterAddress.Add(0x2F6F);
                ChipRegisterAddress.Add(0x2F70);
                ChipRegisterAddress.Add(0x2F71);
                ChipRegisterAddress.Add(0x2F72);
                ChipRegisterAddress.Add(0x2F73);
                ChipRegisterAddress.Add(0x2F74);
                ChipRegisterAddress.Add(0x2F75);
                ChipRegisterAddress.Add(0x2F76);
                ChipRegisterAddress.Add(0x2F77);
                ChipRegisterAddress.Add(0x2F78);
                ChipRegisterAddress.Add(0x2F79);
                ChipRegisterAddress.Add(0x2F7A);
                ChipRegisterAddress.Add(0x2F7B);
                ChipRegisterAddress.Add(0x2F7C);
                ChipRegisterAddress.Add(0x2F7D);
                ChipRegisterAddress.Add(0x2F7E);
                ChipRegisterAddress.Add(0x2F7F);
                ChipRegisterAddress.Add(0x2F80);
                ChipRegisterAddress.Add(0x2F81);
                ChipRegisterAddress.Add(0x2F82);
                ChipRegisterAddress.Add(0x2F83);
                ChipRegisterAddress.Add(0x2F84);
                ChipRegisterAddress.Add(0x2F85);
                ChipRegisterAddress.Add(0x2F86);
                ChipRegisterAddress.Add(0x2F87);
                ChipRegisterAddress.Add(0x2F88);
                ChipRegisterAddress.Add(0x2F89);
                ChipRegisterAddress.Add(0x2F8A);
                ChipRegisterAddress.Add(0x2F8B);
                ChipRegisterAddress.Add(0x2F8C);
                ChipRegisterAddress.Add(0x2F8D);
                ChipRegisterAddress.Add(0x2F8E);
                ChipRegisterAddress.Add(0x2F8F);
                ChipRegisterAddress.Add(0x2F90);
                ChipRegisterAddress.Add(0x2F91);
                ChipRegisterAddress.Add(0x2F92);
                ChipRegisterAddress.Add(0x2F93);
                ChipRegisterAddress.Add(0x2F94);
                ChipRegisterAddress.Add(0x2F95);
                ChipRegisterAddress.Add(0x2F96);
                ChipRegisterAddress.Add(0x2F97);
                ChipRegisterAddress.Add(0x2F98);
                ChipRegisterAddress.Add(0x2F99);
                ChipRegisterAddress.Add(0x2F9A);
                ChipRegisterAddress.Add(0x2F9B);
                ChipRegisterAddress.Add(0x2F9C);
                ChipRegisterAddress.Add(0x2F9D);
                ChipRegisterAddress.Add(0x2F9E);
                ChipRegisterAddress.Add(0x2F9F);
                ChipRegisterAddress.Add(0x2FA0);
                // Skips 0x2FA1 to 0x2FD1; the last eight entries, 0x2FD2 to 0x2FD9, pair with
                // RXFIRST through FIFO_NUM_RXBYTES.
                ChipRegisterAddress.Add(0x2FD2);
                ChipRegisterAddress.Add(0x2FD3);
                ChipRegisterAddress.Add(0x2FD4);
                ChipRegisterAddress.Add(0x2FD5);
                ChipRegisterAddress.Add(0x2FD6);
                ChipRegisterAddress.Add(0x2FD7);
                ChipRegisterAddress.Add(0x2FD8);
                ChipRegisterAddress.Add(0x2FD9);
            }

            /// <summary>
            /// These fields are public and writable, so callers can replace or edit any list after
            /// construction. Doing so breaks the pairing of ChipRegister and ChipRegisterAddress
            /// unless both change together.
            /// </summary>
            public List<string>                 ErrorDescription;
            public List<string>                 PCBSetup;
            public List<string>                 VolumeUnit;
            public List<string>                 ChipRegister;
            public List<ushort>                 ChipRegisterAddress;
        }

        /// <summary>
        /// Single-byte settings plus a 16-bit SIFStartLevel, all starting at zero. It has no base
        /// class, so it inherits nothing from any same-named type in DD_Meter_V01.
        /// </summary>
        public new class DeviceData1
        {
            public byte                         sif_offset;
            public byte                         TWake;
            public byte                         OptoCredit;
            public byte                         TWake_Calibration;
            public ushort                       SIFStartLevel;
            public byte                         Opto_Reset;
        }

        /// <summary>
        /// IdentificationNumber and ManufacturerCode start null, and their length is not fixed
        /// here, so whatever fills them decides the size. IWRT_Man and IWRT_Exp have the same types
        /// as in Parameters and NOWA, so values pass between these holders without conversion.
        /// IWRT_Exp is signed, from -128 to 127.
        /// </summary>
        public new class DevParData
        {
            public ushort                       OptoPurse;
            public ushort                       IWRT_Man;
            public sbyte                        IWRT_Exp;
            public byte                         Config_RAM;
            /// <summary>
            /// Signed 16-bit, from -32768 to 32767, unlike most of the unsigned fields around it.
            /// </summary>
            public short                        NextBillingDate;
            public byte[]                       IdentificationNumber;
            public byte[]                       ManufacturerCode;
            public byte                         MeterVersionNumber;
            public byte                         MediumCode;
            public uint                         SerialNo_WZ;
            public ushort                       DevPar_CheckSum;
        }

        /// <summary>
        /// ArticleNo and SetupVersion have the same types as in the struct Other, so they copy
        /// across directly.
        /// </summary>
        public new class OtherData
        {
            public uint                         ArticleNo;
            public ushort                       SetupVersion;
            /// <summary>
            /// The only field in these holders with an initializer. A new OtherData reports true
            /// until code sets it false, while ArticleNo and SetupVersion start at 0.
            /// </summary>
            public Boolean                      SetupChecked                    = true;
        }

        /// <summary>
        /// Builds new lists per instance, like SetupLists, so edits to one instance's lists stay
        /// local.
        /// </summary>
        public new class ParametersLists
        {
            public ParametersLists()
            {
                // Each entry starts with a number before the colon, and the entries run 6, 22, 7,
                // so a list index is not that number; index 1 gives "22: Kaltwasser". Every prefix
                // fits in a byte such as Parameters.Medium.
                Medium = new List<string>();
                Medium.Add("6: Warmwasser");
                Medium.Add("22: Kaltwasser");
                Medium.Add("7: Wasser");

                // Kept as strings, and "2,5" uses a comma as decimal mark. Parsed as a number, it
                // gives 2.5 only under a culture with comma decimals; under the invariant culture
                // double.Parse treats the comma as a group separator and returns 25. Each entry
                // two places later is ten times larger: 1 to 10, 2.5 to 25.
                Increments = new List<string>();
                Increments.Add("1");
                Increments.Add("2,5");
                Increments.Add("10");
                Increments.Add("25");
                Increments.Add("100");
                Increments.Add("250");
                Increments.Add("1000");
            }

            public List<String>                 Medium;
            public List<String>                 Increments;
        }

        /// <summary>
        /// Reference type whose ManufacturerCode_WZ starts null. Volume is 64-bit like
        /// BootData.Vol_VolSum, so the two copy without a cast.
        /// </summary>
        public new class Parameters
        {
            public uint                         SerialNo;
            public ulong                        Volume;
            public byte                         Medium;
            public ushort                       IWRT_Man;
            public sbyte                        IWRT_Exp;
            public Byte[]                       ManufacturerCode_WZ;
            public Byte                         MeterVersionNumber_WZ;
        }

        /// <summary>
        /// Struct, so assigning or passing it copies all five fields, and editing a copy leaves the
        /// source unchanged. It shares the ArticleNo and SetupVersion types with OtherData but has
        /// no SetupChecked.
        /// </summary>
        public new struct Other
        {
            public uint                         ArticleNo;
            public ushort                       SetupVersion;
            public ulong                        Fernum_RW;
            public ushort                       FirmwareVersion;
            public ushort                       FirmwareVersionI;
        }

        /// <summary>
        /// Struct, copied by value like Other. Its Volume is 32-bit, narrower than the 64-bit
        /// Parameters.Volume, so storing that value here needs an explicit cast, and anything above
        /// 4294967295 does not fit.
        /// </summary>
        public new struct NOWA
        {
            public ushort                       T1;
            public ushort                       T2;
            public uint                         Volume;
            public ushort                       Volume_Rest;
            public ushort                       IWRT_Man;
            public sbyte                        IWRT_Exp;
        }

    }
}
