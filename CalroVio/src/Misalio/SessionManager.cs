/*
 * Keeps the user id and token in IStorage and turns them into a validated Session through
 * MisalioApi.ValidateUser. The constructor starts a validation without waiting for it, so
 * CurrentSession is null until the call completes. UpdateSessionAsync saves new credentials and
 * then validates them, and LogOut clears them. A validation still running checks whether the saved
 * token changed while it waited. If so, it leaves CurrentSession alone instead of overwriting a
 * newer sign-in or logout. The email from the last good validation is cached in storage for
 * GetEmail.
 */
using Services;

namespace Misalio
{
    /// <summary>
    /// Temporary class to bridge MisalioApi between Xamarin and Maui
    /// </summary>
    public class SessionManager
    {
        readonly IStorage _storage;

        static readonly Logger Log = CalroVioLoggerBuilder.Get();

        /// <summary>
        /// Set by validation and by LogOut. It is null whenever no validated session exists.
        /// </summary>
        public Session CurrentSession;
        public bool IsLoggedIn => CurrentSession != null;

        public SessionManager(IStorage storage)
        {
            _storage = storage;

            // Fire-and-forget: the constructor returns before validation ends.
            // GetValidSessionAsync catches its own failures, so the async void does not surface
            // them.
            InitSession();
        }

        async void InitSession()
        {
            CurrentSession = await GetValidSessionAsync();
        }

        public string AuthorizeWebUrl(string url)
        {
            // Passes CurrentSession as is, which may be null before validation or after logout.
            return MisalioApi.AuthorizeWebUrl(CurrentSession, url);
        }

        public async Task<Session> GetValidSessionAsync()
        {
            // Credentials are read from storage on every call, so they reflect the latest
            // UpdateSessionAsync or LogOut.
            var userId = _savedUserId;
            var token = _savedToken;
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(token)) 
                return null;

            try
            {
                var user = await MisalioApi.ValidateUser(userId, token);
                // A sign-in or logout meanwhile has replaced these credentials; its session stands.
                if (token != _savedToken) return CurrentSession;
                CurrentSession = new Session(userId, token, user);
                // Saved only on success. LogOut does not clear it, so GetEmail still returns the
                // last address.
                email = CurrentSession.Email;
                return CurrentSession;
            }
            catch (Exception e)
            {
                Log.Warn(e);
                // Same guard as on success: a failure on stale credentials must not wipe a newer
                // session.
                if (token != _savedToken) return CurrentSession;

                // The stored credentials are kept, so a later call tries the same pair again.
                CurrentSession = null;
                return null;
            }
        }

        internal async Task<Session> UpdateSessionAsync(Session session)
        {
            // Reads the session's fields directly, so a null session throws.
            return await UpdateSessionAsync(session.userId, session.token);
        }

        internal async Task<Session> UpdateSessionAsync(string userId, string token)
        {
            (_savedUserId, _savedToken) = (userId, token);
            return await GetValidSessionAsync();
        }

        public void LogOut()
        {
            try
            {
                (_savedUserId, _savedToken) = (null, null);
                CurrentSession = null;
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        string email
        {
            // Email defaults to an empty string, while the credential entries below default to
            // null. Each storage key matches its property name.
            get => _storage.LoadString("email", "");
            set => _storage.SaveString("email", value);
        }

        internal string GetEmail()
        {
            return email;
        }

        string? _savedUserId
        {
            get => _storage.LoadString("_savedUserId", null);
            set => _storage.SaveString("_savedUserId", value);
        }

        string? _savedToken
        {
            get => _storage.LoadString("_savedToken", null);
            set => _storage.SaveString("_savedToken", value);
        }
    }
}
