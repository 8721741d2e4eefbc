using System;
using System.Text;

namespace TalleRa.ES_Device_Communication
{
    public partial class MBusHelpClass
    {
        #region Value auswerten

        /// <summary>
        /// Wertet das Datenfeld eines Datensatzes am Pufferanfang nach dem DIF-Datencode aus
        /// und entfernt die gelesenen Bytes aus dem Puffer.
        /// </summary>
        /// <param name="sData">Wert als Text ("" wenn keine Daten)</param>
        /// <param name="dataCode">Datencode aus dem DIF (untere 4 Bit)</param>
        /// <param name="multiplier">Multiplikator aus dem VIF</param>
        /// <param name="time">Zeitpunkt: Datum Typ G (16 Bit) bzw. Datum/Zeit Typ F (32 Bit)</param>
        /// <param name="buffer">EingangsPuffer Struktur</param>
        /// <returns>gibt den angepassten EingangsPuffer zurück</returns>
        public EingangsPuffer Value_Auswerten(ref string sData, byte dataCode, double multiplier, bool time, EingangsPuffer buffer)
        {
            byte[] b = buffer.mabEingangspuffer;
            int length = 0;
            sData = "";

            switch (dataCode)
            {
                // Integer, little endian mit Vorzeichen (binaer ohne)
                case 0x01:
                case 0x02:
                case 0x03:
                case 0x04:
                case 0x06:
                case 0x07:
                    // Codes 1–4 mean 1–4 bytes; code 6 means 6 bytes and code 7 means 8 bytes.
                    length = (dataCode == 0x06) ? 6 : (dataCode == 0x07) ? 8 : dataCode;
                    long value = 0;
                    for (int i = length - 1; i >= 0; i--)
                    {
                        // The loop runs from the last byte to the first, so b[0] ends up as the
                        // low byte. Example: 34 12 becomes 0x1234.
                        value = (value << 8) | b[i];
                    }
                    // Sign extension for lengths below 8 bytes unless mbBinary is 1: subtract
                    // 2^(8·length) when the top bit is set. Example: bytes FF FF give 65535 −
                    // 65536 = −1. With 8 bytes, the long is already signed.
                    if (length < 8 && mbBinary != 1 && (b[length - 1] & 0x80) > 0)
                    {
                        value -= 1L << (length * 8);
                    }

                    if (time && dataCode == 0x02)
                    {
                        // Typ G: Datum
                        sData = (b[0] & 0x1F).ToString("00") + "." + (b[1] & 0x0F).ToString("00") + "." + (2000 + ((b[0] & 0xE0) >> 5) + ((b[1] & 0xF0) >> 1)).ToString("0000");
                    }
                    else if (time && dataCode == 0x04)
                    {
                        // Typ F: Datum und Uhrzeit
                        sData = (b[2] & 0x1F).ToString("00") + "." + (b[3] & 0x0F).ToString("00") + "." + (2000 + ((b[2] & 0xE0) >> 5) + ((b[3] & 0xF0) >> 1)).ToString("0000")
                            + " " + (b[1] & 0x1F).ToString("00") + ":" + (b[0] & 0x3F).ToString("00");
                    }
                    else if (mbBinary == 1 || multiplier == 1)
                    {
                        sData = value.ToString();
                    }
                    else
                    {
                        // Rounding to 9 decimals removes floating-point residue from the
                        // multiplication.
                        sData = Convert.ToString(Math.Round(value * multiplier, 9));
                    }
                    break;

                // 32 Bit Real
                case 0x05:
                    length = 4;
                    sData = Convert.ToString(Math.Round(BitConverter.ToSingle(b, 0) * multiplier, 9));
                    break;

                // BCD, niederwertiges Byte zuerst
                case 0x09:
                case 0x0A:
                case 0x0B:
                case 0x0C:
                case 0x0E:
                    length = (dataCode == 0x0E) ? 6 : dataCode - 0x08;
                    long bcd = 0;
                    for (int i = length - 1; i >= 0; i--)
                    {
                        // The high nibble is the tens digit of each byte. Example: bytes 78 56
                        // give 5678.
                        bcd = bcd * 100 + ((b[i] >> 4) * 10) + (b[i] & 0x0F);
                    }
                    sData = (multiplier == 1) ? bcd.ToString() : Convert.ToString(Math.Round(bcd * multiplier, 9));
                    break;

                // variable Laenge: Laengenbyte, danach ASCII-Zeichen (letztes Zeichen zuerst)
                case 0x0D:
                    // The length is clamped so the read stays inside the buffer. The consumed
                    // length also counts the length byte itself.
                    int lvar = Math.Min((int)b[0], b.Length - 1);
                    StringBuilder text = new StringBuilder();
                    for (int i = lvar; i >= 1; i--)
                    {
                        text.Append((char)b[i]);
                    }
                    sData = text.ToString();
                    length = lvar + 1;
                    break;

                // keine Daten / Selektion zur Auslesung
                default:
                    break;
            }

            // The default case consumes nothing, so the buffer is left unchanged.
            if (length > 0)
            {
                buffer = Speicheranpassung((UInt16)length, buffer);
            }

            return buffer;
        }

        #endregion
    }
}
