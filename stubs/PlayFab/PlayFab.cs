// Stand-in for the PlayFab SDK (PlayFab, PlayFab.ClientModels, PlayFab.AdminModels): no server here; a custom-id
// login is answered locally (in the next frame, as after a web request), and the content service is a local folder,
// <Application.persistentDataPath>/playfab-content/<key>, handed out as file: URLs for downloads; uploads are PUT to
// an HTTP listener on this machine's loopback that stores them there. Errors go to the error callback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PlayFab.AdminModels;
using PlayFab.ClientModels;

namespace PlayFab
{
    /// <summary>
    /// This stub has only the three codes it raises, while the SDK's enum has many more members.
    /// </summary>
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
        internal static string PathFor(string key)
        {
            string folder = Path.GetFullPath(Path.Combine(UnityEngine.Application.persistentDataPath, "playfab-content"));
            string path = Path.Combine(folder, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        internal static string UrlFor(string key)
        {
            return new Uri(PathFor(key)).AbsoluteUri;
        }

        static HttpListener uploads;
        static string uploadRoot;

        /// <summary>Where to PUT the key's content: a listener on a free loopback port, started on first use.</summary>
        internal static string UploadUrlFor(string key)
        {
            if (uploads == null)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                uploadRoot = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                uploads = new HttpListener();
                uploads.Prefixes.Add(uploadRoot);
                uploads.Start();
                new Thread(TakeUploads) { IsBackground = true }.Start();
            }
            return uploadRoot + Uri.EscapeDataString(key);
        }

        static void TakeUploads()
        {
            while (true)
            {
                HttpListenerContext c = uploads.GetContext();
                if (c.Request.HttpMethod == "PUT")
                {
                    using (FileStream f = File.Create(PathFor(Uri.UnescapeDataString(c.Request.Url.AbsolutePath.Substring(1)))))
                        c.Request.InputStream.CopyTo(f);
                }
                else c.Response.StatusCode = 405;
                c.Response.Close();
            }
        }
    }

    /// <summary>The SDK answers after its web request: here, in the next frame.</summary>
    static class Replies
    {
        static UnityEngine.MonoBehaviour runner;

        internal static void Later(Action reply)
        {
            if (runner == null)
            {
                UnityEngine.GameObject go = new UnityEngine.GameObject("PlayFabHttp");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<UnityEngine.MonoBehaviour>();
            }
            runner.StartCoroutine(NextFrame(reply));
        }

        static IEnumerator NextFrame(Action reply)
        {
            yield return null;
            reply();
        }
    }

    public static class PlayFabClientAPI
    {
        /// <summary>Custom ids with an account, for this run.</summary>
        static readonly HashSet<string> accounts = new HashSet<string>();
        static string loggedInCustomId;

        /// <summary>
        /// The customData argument is ignored here, whereas the SDK hands it back to the callbacks
        /// on the result or error object.
        /// </summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Replies.Later(() => Login(request, resultCallback, errorCallback));
        }

        static void Login(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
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
            Replies.Later(() => DownloadUrl(request, resultCallback, errorCallback));
        }

        static void DownloadUrl(GetContentDownloadUrlRequest request, Action<GetContentDownloadUrlResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabError error = null;
            // The SDK throws at the call itself when no player is logged in; this stub instead
            // reports NotAuthenticated through the error callback a frame later.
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
            Replies.Later(() => UploadUrl(request, resultCallback, errorCallback));
        }

        static void UploadUrl(GetContentUploadUrlRequest request, Action<GetContentUploadUrlResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabError error = null;
            // When the developer secret key is unset, the SDK throws at the call; this stub
            // instead sends NotAuthenticated to the error callback in the next frame.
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
            if (resultCallback != null) resultCallback(new GetContentUploadUrlResult { URL = LocalContent.UploadUrlFor(request.Key) });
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

    /// <summary>
    /// This stub's result has no fields, unlike the SDK's LoginResult, which reports the player's
    /// id and session ticket.
    /// </summary>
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
