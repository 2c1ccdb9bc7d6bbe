// Stand-in for the Facebook SDK, a sign-in and sharing service that is not rebuilt: Login signs in one
// local account, "me?fields=id,name" answers with that account and "me/photos" takes a posted form.
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST }

    public delegate void InitDelegate();

    public delegate void FacebookDelegate(FBResult result);

    public class FBResult
    {
        public string Error, Text;
    }

    public static class FB
    {
        const string AccountId = "1", AccountName = "LOCAL PLAYER";

        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            onInitComplete();
        }

        /// <summary>
        /// The scope is ignored and login succeeds at once with no dialog, unlike the Facebook SDK,
        /// which asks the user.
        /// </summary>
        public static void Login(string scope, FacebookDelegate callback)
        {
            IsLoggedIn = true;
            callback(new FBResult { Text = "{\"user_id\":\"" + AccountId + "\"}" });
        }

        public static void Logout()
        {
            IsLoggedIn = false;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData = null)
        {
            if (!IsLoggedIn)
                callback(new FBResult { Error = "Not logged in." });
            else if (query == "me?fields=id,name" && method == HttpMethod.GET)
                callback(new FBResult { Text = "{\"id\":\"" + AccountId + "\",\"name\":\"" + AccountName + "\"}" });
            else if (query == "me/photos" && method == HttpMethod.POST && formData != null)
                callback(new FBResult { Text = "{\"id\":\"" + AccountId + "\"}" });
            else
                callback(new FBResult { Error = "Unsupported request: " + method + " " + query });
        }
    }
}
