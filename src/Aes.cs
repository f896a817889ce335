using System;
using System.Text;

/// <summary>
/// AES-256-CBC with PKCS7 padding. Two key sets, one per Type:
/// Default for encrypted requests (JSON.post with the encrypt flag), Simple for the table asset
/// that AssetManager downloads. Encrypted data travels as base64 text.
/// </summary>
public class Aes
{
	public enum Type
	{
		Default,
		Simple,
	}

	// 32-byte keys and 16-byte IVs (ASCII).
	const string DEFAULT_KEY = "k7Qm2Rx9Lw4Tz8Vb3Nc6Hy1Pd5Fs0Ja4";
	const string DEFAULT_IV = "Ge4Wq8Zt1Xk6Bn3M";
	const string SIMPLE_KEY = "s3Df7Gh1Jk5Lz9Xc2Vb6Nm0Qw4Er8Ty1";
	const string SIMPLE_IV = "Ui2Op6As0Dg4Hj8K";

	static System.Security.Cryptography.Aes Create(Type type)
	{
		System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
		aes.Mode = System.Security.Cryptography.CipherMode.CBC;
		aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
		aes.Key = Encoding.ASCII.GetBytes(type == Type.Simple ? SIMPLE_KEY : DEFAULT_KEY);
		aes.IV = Encoding.ASCII.GetBytes(type == Type.Simple ? SIMPLE_IV : DEFAULT_IV);
		return aes;
	}

	/// <summary>Encrypts data with the key set of type.</summary>
	public static bool Encrypt(byte[] data, Type type, out byte[] result)
	{
		try
		{
			using (System.Security.Cryptography.Aes aes = Create(type))
			{
				result = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
			}
			return true;
		}
		catch (Exception)
		{
			result = null;
			return false;
		}
	}

	/// <summary>Decrypts data with the key set of type; false when it is not data encrypted so.</summary>
	public static bool Decrypt(byte[] data, Type type, out byte[] result)
	{
		try
		{
			using (System.Security.Cryptography.Aes aes = Create(type))
			{
				result = aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
			}
			return true;
		}
		catch (Exception)
		{
			result = null;
			return false;
		}
	}
}
