/*
 * Reply to a profile update: status, text and a payload holding only the user id, the same shape
 * as RegistrationResponse.
 */
using AKJson;

namespace Misalio
{
	[Serializable]
	public class UserUpdateResponse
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
