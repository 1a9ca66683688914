/*
 * Apple sign-in that is never available. IsAvailable stays false, sign-in yields a null account,
 * and credential queries throw NotSupportedException.
 */
using System;
using System.Threading.Tasks;

namespace Services
{
	public class EmptyAppleSignInService : IAppleSignInService
	{
		public bool IsAvailable { get; }

		public Task<AppleSignInCredentialState> GetCredentialStateAsync(string userId)
		{
			throw new NotSupportedException();
		}

		public Task<AppleAccount> SignInAsync()
		{
			return Task.FromResult(default(AppleAccount));
		}
	}
}
