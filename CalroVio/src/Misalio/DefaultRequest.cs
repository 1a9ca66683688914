/*
 * Pairs a user id with its token, both as plain serializable strings.
 */
using AKJson;

namespace Misalio
{
	[Serializable]
	public class DefaultRequest
	{
		[Serializable]
		public string userId;
		[Serializable]
		public string token;
	}
}
