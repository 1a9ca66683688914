/*
 * Login credentials: an email and a password, both plain strings.
 */
using AKJson;

namespace Misalio
{
	[Serializable]
	public class LoginRequest
	{
		[Serializable]
		public string email;
		[Serializable]
		public string password;
	}
}
