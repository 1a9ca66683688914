/*
 * Token check reply: status and text plus a payload whose one member is a bool named valid.
 */
using AKJson;

namespace Misalio
{
	[Serializable]
	public class ValidateTokenResponse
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
				public bool valid;
			}
		}
	}
}
