/*
 * Describes the contract for signing in with Apple. Callers check IsAvailable, then call
 * SignInAsync to get an AppleAccount holding the user's identity, token and name data. They can
 * later pass its UserId to GetCredentialStateAsync to learn whether that sign-in is still
 * authorized.
 */
using System.Threading.Tasks;

namespace Services
{
	public interface IAppleSignInService
	{
		bool IsAvailable { get; }

		Task<AppleSignInCredentialState> GetCredentialStateAsync(string userId);

		Task<AppleAccount> SignInAsync();
	}


	public class AppleAccount
	{
		public string UserId { get; }
		public string Token { get; }
		public string Email { get; }
		public string FamilyName { get; }
		public string GivenName { get; }
		public string RealUserStatus { get; }

		/// <summary>
		/// Every value is stored exactly as given, with no checks.
		/// </summary>
		public AppleAccount(string userId, string token, string email, string familyName, string givenName, string realUserStatus)
		{
			UserId = userId;
			Token = token;
			Email = email;
			FamilyName = familyName;
			GivenName = givenName;
			RealUserStatus = realUserStatus;
		}

		public override string ToString()
		{
			return $"{nameof(AppleAccount)}({UserId}, {Token}, {Email}, {FamilyName}, {GivenName}, {RealUserStatus})";
		}
	}

	public enum AppleSignInCredentialState
	{
		Authorized,
		Revoked,
		NotFound,
		Unknown
	}
}
