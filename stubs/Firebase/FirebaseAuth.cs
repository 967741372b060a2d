// Stand-in for Firebase Auth (Firebase.Auth): anonymous sign-in always succeeds with a made-up user.
using System;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseAuth
    {
        private static FirebaseAuth s_defaultInstance;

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
        private string m_token;

        public Task<string> TokenAsync(bool forceRefresh)
        {
            if (forceRefresh || m_token == null)
            {
                m_token = Guid.NewGuid().ToString("N");
            }
            return Task.FromResult(m_token);
        }
    }
}
