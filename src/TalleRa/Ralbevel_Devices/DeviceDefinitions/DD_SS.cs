/*
 * Declares a meter definition derived from DD_Meter_V01 that adds no behaviour of its own, plus
 * two nested value structs. DeviceData1 holds one set of readings, most numeric values paired with
 * a string for their unit. DeviceDataHeader holds identification and status fields. This file only
 * declares the structs and never creates, fills or reads them.
 */
using System;

using System.Net.Sockets;

using System.Windows;

using TalleRa.ES_Device_Communication;
using TalleRa.WMBus;
using TalleRa.WMBus.Hardware;

namespace TalleRa.Ralbevel_Devices.DeviceDefinitions
{
    public class DD_SS : DD_Meter_V01
    {

        /// <summary>
        /// All initialisation is left to the base constructor.
        /// </summary>
        public DD_SS(): base() { }

        public struct DeviceData1
        {
            /// <summary>
            /// The header is embedded by value, so copying a DeviceData1 also copies its header.
            /// </summary>
            public DeviceDataHeader Header;
            public UInt32 u32TotalVolume;
            public string sTotalVolumeUnit;

            public string sFirstSaveTime;
            public string sDateMonthOne;
            public string sNextBillingDate;
            public UInt16 u16Errordays;
            public byte u8IntegrationTime;
            public UInt32 u32FlowMaxBillingDate;
            public string sFlowMaxBillingDateUnit;
            public UInt32 u32PowerMaxBillingDate;
            public string sPowerMaxBillingDateUnit;
            public UInt32 u32FlowMax;
            public string sFlowMaxUnit;
            public UInt32 u32PowerMax;
            public string sPowerMaxUnit;

            public UInt32 u32Flow;
            public string sFlowUnit;
            public UInt32 u32Power;
            public string sPowerUnit;
            /// <summary>
            /// The three temperature fields are signed 16-bit, so unlike the unsigned counters they
            /// can hold values below zero.
            /// </summary>
            public Int16 s16TempVL;
            public string sTempVLUnit;
            public Int16 s16TempRL;
            public string sTempRLUnit;
            public Int16 s16TempDiff;
            public string sTempDiffUnit;
            public UInt32 u32HeatEnergy;
            public string sHeatEnergyUnit;
            public UInt32 u32ValueAtFirstSaveTime;
            public string sValueAtFirstSaveTimeUnit;
            public UInt32 u32ValueMonthOne;
            public string sValueMonthOneUnit;

            /// <summary>
            /// Date and time are kept as strings, so this struct enforces no format or range on
            /// them.
            /// </summary>
            public string sDate;
            public string sTime;

            public UInt32 u32SerialNo;
            public byte u8ErrorCode;
            public byte u8Seconds;
            public byte u8DayPB;
            public byte u8YearPB;
            public UInt32 u32SerialNoPB;
        }

        /// <summary>
        /// As a struct, any field that is not set defaults to zero.
        /// </summary>
        public struct DeviceDataHeader
        {
            public UInt32 u32IdentificationNumber;
            public UInt16 u16ManufacturerID;
            public byte u8Generation;
            public byte u8Medium;
            public byte u8AccessNo;
            public byte u8Status;
            public UInt16 u16Signature;
        }

    }
}
