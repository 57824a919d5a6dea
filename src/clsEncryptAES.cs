/*
 * Encrypts and decrypts text with AES under a key derived from a password and salt, and exchanges
 * the ciphertext as Base64. Both methods derive the key and IV in the same way, so a string from
 * Encrypt only decrypts back when Decrypt gets the same password and salt.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PIN_Sentry
{
    class clsEncryptAES
    {
        public string Encrypt(string sInput, string sPassword, string sSalt)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(sInput);
            byte[] salt = System.Text.Encoding.UTF8.GetBytes(sSalt);

            System.Security.Cryptography.AesManaged aes = new System.Security.Cryptography.AesManaged();
            System.Security.Cryptography.Rfc2898DeriveBytes rfc = new System.Security.Cryptography.Rfc2898DeriveBytes(sPassword, salt);

            // Takes the largest size in the first legal range for each, which for AES gives a
            // 128-bit block and a 256-bit key.
            aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
            aes.KeySize = aes.LegalKeySizes[0].MaxSize;
            // The key and IV are drawn one after the other from the same derivation stream: first
            // 32 key bytes, then the next 16 bytes as the IV. Decrypt must draw them in the same
            // order to rebuild the same values.
            aes.Key = rfc.GetBytes(aes.KeySize / 8);
            aes.IV = rfc.GetBytes(aes.BlockSize / 8);

            System.Security.Cryptography.ICryptoTransform encryptTransf = aes.CreateEncryptor();
            
            System.IO.MemoryStream encryptStream = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream encryptor = new System.Security.Cryptography.CryptoStream(encryptStream, encryptTransf, System.Security.Cryptography.CryptoStreamMode.Write);

            encryptor.Write(bytes, 0, bytes.Length);
            encryptor.Flush();
            // Closing the CryptoStream writes the final padded block, so the memory stream is only
            // read after this.
            encryptor.Close();

            byte[] encryptBytes = encryptStream.ToArray();

            string encryptStr = Convert.ToBase64String(encryptBytes);

            return encryptStr;
        }

        public string Decrypt(string base64Input, string sPassword, string sSalt)
        {
            // Throws FormatException if the input is not valid Base64.
            byte[] encryptBytes = Convert.FromBase64String(base64Input);
            byte[] salt = System.Text.Encoding.UTF8.GetBytes(sSalt);

            System.Security.Cryptography.AesManaged aes = new System.Security.Cryptography.AesManaged();
            System.Security.Cryptography.Rfc2898DeriveBytes rfc = new System.Security.Cryptography.Rfc2898DeriveBytes(sPassword, salt);

            aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
            aes.KeySize = aes.LegalKeySizes[0].MaxSize;
            aes.Key = rfc.GetBytes(aes.KeySize / 8);
            aes.IV = rfc.GetBytes(aes.BlockSize / 8);

            System.Security.Cryptography.ICryptoTransform decryptTransf = aes.CreateDecryptor();

            System.IO.MemoryStream decryptStream = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream decryptor = new System.Security.Cryptography.CryptoStream(decryptStream, decryptTransf, System.Security.Cryptography.CryptoStreamMode.Write);

            decryptor.Write(encryptBytes, 0, encryptBytes.Length);
            decryptor.Flush();
            // Close processes the last block and strips the padding; with the wrong password or
            // salt this typically throws instead of returning text.
            decryptor.Close();

            byte[] decryptBytes = decryptStream.ToArray();

            string decryptStr = System.Text.Encoding.UTF8.GetString(decryptBytes, 0, decryptBytes.Length);

            return decryptStr;
        }
    }
}
