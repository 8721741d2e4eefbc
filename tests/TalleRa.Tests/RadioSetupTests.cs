/*
 * Round-trips radio setups through Radio.saveSetup and loadSetupFile, and checks how checkSetup
 * rates the power budget. Setup builds a setup active on the first n weekdays, in every month and
 * week, with a chosen normal interval.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TalleRa.Ralbevel_Devices.DeviceDefinitions;
using TalleRa.Ralbevel_Devices.Radio;
using Xunit;

namespace TalleRa.Tests
{
    public class RadioSetupTests
    {
        private static DD_RADIO.RadioSetupOne Setup(int weekdays, int normalIntervall)
        {
            DD_RADIO.RadioSetupOne s = new DD_RADIO.RadioSetupOne { setupName = "Test" };
            // weekdays counts from Monday: 5 turns on Monday to Friday and leaves the weekend off,
            // and 7 turns on every day.
            s.dayweekSetting = new DD_RADIO.DayWeekSettings
            {
                Monday = weekdays > 0, Tuesday = weekdays > 1, Wednesday = weekdays > 2, Thursday = weekdays > 3,
                Friday = weekdays > 4, Saturday = weekdays > 5, Sunday = weekdays > 6,
                January = true, February = true, March = true, April = true, May = true, June = true, July = true,
                August = true, September = true, October = true, November = true, December = true,
                week1 = true, week2 = true, week3 = true, week4 = true
            };
            s.timeSetting = new DD_RADIO.Timesetting { ontime = 0, offtime = 0, normalintervall = normalIntervall };
            s.radioSettings = new DD_RADIO.Radiosettings { RadioMode = 0, TelegramType = 1 };
            return s;
        }

        [Fact]
        public void SetupsRoundTripThroughXml()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            Radio radio = new Radio();
            DD_RADIO.RadioSetups setups = new DD_RADIO.RadioSetups { rSetups = new List<DD_RADIO.RadioSetupOne> { Setup(5, 3), Setup(7, 4) } };
            DD_RADIO.RadioSetupOne unnamed = setups.rSetups[1];
            unnamed.setupName = null;
            // The changed element is written back through the indexer, so the test holds whether
            // the list returns a copy or the same object.
            setups.rSetups[1] = unnamed;

            radio.saveSetup(setups, file);
            DD_RADIO.RadioSetups loaded = radio.loadSetupFile(file);
            File.Delete(file);

            Assert.Equal(2, loaded.rSetups.Count);
            Assert.Equal("Test", loaded.rSetups[0].setupName);
            // A null name comes back as an empty string after the XML round trip.
            Assert.Equal("", loaded.rSetups[1].setupName);
            Assert.Equal(true, loaded.rSetups[0].dayweekSetting.Friday);
            Assert.Equal(false, loaded.rSetups[0].dayweekSetting.Saturday);
            Assert.Equal(4, loaded.rSetups[1].timeSetting.normalintervall);
            // A missing file gives null here.
            Assert.Null(radio.loadSetupFile(file));
        }

        [Fact]
        public void CheckSetupRatesThePowerBudget()
        {
            // The percentage text follows the current culture; invariant gives "20.00 %".
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            Radio radio = new Radio();
            DD_RADIO.CheckRadioSetup five = radio.checkSetup(Setup(5, 3), false, false);
            DD_RADIO.CheckRadioSetup seven = radio.checkSetup(Setup(7, 3), false, false);
            DD_RADIO.CheckRadioSetup sevenTenYears = radio.checkSetup(Setup(7, 3), false, true);

            Assert.True(seven.powerBudgetNumber > five.powerBudgetNumber);
            // Passing true as the third argument makes the budget number four times as large, to
            // three decimals. Only that setting sets the maximum-telegram flag for the seven-day
            // setup.
            Assert.Equal(4.0, sevenTenYears.powerBudgetNumber / seven.powerBudgetNumber, 3);
            Assert.Equal("20.00 %", five.powerBudget);
            Assert.Equal("23 s", five.intervallText);
            Assert.False(seven.maxTelegramm);
            Assert.True(sevenTenYears.maxTelegramm);
        }
    }
}
