// Stand-in for Firebase Auth (Firebase.Auth): anonymous sign-in always succeeds with a made-up user.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseAuth
    {
        private static FirebaseAuth s_defaultInstance;

        /// <summary>Every token handed out, with the id of its user; the game server stand-in checks requests here.</summary>
        internal static readonly Dictionary<string, string> IssuedTokens = new Dictionary<string, string>();

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                if (s_defaultInstance == null)
                {
                    s_defaultInstance = new FirebaseAuth();
                }
                return s_defaultInstance;
            }
        }

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            if (CurrentUser == null)
            {
                CurrentUser = new FirebaseUser();
            }
            return Task.FromResult(CurrentUser);
        }
    }

    public class FirebaseUser
    {
        private readonly string m_id = Guid.NewGuid().ToString("N");
        private string m_token;

        public Task<string> TokenAsync(bool forceRefresh)
        {
            if (forceRefresh || m_token == null)
            {
                m_token = Guid.NewGuid().ToString("N");
                FirebaseAuth.IssuedTokens[m_token] = m_id;
            }
            return Task.FromResult(m_token);
        }
    }
}
