/*
 * Converts between byte arrays and Base64 text. Decoding turns the Base64 string back into bytes
 * and reads them as text in the given encoding, or UTF-8 when none is passed.
 */
using UnityEngine;

using System;
using System.Text;

class EncodingHeler
{
    /// <summary>
    /// Base64 형식으로 Encoding
    /// </summary>
    public static string Base64Encoding(byte[] EncodingText, Encoding oEncoding = null)
    {
        if (oEncoding == null)
            oEncoding = Encoding.UTF8;

        return Convert.ToBase64String(EncodingText);
    }

    /// <summary>
    /// Base64 형식으로 Decoding
    /// </summary>
    public static string Base64Decoding(string DecodingText, Encoding oEncoding = null)
    {
        if (oEncoding == null)
            oEncoding = Encoding.UTF8;

        // Convert.FromBase64String throws FormatException when the text is not valid Base64.
        byte[] oByte = Convert.FromBase64String(DecodingText);
        return oEncoding.GetString(oByte);
    }
}
