using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 wrapper for using native .NET md5 functions in Unity
/// </summary>
[NotRenamed]
[NotConverted]
public static class MD5Wrapper
{
	#region Public methods
	/// <summary>
	/// Calculate an MD5 sum of a string.
	/// </summary>
	/// <returns>The MD5 sum string.</returns>
	/// <param name="strToEncrypt">String to encrypt.</param>
	[NotRenamed]
	public static string Md5Sum(string strToEncrypt)
	{
		UTF8Encoding ue = new System.Text.UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);

		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);

		string hashString = string.Empty;	
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Each byte becomes two lower-case hex digits, so 10 becomes "0a". Without PadLeft it
			// would be "a" and shift every later digit.
			hashString += Convert.ToString (hashBytes [i], 16).PadLeft (2, '0');
		}
		
		// MD5 gives 16 bytes, so the string already has 32 characters and this pad leaves it
		// unchanged.
		return hashString.PadLeft(32, '0');
	}
	#endregion
}
