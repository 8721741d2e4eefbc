using System;
using System.IO.Ports;
using TalleRa.Translation;



namespace TalleRa.PeripheralCom.LandisGyr
{
    /// <summary>
    /// COMMAND_OK is member 0, so an uninitialised LandisGyr_ERROR reads as success, not as an
    /// error.
    /// </summary>
    public enum LandisGyr_ERROR
    {
        COMMAND_OK,
        SYNTAXFEHLER,
        TELEGRAMM_NOT_DEFINED,
        PSEUDOHEX_ZIFFER_ERWARTET,
        CHAR_ZEICHEN_ERWARTET,
        ENDEERKENNUNG_ERWARTET,
        LF_ERWARTET,
        CR_ERWARTET,
        CR_LF_ERWARTET,
        WEITERE_PARAMETER_ERWARTET,
        STRING_ERWARTET,
        IN_IN_Pb_NICHT_ZULAESSIG,
        NOT_DEFINED,
        PAUSE_ZWISCHEN_DEN_ZEICHEN_ZU_LANG,
        VORSPANN_ZU_LANG,
        IN_Nb_NICHT_ZULAESSIG,
        /// <summary>
        /// TIMEOUT is 16, WORKING 17 and COMMAND_NOT_WORKED 18, so a check for anything other than
        /// COMMAND_OK also treats a command still WORKING as failed.
        /// </summary>
        TIMEOUT,
        WORKING,
        COMMAND_NOT_WORKED
    }

    /// <summary>
    /// DEFAULT is 0 and is the value of an unset message type.
    /// </summary>
    public enum SIMULATED_MESSAGE_TYPE
    {

        /// Normal
        DEFAULT,

        /// Informations über Systemzustände
        INFO,

        /// zeitlich begrenzte Timer-Meldungen
        TIMER,

        /// Von der Basiseinheit erzeugte Ergebnismeldung
        RESULT,

        /// von der Basiseinheit erzeugte Fehlermeldung
        ERROR,

        // Fehler nach Timeouts
        TELEGRAMM_ERROR
    }

    //----------------------------------------------------------------------------------------
    //'   Enum der verschiedenen Status des Norm-US-Flowtest.
    public enum States_US_Flowtest
    {

        // Funktions Codierung in der Status-Variablen des Norm-US-Flowtest

        /// Status Hinweis angezeigt
        STATUS_HINWEIS,

        /// Status Meldung für Angabe Durchfluß QN oder Charakt.kennlinien angezeigt
        STATUS_MELDUNGEN,

        /// Ermitteln des Status des U-Flowtest
        STATUS_ERMITTELN,

        /// Eichsiegel setzen
        EICHSIEGEL_SETZEN,

        /// Testmode aktivieren
        ACTIVATE_TESTMODE,

        /// Uhrzeit für Testdurchgang setzen
        UHRZEIT_SETZEN,

        /// Datum für Testdurchgang setzen
        DATUM_SETZEN,

        /// Gerät is bereit für den Prüfbetrieb 
        PRUEFBETRIEB_BEREIT,

        /// Prüfbetrieb am Gerät starten
        PRUEFBETRIEB_STARTEN,

        /// Prüfbetrieb läuft
        PRUEFBETRIEB_LAEUFT,

        /// Prüfbetrieb ist beendet
        PRUEFBETRIEB_BEENDEN,

        /// Ergebnisse des Testdurchgangs im PC anzeigen
        ERGEBNISSE_AUSLESEN,

        /// Gerät in Normal-Betriebs-Modus versetzen
        GERAET_NACH_NORMALBETRIEB,

        /// Durchflußmengentest beendet
        BENCH_TEST_FINISH,
    }

    //----------------------------------------------------------------------------------------
    //'   Enum der verschiedenen Status des Simulierten-Volumen-Flowtest
    public enum States_US_Simuliertes_Volumen  
    {
        /// <summary>
        /// Members are numbered implicitly from 0 in declaration order, so inserting or reordering
        /// a state renumbers every later state.
        /// </summary>
        GERAET_NORMALBETRIEB_SETZEN_1,
        STATUS_ERMITTELN_START,
        GERAET_NACH_EICHBETRIEB_SETZEN_1,
        STATUS_ERMITTELN_1,
        DURCHFLUSS_SIMULIEREN_STOPPEN,
        DURCHFLUSS_SIMULIEREN,
        GERAET_NORMALBETRIEB_SETZEN_2,
        STATUS_ERMITTELN_2,
        START_TIMER,
        KUER_DATEN_AUSLESEN,
        GERAET_NACH_EICHBETRIEB_SETZEN_2,
        STATUS_ERMITTELN_3,
        QSIMULATION_BEENDEN,
        STOP_TIMER,
        EICHSIEGEL_SETZEN,
        STATUS_ERMITTELN_4,
        GERAET_NORMALBETRIEB_SETZEN_3,
        STATUS_ERMITTELN_5,
        /// <summary>
        /// PRUEFUNG_ENDE is 18; STATUS_ERMITTELN_INTERN is pinned to 999, so it stays clear of this
        /// sequence when states are added.
        /// </summary>
        PRUEFUNG_ENDE,

        /// Ermitteln des Status des StatusDurchflußsimulation für internen Gebrauch - NICHT an den PC senden
        STATUS_ERMITTELN_INTERN = 999
    }

    public enum US_LG_BENCH_TEST_MODE
    {
        /// <summary>
        /// UNDEFINED is 0, so a mode that was never assigned reads as UNDEFINED.
        /// </summary>
        UNDEFINED,
        FLOW_BENCHTEST,
        VOLUME_BENCHTEST,
        DEVICE_TO_NORMAL_MODE,
        CHECK_MODE_READY
    }




}
