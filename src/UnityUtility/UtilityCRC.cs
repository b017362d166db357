/*
 * Computes the reflected CRC-32 (polynomial 0xEDB88320, start value and final XOR all ones) over
 * the first len bytes of a list. The shared lookup table is rebuilt on every call before any byte
 * is processed, so no setup call is needed. len must not exceed the list's count.
 */
using System.Collections.Generic;

namespace UnityUtility
{
    public class UtilityCRC
    {
        public UtilityCRC()
        {

        }
        static ulong[] m_CrcTable = new ulong[256];

        public static ulong CRC(List<byte> buf_lst, int len)
        {
            return UpdateCrc(0xffffffff, buf_lst, len) ^ 0xffffffff;
        }

        static ulong UpdateCrc(ulong crc, List<byte> buf_lst, int len)
        {
            MakeCrcTable();

            ulong c = crc;
            for (int i = 0; i < len; i++)
            {
                // Looks up the entry for the low byte of crc XOR input, then folds in crc shifted
                // right by that byte.
                c = m_CrcTable[(c ^ buf_lst[i]) & 0xff] ^ (c >> 8);
            }
            return c;
        }

        static int MakeCrcTable()
        {
            for (int n = 0; n < 256; n++)
            {
                ulong c = (ulong)n;
                for (int k = 0; k < 8; ++k)
                {
                    if ((c & 1) > 0)
                    {
                        // For each of the 8 bits: shift right, and XOR in the polynomial when the
                        // dropped bit was 1.
                        c = 0xedb88320 ^ (c >> 1);
                    }
                    else
                    {
                        c = c >> 1;
                    }
                }
                m_CrcTable[n] = c;
            }
            return 1;
        }
    }

}
