/*
 * Decodes M-Bus meter telegrams into a list of readable records, and maps header values to names
 * and device type numbers. The DIF/VIF parse methods share one flow: they reset the shared record
 * store and count, then loop record by record. In each pass DIF_Auswerten and VIF_Auswerten read
 * the header bytes and drop them through Speicheranpassung, and Value_Auswerten produces the value
 * text. Results stay in instance fields until the next parse, so getDatensaetze,
 * getDatensaetze_obj, getREQ_UD2 and getCountDatensaetze reflect the most recent parse call. The
 * language array must be set before parsing, because descriptions and function names are read from
 * it by index. Other members decode the packed three-letter manufacturer code, read the fixed
 * frame header, pick a device type number from record counts or device info, and append label
 * texts to record names.
 */
using System;
using System.Collections;

namespace TalleRa.ES_Device_Communication
{
    public partial class MBusHelpClass
    {
        #region struct
        /// <summary>
        /// Header fields of a received frame as filled by getHeaderInfo. It holds the address, the
        /// identification as an eight-character hex string and the 16-bit manufacturer code, then
        /// single bytes for the following header positions and the two-byte signature as a number.
        /// </summary>
        public struct MBusHeaderData
        {
            /// <summary>
            /// Primary address, copied from index 5 of the frame bytes.
            /// </summary>
            public byte Adress;
            /// <summary>
            /// Built from bytes 10 down to 7, each as two uppercase hex characters, so BCD-coded
            /// digits appear as the decimal number text.
            /// </summary>
            public string Identification_No;
            /// <summary>
            /// Little-endian value of bytes 11 and 12. getManufactureCode turns the same two bytes
            /// into the three letters.
            /// </summary>
            public UInt32 Manufacturer_ID;
            /// <summary>
            /// Raw byte 13 of the frame.
            /// </summary>
            public byte Generation;
            /// <summary>
            /// Raw byte 14 of the frame, the medium code; the medium numbers tested in
            /// detectDevice_REQUD2 use the same coding.
            /// </summary>
            public byte Medium;
            /// <summary>
            /// Raw byte 15 of the frame.
            /// </summary>
            public byte Access_No;
            /// <summary>
            /// Raw byte 16 of the frame.
            /// </summary>
            public byte Status;
            /// <summary>
            /// Little-endian value of bytes 17 and 18.
            /// </summary>
            public UInt32 Signature;
        }

        /// <summary>
        /// Result of detectDevice_DeviceInfo. deviceType uses the same numbering that getDeviceName
        /// and updateMBUSData switch on, with 0 meaning not recognised.
        /// </summary>
        public struct deviceTypeAnswer
        {
            /// <summary>
            /// deviceTypeID
            /// </summary>
            public int deviceType;

            /// <summary>
            /// deviceType_internal ID, extra add for some Devices
            /// </summary>
            public int deviceType_internal;
        }
        #endregion

        #region Attribute

        /// <summary>
        /// languages Array
        /// </summary>
        private string[] languages;

        /// <summary>
        /// Count of filled entries in mabDatensaetze and also the index the next record is written
        /// to. Every parse method sets it to 0 first, and the getters copy exactly this many
        /// entries. As a Byte it could not count past 255, but the 100-slot store is reached first.
        /// </summary>
        private Byte mbDatensaetze;

        /// <summary>
        /// Record store with room for 100 entries. Each parse replaces it with a new array, so
        /// arrays already handed out by the getters are not touched by a later parse. Writing a
        /// 101st record throws IndexOutOfRangeException.
        /// </summary>
        private Datensatz[] mabDatensaetze = new Datensatz[100];

        
        /// <summary>
        /// Unit text of the last record with tariff 2 in the telegram. It is reset to empty at the
        /// start of each DIF/VIF parse and overwritten by every later record with the same tariff.
        /// </summary>
        private string msTariff1Unit;

        /// <summary>
        /// Reciprocal of that record's multiplier, for example 100 for a multiplier of 0.01; it is
        /// reset to 1 before each parse.
        /// </summary>
        private float mfTariff1Unit_Devider;

        /// <summary>
        /// Unit text of the last record with tariff 3, reset and overwritten in the same way as the
        /// tariff 2 fields.
        /// </summary>
        private string msTariff2Unit;

        /// <summary>
        /// Reciprocal of the tariff 3 record's multiplier, reset to 1 before each parse.
        /// </summary>
        private float mfTariff2Unit_Devider;

        /// <summary>
        /// Unit text of the last record whose device number is 1, meaning bit 6 was set in the
        /// first DIFE only.
        /// </summary>
        private string msImpulseCounter1Unit;

        /// <summary>
        /// Reciprocal of that record's multiplier, reset to 1 before each parse.
        /// </summary>
        private float mfImpulseCounter1Unit_Devider;

        /// <summary>
        /// Unit text of the last record whose device number is 2, meaning bit 6 was set in the
        /// second DIFE only.
        /// </summary>
        private string msImpulseCounter2Unit;

        /// <summary>
        /// Reciprocal of that record's multiplier, reset to 1 before each parse.
        /// </summary>
        private float mfImpulseCounter2Unit_Devider;

        /// <summary>
        /// Unit text of the energy record picked by the save-units test in the parse loops. It is
        /// written only inside VIF_Auswerten and no parse method resets it, so it keeps its value
        /// from an earlier telegram until a matching record replaces it.
        /// </summary>
        private string msHeatEnergyUnit;

        /// <summary>
        /// Divider for that energy record, the reciprocal of its multiplier (1000 for 0.001). It
        /// stays 0 until a matching record has been decoded and is read through
        /// getSavedValue_mfHeatEnergyUnit_Devider.
        /// </summary>
        private float mfHeatEnergyUnit_Devider;

        /// <summary>
        /// Unit text of the volume record picked by the save-units test; like the energy unit, it
        /// is written only in VIF_Auswerten and never reset.
        /// </summary>
        private string msTotalVolumeUnit;

        /// <summary>
        /// Divider for that volume record, for example 1000 for m³ with multiplier 0.001, or 0.1
        /// for the 10 m³ step. It stays 0 until first written.
        /// </summary>
        private float mfTotalVolumeUnit_Devider;

        /// <summary>
        /// Set to 1 by VIF_Auswerten for the extension code 0x17 after VIF 0xFD, so the value of
        /// that record is shown as eight binary digits. Each parse loop clears it after every
        /// record, so it never affects more than one record.
        /// </summary>
        private Byte mbBinary;
        #endregion

        #region Constructor /Dispose

        /// <summary>
        /// Konstruktor der Klasse.
        /// </summary>
        public MBusHelpClass()
        {
            
        }

        /// <summary>
        /// Konstruktor der Klasse überladen mit Sprachauswahl
        /// </summary>
        public MBusHelpClass(string[] languages)
        {
            // Same as calling setLanguage afterwards. With the parameterless constructor,
            // languages stays null, and the first record that reaches the function-name switch in
            // a parse loop throws NullReferenceException.
            setLanguage(languages);
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Gibt den letzten Wert der Waermeenergie
        /// </summary>
        /// <returns>Divisor in Kwh</returns>
        public float getSavedValue_mfHeatEnergyUnit_Devider()
        {
            // Returns the divider kept in mfHeatEnergyUnit_Devider, which is 0 until VIF_Auswerten
            // has stored one. A saved energy record with kWh and multiplier 0.01 yields 100 here.
            return mfHeatEnergyUnit_Devider;
        }

        /// <summary>
        /// Gibt den letzten Wert des Wassers
        /// </summary>
        /// <returns>Divisor in m"</returns>
        public float getSavedValue_mfTotalVolumeUnit_Devider()
        {
            // Returns the divider kept in mfTotalVolumeUnit_Devider, which is 0 until first
            // written. VIF 0x13 (m³ × 0.001) yields 1000 and VIF 0x17 (10 m³ per unit) yields 0.1.
            return mfTotalVolumeUnit_Devider;
        }

        /// <summary>
        /// Überschreibt die Standardsprache
        /// </summary>
        /// <param name="languages">language Array</param>
        public void setLanguage(String[] languages)
        {
            // Keeps the caller's array itself, not a copy, so later edits to that array change the
            // texts used in decoding. The parse code reads entries 0 through 20, so the array
            // needs at least 21 entries or an IndexOutOfRangeException is thrown when a higher
            // entry is needed.
            this.languages = languages;
        }

        #region ManufacturerHelp

        /// <summary>
        /// Gibt zum Argument den komplette Hersteller
        /// aus der vorgegebenen Liste aus wenn vorhanden.
        /// </summary>
        /// <param name="manfacturershort">komplter Hersteller</param>
        /// <returns>Gibt den Herstellernamen aus bzw. bei Fehler null</returns>
        public string getManufacturerText(String manfacturershort)
        {
            String manufacturer = "";

            // The whole table is built anew on every call. Hashtable.Add throws ArgumentException
            // for a key already present, so any added line needs a three-letter code not used
            // above.
            Hashtable objHashTable = new Hashtable();
            objHashTable.Add("ABB", "ABB Kent Meters AB");
            objHashTable.Add("ABN", "ABN Braun AG, Platenstraße 59, 90441 Nürnberg, Germany");
            objHashTable.Add("ACA", "Acean, 5 Rue de Genets, 67110 Gundershoffen");
            objHashTable.Add("ACE", "Actaris, France. (Electricity)");
            objHashTable.Add("ACG", "Actaris, France. (Gas)");
            objHashTable.Add("ACW", "Actaris, France. (Water and Heat)");
            objHashTable.Add("ADN", "Aidon Oy, 40101 Jyvaskyla, Finland");
            objHashTable.Add("AEC", "Advance Electronics Company, Riyadh, Saudi Arabia");
            objHashTable.Add("AEE", "Atlas Electronics, 17530 Surdulica, Serbia and Montenegro");
            objHashTable.Add("AEG", "AEG");
            objHashTable.Add("AEL", "Kohler, Turkey");
            objHashTable.Add("AEM", "S.C. AEM S.A. Romania");
            objHashTable.Add("AER", "Aerzener Maschinenfabrik GmbH, Reherweg 28, 31855 Aerzen, Germany");
            objHashTable.Add("AFX", "Alflex Products, Zoetermeer, Holland");
            objHashTable.Add("ALF", "Alfatech - Elektromed Elektronik, Ankara, Turkey");
            objHashTable.Add("AMP", "Ampy Automation Digilog Ltd");
            objHashTable.Add("AMT", "Aquametro");
            objHashTable.Add("AND", "ANDIS sro, Bratislava, Slovakia");
            objHashTable.Add("APA", "APATOR SA (Electricity), ó kiewskiego 21/29, Toru , Poland");
            objHashTable.Add("APR", "Apronecs Ltd, Gabrovo, Bulgaria");
            objHashTable.Add("APS", "Apsis Kontrol Sistemleri, Turkey");
            objHashTable.Add("APT", "Apator SA (Gas, water and heat), ó kiewskiego 21/29, Toru , Poland");
            objHashTable.Add("APX", "Amplex A/S, Aarhus C, Denmark");
            objHashTable.Add("AQT", "AQUATHERM P.P.H, Kujawinski, Lomianki, Poland");
            objHashTable.Add("ARC", "Arcelik AS., Istanbul, Turkey");
            objHashTable.Add("ARM", "arivus metering GmbH, Mielestr. 2, 14542 Werder (Havel), Germany");
            objHashTable.Add("ASR", "Erelsan Elektrik ve Elektronik, Malzeme, Istanbul, Turkey");
            objHashTable.Add("AST", "ASTINCO Inc., 114 Anderson Ave. Suite 7A, ON, L6E1A5, Markham, Canada");
            objHashTable.Add("ATF", "AKTIF Otomasyon ve GS ve Tic, Turkey");
            objHashTable.Add("ATI", "ANALOGICS TECH INDIA LIMITED, Plot No.9/10, Road No.6, Nacharam Industrial Estate, HYDERABAD, INDIA");
            objHashTable.Add("ATL", "Atlas Elektronik, ANKARA, Turkey");
            objHashTable.Add("AXI", "UAB \"Axis Industries\", LT-47190, Lithuania");
            objHashTable.Add("AZE", "AZEL Electronics, B. Ankara, Turkey");
            objHashTable.Add("BAM", "Bachmann GmbH & Co KG, Ernsthaldenstr, 33 70565, Stuttgart, Germany");
            objHashTable.Add("BAR", "Baer Industrie-Elektronik GmbH, Fuerth, Germany");
            objHashTable.Add("BBS", "BBS Electronics, Singapore");
            objHashTable.Add("BEF", "BEFEGA GmbH, Reichenbacher Str. 22, Schwabach, Germany");
            objHashTable.Add("BER", "Bernina Electronic AG");
            objHashTable.Add("BHG", "Brunata A/S, DK-2730 Herlev, Denmark");
            objHashTable.Add("BKO", "Beko Elektronik AS., Istanbul, Turkey");
            objHashTable.Add("BLU", "Bluering, Brescia, Italy");
            objHashTable.Add("BME", "Beifeng GmbH, 60599 Frankfurt am Main, Germany");
            objHashTable.Add("BMI", "Badger Meter Inc., 6116 E 15th St., Tulsa, USA");
            objHashTable.Add("BMT", "BMETERS srl, Via Friuli, 3, 33050, Gonars (UD), ITALY");
            objHashTable.Add("BRA", "Brandes GmbH, D-23701 Eutin, Germany");
            objHashTable.Add("BSE", "Basari Elektronik A.S. Turkey");
            objHashTable.Add("BSM", "Bluestar Electrical Meter Research Institute, Nanjing, China");
            objHashTable.Add("BSP", "Byucksan Power Co. Ltd., 6th Fl. New Hosung Bldg. Yoido-Dong, Youngdeungpo-Gu, Seoul, Korea.");
            objHashTable.Add("BST", "BESTAS Elektronik Optik, Turkey");
            objHashTable.Add("BSX", "BS-Messtechnik UG, Kassel, Germany");
            objHashTable.Add("BTL", "BIT-LAB");
            objHashTable.Add("BTR", "RIA-BTR Produktions-GmbH, D-78176 Blumberg");
            objHashTable.Add("BTS", "Basari Teknolojik Sistemler AS, Ankara, Turkey");
            objHashTable.Add("BUR", "Bopp und Reuther Messtechnik GmbH, Speyer, Germany");
            objHashTable.Add("BYL", "BAYLAN, Turkey");
            objHashTable.Add("BZR", "Gebr. Bauer GbR, 87719 Mindelheim, Germany");
            objHashTable.Add("CBI", "Circuit Breaker Industries, South Africa");
            objHashTable.Add("CET", "Cetinkaya Aydinlatma, Istanbul, Turkey");
            objHashTable.Add("CGC", "Contor Caracioni GmbH, 66459 Kirkel-Limbach, Germany");
            objHashTable.Add("CIR", "Circutor, Viladecavalls/Barcelona, Spain");
            objHashTable.Add("CLE", "Shen Zhen Clou Electronics Co Ltd, Guangdong, China");
            objHashTable.Add("CLO", "Clorius Raab Karcher Energi Service A/S");
            objHashTable.Add("CMC", "CMC EKOCON d.o.o., IOC ZAPOLJE I/10, LOGATEC, SLOVENIA");
            objHashTable.Add("CMP", "CM Partner Inc, Yongin, South Korea");
            objHashTable.Add("CON", "Conlog");
            objHashTable.Add("CTR", "Contar Electronica Industrial, Lisboa, Portugal");
            objHashTable.Add("CUR", "CURRENT Group, LLC, 20420 Century Boulevard, Germantown, MD, USA");
            objHashTable.Add("CWI", "Cewe Instrument AB, Nykoping, Sweden");
            objHashTable.Add("CWV", "CMEC Electric Import & Export Co. Ltd, Beijing 100055, China");
            objHashTable.Add("CYN", "Cynox, Weinart Engineering, Bad Zwischenahn, Germany");
            objHashTable.Add("CZA", "Contazara, Zaragoza, Spain");
            objHashTable.Add("CZM", "Cazzaniga S.p.A.");
            objHashTable.Add("DAN", "Danubia");
            objHashTable.Add("DEC", "DECODE d.o.o. Data Communications, Belgrade");
            objHashTable.Add("DES", "Desi (Alarms) Ltd, Turkey");
            objHashTable.Add("DFS", "Danfoss A/S");
            objHashTable.Add("DJA", "De Jaeger Automation bvba, Molenstraat 200, B-9900 EEKLO, Belgium");
            objHashTable.Add("DMC", "DMC International, Al Gharhoud, Dubai, UAE");
            objHashTable.Add("DME", "DIEHL Metering, Industriestrasse 13, 91522 Ansbach, Germany");
            objHashTable.Add("DMP", "DM Power Co., Ltd, #SB118 Megavalley, Gwanyang,-Dong, Anyang City, South Korea");
            objHashTable.Add("DNO", "DENO d.o.o, Zagreb, Croatia");
            objHashTable.Add("DNT", "Dr Neuhaus Telekommunikation GmbH, Hamburg, Germany");
            objHashTable.Add("DSE", "Digitech Systems and Engineering Private Limited, 18 Ramamurthy Street, Nehru Nagar, Chromepet, Chennai-600044, Tamil Nadu, India");
            objHashTable.Add("DRA", "Drachmann, Brendstrupgårdsvej 102, DK-8200 Århus N, Denmark");
            objHashTable.Add("DZG", "Deutsche Zahlergesellschaft");
            objHashTable.Add("EAA", "Electronic Afzar Azma, Iran");
            objHashTable.Add("EAH", "Endress+Hauser, 87484 Nesselwang, Germany");
            objHashTable.Add("EAS", "EAS Elektronik San. Tic. A.S., Ankara, Turkey");
            objHashTable.Add("ECL", "Electronics Corporation of India Ltd, Hyderabad, India");
            objHashTable.Add("ECS", "Herholdt Controls srl, Milan, Italy");
            objHashTable.Add("EDM", "EDMI Pty. Ltd.");
            objHashTable.Add("EEO", "Eppeltone Engineers, A 293/1 Okhla Industrial Area Phase 1, New Delhi, India");
            objHashTable.Add("EFE", "Ralbevel Sensor GmbH, Musterstraße 1, 12345 Musterstadt, Germany");
            objHashTable.Add("EGM", "Elgama-Elektronika Ltd, Lithuania");
            objHashTable.Add("EHL", "Secure Meters Limited");
            objHashTable.Add("EIT", "EnergyICT NV, 8500 Kortrijk, Belgium");
            objHashTable.Add("EKA", "Eka Systems, Germantown, MD 20874, USA");
            objHashTable.Add("EKT", "PA KVANT J.S., Russian Federation");
            objHashTable.Add("ELD", "Elektromed Elektronik Ltd, Turkey, O.S.B. Uygurlar Cad. No:4 Sincan, Ankara, Turkey");
            objHashTable.Add("ELE", "Elster Electricity LLC, 208 Rogers Lane, Raleigh, USA");
            objHashTable.Add("ELG", "Elgas s.r.o., Pardubice, Czech Republic");
            objHashTable.Add("ELM", "Elektromed Elektronik Ltd, Turkey");
            objHashTable.Add("ELO", "ELO Sistemas Eletronicos S.A., Brazil");
            objHashTable.Add("ELS", "Elster GmbH, 55252 Mainz-Kastell, Germany");
            objHashTable.Add("ELV", "Elvaco AB, Kungsbacka, Sweden");
            objHashTable.Add("EME", "SC. Electromagnetica SA, Bucharest, Romania");
            objHashTable.Add("EMH", "EMH Elektrizitatszahler GmbH & CO KG");
            objHashTable.Add("EMM", "Email Metering, Australia");
            objHashTable.Add("EMO", "Enermet");
            objHashTable.Add("EMS", "EMS-PATVAG AG, CH-7013 Domat/Ems, Switzerland");
            objHashTable.Add("EMT", "Elster Messtechnik GmbH, Lampertheim, Germany");
            objHashTable.Add("EMU", "EMU Elektronik AG, 6432 Rickenbach SZ, Switzerland");
            objHashTable.Add("END", "ENDYS GmbH");
            objHashTable.Add("ENL", "ENEL d.o.o. Beograd, Belgrade, Serbia and Montenegro");
            objHashTable.Add("ENM", "ENMAS GmbH, Holzkoppelweg 23, Kiel, Germany");
            objHashTable.Add("ENO", "ennovatis GmbH, D-70469 Stuttgart");
            objHashTable.Add("ENP", "Kiev Polytechnical Scientific Research");
            objHashTable.Add("ENR", "Energisme");
            objHashTable.Add("ENT", "ENTES Elektronik, Istambul");
            objHashTable.Add("ERE", "Enermatics Energy (PTY) LTD, Mertech Building, Glenfield Office Park, Oberon str., Faerleglen, Pretoria, South Africa");
            objHashTable.Add("ERI", "Easun Reyrolle Limited, 389, Rasukumaki, Hulimavu, Bannerghatta Road, Bangalore-560076, India");
            objHashTable.Add("ERL", "Erelsan Elektrik ve Elektronik, Turkey");
            objHashTable.Add("ESI", "Monosan Monofaze Elektrik Motorlari, Turkey");
            objHashTable.Add("ESM", "Monosan Monofase Elekrik Motorlari, Turkey");
            objHashTable.Add("ESO", "Monosan Monofaze Elektrik Motorlari, Turkey");
            objHashTable.Add("ESY", "EasyMeter GmbH");
            objHashTable.Add("EUR", "Eurometers Ltd");
            objHashTable.Add("EVK", "EV KUR ELEKTRIK, Istanbul, Turkey");
            objHashTable.Add("EWT", "Elin Wasserwerkstechnik");
            objHashTable.Add("EYT", "Enerlyt Potsdam GmbH");
            objHashTable.Add("FED", "Federal Elektrik, Turkey");
            objHashTable.Add("FIM", "Frodexim Ltd, Sofia, Bulgaria");
            objHashTable.Add("FIO", "Pietro Fiorentini, Via Rosellini,1, Milano, Italy");
            objHashTable.Add("FLG", "FLOMAG s.r.o, Brno, Czech Republic");
            objHashTable.Add("FLO", "Flonidan A/S, 8700 Horsens, Denmark");
            objHashTable.Add("FLS", "FLASH o.s, Istanbul, Turkey");
            objHashTable.Add("FML", "Siemens Measurements Ltd. (Formerly FML Ltd.)");
            objHashTable.Add("FNX", "Flownetix Ltd, Marlow Bottom, Bucks, UK");
            objHashTable.Add("FSP", "Finmek Space S.p.A., I-34012 Trieste");
            objHashTable.Add("FTL", "Tritschler GmbH, Schönaustr. 10+12, Laufenburg, Deutschland");
            objHashTable.Add("FUT", "first:utility, Tachbrook Park, Warwick, UK");
            objHashTable.Add("GAV", "Carlo Gavazzi Controls S.p.A, Via Safforze 8 C.A.P. 32100, Belluno, Italy");
            objHashTable.Add("GBJ", "Grundfoss A/S");
            objHashTable.Add("GCE", "Genergica, Caracas, Venezuela");
            objHashTable.Add("GEC", "GEC Meters Ltd.");
            objHashTable.Add("GEE", "GE Energy, Lauder House, Almondvale Business Park, Livingston, UK");
            objHashTable.Add("GEN", "Goerlitz AG, Germany");
            objHashTable.Add("GIN", "Gineers Ltd, 1756 Sofia, Bulgaria");
            objHashTable.Add("GMC", "Gossen Metrawatt GmbH, 90471 Nuremberg, Germany");
            objHashTable.Add("GME", "Global Metering Electronics, Amsterdam, Netherlands");
            objHashTable.Add("GMM", "Gamma International Egypt, Abour, St 130, industrial area, Cairo, Egypt");
            objHashTable.Add("GMT", "GMT GmbH, Odenwaldstraße 19, 64521 Groß-Gerau, Germany");
            objHashTable.Add("GOE", "Genus Overseas Electronics Ltd, Jaipur, India");
            objHashTable.Add("GSP", "Ingenieurbuero Gasperowicz");
            objHashTable.Add("GWF", "Gas- u. Wassermesserfabrik Luzern");
            objHashTable.Add("HAG", "Hager Electro GmbH, 66131 Saarbruecken, Germany");
            objHashTable.Add("HCE", "Hsiang Cheng Electric Corp, Hsin-Tien City, Taipei, R.o.China");
            objHashTable.Add("HEG", "Hamburger Elektronik Gesellschaft");
            objHashTable.Add("HEI", "Hydro-Eco-Invest SP. Z O.O., Gliwice, Poland");
            objHashTable.Add("HEL", "Heliowatt");
            objHashTable.Add("HER", "Hermes Systems, Australia");
            objHashTable.Add("HLY", "Holley Metering Ltd");
            objHashTable.Add("HMS", "Hermes Systems, Australia");
            objHashTable.Add("HOL", "Holosys d.o.o, Matije Gupca 7, 49243, Oroslavje, Croatia");
            objHashTable.Add("HON", "Honeywell Technologies Sarl, Ecublens, Switzerland");
            objHashTable.Add("HPL", "HPL-Socomec Pvt. Ltd., 133 Pace City 1, Sector 37, Gurgaon, India");
            objHashTable.Add("HRS", "HomeRider SA, France");
            objHashTable.Add("HST", "HST Equipamentos Electronicos Ltda");
            objHashTable.Add("HTC", "Horstmann Timers and Controls Ltd.");
            objHashTable.Add("HTS", "HTS-Elektronik GmbH");
            objHashTable.Add("HXE", "Hexing Electrical Co., Ltd, Hangzhou, China");
            objHashTable.Add("HYD", "Hydrometer GmbH");
            objHashTable.Add("HYE", "Zhejiang Hyayi Electronic Industry Co Ltd, Zhejiang, China");
            objHashTable.Add("HYG", "Hydrometer Group, 91522 Ansbach, Germany");
            objHashTable.Add("ICM", "Intracom, Greece");
            objHashTable.Add("ICP", "PT Indonesia Comnets Plus, PLN building 9th Floor Jl.Jendral Gatot Subroto kav.18, Jakarta Selatan, Indonesia");
            objHashTable.Add("ICS", "ICSA (India) Limited, Plot No. 12, 1st Floor, Software units Layout, Cyberabad, Hyderabad, India");
            objHashTable.Add("IDE", "IMIT S.p.A");
            objHashTable.Add("IEE", "I.E. Electromatic, S.L, Quart de Poblet (Valencia), Spain");
            objHashTable.Add("IJE", "ILJIN Electric, Kyunggi-Do, Korea");
            objHashTable.Add("INC", "Incotex, 16th Parkovaya st, 26, Moscow, Russia");
            objHashTable.Add("IND", "INDRA SISTEMAS, Avda. Bruselas, 35, Alcobendas (Madrid)");
            objHashTable.Add("INF", "Infometric, Sollentunavägen 50, 19140 Sollentuna, Sweden");
            objHashTable.Add("INI", "Altero AB, 21211 Malmoe, Sweden");
            objHashTable.Add("INS", "INSYS MICROELECTRONICS GmbH, Waffnergasse 8, 93047, Regensburg, GERMANY");
            objHashTable.Add("INT", "Infranet Technologies GmbH, 21079 Hamburg, Germany");
            objHashTable.Add("INV", "Sensus Metering Systems, Ludwigshafen/Rh, Germany");
            objHashTable.Add("IPD", "IPD Industrial Products Australia, Sydney, Australia");
            objHashTable.Add("ISK", "Iskraemeco, Slovenia");
            objHashTable.Add("IST", "Ista");
            objHashTable.Add("ITA", "iTrona GmbH, CH-6432 Rickenbach SZ, Switzerland");
            objHashTable.Add("ITF", "ITF Fröschl GmbH, Hauserbachstrasse 9, 93194 Walderbach, Germany");
            objHashTable.Add("ITR", "Itron");
            objHashTable.Add("IWK", "IWK Regler und Kompensatoren GmbH");
            objHashTable.Add("JAN", "Janitza electronics GmbH, Lahnau-Waldgirmes, Germany");
            objHashTable.Add("JCE", "Janz Contadores de Energia SA, Lisbon, Portugal");
            objHashTable.Add("JED", "JED Co Ltd, Dongan-Gu, Anyang, Kyunggi-Do, South Korea");
            objHashTable.Add("JGF", "Janz Contagem e Gestao de Fluidos SA, Lisbon, Portugal");
            objHashTable.Add("JMT", "JM-TRONIC Sp. z o.o., ul. Wybrze e Ko ciuszkowskie 31/33, 00-379 Warszawa, Poland");
            objHashTable.Add("KAM", "Kamstrup Energi A/S");
            objHashTable.Add("KAS", "Kamstrup A/S, Industrivej 28, 8660 Skanderborg, Denmark");
            objHashTable.Add("KBN", "Alpamis IT Ltd, ANKARA, Turkey");
            objHashTable.Add("KEL", "KELEMINIC d.o.o., Zagreb, Croatia");
            objHashTable.Add("KFM", "Shenzhen KAIFA Technology Co, Ltd, Shenzhen, China");
            objHashTable.Add("KGE", "Guangzhou Keli General Electric Co., Ltd, No1.Sui Hua Nan street, Jiang Nan Da Dao Zhong Road, Guangzhou P.R.China");
            objHashTable.Add("KHL", "Kohler, Turkey");
            objHashTable.Add("KKE", "KK-Electronic A/S");
            objHashTable.Add("KNX", "KONNEX-based users (Siemens Regensburg)");
            objHashTable.Add("KRO", "Kromschroder");
            objHashTable.Add("KST", "Kundo SystemTechnik GmbH");
            objHashTable.Add("KSY", "KUNDO SystemTechnik GmbH, St Georgen, Germany");
            objHashTable.Add("KTC", "Kerman Tablo Co, Tehran, Iran");
            objHashTable.Add("LEM", "LEM HEME Ltd., UK");
            objHashTable.Add("LGB", "Landis+Gyr Ltd., UK");
            objHashTable.Add("LGD", "Landis+Gyr GmbH, Germany");
            objHashTable.Add("LGS", "Landis+Gyr (Pty) Ltd. South Africa");
            objHashTable.Add("LGZ", "Landis+Gyr AG Zug");
            objHashTable.Add("LHA", "Atlantic Meters, South Africa");
            objHashTable.Add("LML", "LUMEL, Poland");
            objHashTable.Add("LNT", "Larsen & Toubro Ltd, MPS, KHebbal-Hootagalli, Mysore, India");
            objHashTable.Add("LSE", "Landis & Staefa electronic");
            objHashTable.Add("LSK", "LS Industrial Systems Co Ltd, Cheongju, South Korea");
            objHashTable.Add("LSP", "Landis+Gyr GmbH, Germany");
            objHashTable.Add("LSZ", "Siemens Building Technologies");
            objHashTable.Add("LUG", "Landis+Gyr GmbH, Germany");
            objHashTable.Add("LUN", "Protokol Sanayi ve Ticaret, Karacaoglan Mah., 167 Sok., No 42 Isikkent, Izmir, Turkey");
            objHashTable.Add("MAC", "RUDNAP Group Meter & Control, Omladinskih brigada 182, Belgrade, Serbia");
            objHashTable.Add("MAD", "Maddalena S.p.A.. Italy");
            objHashTable.Add("MAE", "Mates Elektronik Metin Ates, Ankara, Turkey");
            objHashTable.Add("MAT", "Mitsubishi Electric Automation, Bangkok, Thailand");
            objHashTable.Add("MAX", "MAXMET Inc, Seogu, Daejeon 302-834, Korea");
            objHashTable.Add("MEI", "Sensus Metering Systems, Ludwigshafen/Rh, Germany");
            objHashTable.Add("MEL", "Mikroelektronika a.d, Banja Luka, Bosnia and Herzegovina");
            objHashTable.Add("MEM", "MEMS AG, Segelhofstrasse, CH-5405 Baden-Dättwil, Switzerland");
            objHashTable.Add("MET", "METRA Energie-Messtechnik GmbH, Speyer, Germany");
            objHashTable.Add("MII", "Miitors ApS, Brendstrupgårdsvej 102, DK-8200 Århus N, Denmark");
            objHashTable.Add("MIS", "Iskra MIS d.d, 4000 Kranj, Slovenia");
            objHashTable.Add("MKE", "MKEK Genel Mudurlugu Gazi Fisek (ELSA), Ankara, Turkey");
            objHashTable.Add("MKL", "MAKEL Elektrik Malzemeleri, Turkey");
            objHashTable.Add("MKS", "MAK-SAY Elektrik Elektronik, Turkey");
            objHashTable.Add("MMS", "Brunswick Bowling and Billiards UK Ltd, Unit L1, Temple Court, Knights Park, Knight Road, Strood, Kent, UK");
            objHashTable.Add("MNS", "MANAS Elektronik, Turkey");
            objHashTable.Add("MPS", "Multiprocessor Systems Ltd, Bulgaria");
            objHashTable.Add("MSM", "MS-M Co., Ltd., 237 Bukjung-Dong Yangsan-City, Korea");
            objHashTable.Add("MSY", "MAK-SAY Elektrik Elektronik Malzemeleri, Turkey");
            objHashTable.Add("MTD", "Removed - November 2006");
            objHashTable.Add("MTC", "Metering Technology Corporation, USA");
            objHashTable.Add("MTM", "Metrum Sweden AB, Vestagatan 2A, Gothenburg, Sweden");
            objHashTable.Add("MTS", "MeteRSit S.r.L., Viale dell\"Industria, 31, Padova, Italy");
            objHashTable.Add("MTX", "Matrix Energy Pvt. Ltd., Soni Arcade, No. 242, 2nd Floor, 7th Cross, 6th Block, Banashankari 3rd Stage, Bangalore, INDIA");
            objHashTable.Add("MUK", "Meters UK Ltd, Whitegate, White Lund Trading Estate, Lancaster, UK");
            objHashTable.Add("MWU", "METRONA Wärmemesser Union GmbH, Aidenbachstraße 40, 81379 München, Germany");
            objHashTable.Add("MXM", "Maxim India Integrated Circuit Design Pvt Ltd., 132/133, Divyasree Technolopolis, Off Airport Road, Bangalore, India");
            objHashTable.Add("NIS", "Nisko Industries Israel");
            objHashTable.Add("NJC", "NAMJUN Co Ltd, Gimhae Gyoungnam, South Korea");
            objHashTable.Add("NMS", "Nisko Advanced Metering Solutions Israel");
            objHashTable.Add("NRM", "Norm Elektronik, Turkey");
            objHashTable.Add("NTC", "Nuri Telecom Co Ltd, Geumcheon-gu, Seoul, Korea");
            objHashTable.Add("NTM", "Netinium, Postbus 86, Wormerveer, The Netherlands");
            objHashTable.Add("NYN", "Nanjing Yuneng Instrument Co Ltd, Nanjing, China");
            objHashTable.Add("OAS", "Omni Agate Systems, Chennai, India");
            objHashTable.Add("OEE", "ONUR Elektrik ve Elektronik, Turkey");
            objHashTable.Add("OMS", "OMNISYSTEM Co., Ltd., Goyang-shi, Gyeonggi-do, Korea");
            objHashTable.Add("ONR", "ONUR Elektroteknik, Turkey");
            objHashTable.Add("ONS", "ONUR Elektroteknik, Turkey");
            objHashTable.Add("OPT", "Optec GmbH, Grundstrasse 22, 8344 Bäretswil, Switzerland");
            objHashTable.Add("ORB", "ORBIS Tecnologia Electrica, SA, Madrid, Spain");
            objHashTable.Add("ORM", "Ormazabal, B Basauntz, 2, Igorre, Spain");
            objHashTable.Add("OSK", "Osaki Electric Co Ltd, Shinagawa-ku, Tokyo, Japan");
            objHashTable.Add("OZK", "Oz-kar Enerji, Kayseri, Turkey");
            objHashTable.Add("PAD", "PadMess GmbH, Germany");
            objHashTable.Add("PAF", "FAP PAFAL S.A., 26 Lukasinskiego street, widnica, Poland");
            objHashTable.Add("PHL", "HangZhou PAX Electronic Technology Co., Ltd., China");
            objHashTable.Add("PII", "PiiGAB Processinformation i Goteborg AB, Sweden");
            objHashTable.Add("PIL", "Pilot Systems (London) Ltd, Chiswick, London");
            objHashTable.Add("PLO", "Weihai Ploumeter Co. Ltd., : No. 28 Hengrui Street, Torch Hi-Tech Industries Development Zone, Weihai, Shandong, China");
            objHashTable.Add("PMG", "Sensus Metering Systems, Ludwigshafen/Rh, Germany");
            objHashTable.Add("POD", "PowerOneData, Bangalore 560082, India");
            objHashTable.Add("POZ", "ZEUP Pozyton sp. z o.o, ul. Czestochowa, Poland");
            objHashTable.Add("PRE", "Predicate Software, 7 Protea Ave, Dooringkloof, 0140, Centurion, Gauteng, South Africa");
            objHashTable.Add("PRI", "Polymeters Response International Ltd.");
            objHashTable.Add("PRO", "Proton - Elektromed Ltd, Ankara, Turkey");
            objHashTable.Add("PST", "PSTec Co.,Ltd, Seoul, Korea");
            objHashTable.Add("PWB", "Paul Wegener GmbH, Ballenstedt, Germany");
            objHashTable.Add("PWR", "Powrtec, Scotts Valley, CA 95066, USA");
            objHashTable.Add("PYU", "PYUNGIL Co. Ltd, Anyang-si, Gyeonggi-do, Korea");
            objHashTable.Add("RAM", "Rossweiner Armaturen und Messgeräte GmbH & Co. OHG, Wehrstraße 8, Roßwein, Germany");
            objHashTable.Add("RAS", "Rubikon Apskaitos Sistemos, Vilnius, Lithuania");
            objHashTable.Add("RCE", "RC ENERGY METERING PVT,LTD., B-65 GATE NO.1,N.I.A.PHASE-II NEW DELHI -110028, DELHI, INDIA");
            objHashTable.Add("REC", "Zhejiang Reallin Electron Co.,Ltd, 2F,Building3,No.202 Zhenzhong Rd,Sandun Technology Park,Xihu District, Hangzhou, China");
            objHashTable.Add("REL", "Relay GmbH, Germany");
            objHashTable.Add("REM", "Remote Energy Monitoring, Tring, UK");
            objHashTable.Add("RML", "ROLEX METERS RPIVATE LIMITED, Plot No 20&21, Prashanthi Nagar, Kukatpally Industrial Estate, Hyderabad, India");
            objHashTable.Add("RKE", "Viterra Energy Services (formerly Raab Karcher ES)");
            objHashTable.Add("RMR", "Advanced Technology RAMAR, Christchurch, UK");
            objHashTable.Add("RSA", "Rahrovan Sepehr Andisheh Pte. Co.");
            objHashTable.Add("RSW", "RSW Technik GmbH, Giessen, Germany");
            objHashTable.Add("SAG", "SAGEM, Cergy Saint-Christophe, France");
            objHashTable.Add("SAP", "Sappel");
            objHashTable.Add("SAT", "SATEC Ltd, 7 Hamarpe Street, Jerusalem, Israel");
            objHashTable.Add("SBC", "Saia-Burgess Controls, Bahnhofstrasse 18, 3280 Murten, Switzerland");
            objHashTable.Add("SCE", "Seo Chang Electric Communication Co Ltd, Daegu, Korea");
            objHashTable.Add("SCH", "Schinzel GmbH");
            objHashTable.Add("SCW", "ScatterWeb GmbH, Charlottenstr. 16, Berlin, Germany");
            objHashTable.Add("SDC", "SdC Sistemas de Contagem, Vila Nova de Famalicao, PT");
            objHashTable.Add("SEC", "Schneider Electric Canada, Saanichton, Canada");
            objHashTable.Add("SEE", "El Sewedy Electrometer Egypt, 6th of October, Egypt");
            objHashTable.Add("SEN", "Sensus Metering Systems, Ludwigshafen/Rh, Germany");
            objHashTable.Add("SGA", "smartGAS Mikrosensorik GmbH, Kreuzenstraße 98, 74076 Heilbronn, Germany");
            objHashTable.Add("SGM", "Swiss Gas Metering AG, Reichenauerstrasse, Domat/Ems, Switzerland");
            objHashTable.Add("SHE", "Shenzhen SingHang Elec-tech Co., Ltd., Rm203-206, Terra Science & Technology Park, Futian District, Shenzhen, China");
            objHashTable.Add("SHM", "Shanghai Metering, China, No.2065 Kongjiang Road, Shanghai, China");
            objHashTable.Add("SIE", "Siemens AG");
            objHashTable.Add("SIT", "SITEL doo, Belgrade, Serbia and Montenegro");
            objHashTable.Add("SLB", "Schlumberger Industries Ltd.");
            objHashTable.Add("SLX", "Ymatron AG, Bruelstrasse 7, Dielsdorf, Switzerland");
            objHashTable.Add("SMC", "Pending");
            objHashTable.Add("SME", "Siame, Tunisia");
            objHashTable.Add("SML", "Siemens Measurements Ltd.");
            objHashTable.Add("SOF", "Softflow.de GmbH, Dorfstasse, 15834 Gross Machnow, Germany");
            objHashTable.Add("SOG", "Sogecam Industrial, S.A., C/ Rosalind Franklin, 22-24, Campanillas (Málaga), Spain");
            objHashTable.Add("SOM", "Somesca, 80 rue Jean Jaures, 92270 Boois colombes, France");
            objHashTable.Add("SON", "Sontex SA");
            objHashTable.Add("SPL", "Sappel");
            objHashTable.Add("SPX", "Sensus Metering Systems, Ludwigshafen/Rh, Germany");
            objHashTable.Add("STA", "Shenzhen Star Instrument Co Ltd, Shenzhen, China");
            objHashTable.Add("STR", "Strike Technologies, South Africa");
            objHashTable.Add("STV", "STV Automation, Branch of STV Electronic, Detmold, Germ.");
            objHashTable.Add("STZ", "Steinbeis Innovation Center Embedded Design and Networking c/oUniversity of Cooperative Education Loerrach Hangstrasse 46-50, D79539 Loerrach");
            objHashTable.Add("SVM", "AB Svensk Värmemätning SVM");
            objHashTable.Add("SWT", "Beijing Swirling Technology Co. Ltd, Beijing, China");
            objHashTable.Add("SYN", "SMSISTEM Ltd., ANKARA, Turkey");
            objHashTable.Add("TCH", "Zenvoria Service AG & Co. KG");
            objHashTable.Add("TEC", "TECSON Digital, Felde, Germany");
            objHashTable.Add("TEP", "TEPEECAL, 69730 Genay, France");
            objHashTable.Add("TIX", "Tixi.Com GmbH, D-13465 Berlin");
            objHashTable.Add("TMK", "Timi Kosova Sh.p.k.");
            objHashTable.Add("TMS", "TEMASS IMALAT A.S, Macunkoy, Ankara, Turkey");
            objHashTable.Add("TRI", "Tritech Technology AB, Sturegatan, 10-12 PO Box 1094, SE-172 22 Sundbyberg, Stockholm, Sweden");
            objHashTable.Add("TRL", "Trilliant Inc., 610 du Luxembourg, Granby, (Quebec), Canada, J2J 2V2");
            objHashTable.Add("TRV", "Transvaro Elektron Aletleri A.S., Turkey");
            objHashTable.Add("TTR", "Tetraedre Sarl, Epancheurs 34b, 2012 Auvernier, Switzerland");
            objHashTable.Add("TTT", "Telephone and Telegraph Technique Plc, Sofia, Bulgaria");
            objHashTable.Add("TUR", "TURKSAY ELEKTRONIK ELEKTRIK ENDUSTRISI");
            objHashTable.Add("UAG", "Uher");
            objHashTable.Add("UBI", "Ubitronix system solutions gmbh, 4232 Hagenberg, Austria");
            objHashTable.Add("UEI", "United Electrical Industries Limited, Pallimukku, Kollam, India");
            objHashTable.Add("UGI", "United Gas Industries");
            objHashTable.Add("VER", "VERAUT GmbH, Siemensstr.52, Linz, Austria");
            objHashTable.Add("VES", "Viterra Energy Services");
            objHashTable.Add("VIK", "VI-KO ELEKTRIK, Istanbul, Turkey");
            objHashTable.Add("VPI", "Van Putten Instruments B.V.");
            objHashTable.Add("VTC", "Vitelec, Kapittelweg 18, NL 4827 HG Breda, Postbus 6543, NL 4802 HM Breda, Netherlands");
            objHashTable.Add("VTK", "Linkwell Telesystems Pvt. Ltd., Gowra Kalssic, 1-11-252/1/A, Begumpet, Hyderabad 500016, India");
            objHashTable.Add("WAH", "WAHESOFT UG, Moeoerte 16, 26316 Varel, Germany");
            objHashTable.Add("WIN", "Windmill Innovations BV, Paasbosweg 14-16, 3862 ZS, Nijkerk (GLD), The Netherlands");
            objHashTable.Add("WMO", "Westermo Teleindustri AB, Sweden");
            objHashTable.Add("WSE", "Changsha Weisheng Electronics Ltd, Changsha, P.R. China");
            objHashTable.Add("WZG", "Neumann & Co. Wasserzähler Glaubitz GmbH, Industriestraße A7, 01612 Glaubitz, Germany / Deutschland");
            objHashTable.Add("WZT", "Wizit Co Ltd, Ansin-City Gyeonggi-Do, S Korea");
            objHashTable.Add("XEM", "XEMTEC AG, Sarnen, Switzerland");
            objHashTable.Add("XMA", "XMASTER s.c. ul. Gersona 41, Wroclaw, Poland");
            objHashTable.Add("XMX", "Xemex NV, B-2900 Schoten, Belgium");
            objHashTable.Add("YDD", "Jilin Yongda Group Co., Ltd");
            objHashTable.Add("YHE", "Youho Electric Co Ltd, Yangjoo, South Korea");
            objHashTable.Add("YTE", "Yuksek Teknoloji, Turkey");
            objHashTable.Add("ZAG", "Zellweger Uster AG");
            objHashTable.Add("ZAP", "Zaptronix");
            objHashTable.Add("ZIV", "ZIV Aplicaciones y Tecnologia, S.A.");
            objHashTable.Add("ZRM", "ZENNER GmbH & Co KGaA, 66121 Saarbruecken, Germany");
            objHashTable.Add("ZTY", "Hangzhou Chint Meter Technology Co., Ltd, 7th Floor, New Building, No 313, Tianmushan Road, Hangzhou 310013, China");

            // The Hashtable indexer returns null for a code not in the table and throws
            // ArgumentNullException for a null code. Keys are compared case-sensitively, so a
            // lowercase code is not found; the cast of a missing entry to string simply yields
            // null.
            manufacturer = (string)objHashTable[manfacturershort];
            return manufacturer;
        }

        #endregion

        /// <summary>
        /// Gibt die dekodierten Daten mit MBus Codierung als Array zurück.
        /// </summary>
        /// <returns>Array vom Typ Datensatz[]</returns>
        public Datensatz[] getDatensaetze()
        {
            Datensatz[] tempobj = new Datensatz[0];

            // Sized by the count of the last parse, so before any parse, or after a parse that
            // found no records, the result is an empty array rather than null.
            tempobj = new Datensatz[mbDatensaetze];

            // Copies only the filled front of the 100-slot store; slots past the count are left
            // out.
            for (int i = 0; i < tempobj.Length; i++)
            {
                tempobj[i] = mabDatensaetze[i];
            }

            return tempobj;
        }

        /// <summary>
        /// Gibt Die dekodierten Daten als Object Array aus
        /// </summary>
        /// <returns>Datensatz_obj aus</returns>
        public Datensatz_obj[] getDatensaetze_obj()
        {
            // Converts each filled record into a Datensatz_obj, turning Device, Storage and Tariff
            // from numbers into text with ToString (device byte 1 becomes the text 1). Unit_Factor
            // stays a number, so callers must scale or show it themselves.
            Datensatz_obj[] mabDatensaetze_obj = new Datensatz_obj[mbDatensaetze];

            // Loops by the count, not by the store length, so unused slots are never read.
            for (int i = 0; i < mbDatensaetze; i++)
            {
                mabDatensaetze_obj[i] = new Datensatz_obj();

                mabDatensaetze_obj[i].Data = mabDatensaetze[i].Data;
                mabDatensaetze_obj[i].Device = mabDatensaetze[i].Device.ToString();
                mabDatensaetze_obj[i].Function = mabDatensaetze[i].Function;
                mabDatensaetze_obj[i].Name = mabDatensaetze[i].Name;
                mabDatensaetze_obj[i].Storage = mabDatensaetze[i].Storage.ToString();
                mabDatensaetze_obj[i].Tariff = mabDatensaetze[i].Tariff.ToString();
                mabDatensaetze_obj[i].Unit = mabDatensaetze[i].Unit;
                mabDatensaetze_obj[i].Unit_Factor = mabDatensaetze[i].Unit_Factor;
                mabDatensaetze_obj[i].Value = mabDatensaetze[i].Value;
            }
            return mabDatensaetze_obj;
        }

        /// <summary>
        /// zweiter Protokollteil wird oben drauf gesetzt.
        /// u.a. wegen Modulstatus
        /// </summary>
        /// <param name="sValues">Werte aus Kompakt-Telegramm</param>
        /// <param name="sNames">Namen aus Kompakt-Telegramm</param>
        /// <param name="sType">Typ des Datums aus Kompakt-Telegramm</param>
        /// <returns>gibt den Datensatz_obj[] aus (double[] Unit_Factors beachten)</returns>
        public Datensatz_obj[] getREQ_UD2(String[] sValues, String[] sNames, String sType)
        {
            // The result is the eight rows built from the caller's arrays, followed by the decoded
            // records, so its length is count + 8. sValues and sNames need at least eight entries
            // each, or an IndexOutOfRangeException is thrown before any record is copied.
            Datensatz_obj[] mabDatensaetze_obj = new Datensatz_obj[mbDatensaetze + 8];

            // Each of the eight front rows gets only Function (the sType argument), Name and Value
            // from the caller; the other text fields are set to empty strings.
            mabDatensaetze_obj[0] = new Datensatz_obj();
            mabDatensaetze_obj[0].Data = "";
            mabDatensaetze_obj[0].Device = "";
            mabDatensaetze_obj[0].Function = sType;
            mabDatensaetze_obj[0].Name = sNames[0];
            mabDatensaetze_obj[0].Storage = "";
            mabDatensaetze_obj[0].Tariff = "";
            mabDatensaetze_obj[0].Unit = "";
            mabDatensaetze_obj[0].Unit_Factor = 0;
            mabDatensaetze_obj[0].Value = sValues[0];

            mabDatensaetze_obj[1] = new Datensatz_obj();
            mabDatensaetze_obj[1].Data = "";
            mabDatensaetze_obj[1].Device = "";
            mabDatensaetze_obj[1].Function = sType;
            mabDatensaetze_obj[1].Name = sNames[1];
            mabDatensaetze_obj[1].Storage = "";
            mabDatensaetze_obj[1].Tariff = "";
            mabDatensaetze_obj[1].Unit = "";
            mabDatensaetze_obj[0].Unit_Factor = 0;
            mabDatensaetze_obj[1].Value = sValues[1];

            mabDatensaetze_obj[2] = new Datensatz_obj();
            mabDatensaetze_obj[2].Data = "";
            mabDatensaetze_obj[2].Device = "";
            mabDatensaetze_obj[2].Function = sType;
            mabDatensaetze_obj[2].Name = sNames[2];
            mabDatensaetze_obj[2].Storage = "";
            mabDatensaetze_obj[2].Tariff = "";
            mabDatensaetze_obj[2].Unit = "";
            mabDatensaetze_obj[0].Unit_Factor = 0;
            mabDatensaetze_obj[2].Value = sValues[2];

            mabDatensaetze_obj[3] = new Datensatz_obj();
            mabDatensaetze_obj[3].Data = "";
            mabDatensaetze_obj[3].Device = "";
            mabDatensaetze_obj[3].Function = sType;
            mabDatensaetze_obj[3].Name = sNames[3];
            mabDatensaetze_obj[3].Storage = "";
            mabDatensaetze_obj[3].Tariff = "";
            mabDatensaetze_obj[3].Unit = "";
            mabDatensaetze_obj[0].Unit_Factor = 0;
            mabDatensaetze_obj[3].Value = sValues[3];

            mabDatensaetze_obj[4] = new Datensatz_obj();
            mabDatensaetze_obj[4].Data = "";
            mabDatensaetze_obj[4].Device = "";
            mabDatensaetze_obj[4].Function = sType;
            mabDatensaetze_obj[4].Name = sNames[4];
            mabDatensaetze_obj[4].Storage = "";
            mabDatensaetze_obj[4].Tariff = "";
            mabDatensaetze_obj[4].Unit = "";
            mabDatensaetze_obj[0].Unit_Factor = 0;
            mabDatensaetze_obj[4].Value = sValues[4];

            mabDatensaetze_obj[5] = new Datensatz_obj();
            mabDatensaetze_obj[5].Data = "";
            mabDatensaetze_obj[5].Device = "";
            mabDatensaetze_obj[5].Function = sType;
            mabDatensaetze_obj[5].Name = sNames[5];
            mabDatensaetze_obj[5].Storage = "";
            mabDatensaetze_obj[5].Tariff = "";
            mabDatensaetze_obj[5].Unit = "";
            mabDatensaetze_obj[0].Unit_Factor = 0;
            mabDatensaetze_obj[5].Value = sValues[5];

            mabDatensaetze_obj[6] = new Datensatz_obj();
            mabDatensaetze_obj[6].Data = "";
            mabDatensaetze_obj[6].Device = "";
            mabDatensaetze_obj[6].Function = sType;
            mabDatensaetze_obj[6].Name = sNames[6];
            mabDatensaetze_obj[6].Storage = "";
            mabDatensaetze_obj[6].Tariff = "";
            mabDatensaetze_obj[6].Unit = "";
            mabDatensaetze_obj[0].Unit_Factor = 0;
            mabDatensaetze_obj[6].Value = sValues[6];

            mabDatensaetze_obj[7] = new Datensatz_obj();
            mabDatensaetze_obj[7].Data = "";
            mabDatensaetze_obj[7].Device = "";
            mabDatensaetze_obj[7].Function = sType;
            mabDatensaetze_obj[7].Name = sNames[7];
            mabDatensaetze_obj[7].Storage = "";
            mabDatensaetze_obj[7].Tariff = "";
            mabDatensaetze_obj[7].Unit = "";
            mabDatensaetze_obj[0].Unit_Factor = 0;
            mabDatensaetze_obj[7].Value = sValues[7];

            // Decoded records land at index i + 8, after the caller's rows, with the same field
            // conversion as getDatensaetze_obj.
            for (int i = 0; i < mbDatensaetze; i++)
            {
                mabDatensaetze_obj[i + 8] = new Datensatz_obj();

                mabDatensaetze_obj[i + 8].Data = mabDatensaetze[i].Data;
                mabDatensaetze_obj[i + 8].Device = mabDatensaetze[i].Device.ToString();
                mabDatensaetze_obj[i + 8].Function = mabDatensaetze[i].Function;
                mabDatensaetze_obj[i + 8].Name = mabDatensaetze[i].Name;
                mabDatensaetze_obj[i + 8].Storage = mabDatensaetze[i].Storage.ToString();
                mabDatensaetze_obj[i + 8].Tariff = mabDatensaetze[i].Tariff.ToString();
                mabDatensaetze_obj[i + 8].Unit = mabDatensaetze[i].Unit;
                mabDatensaetze_obj[i + 8].Unit_Factor = mabDatensaetze[i].Unit_Factor;
                mabDatensaetze_obj[i + 8].Value = mabDatensaetze[i].Value;
            }

            return mabDatensaetze_obj;
        }

        /// <summary>
        /// die letztere ausgegebene Anzahl an Datensätzen
        /// wird zurückgegeben
        /// </summary>
        /// <returns>gibt die Anzahl der Datensaetze aus</returns>
        public Byte getCountDatensaetze()
        {
            // Byte-sized count of the last parse; it is 0 before the first parse.
            return this.mbDatensaetze;
        }


        /// <summary>
        /// Es wird der Hersteller des Protokolls als
        /// 3 Stelliger String zurückgegeben
        /// </summary>
        /// <param name="low_field">niederwertiges Byte</param>
        /// <param name="high_field">höherwertiges Byte</param>
        /// <returns>gibt den sManufacturer aus</returns>
        public String getManufactureCode(byte low_field, byte high_field)
        {
            string sReturn;

            // Rebuilds the 16-bit value from the frame's little-endian byte order: high byte × 256
            // + low byte.
            UInt32 Buffer = (UInt32)high_field * 256 + low_field;
            // Letter 1 is bits 10–14, that is the high byte shifted right by 2, plus 64, so 1 maps
            // to 'A'. Worked example for ABC: the value is 1×1024 + 2×32 + 3 = 1091 = 0x0443, so
            // low byte 0x43 and high byte 0x04; 0x04 >> 2 = 1 gives 'A'.
            sReturn = Convert.ToString(Convert.ToChar((((byte)(Buffer >> 8)) >> 2) + 64));
            // Letter 2 joins bits 8–9 from the high byte, moved up by 3, with bits 5–7 of the low
            // byte. The cast binds before the shift, so ((byte)Buffer) >> 5 is computed. For
            // 0x0443: (0x04 & 3) << 3 = 0 and 0x43 >> 5 = 2, giving 'B'.
            sReturn += Convert.ToString(Convert.ToChar((((((byte)(Buffer >> 8)) & 0x03) << 3) + ((byte)Buffer >> 5) + 64)));
            // Letter 3 is the low five bits: 0x43 & 0x1F = 3 gives 'C'.
            sReturn += Convert.ToString(Convert.ToChar((((byte)Buffer & 0x1F) + 64)));
            return sReturn;
        }

        /// <summary>
        /// Vergibt ein Arbeitkürzel anhand der zwei Bytes.
        /// </summary>
        /// <param name="sManufacturer">das bitcodierte Kürzel</param>
        /// <returns>liefert die zwei Bytes zurück</returns>
        public byte[] getManufactureCodeBytes(String sManufacturer)
        {
            // Inverse of getManufactureCode. The string needs at least three characters, each an
            // uppercase letter A–Z, because each letter minus 64 must fit in five bits. Lowercase
            // letters push bits into the neighbouring letter, and a shorter string throws
            // IndexOutOfRangeException.
            byte[] bReturn = new byte[2];

            // First letter times 1024, so 'A' (65) contributes 1 × 1024.
            Int32 Buffer = ((Convert.ToByte(sManufacturer[0]) - 64) * 32) * 32;
            Buffer = Buffer + (Convert.ToByte(sManufacturer[1]) - 64) * 32;
            // For ABC the sum is 1024 + 64 + 3 = 1091.
            Buffer = Buffer + Convert.ToByte(sManufacturer[2]) - 64;

            // Low byte first, the order getManufactureCode expects: 1091 gives 0x43 then 0x04.
            bReturn[0] = (byte)Buffer;
            bReturn[1] = (byte)(Buffer >> 8);

            return bReturn;
        }

        /// <summary>
        /// Schreibt Puffer passend
        /// </summary>
        /// <param name="PsnAnzahl">eingegebenen Wert PsnAnzahl</param>
        /// <param name="ePufferStruk">EingangsPuffer Struktur</param>
        /// <returns></returns>
        public EingangsPuffer Speicheranpassung(UInt16 PsnAnzahl, EingangsPuffer ePufferStruk)
        {
            // Drops the first PsnAnzahl bytes by moving every later byte PsnAnzahl places to the
            // front and lowering the fill position by the same amount. Every decode step calls
            // this after reading, so index 0 always holds the next unread byte.
            int i;

            // The last PsnAnzahl slots keep their old bytes, since nothing clears them. Example: A
            // B C D E at position 5 with PsnAnzahl 2 becomes C D E D E at position 3. If PsnAnzahl
            // is at least the array length, no byte moves and only the position changes.
            for (i = 0; i < ePufferStruk.mabEingangspuffer.Length - PsnAnzahl; i++)
            {
                ePufferStruk.mabEingangspuffer[i] = ePufferStruk.mabEingangspuffer[i + PsnAnzahl];
            }

            // When more bytes are removed than the position holds, the position is set to 0. This
            // keeps Convert.ToUInt16 below from receiving a negative number, which would throw
            // OverflowException.
            if (ePufferStruk.msnPufferPosition - PsnAnzahl < 0)
            {
                ePufferStruk.msnPufferPosition = Convert.ToUInt16(0);
            }
            else
            {
                ePufferStruk.msnPufferPosition = Convert.ToUInt16(ePufferStruk.msnPufferPosition - PsnAnzahl);
            }

            // Callers must use this returned buffer, as every method here does by reassigning
            // ePufferStruk.
            return ePufferStruk;
        }


        #region Protokolle Auswerten

        /// <summary>
        /// SensoStar_GetManufacturerData holt Telegrammdaten aus dem Puffer
        /// </summary>
        /// <param name="ePufferStruk">eingegebenen Puffer</param>
        /// <returns>gibt ein EingangsPuffer mit Strings zurück</returns>
        private EingangsPuffer SensoStar_GetManufacturerData(EingangsPuffer ePufferStruk)
        {
            // Reached right after a DIF whose data nibble is 0x0F; the parse loop has already
            // dropped that DIF byte. Records are appended to the same store, after any decoded so
            // far, and byte 0 is stored as decimal text.
            this.mabDatensaetze[this.mbDatensaetze].Value = ePufferStruk.mabEingangspuffer[0].ToString();
            this.mabDatensaetze[this.mbDatensaetze].Name = "Fehlercode";
            this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
            this.mbDatensaetze++;

            // Byte 1 as decimal text.
            this.mabDatensaetze[this.mbDatensaetze].Value = ePufferStruk.mabEingangspuffer[1].ToString();
            this.mabDatensaetze[this.mbDatensaetze].Name = "aktuelle Sekunden";
            this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
            this.mbDatensaetze++;

            // 24-bit little-endian value from bytes 2–4; for example 0x10 0x27 0x00 gives 16 + 39
            // × 256 = 10000.
            this.mabDatensaetze[this.mbDatensaetze].Value = Convert.ToString((UInt16)ePufferStruk.mabEingangspuffer[2] + (UInt16)ePufferStruk.mabEingangspuffer[3] * 256 + ePufferStruk.mabEingangspuffer[4] * 65536);
            this.mabDatensaetze[this.mbDatensaetze].Name = "Funkcode";
            this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
            this.mbDatensaetze++;

            // Drops the five bytes just read, so the following block starts at index 0.
            ePufferStruk = Speicheranpassung(5, ePufferStruk);


            // The second block is decoded only when at least 34 bytes remain. With fewer, only the
            // three records above are added and the remaining bytes are left in the returned
            // buffer.
            if (ePufferStruk.msnPufferPosition >= 34)
            {
                // Bits 0 to 5 of byte 0 each become a ja/nein record, tested in the order 1, 2, 4,
                // 8, 16, 32.
                if ((ePufferStruk.mabEingangspuffer[0] & 1) > 0)
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "ja";
                }
                else
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "nein";
                }
                this.mabDatensaetze[this.mbDatensaetze].Name = "AD-Wandler eingeschaltet";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                if ((ePufferStruk.mabEingangspuffer[0] & 2) > 0)
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "ja";
                }
                else
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "nein";
                }
                this.mabDatensaetze[this.mbDatensaetze].Name = "Volumenerfassung eingeschaltet";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                if ((ePufferStruk.mabEingangspuffer[0] & 4) > 0)
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "ja";
                }
                else
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "nein";
                }
                this.mabDatensaetze[this.mbDatensaetze].Name = "Justierbetrieb eingeschaltet";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                if ((ePufferStruk.mabEingangspuffer[0] & 8) > 0)
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "ja";
                }
                else
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "nein";
                }
                this.mabDatensaetze[this.mbDatensaetze].Name = "keine potentialfreien Kontakte";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                if ((ePufferStruk.mabEingangspuffer[0] & 16) > 0)
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "ja";
                }
                else
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "nein";
                }
                this.mabDatensaetze[this.mbDatensaetze].Name = "Prüfbetrieb eingeschaltet";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                if ((ePufferStruk.mabEingangspuffer[0] & 32) > 0)
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "ja";
                }
                else
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = "nein";
                }
                this.mabDatensaetze[this.mbDatensaetze].Name = "Modus 89";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // Mantissa from bytes 1–2 (little-endian) times 2 to the power (byte 3 − 26), in
                // litres per pulse. Mantissa 1024 with exponent byte 16 gives 1024 × 2^−10 = 1,
                // and exponent byte 26 leaves the mantissa unchanged. The subtraction happens in
                // int, so exponent bytes below 26 give fractions.
                this.mabDatensaetze[this.mbDatensaetze].Value = Convert.ToString(((UInt16)ePufferStruk.mabEingangspuffer[1] + (UInt16)ePufferStruk.mabEingangspuffer[2] * 256) * System.Math.Pow(2, (ePufferStruk.mabEingangspuffer[3] - 26)));
                this.mabDatensaetze[this.mbDatensaetze].Name = "Impulswertigkeit";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mabDatensaetze[this.mbDatensaetze].Unit = "l/Imp";
                this.mbDatensaetze++;

                // Byte 4 as decimal text.
                this.mabDatensaetze[this.mbDatensaetze].Value = ePufferStruk.mabEingangspuffer[4].ToString();
                this.mabDatensaetze[this.mbDatensaetze].Name = "Fehlerzähler";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // From here on, pairs of 12-bit values are packed into three bytes. The first is
                // byte n plus the low nibble of byte n+1 shifted up 8; the second is the high
                // nibble of byte n+1 plus byte n+2 shifted up 4. Bytes 0x34 0x12 0xAB give 0x234
                // and 0xAB1, printed as three hex digits.
                this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[5] + ((ePufferStruk.mabEingangspuffer[6] & 0xF) << 8)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "k-Faktor B2";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // Second value of the pair that starts at byte 5.
                this.mabDatensaetze[this.mbDatensaetze].Value = ((ePufferStruk.mabEingangspuffer[6] >> 4) + (ePufferStruk.mabEingangspuffer[7] << 4)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "k-Faktor A2";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // The same packing restarts at byte 8.
                this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[8] + ((ePufferStruk.mabEingangspuffer[9] & 0xF) << 8)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "k-Faktor C2";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                this.mabDatensaetze[this.mbDatensaetze].Value = ((ePufferStruk.mabEingangspuffer[9] >> 4) + (ePufferStruk.mabEingangspuffer[10] << 4)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "k-Faktor B3";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // Third pair starts at byte 11, but only its first value is a 12-bit field.
                this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[11] + ((ePufferStruk.mabEingangspuffer[12] & 0xF) << 8)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "k-Faktor A2";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // The four top bits of byte 12 form a field of their own, shown as one hex digit.
                this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[12] >> 4).ToString("X1");
                this.mabDatensaetze[this.mbDatensaetze].Name = "k-Faktor VZ";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // The 12-bit packing restarts at byte 13 for the flow-side sensor values.
                this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[13] + ((ePufferStruk.mabEingangspuffer[14] & 0xF) << 8)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "Fühlerparameter VL R0";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                this.mabDatensaetze[this.mbDatensaetze].Value = ((ePufferStruk.mabEingangspuffer[14] >> 4) + (ePufferStruk.mabEingangspuffer[15] << 4)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "Fühlerparameter VL Alpha";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[16] + ((ePufferStruk.mabEingangspuffer[17] & 0xF) << 8)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "Fühlerparameter VL Beta";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // Bit 3 of byte 27, read ahead of the fields before it, selects the layout of
                // bytes 17–21. When set, three return-side sensor values follow; when clear, a
                // single offset from bytes 20–21 is shown. The two layouts therefore differ by two
                // records.
                if ((ePufferStruk.mabEingangspuffer[27] & 8) > 0)
                {
                    this.mabDatensaetze[this.mbDatensaetze].Value = ((ePufferStruk.mabEingangspuffer[17] >> 4) + (ePufferStruk.mabEingangspuffer[18] << 4)).ToString("X3");
                    this.mabDatensaetze[this.mbDatensaetze].Name = "Fühlerparameter RL R0";
                    this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                    this.mbDatensaetze++;

                    this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[19] + ((ePufferStruk.mabEingangspuffer[20] & 0xF) << 8)).ToString("X3");
                    this.mabDatensaetze[this.mbDatensaetze].Name = "Fühlerparameter RL Alpha";
                    this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                    this.mbDatensaetze++;

                    this.mabDatensaetze[this.mbDatensaetze].Value = ((ePufferStruk.mabEingangspuffer[20] >> 4) + (ePufferStruk.mabEingangspuffer[21] << 4)).ToString("X3");
                    this.mabDatensaetze[this.mbDatensaetze].Name = "Fühlerparameter RL Beta";
                    this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                    this.mbDatensaetze++;
                }
                else
                {
                    // In this layout, only the pair position starting at byte 20 is shown.
                    this.mabDatensaetze[this.mbDatensaetze].Value = ((ePufferStruk.mabEingangspuffer[20] >> 4) + (ePufferStruk.mabEingangspuffer[21] << 4)).ToString("X3");
                    this.mabDatensaetze[this.mbDatensaetze].Name = "Fühlerparameter RL Offset";
                    this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                    this.mbDatensaetze++;
                }

                // 16-bit little-endian value shown as four hex digits; 0x34 0x12 gives 1234.
                this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[22] + (ePufferStruk.mabEingangspuffer[23] * 256)).ToString("X4");
                this.mabDatensaetze[this.mbDatensaetze].Name = "Impulse Rref bei Abgleich";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // 12-bit packing again, for bytes 24–26.
                this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[24] + ((ePufferStruk.mabEingangspuffer[25] & 0xF) << 8)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "Verstärkung des AD-Wandlers";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                this.mabDatensaetze[this.mbDatensaetze].Value = ((ePufferStruk.mabEingangspuffer[25] >> 4) + (ePufferStruk.mabEingangspuffer[26] << 4)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "Offset des Vorlauffühlers";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // Low nibble of byte 27. Its bit 3 is the same bit that chose the layout above.
                this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[27] & 0xF).ToString("X1");
                this.mabDatensaetze[this.mbDatensaetze].Name = "Abgleichflag";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // 16 bits spread over three bytes: the high nibble of byte 27, all of byte 28
                // shifted by 4, and the low nibble of byte 29 shifted by 12. Bytes 0xA0 0x34 0x02
                // give 0xA + 0x340 + 0x2000 = 0x234A.
                this.mabDatensaetze[this.mbDatensaetze].Value = ((ePufferStruk.mabEingangspuffer[27] >> 4) + (ePufferStruk.mabEingangspuffer[28] << 4) + ((ePufferStruk.mabEingangspuffer[29] & 0xF) << 12)).ToString("X4");
                this.mabDatensaetze[this.mbDatensaetze].Name = "Vorteiler Wärme";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // Remaining 12 bits: the high nibble of byte 29 plus byte 30 shifted by 4.
                this.mabDatensaetze[this.mbDatensaetze].Value = ((ePufferStruk.mabEingangspuffer[29] >> 4) + (ePufferStruk.mabEingangspuffer[30] << 4)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "Vorteiler Wasser";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // Bytes 31 and 32 form the last field. Byte 33 is not read, but it is dropped
                // together with the rest of the block.
                this.mabDatensaetze[this.mbDatensaetze].Value = (ePufferStruk.mabEingangspuffer[31] + ((ePufferStruk.mabEingangspuffer[32] & 0xF) << 8)).ToString("X3");
                this.mabDatensaetze[this.mbDatensaetze].Name = "Typcode";
                this.mabDatensaetze[this.mbDatensaetze].Function = "Hersteller-Daten";
                this.mbDatensaetze++;

                // Removes the 34-byte block, so the returned buffer starts at whatever follows it.
                ePufferStruk = Speicheranpassung(34, ePufferStruk);

            }

            // The parse loops break right after calling this method, so no further records are
            // decoded from the returned buffer.
            return ePufferStruk;
        }

        /// <summary>
        /// Protokoll_REQ_UD2_Auswerten
        /// </summary>
        /// <param name="ePufferStruk">Eingebenen Puffer</param>
        /// <returns>gibt ein EingangsPuffer zurück</returns>
        public EingangsPuffer Protokoll_REQ_UD2_Auswerten(EingangsPuffer ePufferStruk)
        {
            // Decodes a variable-data block record by record into the shared store. The locals are
            // reused across iterations; DIF_Auswerten and VIF_Auswerten overwrite all the values
            // they fill at the start of each call.
            byte PbDFunction = 0;
            byte PbDData = 0;
            byte PbDStorageNumber = 0;
            byte PbDTariff = 0;
            byte PbDevice = 0;
            string PsUnit = "";
            string PsDescription = "";
            double PdMultiplier = 1;
            string temp_string = "";
            bool PbTime = false;
            string _sData = "";

            // Starts a fresh result: count 0, a new 100-slot store, and cleared tariff and
            // pulse-counter units. The heat-energy and total-volume fields are left as they were.
            this.mbDatensaetze = 0;
            this.mabDatensaetze = new Datensatz[100];
            this.msTariff1Unit = "";
            this.mfTariff1Unit_Devider = 1;
            this.msImpulseCounter1Unit = "";
            this.mfImpulseCounter1Unit_Devider = 1;
            this.msTariff2Unit = "";
            this.mfTariff2Unit_Devider = 1;
            this.msImpulseCounter2Unit = "";
            this.mfImpulseCounter2Unit_Devider = 1;

            // Runs while more than two bytes remain. Each pass consumes one record header through
            // the helpers and one value through Value_Auswerten, then appends one record at index
            // mbDatensaetze.
            while (ePufferStruk.msnPufferPosition > 2)
            {
                int bSaveUnits;
                // Decided on the raw bytes before DIF_Auswerten drops them: byte 0 is the DIF,
                // byte 1 the VIF or first DIFE. Units are saved for a plain 32-bit integer record
                // (DIF 0x04) unless its VIF is 0x90. They are also saved for DIF 0x84 whose DIFE
                // 0x10 gives tariff 1 with storage and device 0.
                if (((ePufferStruk.mabEingangspuffer[0] == 0x04 && ePufferStruk.mabEingangspuffer[1] != 0x90) || (ePufferStruk.mabEingangspuffer[0] == 0x84 && ePufferStruk.mabEingangspuffer[1] == 0x10)))
                {
                    bSaveUnits = 1;
                }
                else
                {
                    bSaveUnits = 0;
                }

                // Fills function, data code, storage, tariff and device from the DIF and its
                // DIFEs, and drops those bytes.
                ePufferStruk = DIF_Auswerten(ref PbDFunction, ref PbDData, ref PbDStorageNumber, ref PbDTariff, ref PbDevice, ePufferStruk);

                // Data code 15 comes from DIF 0x0F, 0x1F, 0x2F or 0x3F and ends the record loop in
                // every case.
                if (PbDData == 15)
                {
                    // Function 2 with data code 15 is DIF 0x2F, which stops without reading
                    // further bytes.
                    if (PbDFunction == 2)
                    {
                        break;
                    }
                    else
                    {
                        // DIF 0x0F, 0x1F and 0x3F pass the remaining bytes to the
                        // manufacturer-data parser before the loop ends.
                        ePufferStruk = SensoStar_GetManufacturerData(ePufferStruk);
                        break;
                    }
                }

                // Reads the VIF, and one VIFE if present, into unit, multiplier, description and
                // time flag, then drops those bytes. bSaveUnits lets it also update the
                // heat-energy or total-volume fields.
                ePufferStruk = VIF_Auswerten(ref PsUnit, ref PdMultiplier, ref PsDescription, ref PbTime, (byte)bSaveUnits, ePufferStruk);
                // Stored as the record's scale factor; the same multiplier is passed to the value
                // step below.
                this.mabDatensaetze[this.mbDatensaetze].Unit_Factor = PdMultiplier;

                // Records for tariff 2 and 3 remember their unit and divider; a later record with
                // the same tariff overwrites them. Divider = 1 / multiplier, so 0.001 gives 1000.
                // Every multiplier that VIF_Auswerten sets is nonzero, so the division is always
                // defined.
                switch (PbDTariff)
                {
                    case 2:
                        this.msTariff1Unit = PsUnit;
                        this.mfTariff1Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                    case 3:
                        this.msTariff2Unit = PsUnit;
                        this.mfTariff2Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                }

                // Same bookkeeping by device number: 1 when only the first DIFE had bit 6 set, 2
                // when only the second did.
                switch (PbDevice)
                {
                    case 1:
                        this.msImpulseCounter1Unit = PsUnit;
                        this.mfImpulseCounter1Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                    case 2:
                        this.msImpulseCounter2Unit = PsUnit;
                        this.mfImpulseCounter2Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                }

                // Hands data code, multiplier and time flag to Value_Auswerten, which writes the
                // value text into _sData. The loop continues with the buffer it returns.
                ePufferStruk = Value_Auswerten(ref _sData, PbDData, PdMultiplier, PbTime, ePufferStruk);

                // Storage, tariff and device are stored as numbers; getDatensaetze_obj and
                // getREQ_UD2 turn them into text later.
                this.mabDatensaetze[this.mbDatensaetze].Device = PbDevice;
                this.mabDatensaetze[this.mbDatensaetze].Tariff = PbDTariff;
                this.mabDatensaetze[this.mbDatensaetze].Storage = PbDStorageNumber;
                temp_string = "";

                // Gives the 4-bit data code a fixed label that does not come from languages. All
                // 16 codes have a case, but 15 is never reached here because the loop has already
                // ended for it.
                switch (PbDData)
                {
                    case 0x00:
                        temp_string = "keine Daten";
                        break;
                    case 0x01:
                        temp_string = "8 Bit Integer";
                        break;
                    case 0x02:
                        temp_string = "16 Bit Integer";
                        break;
                    case 0x03:
                        temp_string = "24 Bit Integer";
                        break;
                    case 0x04:
                        temp_string = "32 Bit Integer";
                        break;
                    case 0x05:
                        temp_string = "32 Bit Real";
                        break;
                    case 0x06:
                        temp_string = "48 Bit Integer";
                        break;
                    case 0x07:
                        temp_string = "64 Bit Integer";
                        break;
                    case 0x08:
                        temp_string = "Selektion zur Auslesung";
                        break;
                    case 0x09:
                        temp_string = "2 digit BCD";
                        break;
                    case 0x0A:
                        temp_string = "4 digit BCD";
                        break;
                    case 0x0B:
                        temp_string = "6 digit BCD";
                        break;
                    case 0x0C:
                        temp_string = "8 digit BCD";
                        break;
                    case 0x0D:
                        temp_string = "variable Länge";
                        break;
                    case 0x0E:
                        temp_string = "12 digit BCD";
                        break;
                    case 0x0F:
                        temp_string = "spez. Funktion";
                        break;

                }

                // Stored as the record's Data text.
                this.mabDatensaetze[this.mbDatensaetze].Data = temp_string;

                temp_string = "";
                // The function field is two bits wide, so one of these four cases always applies;
                // its text comes from languages entries 17 to 20.
                switch (PbDFunction)
                {
                    case 0x00:
                        temp_string = languages[17];// "Momentanwert";
                        break;
                    case 0x01:
                        temp_string = languages[18];// "Maximumwert";
                        break;
                    case 0x02:
                        temp_string = languages[19];// "Minimumwert";
                        break;
                    case 0x03:
                        temp_string = languages[20];// "Fehlerwert";
                        break;
                }
                this.mabDatensaetze[this.mbDatensaetze].Function = temp_string;

                // The flag is set by VIF 0xFD (or 0x7D) followed by 0x17. The value text must
                // parse as a whole number from 0 to 65535, or Convert.ToUInt16 throws. Only its
                // low eight bits are written out, most significant first: "5" becomes "00000101"
                // and "300" becomes "00101100".
                if (mbBinary == 1)
                {
                    UInt32 _value = Convert.ToUInt16(_sData);

                    if ((_value & 0x80) > 0)
                    {
                        _sData = "1";
                    }
                    else
                    {
                        _sData = "0";
                    }

                    if ((_value & 0x40) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x20) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x10) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x8) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x4) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x2) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x1) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }
                }

                // Cleared for every record, so binary display never carries over to the next one.
                mbBinary = 0;

                // The value, unit and description are written last, and the count rises only after
                // them.
                this.mabDatensaetze[this.mbDatensaetze].Value = _sData;

                this.mabDatensaetze[this.mbDatensaetze].Unit = PsUnit;

                this.mabDatensaetze[this.mbDatensaetze].Name = PsDescription;

                // Advances the write index. A telegram with more than 100 records would write past
                // the store and throw IndexOutOfRangeException.
                this.mbDatensaetze++;
            }
            // The buffer is returned with the consumed bytes removed; the records stay in the
            // fields for the getters.
            return ePufferStruk;
        }

        /// <summary>
        /// Eine Einzelauswertung eines Telegramms.
        /// </summary>
        /// <param name="ePufferDaten">Datenpuffer des Telegramms</param>
        /// <param name="ePufferFormat">Istzustand des Telegramms</param>
        /// <returns></returns>
        public EingangsPuffer Kompakt_Auswerten(EingangsPuffer ePufferDaten, EingangsPuffer ePufferFormat)
        {
            // Decodes records whose headers come from ePufferFormat and whose value bytes come
            // from ePufferDaten. DIF and VIF are read from the format buffer, Value_Auswerten
            // reads from the data buffer, and the data buffer is what is returned.
            Byte PbDFunction = 0;
            Byte PbDData = 0;
            Byte PbDStorageNumber = 0;
            Byte PbDTariff = 0;
            Byte PbDevice = 0;
            String PsUnit = "";
            String PsDescription = "";
            double PdMultiplier = 1;
            string temp_string = "";
            bool PbTime = false;
            string _sData = "";

            // Same reset as in Protokoll_REQ_UD2_Auswerten; the heat-energy and volume fields
            // again keep their earlier values.
            this.mbDatensaetze = 0;
            this.mabDatensaetze = new Datensatz[100];
            this.msTariff1Unit = "";
            this.mfTariff1Unit_Devider = 1;
            this.msImpulseCounter1Unit = "";
            this.mfImpulseCounter1Unit_Devider = 1;
            this.msTariff2Unit = "";
            this.mfTariff2Unit_Devider = 1;
            this.msImpulseCounter2Unit = "";
            this.mfImpulseCounter2Unit_Devider = 1;


            // Unlike the REQ_UD2 loop, this one also runs when exactly two header bytes are left.
            while (ePufferFormat.msnPufferPosition >= 2)
            {
                int bSaveUnits;
                // Same save-units test as in the REQ_UD2 loop, applied to the format bytes.
                if (((ePufferFormat.mabEingangspuffer[0] == 0x04 && ePufferFormat.mabEingangspuffer[1] != 0x90) || (ePufferFormat.mabEingangspuffer[0] == 0x84 && ePufferFormat.mabEingangspuffer[1] == 0x10)))
                {
                    bSaveUnits = 1;
                }
                else
                {
                    bSaveUnits = 0;
                }

                // Header bytes are consumed from the format buffer only.
                ePufferFormat = DIF_Auswerten(ref PbDFunction, ref PbDData, ref PbDStorageNumber, ref PbDTariff, ref PbDevice, ePufferFormat);

                if (PbDData == 15)
                {
                    if (PbDFunction == 2)
                    {
                        break;
                    }
                    else
                    {
                        // The manufacturer-data parser receives the format buffer here, not the
                        // data buffer.
                        ePufferFormat = SensoStar_GetManufacturerData(ePufferFormat);
                        break;
                    }
                }

                // VIF and VIFE are read from the format buffer as well, so the data buffer still
                // starts at this record's value bytes.
                ePufferFormat = VIF_Auswerten(ref PsUnit, ref PdMultiplier, ref PsDescription, ref PbTime, (byte)bSaveUnits, ePufferFormat);
                this.mabDatensaetze[this.mbDatensaetze].Unit_Factor = PdMultiplier;

                switch (PbDTariff)
                {
                    case 2:
                        this.msTariff1Unit = PsUnit;
                        this.mfTariff1Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                    case 3:
                        this.msTariff2Unit = PsUnit;
                        this.mfTariff2Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                }

                switch (PbDevice)
                {
                    case 1:
                        this.msImpulseCounter1Unit = PsUnit;
                        this.mfImpulseCounter1Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                    case 2:
                        this.msImpulseCounter2Unit = PsUnit;
                        this.mfImpulseCounter2Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                }



                // Only the value step uses the data buffer. Its returned copy is kept, so the next
                // record reads the bytes that follow.
                ePufferDaten = Value_Auswerten(ref _sData, PbDData, PdMultiplier, PbTime, ePufferDaten);

                this.mabDatensaetze[this.mbDatensaetze].Device = PbDevice;
                this.mabDatensaetze[this.mbDatensaetze].Tariff = PbDTariff;
                this.mabDatensaetze[this.mbDatensaetze].Storage = PbDStorageNumber;
                temp_string = "";

                switch (PbDData)
                {
                    case 0x00:
                        temp_string = "keine Daten";
                        break;
                    case 0x01:
                        temp_string = "8 Bit Integer";
                        break;
                    case 0x02:
                        temp_string = "16 Bit Integer";
                        break;
                    case 0x03:
                        temp_string = "24 Bit Integer";
                        break;
                    case 0x04:
                        temp_string = "32 Bit Integer";
                        break;
                    case 0x05:
                        temp_string = "32 Bit Real";
                        break;
                    case 0x06:
                        temp_string = "48 Bit Integer";
                        break;
                    case 0x07:
                        temp_string = "64 Bit Integer";
                        break;
                    case 0x08:
                        temp_string = "Selektion zur Auslesung";
                        break;
                    case 0x09:
                        temp_string = "2 digit BCD";
                        break;
                    case 0x0A:
                        temp_string = "4 digit BCD";
                        break;
                    case 0x0B:
                        temp_string = "6 digit BCD";
                        break;
                    case 0x0C:
                        temp_string = "8 digit BCD";
                        break;
                    case 0x0D:
                        temp_string = "variable Länge";
                        break;
                    case 0x0E:
                        temp_string = "12 digit BCD";
                        break;
                    case 0x0F:
                        temp_string = "spez. Funktion";
                        break;

                }

                this.mabDatensaetze[this.mbDatensaetze].Data = temp_string;

                temp_string = "";
                switch (PbDFunction)
                {
                    case 0x00:
                        temp_string = languages[17];// "Momentanwert";
                        break;
                    case 0x01:
                        temp_string = languages[18];// "Maximumwert";
                        break;
                    case 0x02:
                        temp_string = languages[19];// "Minimumwert";
                        break;
                    case 0x03:
                        temp_string = languages[20];// "Fehlerwert";
                        break;
                }
                this.mabDatensaetze[this.mbDatensaetze].Function = temp_string;

                // Same eight-digit binary rendering as in the REQ_UD2 loop.
                if (mbBinary == 1)
                {
                    UInt32 _value = Convert.ToUInt16(_sData);

                    if ((_value & 0x80) > 0)
                    {
                        _sData = "1";
                    }
                    else
                    {
                        _sData = "0";
                    }

                    if ((_value & 0x40) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x20) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x10) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x8) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x4) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x2) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }

                    if ((_value & 0x1) > 0)
                    {
                        _sData += "1";
                    }
                    else
                    {
                        _sData += "0";
                    }
                }

                // Cleared for every record, as in the other loops.
                mbBinary = 0;

                this.mabDatensaetze[this.mbDatensaetze].Value = _sData;

                this.mabDatensaetze[this.mbDatensaetze].Unit = PsUnit;

                this.mabDatensaetze[this.mbDatensaetze].Name = PsDescription;

                // Advances the write index within the same 100-slot limit.
                this.mbDatensaetze++;
            }

            // Callers receive the data buffer; the format buffer's final state is not returned.
            return ePufferDaten;
        }

        /// <summary>
        /// Struktur im Hauptspeicher wird zusammen gesetzt.
        /// </summary>
        /// <param name="ePufferStruk">EingangsPuffer Struktur</param>
        /// <returns></returns>
        public EingangsPuffer Format_Auswerten(EingangsPuffer ePufferStruk)
        {
            // Builds the record list from headers only. It is the same DIF/VIF loop as the other
            // parsers, but no value is read, so every record gets an empty Value and the buffer
            // advances over header bytes only.
            Byte PbDFunction = 0;
            Byte PbDData = 0;
            byte PbDStorageNumber = 0;
            byte PbDTariff = 0;
            byte PbDevice = 0;
            String PsUnit = "";
            String PsDescription = "";
            double PdMultiplier = 1;
            bool PbTime = false;
            string temp_string = "";

            // Same reset of count, store and tariff and pulse units as the other parsers.
            this.mbDatensaetze = 0;
            this.mabDatensaetze = new Datensatz[100];
            this.msTariff1Unit = "";
            this.mfTariff1Unit_Devider = 1;
            this.msImpulseCounter1Unit = "";
            this.mfImpulseCounter1Unit_Devider = 1;
            this.msTariff2Unit = "";
            this.mfTariff2Unit_Devider = 1;
            this.msImpulseCounter2Unit = "";
            this.mfImpulseCounter2Unit_Devider = 1;
            // Runs while at least two bytes remain, the same bound as Kompakt_Auswerten.
            while (ePufferStruk.msnPufferPosition >= 2)
            {
                int bSaveUnits;
                if (((ePufferStruk.mabEingangspuffer[0] == 0x04 && ePufferStruk.mabEingangspuffer[1] != 0x90) || (ePufferStruk.mabEingangspuffer[0] == 0x84 && ePufferStruk.mabEingangspuffer[1] == 0x10)))
                {
                    bSaveUnits = 1;
                }
                else
                {
                    bSaveUnits = 0;
                }

                // Reads the DIF and DIFEs, as in the other loops.
                ePufferStruk = DIF_Auswerten(ref PbDFunction, ref PbDData, ref PbDStorageNumber, ref PbDTariff, ref PbDevice, ePufferStruk);

                // Data code 15 ends the header walk in the same two ways as in the REQ_UD2 loop.
                if (PbDData == 15)
                {
                    if (PbDFunction == 2)
                    {
                        break;
                    }
                    else
                    {
                        ePufferStruk = SensoStar_GetManufacturerData(ePufferStruk);
                        break;
                    }
                }

                // Unit, multiplier and description come from the VIF exactly as when values are
                // present.
                ePufferStruk = VIF_Auswerten(ref PsUnit, ref PdMultiplier, ref PsDescription, ref PbTime, (byte)bSaveUnits, ePufferStruk);
                this.mabDatensaetze[this.mbDatensaetze].Unit_Factor = PdMultiplier;

                switch (PbDTariff)
                {
                    case 2:
                        this.msTariff1Unit = PsUnit;
                        this.mfTariff1Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                    case 3:
                        this.msTariff2Unit = PsUnit;
                        this.mfTariff2Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                }

                switch (PbDevice)
                {
                    case 1:
                        this.msImpulseCounter1Unit = PsUnit;
                        this.mfImpulseCounter1Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                    case 2:
                        this.msImpulseCounter2Unit = PsUnit;
                        this.mfImpulseCounter2Unit_Devider = Convert.ToSingle(1 / PdMultiplier);
                        break;
                }

                // Storage, tariff and device are stored as numbers, as in the other loops.
                this.mabDatensaetze[this.mbDatensaetze].Device = PbDevice;
                this.mabDatensaetze[this.mbDatensaetze].Tariff = PbDTariff;
                this.mabDatensaetze[this.mbDatensaetze].Storage = PbDStorageNumber;
                temp_string = "";

                switch (PbDData)
                {
                    case 0x00:
                        temp_string = "keine Daten";
                        break;
                    case 0x01:
                        temp_string = "8 Bit Integer";
                        break;
                    case 0x02:
                        temp_string = "16 Bit Integer";
                        break;
                    case 0x03:
                        temp_string = "24 Bit Integer";
                        break;
                    case 0x04:
                        temp_string = "32 Bit Integer";
                        break;
                    case 0x05:
                        temp_string = "32 Bit Real";
                        break;
                    case 0x06:
                        temp_string = "48 Bit Integer";
                        break;
                    case 0x07:
                        temp_string = "64 Bit Integer";
                        break;
                    case 0x08:
                        temp_string = "Selektion zur Auslesung";
                        break;
                    case 0x09:
                        temp_string = "2 digit BCD";
                        break;
                    case 0x0A:
                        temp_string = "4 digit BCD";
                        break;
                    case 0x0B:
                        temp_string = "6 digit BCD";
                        break;
                    case 0x0C:
                        temp_string = "8 digit BCD";
                        break;
                    case 0x0D:
                        temp_string = "variable Länge";
                        break;
                    case 0x0E:
                        temp_string = "12 digit BCD";
                        break;
                    case 0x0F:
                        temp_string = "spez. Funktion";
                        break;

                }

                this.mabDatensaetze[this.mbDatensaetze].Data = temp_string;

                temp_string = "";
                switch (PbDFunction)
                {
                    case 0x00:
                        temp_string = languages[17];// "Momentanwert";
                        break;
                    case 0x01:
                        temp_string = languages[18];// "Maximumwert";
                        break;
                    case 0x02:
                        temp_string = languages[19];// "Minimumwert";
                        break;
                    case 0x03:
                        temp_string = languages[20];// "Fehlerwert";
                        break;
                }
                // No value is read, so the binary flag VIF_Auswerten may have set is simply
                // cleared.
                mbBinary = 0;
                this.mabDatensaetze[this.mbDatensaetze].Function = temp_string;
                // Empty value text marks a record that carries structure only.
                this.mabDatensaetze[this.mbDatensaetze].Value = "";
                this.mabDatensaetze[this.mbDatensaetze].Unit = PsUnit;
                this.mabDatensaetze[this.mbDatensaetze].Name = PsDescription;
                this.mbDatensaetze++;
            }

            // Returns the buffer after the last header that was consumed.
            return ePufferStruk;
        }

        /// <summary>
        /// Protokoll_CV_WalkIn_Auswerten
        /// </summary>
        /// <param name="ePufferStruk">eingebenen Puffer</param>
        /// <returns>gibt ein EingangsPuffer Struktur</returns>
        public EingangsPuffer Protokoll_CV_WalkIn_Auswerten(EingangsPuffer ePufferStruk)
        {

            // Fixed-layout decode of a 44-byte block, indexes 0–43, with no DIF/VIF. It writes 32
            // records in a set order and returns the buffer as received, without dropping any
            // bytes. The tariff, pulse and energy fields are not touched.
            this.mbDatensaetze = 0;
            this.mabDatensaetze = new Datensatz[100];

            // info status data block				
            // status
            this.mabDatensaetze[this.mbDatensaetze].Name = "Status";
            // Byte 0 as decimal text.
            this.mabDatensaetze[this.mbDatensaetze].Value = ePufferStruk.mabEingangspuffer[0].ToString();
            this.mbDatensaetze++;

            // snapshot Date
            byte _tag = Convert.ToByte(ePufferStruk.mabEingangspuffer[1] & 0x1F);
            // Date packed into 16 bits. Day is the low five bits of byte 1; month is bit 0 of byte
            // 2 as its bit 3 plus the top three bits of byte 1; year is the upper seven bits of
            // byte 2 added to 2000. Byte 1 = 0x2F with bit 0 of byte 2 clear gives day 15 and
            // month 1.
            byte _month = Convert.ToByte(((ePufferStruk.mabEingangspuffer[2] & 0x01) << 3) + (ePufferStruk.mabEingangspuffer[1] >> 5));
            UInt16 _year = Convert.ToUInt16(((ePufferStruk.mabEingangspuffer[2] >> 1) + 2000));

            this.mabDatensaetze[this.mbDatensaetze].Name = "Stichtagsdatum";
            // Printed as dd.mm.yyyy with zero padding. No DateTime is built, so a month of 0 or
            // above 12 is printed as read.
            this.mabDatensaetze[this.mbDatensaetze].Value = _tag.ToString("00") + "." + _month.ToString("00") + "." + _year.ToString("0000");
            this.mbDatensaetze++;

            // snapshot Value												
            UInt32 _value = (UInt32)(ePufferStruk.mabEingangspuffer[3] + (ePufferStruk.mabEingangspuffer[4] * 256) + (ePufferStruk.mabEingangspuffer[5] * 256 * 256) + ((ePufferStruk.mabEingangspuffer[6] & 0x07) * 256 * 256 * 256));

            // Value from 27 bits: bytes 3–5 plus the low three bits of byte 6 as the top bits.
            // 0x01 0x00 0x00 0x01 gives 1 + 16777216 = 16777217.
            this.mabDatensaetze[this.mbDatensaetze].Name = "Stichtagswert";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // current Date
            _tag = Convert.ToByte(((ePufferStruk.mabEingangspuffer[11] & 0x0F) << 1) + (ePufferStruk.mabEingangspuffer[10] >> 7));
            // Current month is bits 3–6 of byte 6, the byte whose low three bits ended the value
            // above. The day, on the line before, is the low nibble of byte 11 shifted up one plus
            // bit 7 of byte 10; low nibble 7 and bit 7 set give 15.
            _month = Convert.ToByte((ePufferStruk.mabEingangspuffer[6] & 0x78) >> 3);

            this.mabDatensaetze[this.mbDatensaetze].Name = "aktuelles Datum";
            // No year is stored for this date, so the text ends after the month and a dot.
            this.mabDatensaetze[this.mbDatensaetze].Value = _tag.ToString("00") + "." + _month.ToString("00") + ".";
            this.mbDatensaetze++;

            // Actual consump.value												
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[7] + (ePufferStruk.mabEingangspuffer[8] * 256) + (ePufferStruk.mabEingangspuffer[9] * 256 * 256));

            // 24-bit little-endian value from bytes 7–9.
            this.mabDatensaetze[this.mbDatensaetze].Name = "Aktuelldifferenz";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // normalization factor
            this.mabDatensaetze[this.mbDatensaetze].Name = "Normierungsfaktor";
            // Low seven bits of byte 10 plus 1, so the factor runs from 1 to 128. Bit 7 of the
            // same byte belongs to the current day above.
            this.mabDatensaetze[this.mbDatensaetze].Value = (Convert.ToByte((ePufferStruk.mabEingangspuffer[10] & 0x7F) + 1)).ToString();
            this.mbDatensaetze++;

            // current half-month increments
            // last half-month increment
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[11] >> 4 | (ePufferStruk.mabEingangspuffer[12] & 0x3F) << 4);

            // 10-bit value from the high nibble of byte 11 and the low six bits of byte 12 shifted
            // up 4. Shifts bind before |, so each side is shifted first.
            this.mabDatensaetze[this.mbDatensaetze].Name = "letztes Halbmonats-Inkrement";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            //penultimate half-month increment
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[12] >> 6 | ePufferStruk.mabEingangspuffer[13] << 2);

            // Top two bits of byte 12 plus byte 13 shifted up 2, again 10 bits (0–1023).
            this.mabDatensaetze[this.mbDatensaetze].Name = "vorletztes Halbmonats-Inkrement";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 1						
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[14] + ((ePufferStruk.mabEingangspuffer[15] & 0x03) << 8));

            // From byte 14 on, four 10-bit values fill each group of five bytes. First = byte n +
            // (low 2 bits of n+1) × 256; second = (n+1) >> 2 | low nibble of n+2 << 6; third =
            // (n+2) >> 4 | low six bits of n+3 << 4; fourth = (n+3) >> 6 | n+4 << 2. Bytes 0xFF
            // 0x01 give 511 here.
            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 1";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 2
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[15] >> 2 | (ePufferStruk.mabEingangspuffer[16] & 0x0F) << 6);

            // Second value of the group that starts at byte 14.
            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 2";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 3
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[16] >> 4 | (ePufferStruk.mabEingangspuffer[17] & 0x3F) << 4);

            // Third value of the group that starts at byte 14.
            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 3";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 4
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[17] >> 6 | ePufferStruk.mabEingangspuffer[18] << 2);

            // Fourth value, which closes the group at byte 18.
            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 4";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 5
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[19] + ((ePufferStruk.mabEingangspuffer[20] & 0x03) << 8));

            // The next group starts at byte 19. Groups follow every five bytes, and increment 24
            // ends at byte 43.
            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 5";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 6
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[20] >> 2 | (ePufferStruk.mabEingangspuffer[21] & 0x0F) << 6);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 6";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 7
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[21] >> 4 | (ePufferStruk.mabEingangspuffer[22] & 0x3F) << 4);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 7";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 8
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[22] >> 6 | ePufferStruk.mabEingangspuffer[23] << 2);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 8";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 9
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[24] + ((ePufferStruk.mabEingangspuffer[25] & 0x03) << 8));

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 9";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 10
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[25] >> 2 | (ePufferStruk.mabEingangspuffer[26] & 0x0F) << 6);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 10";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 11
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[26] >> 4 | (ePufferStruk.mabEingangspuffer[27] & 0x3F) << 4);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 11";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 12
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[27] >> 6 | ePufferStruk.mabEingangspuffer[28] << 2);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 12";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 13
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[29] + ((ePufferStruk.mabEingangspuffer[30] & 0x03) << 8));

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 13";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 14
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[30] >> 2 | (ePufferStruk.mabEingangspuffer[31] & 0x0F) << 6);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 14";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 15
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[31] >> 4 | (ePufferStruk.mabEingangspuffer[32] & 0x3F) << 4);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 15";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 16
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[32] >> 6 | ePufferStruk.mabEingangspuffer[33] << 2);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 16";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 17
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[34] + ((ePufferStruk.mabEingangspuffer[35] & 0x03) << 8));

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 17";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 18
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[35] >> 2 | (ePufferStruk.mabEingangspuffer[36] & 0x0F) << 6);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 18";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 19
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[36] >> 4 | (ePufferStruk.mabEingangspuffer[37] & 0x3F) << 4);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 19";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 20
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[37] >> 6 | ePufferStruk.mabEingangspuffer[38] << 2);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 20";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 21
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[39] + ((ePufferStruk.mabEingangspuffer[40] & 0x03) << 8));

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 21";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 22
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[40] >> 2 | (ePufferStruk.mabEingangspuffer[41] & 0x0F) << 6);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 22";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 23
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[41] >> 4 | (ePufferStruk.mabEingangspuffer[42] & 0x3F) << 4);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 23";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // half-month increment 24
            _value = (UInt32)(ePufferStruk.mabEingangspuffer[42] >> 6 | ePufferStruk.mabEingangspuffer[43] << 2);

            this.mabDatensaetze[this.mbDatensaetze].Name = "Halbmonats-Inkrement 24";
            this.mabDatensaetze[this.mbDatensaetze].Value = _value.ToString();
            this.mbDatensaetze++;

            // A buffer shorter than 44 bytes throws IndexOutOfRangeException before this point;
            // otherwise the buffer comes back unchanged.
            return ePufferStruk;
        }

        #endregion


        #region Help Protokoll_Auswerten

        /// <summary>
        /// VIF_Auswerten 
        /// </summary>
        /// <param name="PsUnit">PsUnit</param>
        /// <param name="PdMultiplier">PdMultiplier</param>
        /// <param name="PsDescription">PsDescription</param>
        /// <param name="PbTime">PbTime</param>
        /// <param name="PbSaveUnits">PbSaveUnits</param>
        /// <param name="ePufferStruk">EingangsPuffer Struktur</param>
        /// <returns></returns>
        public EingangsPuffer VIF_Auswerten(ref String PsUnit, ref Double PdMultiplier, ref String PsDescription, ref bool PbTime, Byte PbSaveUnits, EingangsPuffer ePufferStruk)
        {
            // Number of bytes dropped at the end: 1 for the VIF, raised to 2 when a second byte is
            // read as extension selector or VIFE. No path sets it higher.
            Byte mbUsePointer = 1;
            // All four outputs are reset first. A VIF without a case, such as 0x7C or 0x7E,
            // therefore returns empty description and unit, multiplier 1 and no time flag.
            PsUnit = "";
            PsDescription = "";
            PdMultiplier = 1;
            PbTime = false;

            // Bit 7 only announces a following byte, so it is masked off for the table lookup; VIF
            // 0x84 and 0x04 select the same unit.
            switch (ePufferStruk.mabEingangspuffer[0] & 0x7F)
            {
                // E000 0nnn Energy 10(nnn-3) [Wh]
                case 0x00:
                    // Energy codes 0x00–0x07 express the 10^(n−3) Wh exponent by picking a larger
                    // unit and a multiplier of 0.001, 0.01 or 0.1. VIF 0x04 stands for 10 Wh,
                    // written as kWh × 0.01, so a raw 12345 reads 123.45 kWh.
                    PsDescription = languages[0];// "Energie";
                    PsUnit = "Wh";
                    PdMultiplier = 0.001;
                    // Only a record that passed the save-units test in the parse loop updates the
                    // heat-energy fields, with divider = 1 / multiplier.
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 1000;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x01:
                    PsDescription = languages[0];// "Energie";
                    PsUnit = "Wh";
                    PdMultiplier = 0.01;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 100;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x02:
                    PsDescription = languages[0];// "Energie";
                    PsUnit = "Wh";
                    PdMultiplier = 0.1;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 10;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x03:
                    PsDescription = languages[0]; // "Energie";
                    // 0x03 is 1 Wh per unit, shown as kWh × 0.001.
                    PsUnit = "kWh";
                    PdMultiplier = 0.001;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 1000;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x04:
                    PsDescription = languages[0];// "Energie";
                    PsUnit = "kWh";
                    PdMultiplier = 0.01;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 100;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x05:
                    PsDescription = languages[0]; // "Energie";
                    PsUnit = "kWh";
                    PdMultiplier = 0.1;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 10;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x06:
                    PsDescription = languages[0]; // "Energie";
                    PsUnit = "MWh";
                    PdMultiplier = 0.001;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 1000;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x07:
                    PsDescription = languages[0]; // "Energie";
                    PsUnit = "MWh";
                    PdMultiplier = 0.01;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 100;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x08:
                    PsDescription = languages[0]; //"Energie";
                    // Codes 0x08–0x0F are the same energy scale in joules, starting at 1 J shown
                    // as kJ × 0.001.
                    PsUnit = "kJ";
                    PdMultiplier = 0.001;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 1000;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x09:
                    PsDescription = languages[0]; // "Energie";
                    PsUnit = "kJ";
                    PdMultiplier = 0.01;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 100;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x0A:
                    PsDescription = languages[0]; // "Energie";
                    PsUnit = "kJ";
                    PdMultiplier = 0.1;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 10;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x0B:
                    PsDescription = languages[0]; // "Energie";
                    PsUnit = "MJ";
                    PdMultiplier = 0.001;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 1000;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x0C:
                    PsDescription = languages[0]; // "Energie";
                    PsUnit = "MJ";
                    PdMultiplier = 0.01;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 100;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x0D:
                    PsDescription = languages[0]; // "Energie";
                    PsUnit = "MJ";
                    PdMultiplier = 0.1;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 10;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x0E:
                    PsDescription = languages[0]; // "Energie";
                    PsUnit = "GJ";
                    PdMultiplier = 0.001;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 1000;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                case 0x0F:
                    PsDescription = languages[0]; // "Energie";
                    PsUnit = "GJ";
                    PdMultiplier = 0.01;
                    if (PbSaveUnits > 0)
                    {
                        mfHeatEnergyUnit_Devider = 100;
                        msHeatEnergyUnit = PsUnit;
                    }
                    break;
                //=======================================
                // E001 0nnn Volume 10(nnn-6) [m3]
                case 0x10:
                    // Volume codes 0x10–0x17: 0x10 is 1 ml shown as l × 0.001, and 0x13 is 1 l
                    // shown as m³ × 0.001, so a raw 12345 reads 12.345 m³. The volume fields are
                    // saved under the same save-units rule.
                    PsDescription = languages[1]; // "Volumen";
                    PsUnit = "l";
                    PdMultiplier = 0.001;
                    if (PbSaveUnits > 0)
                    {
                        mfTotalVolumeUnit_Devider = 1000;
                        msTotalVolumeUnit = PsUnit;
                    }
                    break;
                case 0x11:
                    PsDescription = languages[1]; // "Volumen";
                    PsUnit = "l";
                    PdMultiplier = 0.01;
                    if (PbSaveUnits > 0)
                    {
                        mfTotalVolumeUnit_Devider = 100;
                        msTotalVolumeUnit = PsUnit;
                    }
                    break;
                case 0x12:
                    PsDescription = languages[1]; // "Volumen";
                    PsUnit = "l";
                    PdMultiplier = 0.1;
                    if (PbSaveUnits > 0)
                    {
                        mfTotalVolumeUnit_Devider = 10;
                        msTotalVolumeUnit = PsUnit;
                    }
                    break;
                case 0x13:
                    PsDescription = languages[1]; // "Volumen";
                    PsUnit = "m³";
                    PdMultiplier = 0.001;
                    if (PbSaveUnits > 0)
                    {
                        mfTotalVolumeUnit_Devider = 1000;
                        msTotalVolumeUnit = PsUnit;
                    }
                    break;
                case 0x14:
                    PsDescription = languages[1]; // "Volumen";
                    PsUnit = "m³";
                    PdMultiplier = 0.01;
                    if (PbSaveUnits > 0)
                    {
                        mfTotalVolumeUnit_Devider = 100;
                        msTotalVolumeUnit = PsUnit;
                    }
                    break;
                case 0x15:
                    PsDescription = languages[1]; // "Volumen";
                    PsUnit = "m³";
                    PdMultiplier = 0.1;
                    if (PbSaveUnits > 0)
                    {
                        mfTotalVolumeUnit_Devider = 10;
                        msTotalVolumeUnit = PsUnit;
                    }
                    break;
                case 0x16:
                    PsDescription = languages[1]; // "Volumen";
                    PsUnit = "m³";
                    PdMultiplier = 1;
                    if (PbSaveUnits > 0)
                    {
                        mfTotalVolumeUnit_Devider = 1;
                        msTotalVolumeUnit = PsUnit;
                    }
                    break;
                case 0x17:
                    PsDescription = languages[1]; // "Volumen";
                    PsUnit = "m³";
                    // Top volume step, 10 m³ per unit, so the saved divider becomes 0.1.
                    PdMultiplier = 10;
                    if (PbSaveUnits > 0)
                    {
                        mfTotalVolumeUnit_Devider = 0.1F;
                        msTotalVolumeUnit = PsUnit;
                    }
                    break;
                //=======================================
                // E001 1nnn Mass 10(nnn-3) [kg]
                case 0x18:
                    // Mass codes 0x18–0x1F follow the same pattern, from 1 g (kg × 0.001) up to 10
                    // t; mass never updates the saved unit fields.
                    PsDescription = languages[2]; // "Masse";
                    PsUnit = "kg";
                    PdMultiplier = 0.001;
                    break;
                case 0x19:
                    PsDescription = languages[2]; // "Masse";
                    PsUnit = "kg";
                    PdMultiplier = 0.01;
                    break;
                case 0x1A:
                    PsDescription = languages[2]; // "Masse";
                    PsUnit = "kg";
                    PdMultiplier = 0.1;
                    break;
                case 0x1B:
                    PsDescription = languages[2]; // "Masse";
                    PsUnit = "t";
                    PdMultiplier = 0.001;
                    break;
                case 0x1C:
                    PsDescription = languages[2]; // "Masse";
                    PsUnit = "t";
                    PdMultiplier = 0.01;
                    break;
                case 0x1D:
                    PsDescription = languages[2]; // "Masse";
                    PsUnit = "t";
                    PdMultiplier = 0.1;
                    break;
                case 0x1E:
                    PsDescription = languages[2]; // "Masse";
                    PsUnit = "t";
                    PdMultiplier = 1;
                    break;
                case 0x1F:
                    PsDescription = languages[2]; // "Masse";
                    PsUnit = "t";
                    PdMultiplier = 10;
                    break;
                //=======================================
                // E010 00nn On Time
                case 0x20:
                    // Time codes: the low two bits choose seconds, minutes, hours or days, and the
                    // multiplier stays 1.
                    PsDescription = languages[3]; // "On Zeit";
                    PsUnit = "s";
                    PdMultiplier = 1;
                    break;
                case 0x21:
                    PsDescription = languages[3]; // "On Zeit";
                    PsUnit = "min";
                    PdMultiplier = 1;
                    break;
                case 0x22:
                    PsDescription = languages[3]; // "On Zeit";
                    PsUnit = "h";
                    PdMultiplier = 1;
                    break;
                case 0x23:
                    PsDescription = languages[3];
                    PsUnit = "d";
                    PdMultiplier = 1;
                    break;
                //=======================================
                // E010 01nn Operating Time
                case 0x24:
                    // Operating time uses the same unit choice, with the description from entry 4.
                    PsDescription = languages[4];
                    PsUnit = "s";
                    PdMultiplier = 1;
                    break;
                case 0x25:
                    PsDescription = languages[4];
                    PsUnit = "min";
                    PdMultiplier = 1;
                    break;
                case 0x26:
                    PsDescription = languages[4];
                    PsUnit = "h";
                    PdMultiplier = 1;
                    break;
                case 0x27:
                    PsDescription = languages[4];
                    PsUnit = "d";
                    PdMultiplier = 1;
                    break;
                // E010 10nn Power: 10(nn-3) [W]
                case 0x28:
                    // Power codes 0x28–0x2F: 0x28 is 1 mW, shown as W × 0.001, up to 0x2F = 10 kW,
                    // shown as MW × 0.01.
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "W";
                    PdMultiplier = 0.001;
                    break;
                case 0x29:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "W";
                    PdMultiplier = 0.01;
                    break;
                case 0x2A:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "W";
                    PdMultiplier = 0.1;
                    break;
                case 0x2B:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "kW";
                    PdMultiplier = 0.001;
                    break;
                case 0x2C:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "kW";
                    PdMultiplier = 0.01;
                    break;
                case 0x2D:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "kW";
                    PdMultiplier = 0.1;
                    break;
                case 0x2E:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "MW";
                    PdMultiplier = 0.001;
                    break;
                case 0x2F:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "MW";
                    PdMultiplier = 0.01;
                    break;
                //=======================================
                // E011 0nnn Power 10(nnn) [Joul/h]
                case 0x30:
                    // Power in J/h: 0x30 is 1 J/h, shown as kJ/h × 0.001, up to 0x37 = 10 MJ/h,
                    // shown as GJ/h × 0.01.
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "kJ/h";
                    PdMultiplier = 0.001;
                    break;
                case 0x31:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "kJ/h";
                    PdMultiplier = 0.01;
                    break;
                case 0x32:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "kJ/h";
                    PdMultiplier = 0.1;
                    break;
                case 0x33:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "MJ/h";
                    PdMultiplier = 0.001;
                    break;
                case 0x34:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "MJ/h";
                    PdMultiplier = 0.01;
                    break;
                case 0x35:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "MJ/h";
                    PdMultiplier = 0.1;
                    break;
                case 0x36:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "GJ/h";
                    PdMultiplier = 0.001;
                    break;
                case 0x37:
                    PsDescription = languages[5]; // "Leistung";
                    PsUnit = "GJ/h";
                    PdMultiplier = 0.01;
                    break;
                //=======================================
                // E011 10nn Volume Flow: 10(nn-6) [m3/h]
                case 0x38:
                    // Volume flow 0x38–0x3F: 0x38 is 1 ml/h, shown as l/h × 0.001, up to 0x3F = 10
                    // m³/h.
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "l/h";
                    PdMultiplier = 0.001;
                    break;
                case 0x39:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "l/h";
                    PdMultiplier = 0.01;
                    break;
                case 0x3A:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "l/h";
                    PdMultiplier = 0.1;
                    break;
                case 0x3B:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/h";
                    PdMultiplier = 0.001;
                    break;
                case 0x3C:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/h";
                    PdMultiplier = 0.01;
                    break;
                case 0x3D:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/h";
                    PdMultiplier = 0.1;
                    break;
                case 0x3E:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/h";
                    PdMultiplier = 1;
                    break;
                case 0x3F:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/h";
                    PdMultiplier = 10;
                    break;
                //=======================================
                // E100 0nnn Volume Flow ext. 10(nnn-7) [m3/min]
                case 0x40:
                    // Flow per minute 0x40–0x47 starts at 0.1 ml/min, hence the extra decimal
                    // place in l/min × 0.0001.
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "l/min";
                    PdMultiplier = 0.0001;
                    break;
                case 0x41:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "l/min";
                    PdMultiplier = 0.001;
                    break;
                case 0x42:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "l/min";
                    PdMultiplier = 0.01;
                    break;
                case 0x43:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "l/min";
                    PdMultiplier = 0.1;
                    break;
                case 0x44:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/min";
                    PdMultiplier = 0.001;
                    break;
                case 0x45:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/min";
                    PdMultiplier = 0.01;
                    break;
                case 0x46:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/min";
                    PdMultiplier = 0.1;
                    break;
                case 0x47:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/min";
                    PdMultiplier = 1;
                    break;
                // E100 10nn Volumendurchfluss ext. : 10(nn-9) [ml/s]
                case 0x48:
                    // Flow per second 0x48–0x4F starts at 1 µl/s, shown as ml/s × 0.001.
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "ml/s";
                    PdMultiplier = 0.001;
                    break;
                case 0x49:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "ml/s";
                    PdMultiplier = 0.01;
                    break;
                case 0x4A:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "ml/s";
                    PdMultiplier = 0.1;
                    break;
                case 0x4B:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "l/s";
                    PdMultiplier = 0.001;
                    break;
                case 0x4C:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "l/s";
                    PdMultiplier = 0.01;
                    break;
                case 0x4D:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "l/s";
                    PdMultiplier = 0.1;
                    break;
                case 0x4E:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/s";
                    PdMultiplier = 0.001;
                    break;
                case 0x4F:
                    PsDescription = languages[6]; // "Volumendurchfluss";
                    PsUnit = "m³/s";
                    PdMultiplier = 0.01;
                    break;
                //=======================================
                // E101 0nnn Mass Flow: 10(nnn-3) [kg/h]
                case 0x50:
                    // Mass flow 0x50–0x57 runs from 1 g/h (kg/h × 0.001) up to 10 t/h (kt/h ×
                    // 0.01).
                    PsDescription = languages[6]; // "Massendurchfluss";
                    PsUnit = "kg/h";
                    PdMultiplier = 0.001;
                    break;
                case 0x51:
                    PsDescription = languages[6]; // "Massendurchfluss";
                    PsUnit = "kg/h";
                    PdMultiplier = 0.01;
                    break;
                case 0x52:
                    PsDescription = languages[6]; // "Massendurchfluss";
                    PsUnit = "kg/h";
                    PdMultiplier = 0.1;
                    break;
                case 0x53:
                    PsDescription = languages[6]; // "Massendurchfluss";
                    PsUnit = "t/h";
                    PdMultiplier = 0.001;
                    break;
                case 0x54:
                    PsDescription = languages[6]; // "Massendurchfluss";
                    PsUnit = "t/h";
                    PdMultiplier = 0.01;
                    break;
                case 0x55:
                    PsDescription = languages[6]; // "Massendurchfluss";
                    PsUnit = "t/h";
                    PdMultiplier = 0.1;
                    break;
                case 0x56:
                    PsDescription = languages[6]; // "Massendurchfluss";
                    PsUnit = "kt/h";
                    PdMultiplier = 0.001;
                    break;
                case 0x57:
                    PsDescription = languages[6]; // "Massendurchfluss";
                    PsUnit = "kt/h";
                    PdMultiplier = 0.01;
                    break;
                //=======================================
                // E101 10nn Flow Temperature: 10(nnn-3) [°C]
                case 0x58:
                    // Flow temperature 0x58–0x5B runs from 0.001 °C to 1 °C per unit; a raw 651
                    // with 0x5A reads 65.1 °C.
                    PsDescription = languages[7]; // "Vorlauftemp.";
                    PsUnit = "°C";
                    PdMultiplier = 0.001;
                    break;
                case 0x59:
                    PsDescription = languages[7]; // "Vorlauftemp.";
                    PsUnit = "°C";
                    PdMultiplier = 0.01;
                    break;
                case 0x5A:
                    PsDescription = languages[7]; // "Vorlauftemp.";
                    PsUnit = "°C";
                    PdMultiplier = 0.1;
                    break;
                case 0x5B:
                    PsDescription = languages[7]; // "Vorlauftemp.";
                    PsUnit = "°C";
                    PdMultiplier = 1;
                    break;
                // E101 11nn Return Temperature: 10(nn-3) [°C]
                case 0x5C:
                    // Return temperature on the same four-step scale, with the description from
                    // entry 8.
                    PsDescription = languages[8]; // "Ruecklauftemp.";
                    PsUnit = "°C";
                    PdMultiplier = 0.001;
                    break;
                case 0x5D:
                    PsDescription = languages[8]; // "Ruecklauftemp.";
                    PsUnit = "°C";
                    PdMultiplier = 0.01;
                    break;
                case 0x5E:
                    PsDescription = languages[8]; // "Ruecklauftemp.";
                    PsUnit = "°C";
                    PdMultiplier = 0.1;
                    break;
                case 0x5F:
                    PsDescription = languages[8]; // "Ruecklauftemp.";
                    PsUnit = "°C";
                    PdMultiplier = 1;
                    break;
                //=======================================
                // E110 0nnn Temperature Difference: 10(nnn-3) [K]
                case 0x60:
                    // Temperature difference in kelvin on the same four-step scale.
                    PsDescription = languages[9]; // "Temperaturdiff.";
                    PsUnit = "K";
                    PdMultiplier = 0.001;
                    break;
                case 0x61:
                    PsDescription = languages[9]; // "Temperaturdiff.";
                    PsUnit = "K";
                    PdMultiplier = 0.01;
                    break;
                case 0x62:
                    PsDescription = languages[9]; // "Temperaturdiff.";
                    PsUnit = "K";
                    PdMultiplier = 0.1;
                    break;
                case 0x63:
                    PsDescription = languages[9]; // "Temperaturdiff.";
                    PsUnit = "K";
                    PdMultiplier = 1;
                    break;
                // E110 1nnn External Temperature: 10(nnn-3) [°C]
                case 0x64:
                    // External temperature, and pressure below it up to 0x6B, use fixed English
                    // descriptions instead of the languages array.
                    PsDescription = "External Temperature";
                    PsUnit = "°C";
                    PdMultiplier = 0.001;
                    break;
                case 0x65:
                    PsDescription = "External Temperature";
                    PsUnit = "°C";
                    PdMultiplier = 0.01;
                    break;
                case 0x66:
                    PsDescription = "External Temperature";
                    PsUnit = "°C";
                    PdMultiplier = 0.1;
                    break;
                case 0x67:
                    PsDescription = "External Temperature";
                    PsUnit = "°C";
                    PdMultiplier = 1;
                    break;
                //=======================================
                // E111 0nnn Pressure :10(nnn-3) [bar]
                case 0x68:
                    PsDescription = "Pressure";
                    PsUnit = "bar";
                    PdMultiplier = 0.001;
                    break;
                case 0x69:
                    PsDescription = "Pressure";
                    PsUnit = "bar";
                    PdMultiplier = 0.01;
                    break;
                case 0x6A:
                    PsDescription = "Pressure";
                    PsUnit = "bar";
                    PdMultiplier = 0.1;
                    break;
                case 0x6B:
                    PsDescription = "Pressure";
                    PsUnit = "bar";
                    PdMultiplier = 1;
                    break;
                //=======================================
                // E111 0110 Time Point
                case 0x6C:
                    // Time-point codes set PbTime so the value step treats the value as a date or
                    // time. 0x6C takes entry 10 and 0x6D entry 11.
                    PsDescription = languages[10];// "Date(G)/Time(F)";
                    PsUnit = "";
                    PdMultiplier = 1;
                    PbTime = true;
                    break;
                // E111 0111 Time Point
                case 0x6D:
                    PsDescription = languages[11]; // "Date(2x16)/Time(I4)";
                    PsUnit = "";
                    PdMultiplier = 1;
                    PbTime = true;
                    break;
                // E111 1001 HCA unit etc
                case 0x6E:
                    PsDescription = "Units for H.C.A.";
                    PsUnit = "";
                    PdMultiplier = 1;
                    break;
                // E101 1111 Reserved
                case 0x6F:
                    PsDescription = "Reserved";
                    PsUnit = "";
                    PdMultiplier = 1;
                    break;
                //=======================================
                // E111 10nn Averaging Duration nn = 00b Second
                case 0x70:
                    // Averaging duration: the low two bits choose the time unit, and the
                    // multiplier stays 1.
                    PsDescription = languages[13]; // "Averaging Zeit";
                    PsUnit = "s";
                    PdMultiplier = 1;
                    break;
                case 0x71:
                    PsDescription = languages[13]; // "Averaging Zeit";
                    PsUnit = "min";
                    PdMultiplier = 1;
                    break;
                case 0x72:
                    PsDescription = languages[13]; // "Averaging Zeit";
                    PsUnit = "h";
                    PdMultiplier = 1;
                    break;
                case 0x73:
                    PsDescription = languages[13]; // "Averaging Zeit";
                    PsUnit = "d";
                    PdMultiplier = 1;
                    break;
                //=======================================
                // E111 10nn Actuality Duration nn = 00b Second
                case 0x74:
                    // Actuality duration uses the same unit choice with a fixed English
                    // description.
                    PsDescription = "Actuality Duration";
                    PsUnit = "s";
                    PdMultiplier = 1;
                    break;
                case 0x75:
                    PsDescription = "Actuality Duration";
                    PsUnit = "min";
                    PdMultiplier = 1;
                    break;
                case 0x76:
                    PsDescription = "Actuality Duration";
                    PsUnit = "h";
                    PdMultiplier = 1;
                    break;
                case 0x77:
                    PsDescription = "Actuality Duration";
                    PsUnit = "d";
                    PdMultiplier = 1;
                    break;
                //=======================================
                // E111 1000 Fabrication Number
                case 0x78:
                    // Identification-type codes carry no unit and multiplier 1; only the
                    // fabrication number takes its text from the languages array.
                    PsDescription = languages[12]; // "Fabrication No";
                    PsUnit = "";
                    PdMultiplier = 1;
                    break;
                // E111 1001 Identification Number
                case 0x79:
                    PsDescription = "Identification";
                    PsUnit = "";
                    PdMultiplier = 1;
                    break;
                // E111 1010 Bus Address
                case 0x7A:
                    PsDescription = "Bus Address";
                    PsUnit = "";
                    PdMultiplier = 1;
                    break;
                //=======================================
                // E111 1011 kundenspezifisch
                case 0x7B:
                    // Low seven bits 0x7B (VIF 0x7B or 0xFB) read byte 1 as the selector for a
                    // second table and count it as consumed.
                    mbUsePointer++;
                    // The selector byte is compared as a whole, so a selector with its own bit 7
                    // set matches no case and leaves description and unit empty.
                    switch (ePufferStruk.mabEingangspuffer[1])
                    {
                        case 0x00:
                            // Larger energy steps: 0x00 is 0.1 MWh (MWh × 0.1) and 0x01 is 1 MWh.
                            // The heat-energy fields are saved as in the primary table.
                            PsDescription = languages[0]; // "Energie";
                            PsUnit = "MWh";
                            PdMultiplier = 0.1;
                            if (PbSaveUnits > 0)
                            {
                                mfHeatEnergyUnit_Devider = 10;
                                msHeatEnergyUnit = PsUnit;
                            }
                            break;
                        case 0x01:
                            PsDescription = languages[0]; // "Energie";
                            PsUnit = "MWh";
                            PdMultiplier = 1;
                            if (PbSaveUnits > 0)
                            {
                                mfHeatEnergyUnit_Devider = 1;
                                msHeatEnergyUnit = PsUnit;
                            }
                            break;
                        case 0x08:
                            PsDescription = languages[0]; // "Energie";
                            PsUnit = "GJ";
                            PdMultiplier = 0.1;
                            if (PbSaveUnits > 0)
                            {
                                mfHeatEnergyUnit_Devider = 10;
                                msHeatEnergyUnit = PsUnit;
                            }
                            break;
                        case 0x09:
                            PsDescription = languages[0]; // "Energie";
                            PsUnit = "GJ";
                            PdMultiplier = 1;
                            if (PbSaveUnits > 0)
                            {
                                mfHeatEnergyUnit_Devider = 1;
                                msHeatEnergyUnit = PsUnit;
                            }
                            break;
                        case 0x10:
                            // Volume in steps of 100 and 1000 m³, so the saved divider drops to
                            // 0.01 or 0.001.
                            PsDescription = languages[1]; // "Volumen";
                            PsUnit = "m³";
                            PdMultiplier = 100;
                            if (PbSaveUnits > 0)
                            {
                                mfTotalVolumeUnit_Devider = (float)0.01;
                                msTotalVolumeUnit = PsUnit;
                            }
                            break;
                        case 0x11:
                            PsDescription = languages[1]; // "Volumen";
                            PsUnit = "m³";
                            PdMultiplier = 1000;
                            if (PbSaveUnits > 0)
                            {
                                mfTotalVolumeUnit_Devider = (float)0.001;
                                msTotalVolumeUnit = PsUnit;
                            }
                            break;
                        case 0x18:
                            // Mass in steps of 100 and 1000 t; no unit fields are saved.
                            PsDescription = languages[2]; // "Masse";
                            PsUnit = "t";
                            PdMultiplier = 100;
                            break;
                        case 0x19:
                            PsDescription = languages[2]; // "Masse";
                            PsUnit = "t";
                            PdMultiplier = 1000;
                            break;
                        case 0x21:
                            PsDescription = languages[1]; // "Volumen";
                            // Non-metric volume units. The saved divider again follows 1 /
                            // multiplier, so 10 for 0.1 ft³ and 1 for 1 US gallon.
                            PsUnit = "ft³";
                            PdMultiplier = 0.1;
                            if (PbSaveUnits > 0)
                            {
                                mfTotalVolumeUnit_Devider = 10;
                                msTotalVolumeUnit = PsUnit;
                            }
                            break;
                        case 0x22:
                            PsDescription = languages[1]; // "Volumen";
                            PsUnit = "gal(US)";
                            PdMultiplier = 0.1;
                            if (PbSaveUnits > 0)
                            {
                                mfTotalVolumeUnit_Devider = 10;
                                msTotalVolumeUnit = PsUnit;
                            }
                            break;
                        case 0x23:
                            PsDescription = languages[1]; // "Volumen";
                            PsUnit = "gal(US)";
                            PdMultiplier = 1;
                            if (PbSaveUnits > 0)
                            {
                                mfTotalVolumeUnit_Devider = 1;
                                msTotalVolumeUnit = PsUnit;
                            }
                            break;
                        case 0x24:
                            // US gallon flow: 0x24 uses multiplier 0.001, while 0x25 and 0x26 use
                            // 1.
                            PsDescription = languages[6]; // "Volumendurchfluss";
                            PsUnit = "gal(US)/min";
                            PdMultiplier = 0.001;
                            break;
                        case 0x25:
                            PsDescription = languages[6]; // "Volumendurchfluss";
                            PsUnit = "gal(US)/min";
                            PdMultiplier = 1;
                            break;
                        case 0x26:
                            PsDescription = languages[6]; // "Volumendurchfluss";
                            PsUnit = "gal(US)/h";
                            PdMultiplier = 1;
                            break;
                        case 0x28:
                            // Power in MW and GJ/h at steps 0.1 and 1 per unit.
                            PsDescription = languages[5]; // "Leistung";
                            PsUnit = "MW";
                            PdMultiplier = 0.1;
                            break;
                        case 0x29:
                            PsDescription = languages[5]; // "Leistung";
                            PsUnit = "MW";
                            PdMultiplier = 1;
                            break;
                        case 0x30:
                            PsDescription = languages[5]; // "Leistung";
                            PsUnit = "GJ/h";
                            PdMultiplier = 0.1;
                            break;
                        case 0x31:
                            PsDescription = languages[5]; // "Leistung";
                            PsUnit = "GJ/h";
                            PdMultiplier = 1;
                            break;
                        case 0x58:
                            PsDescription = languages[7]; // "Vorlauftemp.";
                            // Temperatures in °F follow the same four-step scale as the °C codes
                            // of the primary table, 0.001 up to 1 per unit.
                            PsUnit = "°F";
                            PdMultiplier = 0.001;
                            break;
                        case 0x59:
                            PsDescription = languages[7]; // "Vorlauftemp.";
                            PsUnit = "°F";
                            PdMultiplier = 0.01;
                            break;
                        case 0x5A:
                            PsDescription = languages[7]; // "Vorlauftemp.";
                            PsUnit = "°F";
                            PdMultiplier = 0.1;
                            break;
                        case 0x5B:
                            PsDescription = languages[7]; // "Vorlauftemp.";
                            PsUnit = "°F";
                            PdMultiplier = 1;
                            break;

                        case 0x5C:
                            PsDescription = languages[8]; // "Ruecklauftemp.";
                            PsUnit = "°F";
                            PdMultiplier = 0.001;
                            break;
                        case 0x5D:
                            PsDescription = languages[8]; // "Ruecklauftemp.";
                            PsUnit = "°F";
                            PdMultiplier = 0.01;
                            break;
                        case 0x5E:
                            PsDescription = languages[8]; // "Ruecklauftemp.";
                            PsUnit = "°F";
                            PdMultiplier = 0.1;
                            break;
                        case 0x5F:
                            PsDescription = languages[8]; // "Ruecklauftemp.";
                            PsUnit = "°F";
                            PdMultiplier = 1;
                            break;

                        case 0x60:
                            PsDescription = languages[9]; // "Temperaturdiff.";
                            PsUnit = "°F";
                            PdMultiplier = 0.001;
                            break;
                        case 0x61:
                            PsDescription = languages[9]; // "Temperaturdiff.";
                            PsUnit = "°F";
                            PdMultiplier = 0.01;
                            break;
                        case 0x62:
                            PsDescription = languages[9]; // "Temperaturdiff.";
                            PsUnit = "°F";
                            PdMultiplier = 0.1;
                            break;
                        case 0x63:
                            PsDescription = languages[9]; // "Temperaturdiff.";
                            PsUnit = "°F";
                            PdMultiplier = 1;
                            break;

                        case 0x64:
                            PsDescription = "External Temperature";
                            PsUnit = "°F";
                            PdMultiplier = 0.001;
                            break;
                        case 0x65:
                            PsDescription = "External Temperature";
                            PsUnit = "°F";
                            PdMultiplier = 0.01;
                            break;
                        case 0x66:
                            PsDescription = "External Temperature";
                            PsUnit = "°F";
                            PdMultiplier = 0.1;
                            break;
                        case 0x67:
                            PsDescription = "External Temperature";
                            PsUnit = "°F";
                            PdMultiplier = 1;
                            break;

                        case 0x70:
                            // Cold/warm limit: 0x70–0x73 in °F and 0x74–0x77 in °C, each with the
                            // four-step scale.
                            PsDescription = "Cold / Warm Temperature Limit";
                            PsUnit = "°F";
                            PdMultiplier = 0.001;
                            break;
                        case 0x71:
                            PsDescription = "Cold / Warm Temperature Limit";
                            PsUnit = "°F";
                            PdMultiplier = 0.01;
                            break;
                        case 0x72:
                            PsDescription = "Cold / Warm Temperature Limit";
                            PsUnit = "°F";
                            PdMultiplier = 0.1;
                            break;
                        case 0x73:
                            PsDescription = "Cold / Warm Temperature Limit";
                            PsUnit = "°F";
                            PdMultiplier = 1;
                            break;
                        case 0x74:
                            PsDescription = "Cold / Warm Temperature Limit";
                            PsUnit = "°C";
                            PdMultiplier = 0.001;
                            break;
                        case 0x75:
                            PsDescription = "Cold / Warm Temperature Limit";
                            PsUnit = "°C";
                            PdMultiplier = 0.01;
                            break;
                        case 0x76:
                            PsDescription = "Cold / Warm Temperature Limit";
                            PsUnit = "°C";
                            PdMultiplier = 0.1;
                            break;
                        case 0x77:
                            PsDescription = "Cold / Warm Temperature Limit";
                            PsUnit = "°C";
                            PdMultiplier = 1;
                            break;

                        case 0x78:
                            // Cumulative maximum power codes 0x78–0x7F reuse the power scale of
                            // the primary table, from 1 mW up to 10 kW.
                            PsDescription = "cumul. count max power §";
                            PsUnit = "W";
                            PdMultiplier = 0.001;
                            break;
                        case 0x79:
                            PsDescription = "cumul. count max power §";
                            PsUnit = "W";
                            PdMultiplier = 0.01;
                            break;
                        case 0x7A:
                            PsDescription = "cumul. count max power §";
                            PsUnit = "W";
                            PdMultiplier = 0.1;
                            break;
                        case 0x7B:
                            PsDescription = "cumul. count max power §";
                            PsUnit = "kW";
                            PdMultiplier = 0.001;
                            break;
                        case 0x7C:
                            PsDescription = "cumul. count max power §";
                            PsUnit = "kW";
                            PdMultiplier = 0.01;
                            break;
                        case 0x7D:
                            PsDescription = "cumul. count max power §";
                            PsUnit = "kW";
                            PdMultiplier = 0.1;
                            break;
                        case 0x7E:
                            PsDescription = "cumul. count max power §";
                            PsUnit = "MW";
                            PdMultiplier = 0.001;
                            break;
                        case 0x7F:
                            PsDescription = "cumul. count max power §";
                            PsUnit = "MW";
                            PdMultiplier = 0.01;
                            break;

                        // Unknown selectors leave all outputs at their reset values, but the
                        // selector byte is still consumed.
                        default:
                            break;
                    }
                    break;
                //=======================================
                // E111 1101 extension
                case 0x7D:
                    // Low seven bits 0x7D open the other extension table; the selector byte is
                    // consumed in the same way.
                    mbUsePointer++;
                    switch (ePufferStruk.mabEingangspuffer[1])
                    {
                        case 0x00:
                            // Credit and debit codes 0x00–0x07 carry only a multiplier, from 0.001
                            // to 1, and no unit.
                            PsDescription = "Credit";
                            PsUnit = "";
                            PdMultiplier = 0.001;
                            break;
                        case 0x01:
                            PsDescription = "Credit";
                            PsUnit = "";
                            PdMultiplier = 0.01;
                            break;
                        case 0x02:
                            PsDescription = "Credit";
                            PsUnit = "";
                            PdMultiplier = 0.1;
                            break;
                        case 0x03:
                            PsDescription = "Credit";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x04:
                            PsDescription = "Debit";
                            PsUnit = "";
                            PdMultiplier = 0.001;
                            break;
                        case 0x05:
                            PsDescription = "Debit";
                            PsUnit = "";
                            PdMultiplier = 0.01;
                            break;
                        case 0x06:
                            PsDescription = "Debit";
                            PsUnit = "";
                            PdMultiplier = 0.1;
                            break;
                        case 0x07:
                            PsDescription = "Debit";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x08:
                            // From 0x08 on, most entries are identifiers, counters or settings
                            // with multiplier 1 and no unit.
                            PsDescription = "Access Number";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x09:
                            PsDescription = "Medium";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x0A:
                            PsDescription = "Manufacturer";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x0B:
                            PsDescription = "Parameter set identification";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x0C:
                            PsDescription = "Version";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x0D:
                            PsDescription = "Hardware version";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x0E:
                            PsDescription = "Firmware version";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x0F:
                            PsDescription = "Software version";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x10:
                            PsDescription = "Customer location";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x11:
                            PsDescription = "Customer";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x12:
                            PsDescription = "Access Code User";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x13:
                            PsDescription = "Access Code Operator";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x14:
                            PsDescription = "Access Code Sytem Operator";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x15:
                            PsDescription = "Access Code Developer";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x16:
                            PsDescription = "Password";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x17:
                            // Marks this record's value for eight-digit binary output; the parse
                            // loop reads the flag and then clears it.
                            mbBinary = 1;
                            PsDescription = languages[14];
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x18:
                            PsDescription = "Error mask";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x19:
                            PsDescription = "Reserved";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x1A:
                            PsDescription = "Digital Output (binary)";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x1B:
                            PsDescription = "Digital Input (binary)";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x1C:
                            PsDescription = "Baudrate [Baud]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x1D:
                            PsDescription = "response delay time [bittimes]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x1E:
                            PsDescription = "Retry";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x1F:
                            PsDescription = "Reserved";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x20:
                            // These storage-number entries set PbTime, as do tariff start (0x30),
                            // day-change time (0x65) and battery change (0x70).
                            PsDescription = "first storage # for cyclic storage";
                            PsUnit = "";
                            PdMultiplier = 1;
                            PbTime = true;
                            break;
                        case 0x21:
                            PsDescription = "last storage # for cyclic storage";
                            PsUnit = "";
                            PdMultiplier = 1;
                            PbTime = true;
                            break;
                        case 0x22:
                            PsDescription = "Size of storage block";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x23:
                            PsDescription = "Reserved";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x24:
                            PsDescription = "Storage interval [s]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x25:
                            PsDescription = "Storage interval [min]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x26:
                            PsDescription = "Storage interval [h]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x27:
                            PsDescription = "Storage interval [d]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x28:
                            PsDescription = "Storage interval [month(s)]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x29:
                            PsDescription = "Storage interval [year(s)]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x2A:
                            PsDescription = "Reserved";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x2B:
                            PsDescription = "Reserved";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x2C:
                            PsDescription = "Duration since last readout [s]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x2D:
                            PsDescription = "Duration since last readout [min]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x2E:
                            PsDescription = "Duration since last readout [h]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x2F:
                            PsDescription = "Duration since last readout [d]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x30:
                            PsDescription = "Start (date/time) of tariff";
                            PsUnit = "";
                            PdMultiplier = 1;
                            PbTime = true;
                            break;
                        case 0x31:
                            PsDescription = "Duration of tariff [min]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x32:
                            PsDescription = "Duration of tariff [h]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x33:
                            PsDescription = "Duration of tariff [d]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x34:
                            PsDescription = "Period of tariff [s]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x35:
                            PsDescription = "Period of tariff [min]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x36:
                            PsDescription = "Period of tariff [h]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x37:
                            PsDescription = "Period of tariff [d]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x38:
                            PsDescription = "Period of tariff [month(s)]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x39:
                            PsDescription = "Period of tariff [year(s)]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x3A:
                            PsDescription = "dimensionsless / no VIF";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x3B:
                        case 0x3C:
                        case 0x3D:
                        case 0x3E:
                        case 0x3F:
                            PsDescription = "Reserved";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x40:
                            // Voltage 0x40–0x4F: 0x40 is 1 nV, shown as µV × 0.001, up to 0x4F = 1
                            // MV per unit.
                            PsDescription = "Voltage";
                            PsUnit = "µV";
                            PdMultiplier = 0.001;
                            break;
                        case 0x41:
                            PsDescription = "Voltage";
                            PsUnit = "µV";
                            PdMultiplier = 0.01;
                            break;
                        case 0x42:
                            PsDescription = "Voltage";
                            PsUnit = "µV";
                            PdMultiplier = 0.1;
                            break;
                        case 0x43:
                            PsDescription = "Voltage";
                            PsUnit = "mV";
                            PdMultiplier = 0.001;
                            break;
                        case 0x44:
                            PsDescription = "Voltage";
                            PsUnit = "mV";
                            PdMultiplier = 0.01;
                            break;
                        case 0x45:
                            PsDescription = "Voltage";
                            PsUnit = "mV";
                            PdMultiplier = 0.1;
                            break;
                        case 0x46:
                            PsDescription = "Voltage";
                            PsUnit = "V";
                            PdMultiplier = 0.001;
                            break;
                        case 0x47:
                            PsDescription = "Voltage";
                            PsUnit = "V";
                            PdMultiplier = 0.01;
                            break;
                        case 0x48:
                            PsDescription = "Voltage";
                            PsUnit = "V";
                            PdMultiplier = 0.1;
                            break;
                        case 0x49:
                            PsDescription = "Voltage";
                            PsUnit = "kV";
                            PdMultiplier = 0.001;
                            break;
                        case 0x4A:
                            PsDescription = "Voltage";
                            PsUnit = "kV";
                            PdMultiplier = 0.01;
                            break;
                        case 0x4B:
                            PsDescription = "Voltage";
                            PsUnit = "kV";
                            PdMultiplier = 0.1;
                            break;
                        case 0x4C:
                            PsDescription = "Voltage";
                            PsUnit = "MV";
                            PdMultiplier = 0.001;
                            break;
                        case 0x4D:
                            PsDescription = "Voltage";
                            PsUnit = "MV";
                            PdMultiplier = 0.01;
                            break;
                        case 0x4E:
                            PsDescription = "Voltage";
                            PsUnit = "MV";
                            PdMultiplier = 0.1;
                            break;
                        case 0x4F:
                            PsDescription = "Voltage";
                            PsUnit = "MV";
                            PdMultiplier = 1;
                            break;
                        case 0x50:
                            // Current 0x50–0x5F: 0x50 is 1 pA, shown as nA × 0.001, up to 0x5F = 1
                            // kA per unit.
                            PsDescription = "Current";
                            PsUnit = "nA";
                            PdMultiplier = 0.001;
                            break;
                        case 0x51:
                            PsDescription = "Current";
                            PsUnit = "nA";
                            PdMultiplier = 0.01;
                            break;
                        case 0x52:
                            PsDescription = "Current";
                            PsUnit = "nA";
                            PdMultiplier = 0.1;
                            break;
                        case 0x53:
                            PsDescription = "Current";
                            PsUnit = "µA";
                            PdMultiplier = 0.001;
                            break;
                        case 0x54:
                            PsDescription = "Current";
                            PsUnit = "µA";
                            PdMultiplier = 0.01;
                            break;
                        case 0x55:
                            PsDescription = "Current";
                            PsUnit = "µA";
                            PdMultiplier = 0.1;
                            break;
                        case 0x56:
                            PsDescription = "Current";
                            PsUnit = "mA";
                            PdMultiplier = 0.001;
                            break;
                        case 0x57:
                            PsDescription = "Current";
                            PsUnit = "mA";
                            PdMultiplier = 0.01;
                            break;
                        case 0x58:
                            PsDescription = "Current";
                            PsUnit = "mA";
                            PdMultiplier = 0.1;
                            break;
                        case 0x59:
                            PsDescription = "Current";
                            PsUnit = "A";
                            PdMultiplier = 0.001;
                            break;
                        case 0x5A:
                            PsDescription = "Current";
                            PsUnit = "A";
                            PdMultiplier = 0.01;
                            break;
                        case 0x5B:
                            PsDescription = "Current";
                            PsUnit = "A";
                            PdMultiplier = 0.1;
                            break;
                        case 0x5C:
                            PsDescription = "Current";
                            PsUnit = "kA";
                            PdMultiplier = 0.001;
                            break;
                        case 0x5D:
                            PsDescription = "Current";
                            PsUnit = "kA";
                            PdMultiplier = 0.01;
                            break;
                        case 0x5E:
                            PsDescription = "Current";
                            PsUnit = "kA";
                            PdMultiplier = 0.1;
                            break;
                        case 0x5F:
                            PsDescription = "Current";
                            PsUnit = "kA";
                            PdMultiplier = 1;
                            break;
                        case 0x60:
                            // Counters and settings from 0x60 on again have multiplier 1 and no
                            // unit.
                            PsDescription = "Reset counter";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x61:
                            PsDescription = "Cumulation counter";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x62:
                            PsDescription = "Control signal";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x63:
                            PsDescription = "Day of week";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x64:
                            PsDescription = "Week number";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x65:
                            PsDescription = "Time point of day change";
                            PsUnit = "";
                            PdMultiplier = 1;
                            PbTime = true;
                            break;
                        case 0x66:
                            PsDescription = "State of parameter activation";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x67:
                            PsDescription = "Special supplier information";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x68:
                            PsDescription = "Duration since last cumulation [h]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x69:
                            PsDescription = "Duration since last cumulation [d]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x6A:
                            PsDescription = "Duration since last cumulation [month(s)]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x6B:
                            PsDescription = "Duration since last cumulation [year(s)]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x6C:
                            PsDescription = "Operating time battery [h]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x6D:
                            PsDescription = "Operating time battery [d]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x6E:
                            PsDescription = "Operating time battery [month(s)]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x6F:
                            PsDescription = "Operating time battery [year(s)]";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                        case 0x70:
                            PsDescription = "Date and time of battery change";
                            PsUnit = "";
                            PdMultiplier = 1;
                            PbTime = true;
                            break;
                        // Selectors without a case, including every value from 0x71 up, are
                        // labelled Reserved.
                        default:
                            PsDescription = "Reserved";
                            PsUnit = "";
                            PdMultiplier = 1;
                            break;
                    }
                    break;
                //=======================================
                // E111 1111 manufacturer specific
                case 0x7F:
                    // Manufacturer-specific VIF with no unit. With bit 7 set (0xFF), the next byte
                    // is also consumed by the VIFE step below.
                    PsDescription = "Manufacturer Specific";
                    PsUnit = "";
                    PdMultiplier = 1;
                    break;
            }
            //----------------------------------------------------------
            if (((ePufferStruk.mabEingangspuffer[0] & 0x80) > 0)
                && (ePufferStruk.mabEingangspuffer[0] != 0xfb)
                && (ePufferStruk.mabEingangspuffer[0] != 0xfd))
            {
                // A VIF with bit 7 set announces a VIFE. 0xFB and 0xFD are excluded because their
                // second byte was already read as the extension selector. Only this one VIFE byte
                // is consumed, even if it has bit 7 set itself.
                mbUsePointer++;
                // The VIFE is compared as a whole byte. Codes 0x20–0x3F change only the
                // description text, leaving multiplier and unit as the VIF set them; other values
                // add nothing.
                switch (ePufferStruk.mabEingangspuffer[1])
                {
                    case 0x20:
                        // VIF 0x93 followed by VIFE 0x22, for example, gives the volume
                        // description followed by -> per hour.
                        PsDescription = PsDescription + " -> per second";
                        break;
                    case 0x21:
                        PsDescription = PsDescription + " -> per minute";
                        break;
                    case 0x22:
                        PsDescription = PsDescription + " -> per hour";
                        break;
                    case 0x23:
                        PsDescription = PsDescription + " -> per day";
                        break;
                    case 0x24:
                        PsDescription = PsDescription + " -> per week";
                        break;
                    case 0x25:
                        PsDescription = PsDescription + " -> per month";
                        break;
                    case 0x26:
                        PsDescription = PsDescription + " -> per year";
                        break;
                    case 0x27:
                        PsDescription = PsDescription + " -> per revolution / measurement";
                        break;
                    case 0x28:
                        // Texts for 0x28–0x2B come from entries 15 and 16, followed by 0 or 1.
                        PsDescription = PsDescription + " ->" + languages[15] + " 0" /*"Verstärkung"*/;
                        break;
                    case 0x29:
                        PsDescription = PsDescription + " ->" + languages[15] + " 1" /*"Verstärkung"*/;
                        break;
                    case 0x2A:
                        PsDescription = PsDescription + " ->" + languages[16] + " 0" /*"Offset"*/;
                        break;
                    case 0x2B:
                        PsDescription = PsDescription + " ->" + languages[16] + " 1" /*"Offset"*/;
                        break;
                    case 0x2C:
                        PsDescription = PsDescription + " -> per liter";
                        break;
                    case 0x2D:
                        PsDescription = PsDescription + " -> per m³";
                        break;
                    case 0x2E:
                        PsDescription = PsDescription + " -> per kg";
                        break;
                    case 0x2F:
                        PsDescription = PsDescription + " -> per K";
                        break;
                    case 0x30:
                        PsDescription = PsDescription + " -> per kWh";
                        break;
                    case 0x31:
                        PsDescription = PsDescription + " -> per GJ";
                        break;
                    case 0x32:
                        PsDescription = PsDescription + " -> per kW";
                        break;
                    case 0x33:
                        PsDescription = PsDescription + " -> per K*l";
                        break;
                    case 0x34:
                        PsDescription = PsDescription + " -> per V";
                        break;
                    case 0x35:
                        PsDescription = PsDescription + " -> per A";
                        break;
                    case 0x36:
                        PsDescription = PsDescription + " -> multiplied by sek";
                        break;
                    case 0x37:
                        PsDescription = PsDescription + " -> multiplied by sek/V";
                        break;
                    case 0x38:
                        PsDescription = PsDescription + " -> multiplied by sek/A";
                        break;
                    case 0x39:
                        PsDescription = PsDescription + " -> start date(/time) of";
                        break;
                    case 0x3A:
                        PsDescription = PsDescription + " -> VIF contains uncorrected unit instead of corrected unit";
                        break;
                    case 0x3B:
                        PsDescription = PsDescription + " -> Accumulation only if positive contributions";
                        break;
                    case 0x3C:
                        PsDescription = PsDescription + " -> Accumulation of abs value only if negative contributions";
                        break;
                    case 0x3D:
                    case 0x3E:
                    case 0x3F:
                        PsDescription = PsDescription + " -> Reserved";
                        break;
                    default:
                        break;
                }
            }

            // Drops 1 or 2 bytes, so the buffer normally starts at the record's first value byte
            // for the value step.
            ePufferStruk = Speicheranpassung(mbUsePointer, ePufferStruk);

            return ePufferStruk;
        }
        //====================================

        /// <summary>
        /// Function für Auswertung der DIF Daten
        /// </summary>
        /// <param name="PbFunction">PbFunction</param>
        /// <param name="PbData">PbData</param>
        /// <param name="PbStorageNumber">PbStorageNumber</param>
        /// <param name="PbTariff">PbTariff</param>
        /// <param name="PbDevice">PbDevice</param>
        /// <param name="ePufferStruk">EingangsPuffer Struktur</param>
        /// <returns></returns>
        private EingangsPuffer DIF_Auswerten(ref Byte PbFunction, ref Byte PbData, ref Byte PbStorageNumber, ref Byte PbTariff, ref Byte PbDevice, EingangsPuffer ePufferStruk)
        {
            // Storage, tariff and device are built up by additions, so they start at 0 for every
            // record.
            PbStorageNumber = 0;
            PbTariff = 0;
            PbDevice = 0;

            // Bits 4–5 of the DIF give the function code 0–3 and bits 0–3 the data code. DIF 0x44
            // gives function 0, data code 4 and, from bit 6, storage 1.
            PbFunction = Convert.ToByte((ePufferStruk.mabEingangspuffer[0] & 0x30) >> 4);
            PbData = Convert.ToByte((ePufferStruk.mabEingangspuffer[0] & 0x0F));

            // Bit 6 is the lowest storage bit; the DIFEs add the higher ones.
            if ((ePufferStruk.mabEingangspuffer[0] & 0x40) > 0)
            {
                PbStorageNumber = 1;
            }

            // Bit 7 means DIFEs follow; up to ten are read from index 1 on.
            if ((ePufferStruk.mabEingangspuffer[0] & 0x80) > 0)
            {
                for (Byte i = 1; i < 11; i++)
                {
                    // Each DIFE adds four storage bits at bit (i − 1) × 4 + 1, two tariff bits at
                    // (i − 1) × 2 and one device bit at i − 1. DIF 0x8C with DIFE 0x11 gives
                    // storage 2, tariff 1 and device 0. Convert.ToByte throws OverflowException
                    // when a shifted part exceeds 255, e.g. storage nibble 8 in the second DIFE is
                    // 8 << 5 = 256.
                    PbStorageNumber = (Byte)(PbStorageNumber + (Convert.ToByte((ePufferStruk.mabEingangspuffer[i] & 0x0F) << ((i - 1) * 4 + 1))));
                    PbTariff = (Byte)(PbTariff + (Convert.ToByte(((ePufferStruk.mabEingangspuffer[i] & 0x30) >> 4) << ((i - 1) * 2))));
                    PbDevice = (Byte)(PbDevice + (Convert.ToByte(((ePufferStruk.mabEingangspuffer[i] & 0x40) >> 6) << (i - 1))));

                    // A DIFE without bit 7 is the last one. i bytes are dropped here and one more
                    // after the loop, i + 1 in total (the DIF plus i DIFEs), so a single DIFE
                    // consumes 2 bytes.
                    if ((ePufferStruk.mabEingangspuffer[i] & 0x80) <= 0)
                    {
                        ePufferStruk = Speicheranpassung(Convert.ToByte(i), ePufferStruk);
                        break;
                    }
                }
            }

            // Pufferanpassung
            ePufferStruk = Speicheranpassung(1, ePufferStruk);

            // If all ten DIFEs have bit 7 set, the loop ends without the inner shift and only the
            // DIF byte is removed.
            return ePufferStruk;
        }
        #endregion

        #region Methode get device info

        /// <summary>
        /// Aus zu übergebenden Bytearray die wichtigen Infos herausholen und im header Objekt bereitstellen
        /// </summary>
        public MBusHelpClass.MBusHeaderData getHeaderInfo(Byte[] data)
        {
            // Reads fixed offsets of a frame given from its first byte. data needs at least 19
            // bytes, or an IndexOutOfRangeException is thrown.
            MBusHeaderData _MBusHeaderData = new MBusHeaderData();
            _MBusHeaderData.Adress = (Byte)(data[5]);
            // Identification bytes 7–10 are read last to first, so 0x78 0x56 0x34 0x12 gives
            // 12345678.
            _MBusHeaderData.Identification_No = data[10].ToString("X2");
            _MBusHeaderData.Identification_No += data[9].ToString("X2");
            _MBusHeaderData.Identification_No += data[8].ToString("X2");
            _MBusHeaderData.Identification_No += data[7].ToString("X2");
            // Little-endian manufacturer code; passing data[11] and data[12] to getManufactureCode
            // gives the three letters.
            _MBusHeaderData.Manufacturer_ID = (UInt32)(data[12] * 256 + data[11]);
            _MBusHeaderData.Generation = (Byte)(data[13]);
            _MBusHeaderData.Medium = (Byte)(data[14]);
            _MBusHeaderData.Access_No = (Byte)(data[15]);
            _MBusHeaderData.Status = (Byte)(data[16]);
            // The signature is little-endian as well, from bytes 17 and 18.
            _MBusHeaderData.Signature = (UInt32)(data[18] * 256 + data[17]);

            return _MBusHeaderData;
        }

        /// <summary>
        /// detectDevice_REQUD2
        /// </summary>
        /// <param name="datensaetze">Datensatz Objekt</param>
        /// <returns></returns>
        public int detectDevice_REQUD2(Datensatz_Objects datensaetze)
        {
            // Picks a device type number from a decoded record list. Manufacturer code, version
            // and medium are read from rows 2, 3 and 4, and the number of rows selects the model;
            // 0 means not recognised.
            int deviceType = 0;
            int deviceType_checked = 0;

            // Row 2's Value must be a string. Rows 3 and 4 must hold whole-number text or null
            // (which converts to 0), since Convert.ToInt32 throws on other text and nothing here
            // catches it.
            String _sManufacturer = (String)datensaetze.DataLines[2].Value;
            int _iVersion = Convert.ToInt32(datensaetze.DataLines[3].Value);
            int _iMedium = Convert.ToInt32(datensaetze.DataLines[4].Value);
            // The row count acts as the model signature below; 28 rows with a heat-type medium
            // yields 4.
            int _iDatalines = datensaetze.DataLines.GetLength(0);

            // due to changing serial numbers for the sixth version and later, digit 1 has to be less then 11
            if (((String)_sManufacturer).Equals("EFE") && _iVersion > 10)
            {
                deviceType_checked = 0;
            }
            else if (_iVersion >= 1 && _iVersion <= 3)
            {
                // Versions 1 to 3 set the flag that chooses 8 over 7 in the 33 and 35 row cases
                // and 8 in the default case. Any other version, and the manufacturer code tested
                // first with a version above 10, leave it 0.
                deviceType_checked = 1;
            }
            else
            {
                deviceType_checked = 0;
            }


            // Only two manufacturer codes are recognised here; any other code yields 0.
            if (((String)_sManufacturer).Equals("EFE"))
            {
                switch (_iMedium)
                {
                    case 0x05://ElectricityMeter		
                    case 0x08://Cooling load meter (volume measured avg. over customer	system)
                    case 0x09://Cooling load meter (volume  measured at customer system)
                        deviceType = 0;
                        break;
                    case 0x04://Heat meter
                    case 0x0A://Heat meter (flow)
                    case 0x0B://Heat meter (return)
                    case 0x0C://Heat cost allocator
                    case 0x0D://Compound meter
                        // Heat-type media are told apart by row count.
                        switch (_iDatalines)
                        {
                            case 28://SensoStarMID (MidPointer)     
                                deviceType = 4;
                                break;
                            // With 31 rows, the last row's value decides: a number of at least 1
                            // gives 5, while a smaller number or text that fails to convert gives
                            // 6.
                            case 31:
                                double _daten_anzahl = 1;
                                try
                                {
                                    _daten_anzahl = Convert.ToDouble(datensaetze.DataLines[datensaetze.DataLines.GetLength(0) - 1].Value);
                                }
                                catch
                                {
                                    _daten_anzahl = 0;
                                }
                                if (_daten_anzahl >= 1)
                                {
                                    deviceType = 5;
                                }
                                else
                                {
                                    deviceType = 6;
                                }
                                break;
                            // With 33 rows: 8 when the version flag is set, otherwise 7.
                            case 33:

                                if (deviceType_checked == 0)
                                {
                                    deviceType = 7;
                                }
                                else if (deviceType_checked > 0)
                                {
                                    deviceType = 8;
                                }
                                break;
                            // 35 rows are handled like 33 rows.
                            case 35:
                                deviceType = 8;
                                if (deviceType_checked == 0)
                                {
                                    deviceType = 7;
                                }
                                else if (deviceType_checked > 0)
                                {
                                    deviceType = 8;
                                }
                                break;
                            // Any other row count gives 8 for versions 1–3 and stays 0 otherwise.
                            default:
                                if (deviceType_checked > 0)
                                {
                                    deviceType = 8;
                                }
                                break;
                        }
                        break;
                    case 0x06://Air
                    case 0x07://Gas
                    case 0x16://Cold water
                        // Air, gas and cold-water media are recognised only with exactly 20 rows,
                        // giving type 1.
                        switch (_iDatalines)
                        {
                            case 20:
                                deviceType = 1;
                                break;
                        }
                        break;
                }
            }
            else if (((String)_sManufacturer).Equals("TCH"))
            {
                // For the second manufacturer code, every heat-type medium gives type 10 whatever
                // the row count; other media give 0.
                switch (_iMedium)
                {
                    case 0x04://Heat meter
                    case 0x0A://Heat meter (flow)
                    case 0x0B://Heat meter (return)
                    case 0x0C://Heat cost allocator
                    case 0x0D://Compound meter
                        deviceType = 10;
                        break;
                    default:
                        deviceType = 0;
                        break;
                }
            }
            else
            {
                deviceType = 0;
            }

            return deviceType;
        }

        /// <summary>
        /// detectDevice_DeviceInfo
        /// </summary>
        /// <param name="DevInfo">DeviceInfo Struktur</param>
        /// <returns>gibt alle deviceTypeAnswer aus</returns>
        public MBusHelpClass.deviceTypeAnswer detectDevice_DeviceInfo(TalleRa.Ralbevel_Devices.DeviceDefinitions.DD_Meter_V01.DeviceInfo DevInfo)
        {
            // Maps the device type and version from a DeviceInfo to the type numbers used
            // elsewhere in this class: type 0 version 3 gives 13 and type 2 version 1 gives 2.
            // Unknown pairs give 0, and deviceType_internal stays 0 on every path.
            MBusHelpClass.deviceTypeAnswer answer = new deviceTypeAnswer();
            answer.deviceType = 0;
            answer.deviceType_internal = 0;

            switch (DevInfo.u16DeviceType)
            {
                case 0:
                    switch (DevInfo.u16DeviceVersion)
                    {
                        case 0:
                            answer.deviceType = 6;
                            break;

                        case 1:
                            answer.deviceType = 7;
                            break;

                        case 2:
                            answer.deviceType = 9;
                            break;

                        case 3:
                            answer.deviceType = 13;
                            break;

                        case 4:
                            answer.deviceType = 14;
                            break;

                        case 5:
                            answer.deviceType = 16;
                            break;

                        case 6:
                            answer.deviceType = 17;
                            break;

                        default:
                            answer.deviceType = 0;
                            break;
                    }
                    break;

                // Type 1: versions 0 and 1 both map to 8.
                case 1:
                    switch (DevInfo.u16DeviceVersion)
                    {
                        case 0:
                        case 1:
                            answer.deviceType = 8;
                            break;

                        default:
                            answer.deviceType = 0;
                            break;
                    }
                    break;

                case 2:
                    switch (DevInfo.u16DeviceVersion)
                    {
                        case 0:
                            answer.deviceType = 1;
                            break;

                        case 1:
                            answer.deviceType = 2;
                            break;

                        case 2:
                            answer.deviceType = 3;
                            break;

                        case 3:
                            answer.deviceType = 12;
                            break;

                        default:
                            answer.deviceType = 0;
                            break;
                    }
                    break;

                case 3:
                    switch (DevInfo.u16DeviceVersion)
                    {
                        case 0:
                            answer.deviceType = 10;
                            break;

                        default:
                            answer.deviceType = 0;
                            break;
                    }
                    break;

                // Type 4 version 0 maps to 18, a number getDeviceName has no text for.
                case 4:
                    switch (DevInfo.u16DeviceVersion)
                    {
                        case 0:
                            answer.deviceType = 18;
                            break;

                        default:
                            answer.deviceType = 0;
                            break;
                    }
                    break;

                default:
                    answer.deviceType = 0;
                    break;
            }
            return answer;
        }
        #endregion

        #region Methode get Device Name
        /// <summary>
        /// getDeviceName
        /// </summary>
        /// <param name="deviceType">übergibt die gewünschte deviceType</param>
        /// <returns>gibt ein String mit den entsprechenden Gerätennamen aus</returns>
        public string getDeviceName(int deviceType)
        {
            // Returned for any number without a case, including 0, 4, 12, 14, 16 and 18, which
            // other methods here can produce.
            string deviceName = "unknown";

            // This mapping is not the exact inverse of getDeviceTypeByName. The names for 2, 3 and
            // 17 map back to -1 there, so a number-to-name-to-number round trip holds only for 1,
            // 5, 6, 7, 8, 9, 10 and 13.
            switch (deviceType)
            {
                case 1: deviceName = "WaterStar";
                    break;

                case 2: deviceName = "WaterStar2 wMBus";
                    break;

                case 3: deviceName = "PaniStar Mumbai Funk";
                    break;

                case 5: deviceName = "SensoStarC";
                    break;

                case 6: deviceName = "SensoStar2";
                    break;

                case 7: deviceName = "SensoStar2 MID (2E)";
                    break;

                case 17: deviceName = "SensoStar2 MID 2";
                    break;

                case 8: deviceName = "SensoStar2C";
                    break;

                case 9: deviceName = "SensoStar2 wMBus";
                    break;

                case 13: deviceName = "SensoStar2U alternativ";//mit zwei Datum für Stichtagswerte! von Version 27.xx
                    break;

                case 10: deviceName = "compactV";
                    break;
            }
            return deviceName;
        }
        #endregion

        #region Method get Device TypeBy Name

        /// <summary>
        /// getDeviceTypeByName Wenn nicht hoch gefunden, dann -1
        /// </summary>
        /// <param name="devicename">übergibt die gewünschte Gewährname</param>
        /// <returns>gibt die gewünschte devicetype aus</returns>
        public int getDeviceTypeByName(string devicename)
        {
            // -1 marks an unknown name. Matching is exact and case-sensitive, and a null name
            // matches no case, so it also gives -1.
            int deviceType = -1;

            // The names mapped to 14 and 16 have no counterpart in getDeviceName.
            switch (devicename)
            {
                case "WaterStar":
                    deviceType = 1;
                    break;

                case "SensoStarC":
                    deviceType = 5;
                    break;

                case "SensoStar2":
                    deviceType = 6;
                    break;

                case "SensoStar2 MID (2E)":
                    deviceType = 7;
                    break;

                case "SensoStar2C":
                    deviceType = 8;
                    break;

                case "SensoStar2 wMBus":
                    deviceType = 9;
                    break;

                case "SensoStar2U alternativ":
                    deviceType = 13;
                    break;

                case "SensoStar2U_2":
                    deviceType = 16;
                    break;
                case "SensoStar2U":
                    deviceType = 14;
                    break;

                case "compactV":
                    deviceType = 10;
                    break;
            }
            return deviceType;
        }

        #endregion

        /// <summary>
        /// Beschriftung der Datensätze für den SensoStar
        /// </summary>
        /// <param name="data">Datensatz_Objects</param>
        /// <param name="devicetype">aktuelle devicetype</param>
        /// <param name="updatembustexts">Informationen über den mbus</param>
        /// <returns></returns>
        public Datensatz_Objects updateMBUSData(Datensatz_Objects data, int devicetype, string[] updatembustexts)
        {
            // Label texts are wrapped in parentheses and appended in quotes to record names, so
            // text X turns name N into N "(X)". updatembustexts needs at least 14 entries; they
            // are read before the try block, so a shorter array throws to the caller.
            String sStich1 = "(" + updatembustexts[0] + ")";
            String sStich2 = "(" + updatembustexts[1] + ")";
            String sFuell1 = "(" + updatembustexts[2] + ")";
            String sFuell2 = "(" + updatembustexts[3] + ")";
            String mbStich1 = "(" + updatembustexts[4] + ")";
            String mbStich2 = "(" + updatembustexts[5] + ")";
            String mbFuell1 = "(" + updatembustexts[6] + ")";
            String heute = "(" + updatembustexts[7] + ")";
            String mbStich = "(" + updatembustexts[8] + ")";
            String Volumen = "(" + updatembustexts[9] + ")";
            // Entries 10 and 12 stay bare because they are compared with existing names rather
            // than appended.
            String stichtag = updatembustexts[10];
            String mb_Volumen = "(" + updatembustexts[11] + ")";
            String mb_stichtag = updatembustexts[12];
            String pk = "(" + updatembustexts[13] + ")";


            // Any exception inside, such as a row index beyond the list or a null name, is
            // swallowed. Labels already appended stay, the rest are skipped, and the object is
            // returned either way.
            try
            {
                // Most cases label fixed row indexes and so assume the row layout of that device
                // type. The numbers are those produced by detectDevice_REQUD2 and
                // detectDevice_DeviceInfo.
                switch (devicetype)
                {
                    case 1:
                        {
                            data.DataLines[11].Name += " \"" + sStich1 + "\"";
                            data.DataLines[12].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[13].Name += " \"" + sStich1 + "\"";
                            data.DataLines[14].Name += " \"" + sFuell2 + "\"";
                            break;
                        }
                    case 2:
                        {
                            data.DataLines[11].Name += " \"" + sStich1 + "\"";
                            data.DataLines[12].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[13].Name += " \"" + sStich1 + "\"";
                            data.DataLines[14].Name += " \"" + sFuell2 + "\"";
                            break;
                        }
                    // Type 3 has one extra row in front, so its labels start with pk on row 11 and
                    // the usual four follow one row later.
                    case 3:
                        {
                            data.DataLines[11].Name += " \"" + pk + "\"";
                            data.DataLines[12].Name += " \"" + sStich1 + "\"";
                            data.DataLines[13].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[14].Name += " \"" + sStich1 + "\"";
                            data.DataLines[15].Name += " \"" + sFuell2 + "\"";
                            break;
                        }
                    case 4: // SensoStar2 MID
                        {
                            // Labels rows 9–11, 14–15 and 24–25 only.
                            data.DataLines[9].Name += " \"" + sStich1 + "\"";
                            data.DataLines[10].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[11].Name += " \"" + sFuell2 + "\"";
                            data.DataLines[14].Name += " \"" + sStich1 + "\"";
                            data.DataLines[15].Name += " \"" + sStich1 + "\"";

                            data.DataLines[24].Name += " \"" + sStich1 + "\"";
                            data.DataLines[25].Name += " \"" + sFuell1 + "\"";

                            break;
                        }

                    case 5: // SensoStarC
                        {
                            data.DataLines[11].Name += " \"" + sStich1 + "\"";
                            data.DataLines[12].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[14].Name += " \"" + sStich1 + "\"";
                            data.DataLines[15].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[17].Name += " \"" + sStich1 + "\"";
                            data.DataLines[18].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[19].Name += " \"" + sStich1 + "\"";
                            data.DataLines[20].Name += " \"" + sFuell2 + "\"";
                            break;
                        }

                    case 6: // SensoStar2
                        {
                            // Type 6 labels rows 11 to 20 in a fixed pattern.
                            data.DataLines[11].Name += " \"" + sStich1 + "\"";
                            data.DataLines[12].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[13].Name += " \"" + mbStich2 + "\"";
                            data.DataLines[14].Name += " \"" + sStich1 + "\"";
                            data.DataLines[15].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[16].Name += " \"" + mbFuell1 + "\"";
                            data.DataLines[17].Name += " \"" + sStich1 + "\"";
                            data.DataLines[18].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[19].Name += " \"" + sStich1 + "\"";
                            data.DataLines[20].Name += " \"" + sFuell2 + "\"";

                            break;
                        }
                    // Types 7, 9 and 17 get the type 6 labels plus volume labels on rows 21 and
                    // 22.
                    case 7: // SensoStar2 MID (2E)
                    case 9:
                    case 17:
                        {
                            data.DataLines[11].Name += " \"" + sStich1 + "\"";
                            data.DataLines[12].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[13].Name += " \"" + mbStich2 + "\"";
                            data.DataLines[14].Name += " \"" + sStich1 + "\"";
                            data.DataLines[15].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[16].Name += " \"" + mbFuell1 + "\"";
                            data.DataLines[17].Name += " \"" + sStich1 + "\"";
                            data.DataLines[18].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[19].Name += " \"" + sStich1 + "\"";
                            data.DataLines[20].Name += " \"" + sFuell2 + "\"";
                            data.DataLines[21].Name += " \"" + Volumen + "\"";
                            data.DataLines[22].Name += " \"" + mb_Volumen + "\"";

                            // Rows 23 and 24 get labels only when row 23's Device text is not 0.
                            if (!data.DataLines[23].Device.Equals("0"))
                            {
                                data.DataLines[23].Name += " \"" + heute + "\"";
                                data.DataLines[24].Name += " \"" + mbStich + "\"";
                            }
                            break;
                        }

                    case 8: // SensoStar 2C
                        {
                            // Type 8 is labelled by row content instead of position; bStichDone
                            // separates the first row named mb_stichtag from later ones.
                            bool bStichDone = false;

                            // Each row may receive several labels in turn: by tariff when its name
                            // equals stichtag on device 0, then by device, then by storage, then
                            // by the mb_stichtag match.
                            for (UInt16 i = 0; i < data.DataLines.Length; i++)
                            {
                                // Device, Tariff and Storage are compared as text, so they must
                                // hold exactly the digits 0, 1, 2 or 3.
                                if (data.DataLines[i].Name.Equals(stichtag) && data.DataLines[i].Device == "0")
                                {
                                    switch (data.DataLines[i].Tariff)
                                    {
                                        case "0":
                                            data.DataLines[i].Name += " \"" + mbStich2 + "\"";
                                            break;
                                        case "1":
                                            data.DataLines[i].Name += " \"" + mbFuell1 + "\"";
                                            break;
                                        case "2":
                                            data.DataLines[i].Name += " \"" + Volumen + "\"";
                                            break;
                                        case "3":
                                            data.DataLines[i].Name += " \"" + mb_Volumen + "\"";
                                            break;
                                    }
                                }
                                // Display Device
                                switch (data.DataLines[i].Device)
                                {
                                    // Device 1 adds the heute label and device 2 the mbStich
                                    // label; device 0 adds nothing.
                                    case "0":
                                        break;
                                    case "1":
                                        data.DataLines[i].Name += " \"" + heute + "\"";
                                        break;
                                    case "2":
                                        data.DataLines[i].Name += " \"" + mbStich + "\"";
                                        break;
                                }
                                // DSTORAGE NUMBER
                                switch (data.DataLines[i].Storage)
                                {
                                    // Storage 1 and 2 add a comma and the first or second storage
                                    // label.
                                    case "0":
                                        break;
                                    case "1":
                                        data.DataLines[i].Name += ", \"" + sStich1 + "\"";
                                        break;
                                    case "2":
                                        data.DataLines[i].Name += ", \"" + sStich2 + "\"";
                                        break;
                                }

                                // The comparison comes after the appends above, so only a row that
                                // has received no label yet can match.
                                if (data.DataLines[i].Name.Equals(mb_stichtag))
                                {
                                    if (!bStichDone)
                                    {
                                        bStichDone = true;
                                        data.DataLines[i].Name += " \"" + sStich1 + "\"";
                                        // The following row gets the same label. On the last row,
                                        // i + 1 is out of range, and the exception ends the
                                        // labelling.
                                        data.DataLines[i + 1].Name += " \"" + sStich1 + "\"";
                                    }
                                    else
                                    {
                                        data.DataLines[i].Name += " \"" + sStich2 + "\"";
                                        data.DataLines[i + 1].Name += " \"" + sStich2 + "\"";
                                    }
                                }
                            }
                            break;
                        }


                    // Types 13 and 16 get the type 7 labels without the row 23–24 step.
                    case 13:
                    case 16://nach SensoStar2 mit Rep !!Code zusammen geführt!!
                        {
                            data.DataLines[11].Name += " \"" + sStich1 + "\"";
                            data.DataLines[12].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[13].Name += " \"" + mbStich2 + "\"";
                            data.DataLines[14].Name += " \"" + sStich1 + "\"";
                            data.DataLines[15].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[16].Name += " \"" + mbFuell1 + "\"";
                            data.DataLines[17].Name += " \"" + sStich1 + "\"";
                            data.DataLines[18].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[19].Name += " \"" + sStich1 + "\"";
                            data.DataLines[20].Name += " \"" + sFuell2 + "\"";
                            data.DataLines[21].Name += " \"" + Volumen + "\"";
                            data.DataLines[22].Name += " \"" + mb_Volumen + "\"";
                            break;
                        }

                    case 14: // SensoStar2U mit Rep
                        {
                            data.DataLines[11].Name += " \"" + sStich1 + "\"";
                            data.DataLines[12].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[13].Name += " \"" + mbStich2 + "\"";
                            data.DataLines[14].Name += " \"" + sStich1 + "\"";
                            data.DataLines[15].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[16].Name += " \"" + mbFuell1 + "\"";
                            data.DataLines[17].Name += " \"" + sStich1 + "\"";
                            data.DataLines[18].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[19].Name += " \"" + sStich1 + "\"";
                            data.DataLines[20].Name += " \"" + sFuell2 + "\"";
                            data.DataLines[21].Name += " \"" + Volumen + "\"";
                            data.DataLines[22].Name += " \"" + mb_Volumen + "\"";
                            // Afterwards, every row with Device text 1 or 2 also gets the heute or
                            // mbStich label, as in the device step of type 8.
                            for (UInt16 i = 0; i < data.DataLines.Length; i++)
                            {
                                switch (data.DataLines[i].Device)
                                {
                                    case "0": continue;
                                    case "1":
                                        data.DataLines[i].Name += " \"" + heute + "\"";
                                        break;
                                    case "2":
                                        data.DataLines[i].Name += " \"" + mbStich + "\"";
                                        break;
                                }
                            }
                            break;
                        }

                    // Type 12 adds mbStich1 to row 8, then the same four labels as types 1 and 2
                    // on rows 11–14.
                    case 12:
                        {
                            data.DataLines[8].Name += " \"" + mbStich1 + "\"";
                            data.DataLines[11].Name += " \"" + sStich1 + "\"";
                            data.DataLines[12].Name += " \"" + sFuell1 + "\"";
                            data.DataLines[13].Name += " \"" + sStich1 + "\"";
                            data.DataLines[14].Name += " \"" + sFuell2 + "\"";
                            break;
                        }
                    default:
                        break;


                }
            }
            catch
            {
            }
            // Returns the same object it was given, with names changed in place.
            return data;
        }

        /// <summary>
        /// SecondsToDate
        /// </summary>
        /// <param name="Seconds">übergibt die Sekunden</param>
        /// <returns>gibt einen String mit Datum aus</returns>
        public string SecondsToDate(UInt32 Seconds)
        {
            // Counts seconds from the fixed start point built here; 86400 gives the next day at
            // midnight.
            DateTime fromdate = new DateTime(1980, 1, 1, 0, 0, 0);
            DateTime todate;
            string ret_val;
            try
            {
                // AddSeconds takes a double, so the whole UInt32 range is accepted.
                todate = fromdate.AddSeconds(Seconds);
                ret_val = todate.ToShortDateString();
                // Uses the current culture: short date, three spaces, long time.
                ret_val = ret_val + "   " + todate.ToLongTimeString();
            }
            catch
            {
                // Any failure yields an empty string instead of an exception.
                ret_val = "";
            }

            return ret_val;
        }
        #endregion
    }
}
