/*
 * Decrypts whole images in memory with one fixed 8-byte key and IV, and builds and disposes a new
 * DES decryptor on every call.
 */
using System.Security.Cryptography;

namespace Common
{
    /// <summary>
    /// Decrypts the DES-encrypted firmware, ATtiny and external-flash images (CBC, PKCS7 padding).
    /// </summary>
    public static class Encrypt
    {
        public static readonly byte[] Key = { 0x72, 0x79, 0x59, 0x00, 0x6B, 0x0A, 0x25, 0x1D };

        public static readonly byte[] IV = { 0x13, 0x57, 0x9B, 0xDF, 0x02, 0x46, 0x8A, 0xCE };

        public static byte[] DecryptDESByteArray(byte[] encryptedBytes)
        {
            using (DES des = DES.Create())
            using (ICryptoTransform decryptor = des.CreateDecryptor(Key, IV))
            {
                // Decrypts the whole input in one step and strips the padding. Input that is not a
                // multiple of 8 bytes, or that has bad padding, throws.
                return decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
            }
        }
    }
}
