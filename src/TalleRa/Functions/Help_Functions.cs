using System;

namespace TalleRa.Functions
{
    /// <summary>
    /// Hilfsfunktionen fuer die Geraeteklassen
    /// </summary>
    public class Help_Functions
    {
        // Polynom der wireless M-Bus CRC-16 (EN 13757): x^16 + x^13 + x^12 + x^11 + x^10 + x^8 + x^6 + x^5 + x^2 + 1
        private const ushort CRC_POLYNOM = 0x3D65;

        /// <summary>
        /// Ein Byte in die CRC einrechnen (MSB zuerst, ohne Abschluss-XOR: der Aufrufer startet mit 0 und invertiert am Ende)
        /// </summary>
        public void UpdateCRC(byte data, ref ushort crc)
        {
            // Places the byte in the high half so the loop takes its bits MSB first.
            crc ^= (ushort)(data << 8);
            for (int i = 0; i < 8; i++)
            {
                // A set top bit is shifted out as the x^16 term, so the polynomial is subtracted.
                if ((crc & 0x8000) != 0)
                {
                    crc = (ushort)((crc << 1) ^ CRC_POLYNOM);
                }
                else
                {
                    crc = (ushort)(crc << 1);
                }
            }
        }
    }
}
