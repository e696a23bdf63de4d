/*
 * Encrypts and decrypts strings or byte arrays with Rijndael, using the Key and Vector arrays held
 * by the instance. Strings travel as UTF-8 bytes and the ciphertext is Base64 text, so
 * Decrypt(string) accepts only what Encrypt(string) produced. Each byte call builds a fresh
 * RijndaelManaged from the same key and IV, so the same input always gives the same output.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public class SimpleAES
{
    private byte[] Key = new byte[32];
    private byte[] Vector = new byte[16];

    private UTF8Encoding encoder;

    public SimpleAES()
    {
        encoder = new UTF8Encoding();
    }

    public string Encrypt(string unencrypted)
    {
        return Convert.ToBase64String(Encrypt(encoder.GetBytes(unencrypted)));
    }

    public string Decrypt(string encrypted)
    {
        return encoder.GetString(Decrypt(Convert.FromBase64String(encrypted)));
    }

    public byte[] Encrypt(byte[] buffer)
    {
        byte[] encryptedBytes;
        using (RijndaelManaged rm = new RijndaelManaged())
        {
            rm.Key = Key;
            rm.IV = Vector;
            ICryptoTransform encryptor = rm.CreateEncryptor(rm.Key, rm.IV);
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    using (BinaryWriter swEncrypt = new BinaryWriter(csEncrypt))
                    {
                        // Disposing the writer also closes the CryptoStream, which writes the
                        // final padded block into the memory stream.
                        swEncrypt.Write(buffer);
                    }
                    // ToArray is read only after that close; reading it earlier would drop the
                    // last block.
                    encryptedBytes = msEncrypt.ToArray();
                }
            }
        }

        return encryptedBytes;
    }

    public byte[] Decrypt(byte[] buffer)
    {
        byte[] decryptedBytes;

        using (RijndaelManaged rm = new RijndaelManaged())
        {
            rm.Key = Key;
            rm.IV = Vector;
            ICryptoTransform decryptor = rm.CreateDecryptor(rm.Key, rm.IV);
            using (MemoryStream msDecrypt = new MemoryStream(buffer))
            {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    using (BinaryReader srDecrypt = new BinaryReader(csDecrypt))
                    {
                        // The ciphertext length is an upper bound on the plaintext, since padding
                        // only adds bytes, so ReadBytes stops at the real end and returns the
                        // shorter array.
                        decryptedBytes = srDecrypt.ReadBytes(buffer.Length);
                    }
                }
            }
        }

        return decryptedBytes;
    }
}
