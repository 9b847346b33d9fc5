// Stand-in for the Facebook SDK (Facebook.Unity): signs in one profile from the settings FB_ID, FB_NAME, FB_EMAIL; answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// onHideUnity is never called in this stub.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            Engine.Later(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        /// <summary>
        /// Permissions are ignored here, and sign-in always succeeds on a later frame with the
        /// profile. The SDK's login dialog can be cancelled or fail.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<IResult> callback)
        {
            Engine.Later(() =>
            {
                IsLoggedIn = true;
                if (callback != null) callback(new Result(null, Profile(), null));
            });
        }

        /// <summary>Answers "/me?fields=..." with the profile (an error when FB_ID is set empty) and "/me/picture..." with a blank texture.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Engine.Later(() =>
            {
                Result result;
                if (!IsLoggedIn) result = new Result("not signed in", new Dictionary<string, object>(), null);
                else if (query.StartsWith("/me/picture", StringComparison.Ordinal)) result = new Result(null, new Dictionary<string, object>(), new Texture2D(50, 50));
                else if (query.StartsWith("/me", StringComparison.Ordinal) && Setting("FB_ID", null) == string.Empty) result = new Result("no profile", new Dictionary<string, object>(), null);
                else if (query.StartsWith("/me", StringComparison.Ordinal)) result = new Result(null, Profile(), null);
                else result = new Result("unknown query " + query, new Dictionary<string, object>(), null);
                if (callback != null) callback(result);
            });
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
        }

        static Dictionary<string, object> Profile()
        {
            var profile = new Dictionary<string, object>
            {
                { "id", Setting("FB_ID", "100000000000001") },
                { "first_name", Setting("FB_NAME", "Fisher") },
            };
            var email = Setting("FB_EMAIL", "fisher@example.com");
            if (email != string.Empty) profile.Add("email", email);
            return profile;
        }

        static string Setting(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return value ?? fallback;
        }

        sealed class Result : IGraphResult
        {
            public Result(string error, IDictionary<string, object> dictionary, Texture2D texture)
            {
                Error = error;
                ResultDictionary = dictionary;
                Texture = texture;
            }

            public string Error { get; private set; }

            public IDictionary<string, object> ResultDictionary { get; private set; }

            public Texture2D Texture { get; private set; }
        }
    }
}
