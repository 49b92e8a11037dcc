/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, using a key derived with
 * Rfc2898DeriveBytes from the device's unique identifier. Create turns UTF-8 text into zero-padded
 * ciphertext and returns it as Base64. Reveal reverses this, so text from Create only comes back
 * on a device with the same identifier.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public class Pengekodan
{

    private Keys keys;

    public Pengekodan()
    {

        string id = SystemInfo.deviceUniqueIdentifier;
        keys = new Keys(id);

    }
    public string Create(string input)
    {

        byte[] bytesToEncode = Encoding.UTF8.GetBytes(input);

        // Derives a 32-byte key, the 256 bits of 256 / 8, with the default iteration count; Reveal
        // must derive it the same way.
        byte[] key = new Rfc2898DeriveBytes(keys.word, Encoding.ASCII.GetBytes(keys.salt)).GetBytes(256 / 8);

        // Zero padding fills the last 16-byte block with zeros, so 20 input bytes become 32.
        var rm = new RijndaelManaged
        {
            Mode = CipherMode.CBC,
            Padding = PaddingMode.Zeros
        };

        var encryptor = rm.CreateEncryptor(key, Encoding.ASCII.GetBytes(keys.vector));

        byte[] result;

        using (var ms = new MemoryStream())
        {

            using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
            {

                cs.Write(bytesToEncode, 0, bytesToEncode.Length);
                cs.FlushFinalBlock();

                // The array is read after FlushFinalBlock so that the final padded block is
                // included.
                result = ms.ToArray();

                cs.Close();
            }

            ms.Close();

        }

        return Convert.ToBase64String(result);

    }
    public string Reveal(string input)
    {
        byte[] bytesToDecode = Convert.FromBase64String(input);

        byte[] key = new Rfc2898DeriveBytes(keys.word, Encoding.ASCII.GetBytes(keys.salt)).GetBytes(256 / 8);

        // No padding is removed on decrypt; TrimEnd strips the zero bytes instead, which also
        // strips any zeros the original text ended with.
        var rm = new RijndaelManaged
        {
            Mode = CipherMode.CBC,
            Padding = PaddingMode.None
        };

        var decryptor = rm.CreateDecryptor(key, Encoding.ASCII.GetBytes(keys.vector));

        var ms = new MemoryStream(bytesToDecode);
        var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);


        var decryptedBytes = new byte[bytesToDecode.Length];

        var decryptedByteCount = cs.Read(decryptedBytes, 0, decryptedBytes.Length);

        ms.Close();
        cs.Close();



        return Encoding.UTF8.GetString(decryptedBytes, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
    }

}
