using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using TalleRa.Functions;
using Xunit;
using static TalleRa.Tests.TestData;

namespace TalleRa.Tests
{
    public class DataLoggerTests
    {
        /// <summary>
        /// Nine column titles. The readout test expects the heat title to come back with its unit
        /// appended, as Waerme[kWh].
        /// </summary>
        private static readonly string[] Headers = { "Waerme", "Kaelte", "Volumen", "Volumen R", "Leistung", "Durchfluss", "VL", "RL", "Diff" };
        // REQ_UD2 fuer die Einheiten: Energie 0.001 kWh, Volumen 0.01 m³, Durchfluss 0.001 m³/h
        private static readonly string Units = RspUd(1, "04 03 87 D6 12 00 0C 14 78 56 34 12 04 3B 10 00 00 00");

        private static DataLogger Logger(Rig rig)
        {
            DataLogger logger = new DataLogger(rig.MBus, Texts(), Headers);
            logger.eDataLoggerDataReceived += (sender, state, data) => { lock (rig.Events) rig.Events.Add(new KeyValuePair<int, object>(state, data)); };
            return logger;
        }

        private static string Options(int datasets, int option, int datasetBytes)
        {
            // Reply layout used by these tests: dataset count, maximum count 1000, interval 15 and
            // the word 0x07D7 as 2-byte little-endian values, then option and dataset size as
            // single bytes. The EEPROM readout test requests its data from that same 0x07D7.
            return Cmd(0, 0, 0, 0x49) + " -> " + RspUd(1, Le(datasets, 2) + " " + Le(1000, 2) + " " + Le(15, 2) + " " + Le(0x07D7, 2) + " " + Le(option, 1) + " " + Le(datasetBytes, 1));
        }

        private static List<string> Steps(Rig rig)
        {
            // STEP events carry an int array, joined as "current/total" so that a sequence such as
            // 0/2, 3/3 can be compared directly.
            lock (rig.Events) return rig.Events.Where(e => e.Key == DataLogger.STEP).Select(e => string.Join("/", (int[])e.Value)).ToList();
        }

        [Fact]
        public void ReadOptionsOrNoDataLogger()
        {
            using (Rig rig = new Rig(Options(3, 0xA0, 12)))
            {
                DataLogger logger = Logger(rig);
                logger.readDataLoggerOptions(1, 0);
                var head = (DataLogger.Datalogger_Head)rig.EventOf(DataLogger.READDATALOGGEROPTIONS);
                Assert.Equal(3, head.Datasets);
                Assert.Equal(1000, head.MaxDatasets);
                Assert.Equal(15, head.Interval);
                Assert.Equal(0xA0, head.Option);
                Assert.Equal(12, head.DatasetBytes);
                Assert.Equal("Waerme", head.heat_energy_header);
            }
            // A bare E5 to any request must be reported as NO_DATALOGGER. A rig with no script
            // lines answers nothing, which must end in the text TIMEOUT for the options state.
            using (Rig rig = new Rig("* -> E5"))
            {
                Logger(rig).readDataLoggerOptions(1, 0);
                rig.EventOf(DataLogger.NO_DATALOGGER);
            }
            using (Rig rig = new Rig())
            {
                Logger(rig).readDataLoggerOptions(1, 0);
                Assert.Equal("TIMEOUT", rig.EventOf(DataLogger.READDATALOGGEROPTIONS, 9000));
            }
        }

        [Fact]
        public void SetOptionsIsConfirmed()
        {
            // The expected frame places interval 15 in the first parameter byte and option A0 in
            // the third, with command 4A.
            using (Rig rig = new Rig(Cmd(15, 0, 0xA0, 0x4A) + " -> E5"))
            {
                Logger(rig).setDataLoggerOptions(1, 0xA0, 15);
                rig.EventOf(DataLogger.SETDATALOGGEROPTIONS);
            }
        }

        [Fact]
        public void ReadoutOverEepromUsesTheMeterUnits()
        {
            // Invariant culture makes the expected strings use a decimal point.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Three 12-byte datasets hold seconds 3600·i, energy 1234·i and volume 500·i, so
            // Eeprom(0x07D7, 36) asks for 3 × 12 bytes. With 0.001 kWh and 0.01 m³ from Units,
            // 1234 becomes 1.234 and 500 becomes 5.000.
            string datasets = string.Concat(Enumerable.Range(1, 3).Select(i => Le(3600 * i, 4) + " " + Le(1234 * i, 4) + " " + Le(500 * i, 4) + " "));
            using (Rig rig = new Rig(Options(3, 0xA0, 12), "10 ?? 01 ?? 16 -> " + Units, Eeprom(0x07D7, 36) + " -> " + RspUd(1, datasets)))
            {
                DataLogger logger = Logger(rig);
                logger.readDataLoggerOptions(1, 0);
                rig.EventOf(DataLogger.READDATALOGGEROPTIONS);
                logger.readOutDataLogger_EEPROM(1, 0);

                var head = (DataLogger.Datalogger_Head)rig.EventOf(DataLogger.UPDATE_HEADER);
                Assert.Equal("Waerme[kWh]", head.heat_energy_header);
                Assert.Equal("Volumen [m³]", head.volume_header);
                var values = (List<DataLogger.Datalogger_Values>)rig.EventOf(DataLogger.READOUTDATALOGGER_EEPROM);
                Assert.Equal(new[] { "1.234", "2.468", "3.702" }, values.Select(v => v.heat_energy));
                Assert.Equal(new[] { "5.000", "10.000", "15.000" }, values.Select(v => v.volume));
                Assert.Equal(7200u, values[1].time_seconds);
                Assert.Equal(new[] { "0/2", "3/3" }, Steps(rig));

                DataLogger.CalcValuesResult calc = logger.CalcData(0xA0, 15, 0);
                // 5294 datasets at 15 minutes make 79410 minutes, which is about 55.15 days.
                Assert.Equal("5294", calc.MaxNoDataSets);
                Assert.Equal("55.15 days", calc.MaxTimeSpan);
                Assert.Equal("1.21 years", logger.CalcData(0x01, 60, 0).MaxTimeSpan);
            }
        }

        [Fact]
        public void ReadoutByTelegramOfAPanistar()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Two 16-byte datasets hold seconds, volume 100·i, reverse volume i and flow 2000·i.
            // Scaled by Units, for i = 1 they read 1.000, 0.010 and 2.000.
            string datasets = string.Concat(Enumerable.Range(1, 2).Select(i => Le(3600 * i, 4) + " " + Le(100 * i, 4) + " " + Le(i, 4) + " " + Le(2000 * i, 4) + " "));
            using (Rig rig = new Rig(Options(2, 0x28, 16), "10 ?? 01 ?? 16 -> " + Units, Cmd(0, 0, 0, 0x51) + " -> " + RspUd(1, datasets)))
            {
                DataLogger logger = Logger(rig);
                logger.readDataLoggerOptions(1, 3);
                rig.EventOf(DataLogger.READDATALOGGEROPTIONS);
                logger.readOutDataLogger_Telegram(1, 3, 2);

                var values = (List<DataLogger.Datalogger_Values>)rig.EventOf(DataLogger.READOUTDATALOGGER_TELEGRAM);
                Assert.Equal(new[] { "1.000", "2.000" }, values.Select(v => v.volume));
                Assert.Equal(new[] { "0.010", "0.020" }, values.Select(v => v.volume_reverse));
                Assert.Equal(new[] { "2.000", "4.000" }, values.Select(v => v.flow));
                Assert.Contains("2/2", Steps(rig));
                Assert.Equal(9, logger.getIntervalOptions().Count);
            }
        }
    }
}
