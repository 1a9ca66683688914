/*
 * Profile update that sends the user id and token alongside the editable fields. Unlike
 * RegistrationRequest it has a country field and no password, and each field carries its own
 * attribute.
 */
using AKJson;

namespace Misalio
{
	[Serializable]
	public class UserUpdateRequest
	{
		[Serializable]
		public string userId;
		[Serializable]
		public string token;
		[Serializable]
		public string email;
		[Serializable]
		public string firstName;
		[Serializable]
		public string lastName;
		[Serializable]
		public string country;
		[Serializable]
		public string address1;
		[Serializable]
		public string address2;
		[Serializable]
		public string city;
		[Serializable]
		public string state;
		[Serializable]
		public string zip;
		[Serializable]
		public string phone;
	}
}
