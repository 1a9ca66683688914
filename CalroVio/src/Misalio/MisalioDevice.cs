/*
 * Holds the platform the app runs on as static state. RuntimePlatform reads Undefined (0) until
 * Init sets it, and each later Init call replaces the stored value.
 */
namespace Misalio
{
	public static class MisalioDevice
	{
		public enum PlatformId
		{
			Undefined = 0,
			iOS = 1,
			GooglePlay = 2,
			Amazon = 3,
		}

		public const PlatformId iOS = PlatformId.iOS;
		public const PlatformId GooglePlay = PlatformId.GooglePlay;
		public const PlatformId Amazon = PlatformId.Amazon;


		public static PlatformId RuntimePlatform { get; private set; }

		public static void Init(PlatformId id)
		{
			RuntimePlatform = id;
		}
	}
}
