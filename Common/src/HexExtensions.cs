/*
 * Converts between bytes and uppercase hexadecimal text. A 256-entry table, built once, holds the
 * two hex characters of each byte value packed into one uint, so encoding needs no per-byte string
 * formatting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class HexExtensions
    {
        private static readonly uint[] _lookup32 = CreateLookup32();

        private static uint[] CreateLookup32()
        {
            var result = new uint[256];
            for (int i = 0; i < 256; i++)
            {
                string s = i.ToString("X2");
                // The low 16 bits hold the first character and the high 16 bits the second, so
                // 0xAB stores 'A' + ('B' << 16).
                result[i] = ((uint)s[0]) + ((uint)s[1] << 16);
            }
            return result;
        }

        public static string ByteToHex(this byte b)
        {
            var lookup32 = _lookup32;
            var result = new char[2];
            uint val = lookup32[b];
            result[0] = (char)val;
            result[1] = (char)(val >> 16);
            return new string(result);
        }

        public static string BytesToHex(this byte[] bytes)
        {
            var lookup32 = _lookup32;
            var result = new char[bytes.Length * 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                var val = lookup32[bytes[i]];
                result[2 * i] = (char)val;
                result[2 * i + 1] = (char)(val >> 16);
            }
            return new string(result);
        }

        public static IEnumerable<byte> HexToByteEnumerable(this string hex)
        {
            int startIndex = 0;
            int byteCount = 2;

            // Lazy: each even index starts a two-character pair, so "0A1F" yields 0x0A and 0x1F.
            // An odd-length string throws only when the last pair is enumerated.
            return Enumerable.Range(startIndex,hex.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hex.Substring(x, byteCount), 16));

        }

        public static int HexToInteger(this string hex)
        {
            // Accepts no "0x" prefix. Eight digits with the top bit set, such as "FFFFFFFF", parse
            // to a negative value (-1).
            return int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
        }

        public static byte[] HexToBinary(this byte[] hexBytes)
        {
            // The input bytes are hex text, and each two characters give one output byte.
            string hex =  System.Text.Encoding.Default.GetString(hexBytes);
            byte[] bytes = new byte[hexBytes.Length / 2];
            for (int index = 0; index < hexBytes.Length; index += 2)
                bytes[index / 2] = Convert.ToByte(hex.Substring(index, 2), 16);

            return bytes;
        }
    }
}
