/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns the 16-byte digest as hex.
 */
using System.Security.Cryptography;
using System.Text;
using Utils;

namespace Services {
	public class CryptographyService : ICryptographyService {
		public string GetMD5(string data) {
			var hash = MD5.HashData(Encoding.UTF8.GetBytes(data));
			return StringExtensions.ToHexString(hash, hash.Length);
		}
	}
}
