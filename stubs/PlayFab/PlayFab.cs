// Stand-in for the PlayFab SDK (PlayFab, PlayFab.ClientModels, PlayFab.AdminModels): no server here; a custom-id
// login is answered locally, and the content service is a local folder,
// <Application.persistentDataPath>/playfab-content/<key>, handed out as file: URLs. Errors go to the error callback.
using System;
using System.Collections.Generic;
using System.IO;
using PlayFab.AdminModels;
using PlayFab.ClientModels;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        InvalidParams,
        AccountNotFound,
        NotAuthenticated
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;

        internal PlayFabError(PlayFabErrorCode error, string errorMessage, Dictionary<string, List<string>> errorDetails = null)
        {
            Error = error;
            ErrorMessage = errorMessage;
            ErrorDetails = errorDetails;
        }

        internal static PlayFabError MissingField(string field)
        {
            return new PlayFabError(PlayFabErrorCode.InvalidParams, "Invalid input parameters",
                new Dictionary<string, List<string>> { { field, new List<string> { "The " + field + " field is required." } } });
        }
    }

    public static class PlayFabSettings
    {
        public static string TitleId;
        public static string DeveloperSecretKey;
    }

    /// <summary>The local content folder that stands in for the content service.</summary>
    static class LocalContent
    {
        internal static string UrlFor(string key)
        {
            string folder = Path.GetFullPath(Path.Combine(UnityEngine.Application.persistentDataPath, "playfab-content"));
            string path = Path.Combine(folder, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new Uri(path).AbsoluteUri;
        }
    }

    public static class PlayFabClientAPI
    {
        /// <summary>Custom ids with an account, for this run.</summary>
        static readonly HashSet<string> accounts = new HashSet<string>();
        static string loggedInCustomId;

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            string titleId = string.IsNullOrEmpty(request.TitleId) ? PlayFabSettings.TitleId : request.TitleId;
            PlayFabError error = null;
            if (string.IsNullOrEmpty(titleId))
            {
                error = PlayFabError.MissingField("TitleId");
            }
            else if (string.IsNullOrEmpty(request.CustomId))
            {
                error = PlayFabError.MissingField("CustomId");
            }
            else if (!accounts.Contains(request.CustomId) && !request.CreateAccount)
            {
                error = new PlayFabError(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            if (error != null)
            {
                if (errorCallback != null) errorCallback(error);
                return;
            }
            accounts.Add(request.CustomId);
            loggedInCustomId = request.CustomId;
            if (resultCallback != null) resultCallback(new LoginResult());
        }

        public static void GetContentDownloadUrl(GetContentDownloadUrlRequest request, Action<GetContentDownloadUrlResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            PlayFabError error = null;
            if (loggedInCustomId == null)
            {
                error = new PlayFabError(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            }
            else if (string.IsNullOrEmpty(request.Key))
            {
                error = PlayFabError.MissingField("Key");
            }
            if (error != null)
            {
                if (errorCallback != null) errorCallback(error);
                return;
            }
            if (resultCallback != null) resultCallback(new GetContentDownloadUrlResult { URL = LocalContent.UrlFor(request.Key) });
        }
    }

    public static class PlayFabAdminAPI
    {
        /// <summary>Admin calls need the developer secret key.</summary>
        public static void GetContentUploadUrl(GetContentUploadUrlRequest request, Action<GetContentUploadUrlResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            PlayFabError error = null;
            if (string.IsNullOrEmpty(PlayFabSettings.DeveloperSecretKey))
            {
                error = new PlayFabError(PlayFabErrorCode.NotAuthenticated, "The developer secret key must be set to call this method");
            }
            else if (string.IsNullOrEmpty(request.Key))
            {
                error = PlayFabError.MissingField("Key");
            }
            if (error != null)
            {
                if (errorCallback != null) errorCallback(error);
                return;
            }
            if (resultCallback != null) resultCallback(new GetContentUploadUrlResult { URL = LocalContent.UrlFor(request.Key) });
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool CreateAccount;
        public string TitleId;
    }

    public class LoginResult
    {
    }

    public class GetContentDownloadUrlRequest
    {
        public string Key;
    }

    public class GetContentDownloadUrlResult
    {
        public string URL;
    }
}

namespace PlayFab.AdminModels
{
    public class GetContentUploadUrlRequest
    {
        public string Key;
        public string ContentType;
    }

    public class GetContentUploadUrlResult
    {
        public string URL;
    }
}

// Imported by the game (Master.cs) with nothing used from it.
