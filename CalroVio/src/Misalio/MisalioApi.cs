/*
 * A static client for the server's HTTP API: each call builds a URL on Host, sends a request
 * through CreateHttp's shared HttpClient, and decodes the body with AKJson.Json. Every JSON call
 * first decodes the body as DefaultResponse and fails on any result.status but "success", then
 * decodes the same text again as the typed response. Post and GetAsync also follow 301 redirects
 * and reject other non-200 codes; the direct GET calls and GetServerTime never check the HTTP
 * status. _key and _sid_afk throw for any platform but the three listed, so MisalioDevice must
 * report one first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;
using Misalio.Core.Models;
using AKJson;
using Services;
using Misalio.Misalio.Model.Requests;
using Utils;

namespace Misalio
{
	public static class MisalioApi
	{
		readonly static Logger Log = CalroVioLoggerBuilder.Get();

		public const string misalio_com = "misalio.com";

		const string bririmex_com = "bririmex.com";

		/// <summary>
		/// Mutable and read on every call: changing it moves all later requests, and
		/// ApplyAuthForStage compares it with the second host constant.
		/// </summary>
		public static string Host = misalio_com;

		/// <summary>
		/// Query fragment sent with register, update, OAuth and submit calls. Throws unless
		/// MisalioDevice.Init set a known platform first.
		/// </summary>
		static string _sid_afk
		{
			get
			{
				switch (MisalioDevice.RuntimePlatform)
				{
					case MisalioDevice.PlatformId.iOS: return "afk=307";
					case MisalioDevice.PlatformId.GooglePlay: return "afk=67";
					case MisalioDevice.PlatformId.Amazon: return "afk=17747";
					default: throw new System.NotImplementedException();
				}
			}
		}

		/// <summary>
		/// The platform's key query pair, used only by GetBookInfo and GetFullPriceSell; like
		/// _sid_afk it throws NotImplementedException for any other platform.
		/// </summary>
		static string _key
		{
			get
			{
				switch (MisalioDevice.RuntimePlatform)
				{
					case MisalioDevice.PlatformId.iOS: return "key=YOUR_IOS_API_KEY";
					case MisalioDevice.PlatformId.GooglePlay: return "key=YOUR_GOOGLE_PLAY_API_KEY";
					case MisalioDevice.PlatformId.Amazon: return "key=YOUR_AMAZON_API_KEY";
					default: throw new System.NotImplementedException();
				}
			}
		}

		public const int MaxBooks = 100;

		static bool _initialized = false;
		static void Initialize()
		{
			if (_initialized) return;
			_initialized = true;
		}

		public static string GetApiEdition(EditionTypes edition)
		{
			return "default";
		}

		public static string GetApiCondition(ConditionTypes condition)
		{
			switch (condition)
			{
				case ConditionTypes.Acceptable: return "acceptable";
				case ConditionTypes.Good: return "good";
				case ConditionTypes.New: return "new";
				// An unlisted condition gives null, which the GetFullPriceSell URL interpolates as
				// an empty condition= value.
				default: return null;
			}
		}

		/// <summary>
		/// Created once on first use and shared by every request; nothing here disposes it.
		/// </summary>
		static HttpClient _http;

		/// <summary>
		/// Builds a fresh request message per call with the host's Authorization applied, and
		/// returns a wrapper round the shared client through which the caller must send that
		/// message.
		/// </summary>
		static HttpClientWrapperNoDispose CreateHttp(HttpMethod method, string url, out HttpRequestMessage message)
		{
			Initialize();
			if (_http == null) _http = new HttpClient();
			message = new HttpRequestMessage(method, url);
			ApplyAuthForStage(message);
			return new HttpClientWrapperNoDispose(_http);
		}

		static void ApplyAuthForStage(HttpRequestMessage message)
		{
			// Only when Host equals the second host constant does every request carry a Basic
			// Authorization header; with the default Host none is added.
			if (Host == bririmex_com)
			{
				message.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", "YOUR_STAGING_BASIC_AUTH");
			}
		}

		class HttpClientWrapperNoDispose : IDisposable
		{
			readonly HttpClient _http;

			public HttpClientWrapperNoDispose(HttpClient http)
			{
				_http = http;
			}

			/// <summary>
			/// Does nothing, so the using blocks round each call leave the shared client open for
			/// the next request.
			/// </summary>
			public void Dispose()
			{
			}

			internal Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
			{
				return _http.SendAsync(request);
			}
		}

		/// <summary>
		/// The HTTP status is not checked here. Any body whose result.status is not "success"
		/// becomes a MisalioServiceException carrying the ISBN.
		/// </summary>
		public static async Task<BookInfoResponse.Result> GetBookInfo(string isbn, int level, bool noTrack, bool firstInCart)
		{
			string noTrackUrlData = noTrack ? "&noTrack=1" : "";
			string cartstateUrlData = firstInCart ? "&cartstate=1" : "";
			// For isbn X, level 2, noTrack true and firstInCart false the path and query are
			// /api/price/sell/X?{key pair}&full=1&level=2&noTrack=1.
			string url = $"https://{Host}/api/price/sell/{isbn}?{_key}&full=1&level={level}{noTrackUrlData}{cartstateUrlData}";
			Log.Info(url);

			HttpRequestMessage message;
			using (var http = CreateHttp(HttpMethod.Get, url, out message))
			using (var response = await http.SendAsync(message))
			{
				var responseText = await response.Content.ReadAsStringAsync();
				Log.Info(responseText);
				// A body that is not JSON makes Decode throw before this check; since Json skips
				// unknown keys, the probe reads result.status and result.text from any response
				// shape.
				var errorProbe = Json.Decode<DefaultResponse>(responseText);
				if (errorProbe.result.status != "success")
				{
					throw new MisalioServiceException(isbn, errorProbe.result.text ?? "");
				}
				var result = Json.Decode<BookInfoResponse>(responseText);
				return result.result;
			}
		}

		public static async Task<FullPriceSellResponse.Result> GetFullPriceSell(string isbn, int count, ConditionTypes condition, bool firstInCart)
		{
			// noTrack=1 goes on every call here, unlike GetBookInfo, where the caller chooses.
			int noTrack = 1;
			string noTrackUrlData = noTrack != 0 ? "&noTrack=1" : "";
			string apiCondition = GetApiCondition(condition);
			string cartstateUrlData = firstInCart ? "&cartstate=1" : "";
			// A count of 3 with ConditionTypes.New gives &count=3&condition=new.
			string url = $"https://{Host}/api/full/price/sell/{isbn}?{_key}&full=1&count={count}&condition={apiCondition}{noTrackUrlData}{cartstateUrlData}";
			Log.Info(url);

			HttpRequestMessage message;
			using (var http = CreateHttp(HttpMethod.Get, url, out message))
			using (var response = await http.SendAsync(message))
			{
				var responseText = await response.Content.ReadAsStringAsync();
				Log.Info(responseText);
				var errorProbe = Json.Decode<DefaultResponse>(responseText);
				if (errorProbe.result.status != "success")
				{
					throw new MisalioServiceException(isbn, errorProbe.result.text ?? "");
				}
				var result = Json.Decode<FullPriceSellResponse>(responseText);
				return result.result;
			}
		}

		private static async Task<TResponse> Post<TRequested, TResponse>(string url, TRequested request)
			where TResponse : class
		{
			return await Post<TRequested, TResponse>(url, request, 0);
		}

		private static async Task<TResponse> Post<TRequested, TResponse>(string url, TRequested request, int redirectCounter)
			where TResponse : class
		{
			Log.Info(url);
			// The count rises by one per 301 followed, so four redirects are followed and the call
			// after a fifth throws at count 5.
			if (redirectCounter >= 5)
			{
				throw new Exception($"Too Many Redirects ({redirectCounter})");
			}

			HttpRequestMessage message;
			using (var http = CreateHttp(HttpMethod.Post, url, out message))
			{
				// The request is encoded again on each redirect hop, and StringContent sends it as
				// UTF-8 text/plain, not with a JSON content type.
				string json = Json.Encode(request);
				message.Content = new StringContent(json);
				using (var response = await http.SendAsync(message))
				{
					// Only 301 Moved is followed, to the Location header; any other 3xx falls to
					// the next check and throws.
					if (response.StatusCode == HttpStatusCode.Moved)
					{
						return await Post<TRequested, TResponse>(response.Headers.Location.ToString(), request, redirectCounter + 1);
					}

					if (response.StatusCode != HttpStatusCode.OK)
					{
						// The message is the reason phrase and code, e.g. "Not Found - 404".
						throw new Exception(response.ReasonPhrase + " - " + ((int)response.StatusCode));
					}

					var value = await response.Content.ReadAsStringAsync();
					var errorProbe = Json.Decode<DefaultResponse>(value);
					if (errorProbe.result.status != "success")
					{
						throw new Exception(errorProbe.result.text ?? "");
					}
					return Json.Decode<TResponse>(value);
				}
			}
		}

		private static async Task<TResponse> GetAsync<TResponse>(string url, int redirectCounter = 0)
			where TResponse : class
		{
			// Logs only the part before '?', keeping the query, which for the orders call holds
			// userId and token, out of the log.
			Log.Info(url.Split('?')[0]);
			if (redirectCounter >= 5)
			{
				throw new Exception($"Too Many Redirects ({redirectCounter})");
			}

			HttpRequestMessage message;
			using (var http = CreateHttp(HttpMethod.Get, url, out message))
			using (var response = await http.SendAsync(message))
			{
				if (response.StatusCode == HttpStatusCode.Moved)
				{
					return await GetAsync<TResponse>(response.Headers.Location.ToString(), redirectCounter + 1);
				}

				if (response.StatusCode != HttpStatusCode.OK)
				{
					throw new Exception(response.ReasonPhrase + " - " + ((int)response.StatusCode));
				}

				var value = await response.Content.ReadAsStringAsync();
				Log.Info(value);
				var errorProbe = Json.Decode<DefaultResponse>(value);
				if (errorProbe.result.status != "success")
				{
					throw new Exception(errorProbe.result.text ?? "");
				}
				return Json.Decode<TResponse>(value);
			}
		}

		public static async Task DeleteAccount(Session session)
		{
			var response = await Post<DefaultRequest, DefaultResponse>("https://" + Host + "/api/user/delete", new DefaultRequest()
			{
				userId = session.userId,
				token = session.token,
			});
			// Post has already thrown for a probe status other than "success"; this check reads
			// the status again from the typed response.
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text);
			}
		}

		/// <summary>
		/// Returns the login payload; a non-success status throws with the server's text.
		/// </summary>
		public static async Task<LoginResponse.Result.Payload> Login(string email, string password)
		{
			var response = await Post<LoginRequest, LoginResponse>("https://" + Host + "/api/user/authorize/app", new LoginRequest()
			{
				email = email,
				password = password,
			});
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text);
			}
			return response.result.payload;
		}

		public static async Task Register(string email, string password, string market_ref)
		{
			// The secret is the server's UTC calendar day, formatted year-month-day and passed
			// through GetMD5; the day comes from the server's Date header unless that header is
			// missing.
			var secret = (await GetServerTime()).ToUniversalTime().ToString("yyyy-MM-dd").GetMD5();
			var response = await Post<RegistrationRequest, RegistrationResponse>("https://" + Host + "/api/user/register?" + _sid_afk + MarketRefUrlData(market_ref), new RegistrationRequest()
			{
				email = email,
				password = password,
				secret = secret,
			});
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text ?? "");
			}
		}

		public static async Task Register(string email, string password, string firstName, string lastName, string address1, string address2, string city, string state, string zip, string phone, string market_ref)
		{
			// Here the day text is joined with zip and phone before GetMD5, so a null zip or phone
			// adds nothing to it.
			var secret = (await GetServerTime()).ToUniversalTime().ToString("yyyy-MM-dd") + zip + phone;
			var response = await Post<RegistrationRequest, RegistrationResponse>("https://" + Host + "/api/user/register?" + _sid_afk + MarketRefUrlData(market_ref), new RegistrationRequest()
			{
				email = email,
				password = password,
				firstName = firstName,
				lastName = lastName,
				address1 = address1,
				address2 = address2 ?? "",
				city = city,
				state = state,
				zip = zip,
				phone = phone,
				secret = secret.GetMD5(),
			});
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text ?? "");
			}
		}

		internal static async Task UserUpdate(Session session, string email, string firstName, string lastName, string country, string address1, string address2, string city, string state, string zip, string phone)
		{
			// A null address2 is sent as an empty string; the other fields go as given, a null one
			// encoded as JSON null.
			var request = new UserUpdateRequest()
			{
				userId = session.userId,
				token = session.token,
				email = email,
				firstName = firstName,
				lastName = lastName,
				country = country,
				address1 = address1,
				address2 = address2 ?? "",
				city = city,
				state = state,
				zip = zip,
				phone = phone,
			};
			var response = await Post<UserUpdateRequest, UserUpdateResponse>("https://" + Host + "/api/user/update?" + _sid_afk, request);
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text ?? "");
			}
		}

		public static async Task<bool> ValidateToken(string userId, string token)
		{
			var response = await Post<DefaultRequest, ValidateTokenResponse>("https://" + Host + "/api/user/token/validate", new DefaultRequest()
			{
				userId = userId,
				token = token,
			});
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text);
			}
			// Returns only the payload's valid flag, so an invalid token comes back as false, not
			// as an exception.
			return response.result.payload.valid;
		}

		public static async Task<ValidateUserResponse.Result.Payload> ValidateUser(Session session)
		{
			return await ValidateUser(session.userId, session.token);
		}

		public static async Task<ValidateUserResponse.Result.Payload> ValidateUser(string userId, string token)
		{
			var response = await Post<DefaultRequest, ValidateUserResponse>("https://" + Host + "/api/user/data/validate", new DefaultRequest()
			{
				userId = userId,
				token = token,
			});
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text);
			}
			return response.result.payload;
		}

		/// <summary>
		/// LowerCaseFirst leaves these already lower-case names as they are.
		/// </summary>
		[AKJson.Serializable(SerializableModes.LowerCaseFirst)]
		class SendPushRequest
		{
			public string userId { get; set; }
			public string token { get; set; }
			public string deviceId { get; set; }
			public string title { get; set; }
			public string body { get; set; }
			/// <summary>
			/// Starts empty, so a request built without data encodes it as {}; TestSendPush assigns
			/// its argument, and a null there is encoded as null.
			/// </summary>
			public Dictionary<string, string> data { get; set; } = new Dictionary<string, string>();
			public string serverKey { get; set; }
		}

		public static async Task TestSendPush(string deviceId, string title, string body, Dictionary<string, string> data, string userId, string token)
		{
			var serverKey = "YOUR_PUSH_SERVER_KEY";
			// A null title or body is replaced by fixed test text; the response is only logged,
			// though Post still throws on failure.
			var response = await Post<SendPushRequest, DefaultResponse>("https://" + Host + "/api/notification/send", new SendPushRequest()
			{
				deviceId = deviceId,
				title = title ?? "Test message title",
				body = body ?? "Test message body",
				serverKey = serverKey,
				data = data,
				userId = userId,
				token = token,
			});
			Log.Info($"{response}");
		}

		public static async Task AddPushId(Session session, string pushId, PushIdType type)
		{
			try
			{
				await Post<AddPushIdRequest, DefaultResponse>("https://" + Host + "/api/notification/device/add", new AddPushIdRequest()
				{
					userId = session.userId,
					token = session.token,
					deviceId = pushId,
					type = (int)type,
				});
			}
			catch (System.Exception e)
			{
				// Every failure, a non-success status included, is logged and swallowed, so the
				// caller never learns that adding the push id failed.
				Log.Error(e);
			}
		}

		public static async Task<DateTime> GetServerTime()
		{
			var url = "https://" + Host;
			Log.Info(url);
			HttpRequestMessage message;
			// A HEAD request to the host root: only the Date header is read, so neither the status
			// nor the body matters.
			using (var http = CreateHttp(HttpMethod.Head, url, out message))
			using (var response = await http.SendAsync(message))
			{
				// DateTimeOffset.DateTime has Unspecified kind, so a header time is marked UTC,
				// which the Date header carries; the DateTime.Now fallback keeps Local kind, so
				// callers' ToUniversalTime converts only that case.
				var result = response.Headers.Date?.DateTime ?? DateTime.Now;
				if (result.Kind == DateTimeKind.Unspecified) result = DateTime.SpecifyKind(result, DateTimeKind.Utc);
				return result;
			}
		}

		/// <summary>
		/// Any exception, from no network to a failed TLS handshake, gives false; any HTTP status
		/// at all counts as true.
		/// </summary>
		public static async Task<bool> CheckInternet()
		{
			try
			{
				await GetServerTime();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static string AuthorizeWebUrl(Session session, string url)
		{
			var userId = session.userId;
			var token = session.token;

			// A path starting with '/' becomes absolute on Host, e.g. "/orders" becomes https,
			// Host, then /orders, and the whole URL is escaped as the redirect value.
			if (url.StartsWith("/")) url = "https://" + Host + url;
			string redirect = Uri.EscapeDataString(url);

			return $"https://{Host}/api/user/authorize/web?userId={userId}&token={token}&redirect={redirect}";
		}

		public static async Task<Session> AuthorizeOAuth(AuthorizeOAuthRequest request, string market_ref)
		{
			var serverTime = await GetServerTime();
			// Sets request.secret in place from the server day, socialId and email, so the
			// caller's request object is changed.
			request.secret = (serverTime.ToUniversalTime().ToString("yyyy-MM-dd") + request.socialId + request.email).GetMD5();
			var response = await Post<AuthorizeOAuthRequest, LoginResponse>("https://" + Host + "/api/user/authorize/oauth?" + _sid_afk + MarketRefUrlData(market_ref), request);
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text);
			}
			// The returned Session carries only userId and token; its third argument is null.
			return new Session(response.result.payload.userId, response.result.payload.token, null);
		}

		public static async Task<CheckPromoResponse.Result.Payload> CheckPromo(string code, string userId, double orderTotal, int orderTotalCount)
		{
			var request = new CheckPromoRequest()
			{
				code = code,
				userId = userId,
				orderTotal = orderTotal,
				orderTotalCount = orderTotalCount,
			};
			var response = await Post<CheckPromoRequest, CheckPromoResponse>("https://" + Host + "/api/promo/check", request);
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text);
			}
			return response.result.payload;
		}

		public static async Task<SubmitResponse.Result.Payload> Submit(SubmitRequest request, string market_ref)
		{
			var response = await Post<SubmitRequest, SubmitResponse>("https://" + Host + "/api/sell/order/submit?" + _sid_afk + MarketRefUrlData(market_ref), request);
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text ?? "");
			}
			return response.result.payload;
		}

		public static async Task<OrderListResponse.Result.PayloadData> GetOrdersAsync(Session session, int page, int perPage, string input, OrderStatus status)
		{
			var userId = System.Uri.EscapeDataString(session.userId);
			var token = System.Uri.EscapeDataString(session.token);
			// Page 2 with perPage 20 gives &page=2&perPage=20; userId and token were escaped just
			// above.
			string url = $"https://{Host}/api/user/sell/orders?userId={userId}&token={token}&page={page}&perPage={perPage}";
			if (!string.IsNullOrEmpty(input)) url += "&search=" + System.Uri.EscapeDataString(input);
			// AllStatuses means no status filter.
			if (status != OrderStatus.AllStatuses) url += "&status=" + ((int)status);

			var response = await GetAsync<OrderListResponse>(url);
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text ?? "");
			}
			return response.result.payload;
		}

		public static async Task<DefaultResponse.Result> RecalculateAsync(Session session, string orderId)
		{
			var request = new DefaultRequest
			{
				userId = session.userId,
				token = session.token,
			};
			// Post has already thrown for a status other than "success", so the result returned
			// always has that status.
			var response = await Post<DefaultRequest, DefaultResponse>($"https://{Host}/api/user/sell/order/{orderId}/recalculate", request);
			return response.result;
		}

		public static async Task<double> MinTotalSafeAsync()
		{
			// Runs MinTotal through InternetStatusMonitor.Run and returns what that gives back.
			return await InternetStatusMonitor.Run(async () =>
			{
				return await MinTotal();
			});
		}

		public static async Task<double> MinTotal()
		{
			// The request is null, so Json.Encode makes the body the text null.
			var response = await Post<string, MinTotalResponse>("https://" + Host + "/api/sell/order/min-total", null);
			if (response.result.status != "success")
			{
				throw new Exception(response.result.text);
			}
			return response.result.payload.minOrderTotal;
		}

		internal static async Task<List<AddressAutocompleteResponse.Payload>> GetAddressAutocompleteAsync(Session session, string input, string country)
		{
			string userId = session.userId;
			string token = session.token;
			// input is escaped and a null one sent empty; userId, token and country go in as
			// given.
			string url = $"https://{Host}/api/address/autocomplete?" +
				$"userId={userId}&" +
				$"token={token}&" +
				$"input={Uri.EscapeDataString(input ?? "")}&" +
				$"country={country}";
			Log.Info(url.Split('?')[0]);

			HttpRequestMessage message;
			using (var http = CreateHttp(HttpMethod.Get, url, out message))
			using (var response = await http.SendAsync(message))
			{
				var responseText = await response.Content.ReadAsStringAsync();
				Log.Info(responseText);
				var errorProbe = Json.Decode<DefaultResponse>(responseText);
				if (errorProbe.result.status != "success")
				{
					throw new Exception(errorProbe.result.text ?? "");
				}

				var result = Json.Decode<AddressAutocompleteResponse>(responseText);
				return result.result.payload;
			}
		}

		static string MarketRefUrlData(string marketRef)
		{
			// IsNotEmpty decides: "a b" becomes &market_ref=a%20b, and otherwise nothing is added
			// to the URL.
			if (marketRef.IsNotEmpty())
			{
				return "&market_ref=" + System.Uri.EscapeDataString(marketRef);
			}
			return "";
		}
	}
}
