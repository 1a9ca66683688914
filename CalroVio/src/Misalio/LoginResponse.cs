/*
 * Login reply with status and text; its payload holds a user id and token, the same pair of fields
 * that DefaultRequest and UserUpdateRequest send.
 */
using AKJson;

namespace Misalio
{
	[Serializable]
	public class LoginResponse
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
				[Serializable]
				public string token;
			}
		}
	}
}
