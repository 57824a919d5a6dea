using System;
using System.Text;

internal struct ABCDStruct
{
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}

namespace PIN_Sentry
{
    /// <summary>
    /// MD5 digest (RFC 1321) computed by the app itself, as the phone has no MD5 of its own
    /// </summary>
    public static class MD5Core
    {
        // bits each step rotates by, four for each round
        static readonly int[] s_iShift = { 7, 12, 17, 22, 5, 9, 14, 20, 4, 11, 16, 23, 6, 10, 15, 21 };

        /// <summary>
        /// digest of the text's UTF-8 bytes as 32 hex digits
        /// </summary>
        public static string GetHashString(string sInput)
        {
            byte[] bInput = Encoding.UTF8.GetBytes(sInput);

            //pad with 0x80 and zeros, then the length in bits, to a whole number of 64-byte blocks
            int iLength = ((bInput.Length + 8) / 64 + 1) * 64;
            byte[] bData = new byte[iLength];
            Array.Copy(bInput, bData, bInput.Length);
            bData[bInput.Length] = 0x80;
            BitConverter.GetBytes((ulong)bInput.Length * 8).CopyTo(bData, iLength - 8);

            ABCDStruct abcd;
            abcd.A = 0x67452301;
            abcd.B = 0xefcdab89;
            abcd.C = 0x98badcfe;
            abcd.D = 0x10325476;
            for (int i = 0; i < iLength; i += 64)
            {
                TransformBlock(ref abcd, bData, i);
            }

            StringBuilder sb = new StringBuilder();
            foreach (uint u in new[] { abcd.A, abcd.B, abcd.C, abcd.D })
            {
                foreach (byte b in BitConverter.GetBytes(u))
                {
                    sb.Append(b.ToString("x2"));
                }
            }
            return sb.ToString();
        }

        static void TransformBlock(ref ABCDStruct abcd, byte[] bData, int iOffset)
        {
            uint a = abcd.A, b = abcd.B, c = abcd.C, d = abcd.D;
            for (int i = 0; i < 64; i++)
            {
                uint f;
                int g;
                if (i < 16)
                {
                    f = (b & c) | (~b & d);
                    g = i;
                }
                else if (i < 32)
                {
                    f = (d & b) | (~d & c);
                    g = (5 * i + 1) % 16;
                }
                else if (i < 48)
                {
                    f = b ^ c ^ d;
                    g = (3 * i + 5) % 16;
                }
                else
                {
                    f = c ^ (b | ~d);
                    g = (7 * i) % 16;
                }
                //the step's constant: the integer part of 2^32 * |sin(i + 1)|
                uint k = (uint)Math.Floor(Math.Abs(Math.Sin(i + 1)) * 4294967296.0);
                uint x = a + f + k + BitConverter.ToUInt32(bData, iOffset + g * 4);
                int s = s_iShift[i / 16 * 4 + i % 4];
                a = d;
                d = c;
                c = b;
                b = b + ((x << s) | (x >> (32 - s)));
            }
            abcd.A += a;
            abcd.B += b;
            abcd.C += c;
            abcd.D += d;
        }
    }
}
