using System;
using System.Security.Cryptography;
using System.Text;

public sealed class MD5HashManager
{
    /// <summary>
    /// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters. "x2" pads each byte to
    /// two digits, so byte 10 becomes "0a". Null input throws.
    /// </summary>
    public static string GetMd5Hash(string input)
    {
        MD5 md5Hash = MD5.Create();
        // Convert the input string to a byte array and compute the hash.
        byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < data.Length; i++)
        {
            sBuilder.Append(data[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }
}
