/*
 * Sign-up reply with status and text; its payload carries only a user id, with no token as the
 * login reply has.
 */
using AKJson;

namespace Misalio
{
	[Serializable]
	public class RegistrationResponse
	{
		[Serializable]
		public Result result;

		[Serializable]
		public class Result
		{
			[Serializable]
			public string status;
			[Serializable]
			public string text;
			[Serializable]
			public Payload payload;

			[Serializable]
			public class Payload
			{
				[Serializable]
				public string userId;
			}
		}
	}
}
