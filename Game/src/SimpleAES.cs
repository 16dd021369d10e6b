using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES (CBC, PKCS7) over UTF-8 strings, Base64 out. Key and IV are fixed, so the same text always
/// encrypts to the same string; the callers rely on that when they encrypt PlayerPrefs key names.
/// </summary>
public class SimpleAES {

	private static readonly byte[] s_Key = SHA256.HashData(Encoding.UTF8.GetBytes("Garden game/local-save/2f9c7e41-5b1d-4a8e-93d6-0c7ab2e5f813"));
	private static readonly byte[] s_IV = MD5.HashData(Encoding.UTF8.GetBytes("Garden game/local-save/iv/6e0d2b97"));

	public string Encrypt(string text) {
		using (Aes aes = CreateAes()) {
			byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
			return Convert.ToBase64String(aes.EncryptCbc(plain, s_IV, PaddingMode.PKCS7));
		}
	}

	public string Decrypt(string encrypted) {
		using (Aes aes = CreateAes()) {
			byte[] cipher = Convert.FromBase64String(encrypted);
			return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, s_IV, PaddingMode.PKCS7));
		}
	}

	private static Aes CreateAes() {
		Aes aes = Aes.Create();
		aes.Key = s_Key;
		return aes;
	}
}
