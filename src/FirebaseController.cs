/*
 * Signs the app in to Firebase anonymously when the object starts, then asks DatabaseHandler to
 * update the user record if a signed-in user exists afterwards. GetToken awaits a forced refresh
 * of that user's ID token. It returns an empty string when there is no user or when the request is
 * canceled or fails. Failures in both flows are only logged, and neither method throws them to its
 * caller.
 */
using Firebase.Auth;
using UnityEngine;

public class FirebaseController : Singleton<FirebaseController>
{
    private FirebaseAuth _auth;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        _auth = FirebaseAuth.DefaultInstance;

        Authenticate();
    }

    private async void Authenticate()
    {
        // Awaiting the ContinueWith task means the lines below run only after the log callback has
        // finished.
        await _auth.SignInAnonymouslyAsync().ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                Debug.LogError("SignInAnonymouslyAsync was canceled.");
                return;
            }

            if (task.IsFaulted)
            {
                Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
                return;
            }

            Debug.Log("User signed in with Firebase");
        });

        // This is checked after the attempt completes, so a canceled or failed sign-in with no
        // existing user skips the database update.
        if (_auth.CurrentUser != null)
        {
            DatabaseHandler.Instance.UpdateUser();
        }
    }

    public async System.Threading.Tasks.Task<string> GetToken()
    {
        string token = string.Empty;

        if (_auth.CurrentUser != null)
        {
            // Passing true forces Firebase to fetch a fresh token instead of reusing a cached one.
            await _auth.CurrentUser.TokenAsync(true).ContinueWith(task =>
            {
                if (task.IsCanceled)
                {
                    Debug.LogError("TokenAsync was canceled.");
                    return;
                }

                if (task.IsFaulted)
                {
                    Debug.LogError("TokenAsync encountered an error: " + task.Exception);
                    return;
                }

                // This write is seen by the return below because the continuation task is awaited
                // first.
                token = task.Result;
            });
        }

        return token;
    }

    private void OnDestroy()
    {
        _auth = null;
    }
}
