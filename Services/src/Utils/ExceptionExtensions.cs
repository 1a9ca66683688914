/*
 * Walks exception chains through InnerException, both to choose a message for display and to
 * detect failures caused by no network, using known message texts.
 */
using System;

namespace Utils {
	public static class ExceptionExtensions {
		/// <summary>
		/// Returns the innermost message unless a known text is met first: the not-signed-in text
		/// gives null, and the send-request text stops the walk there. A null exception gives null.
		/// </summary>
		public static string ExtractMessage(this Exception self) {
			string message = null;

			while (self != null) {
				message = self.Message;

				switch (message) {
					case "The client attempted to connect to the service but the user is not signed in.":
						return null;

					case "An error occurred while sending the request":
						return self.Message;

					default:
						self = self.InnerException;
						break;
				}
			}

			return message;
		}

		public static bool IsNoInternetConnection(this Exception self) {
			while (self != null) {
				if (self.Message.IsNoInternetConnection()) {
					return true;
				}

				self = self.InnerException;
			}

			return false;
		}

		/// <summary>
		/// The first three texts are substring checks, while the last two must match the whole
		/// message exactly.
		/// </summary>
		public static bool IsNoInternetConnection(this string self) {
			if (self == null) return false;

			if (self.Contains("The Internet connection appears to be offline.")) {
				return true;
			}

			if (self.Contains("kCFErrorDomainCFNetwork")) {
				return true;
			}
			
			if (self.Contains("No address associated with hostname")) {
				return true;
			}

			switch (self) {
				case "No such host is known":
				case "An error occurred while sending the request":
					return true;

				default:
					return false;
			}
		}
	}
}
