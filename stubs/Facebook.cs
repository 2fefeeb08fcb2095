// Stand-in for Facebook's Unity SDK (namespace Facebook.Unity), a sign-in service that is not rebuilt:
// nobody signs in here, and a Graph API request is only logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { POST }

    public interface IGraphResult { }

    public delegate void FacebookDelegate<T>(T result);

    public static class FB
    {
        public static bool IsLoggedIn => false;

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Debug.Log("FB.API " + method + " " + query + " " + string.Join("&", (formData ?? new Dictionary<string, string>()).Select(field => field.Key + "=" + field.Value)));
        }
    }
}
