using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// One-way encoding of a password before it is sent to the server: SHA-256 of the UTF-8 text as
/// lower-case hex.
/// </summary>
public static class scr_PasswordEnc {

	public static string GetEncPassword(string password) {
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}
}
