// Stand-in for UnityEngine.WWW and Caching: there is no network here. file: addresses read local
// files; any other address ends in an error, as when offline. A WWW is done as soon as it is made; yielded in a
// coroutine it is waited for through its isDone, as the engine stand-in's coroutine runner does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        readonly byte[] data;
        readonly string bundleName;
        AssetBundle bundle;

        public string error { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        /// <summary>A GET of the address.</summary>
        public WWW(string url)
        {
            string failure;
            data = Fetch(url, out failure);
            error = failure;
            bundleName = FileNameOf(url);
        }

        WWW(string url, byte[] data, string error)
        {
            this.data = data;
            this.error = error;
            bundleName = FileNameOf(url);
        }

        /// <summary>The downloaded text (UTF-8); empty when nothing was downloaded.</summary>
        public string text
        {
            get { return data == null ? "" : Encoding.UTF8.GetString(data); }
        }

        /// <summary>The downloaded data as an asset bundle; null when the download failed.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (data == null)
                {
                    return null;
                }
                if (bundle == null)
                {
                    bundle = new AssetBundle(bundleName);
                }
                return bundle;
            }
        }

        /// <summary>Form-style escaping: spaces become '+', other reserved characters %XX (UTF-8).</summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        /// <summary>
        /// Loads the bundle from the cache when that version of the file is kept there (by the file name of the
        /// address, so any address ending in that name finds it); otherwise fetches it and keeps it.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string name = FileNameOf(url);
            byte[] cached = Caching.Find(name, version);
            if (cached != null)
            {
                return new WWW(url, cached, null);
            }
            string failure;
            byte[] fetched = Fetch(url, out failure);
            if (fetched != null)
            {
                Caching.Keep(name, version, fetched);
            }
            return new WWW(url, fetched, failure);
        }

        static byte[] Fetch(string url, out string failure)
        {
            failure = null;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                failure = "Malformed URL: " + url;
                return null;
            }
            if (!uri.IsFile)
            {
                failure = "Cannot connect to destination host (no network here): " + url;
                return null;
            }
            try
            {
                return File.ReadAllBytes(uri.LocalPath);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                failure = "Couldn't open file " + uri.LocalPath;
                return null;
            }
        }

        internal static string FileNameOf(string url)
        {
            if (url == null)
            {
                return "";
            }
            string path = url;
            int cut = path.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0)
            {
                path = path.Substring(0, cut);
            }
            return Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
        }
    }

    /// <summary>The asset-bundle cache, kept in memory for the run: file name and version to the data.</summary>
    public static class Caching
    {
        static readonly Dictionary<string, byte[]> kept = new Dictionary<string, byte[]>();

        public static bool ready
        {
            get { return true; }
        }

        public static bool IsVersionCached(string url, int version)
        {
            return Find(WWW.FileNameOf(url), version) != null;
        }

        internal static byte[] Find(string name, int version)
        {
            byte[] data;
            return kept.TryGetValue(name + "\n" + version, out data) ? data : null;
        }

        internal static void Keep(string name, int version, byte[] data)
        {
            kept[name + "\n" + version] = data;
        }
    }
}

// Imported by the game (FPI.cs, PABM.cs, TestUsePABM.cs) with nothing used from it.
