/*
 * Generic reply whose result holds a status, a text message and an untyped payload object.
 */
using AKJson;

namespace Misalio
{
	[Serializable]
	public class DefaultResponse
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
			public object payload;
		}
	}
}
