/*
 * Sign-up data: credentials, name, postal address, phone and a secret string. All of these are
 * settable string properties under one class-level serializable attribute.
 */
using AKJson;

namespace Misalio
{
	[Serializable(SerializableModes.LowerCaseFirst)]
	public class RegistrationRequest
	{
		public string email { get; set; }
		public string password { get; set; }
		public string firstName { get; set; }
		public string lastName { get; set; }
		public string address1 { get; set; }
		public string address2 { get; set; }
		public string city { get; set; }
		public string state { get; set; }
		public string zip { get; set; }
		public string phone { get; set; }
		public string secret { get; set; }
	}
}
