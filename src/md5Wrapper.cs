/*
 * Md5Sum hashes the UTF-8 bytes of a string with MD5 and returns lowercase hex. Each of the 16
 * hash bytes is padded to two digits (0x0A becomes "0a"), giving 32 characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

[NotConverted]
[NotRenamed]
public static class MD5Wrapper
{
	[NotRenamed]
	public static string Md5Sum(string strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		
		// hash bytes
		using MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		// Convert the hash bytes to a string (base 16)
		string hashString = "";
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
}
