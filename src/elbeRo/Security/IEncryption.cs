/*
 * Encrypts text with a secret, and TryDecrypt reports through a bool whether decryption worked.
 */
namespace elbeRo.Security
{
	public interface IEncryption
	{
		string	Encrypt(string plainText, string secret);
		bool	TryDecrypt(string cipherText, string secret, out string plainText);
	}
}
