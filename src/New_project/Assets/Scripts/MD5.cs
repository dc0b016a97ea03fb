/*
 * Returns the MD5 hash of a string's UTF-8 bytes as 32 uppercase hex characters, with
 * BitConverter's dashes removed.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class MD5
{
    public static string GetMd5Hash(string context)
    {
        byte[] bs = System.Text.Encoding.UTF8.GetBytes(context);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] t = md5.ComputeHash(bs);
        string t2 = BitConverter.ToString(t);
        t2 = t2.Replace("-", "");
        return t2;
    }
}
