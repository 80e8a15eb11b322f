using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;
using PlayFab;
using PlayFab.ClientModels;
using System.Net;
using System.Net.Security;

/// <summary>
/// This is a static class for managing assetbundles. Some names are inconsistent because it was previously developed as two different classes.
/// 
/// PABM.GetAssetFromExternalBundle should be used to actually download assets. Pass a callback or use it with the bool downloadIfNotReady = true.
///  
/// It loads assetbundle names and versions from the AssetBundleMyDataBase asset in Resources, which should be updated
/// whenever the asset bundles are built.
/// 
/// Don't forget to call SetPlayfabConnection at an early point.
/// 
/// </summary>
public static class PABM
{                                                            //catches default conditions for DoWhenAllClear
    /// <summary>
    /// A null condition counts as always clear. Downloads and bundle loads wait until this returns
    /// true.
    /// </summary>
    public static Func<bool> allClearCondition;                           //returns a bool
    private static AssetBundleMyDataBase db;
    private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();   //a dictionary of all loaded bundles.
    private static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();   //a dictionary of all gameobjects loaded from bundles.
    /// <summary>
    /// Set before the login reply arrives so repeated calls don't start a second login. It goes
    /// back to false on failure so a later request can try again.
    /// </summary>
    private static bool ok;
    //a queue of things to get
    private static Queue<PABMDownloadRequest> downloadQueue = new Queue<PABMDownloadRequest>();
    private static Queue<Action<GameObject>> actionQueue = new Queue<Action<GameObject>>();
    // The platform app code, a single letter prefix of the content key on Playfab.

    private static string currentPlatform;
    private static string dbPath = "Assets/Resources/";                            //default path for the database asset within the project
    private static string dbName = "-AssetBundles";                              // the name of the database asset in Resources
    //is download file in process?
    private static bool inQueue;                                                                                          //if download is in process, this is set, and downloads are added to the queue
    /// <summary>
    /// Set only after login succeeds. Until then, requests that need a download are queued and
    /// trigger a login.
    /// </summary>
    private static bool downloadReady;
    private static MonoBehaviour _go;
    private class CoroutineHolder : MonoBehaviour { }

    //runs the coroutines of this static class
    private static MonoBehaviour go
    {
        get
        {
            // The holder is made on first use and kept across scene loads so running coroutines
            // survive scene changes.
            if (_go == null)
            {
                GameObject holder = new GameObject();
                _go = holder.AddComponent<CoroutineHolder>();
                UnityEngine.Object.DontDestroyOnLoad(_go);
                holder.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
            }
            return _go;
        }
    }


    //attempts to connect
    private static void ConnectWithPlayfab()
    {
        // This only succeeds when there is a user logged in, and we need to access the title-level Download links
        if (!ok)
        {
            // Set before the asynchronous login so a second request in the meantime doesn't log in
            // again.
            ok = true;//a player is not logging in when this is ok.
            LoginWithCustomIDRequest request = new LoginWithCustomIDRequest { CustomId = DeviceID.id, CreateAccount = true, TitleId = PlayFab.PlayFabSettings.TitleId };
            PlayFab.PlayFabClientAPI.LoginWithCustomID (request, (LoginResult result) => {
                downloadReady = true;      //once downloading is enabled, we can download unless someone else is in the stored queue
                // The certificate callback is installed only after login, before any content
                // download starts.
                ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
                // Clearing inQueue first lets ContinueDownloadQueue start the request that was
                // stored while logging in.
                inQueue = false; // user logged in, download links ready! let's begin.
                DoWhenAllClear(ContinueDownloadQueue);        // all clears forwards. if not all clear, wait!!
            }, (PlayFabError e) => { // Initial Login for PlayFab on our title failed - we may not have this player set-up properly on the PlayFab side of things. 
                PlayFabErrorHandler.HandlePlayFabError(e);
                ok = false;
                inQueue = false;
            });
        }
    }

    /// <summary>
	/// Do not continue with any downloads unless allClearCondition() == true. Checks every 1/10 second. We do not want to mess with loading things while the sceme is loading, it appears to confuse Unity into crashing.
    /// </summary>
    /// <param name="ContinueDownloadQueue">Call.</param>
    private static void DoWhenAllClear(Action ContinueDownloadQueue)
    {
        go.StartCoroutine(WaitForAllClear(ContinueDownloadQueue));             //wait stuff

    }

    private static void DoAfter1Second(Action ContinueDownloadQueue)
    {
        go.StartCoroutine(WaitForAllClear1Second(ContinueDownloadQueue));
    }


    static IEnumerator WaitForAllClear1Second(Action toDo)
    {
        // Waits a fixed second before polling, unlike WaitForAllClear, which can run on the same
        // frame.
        yield return new WaitForSeconds(1f);
        while (!ReturnAllClearCondition())
        {
            yield return new WaitForSeconds(0.1f);

        }
        toDo();
    }
    static IEnumerator WaitForAllClear(Action toDo)
    {

        while (!ReturnAllClearCondition())
        {
            yield return new WaitForSeconds(0.1f);
        }
        toDo();

    }


    private static bool ReturnAllClearCondition()
    {
        // A null condition is replaced with returnTrue the first time it is read.
        if (allClearCondition == null) allClearCondition = returnTrue;
        return allClearCondition();
    }
    private static bool returnTrue()
    {
        return true;
    }


    /// <summary>
    /// Step 1. Gets the URL of the download stored in PlayFab
    /// </summary>
    /// <param name="bundleName">Bundle name.</param>
    /// <param name="assetName">Asset name.</param>
    /// <param name="callback">Callback.</param>
    static void GetContentDownloadURL(string bundleName, string assetName, Action<GameObject> callback)        //downloads a file from bundles
    {
        // Blocks other requests until this fetch finishes or fails.
        inQueue = true;

        GetContentDownloadUrlRequest request = new GetContentDownloadUrlRequest();     //this is a playFab request to download a file you set up on playfab
     
		// The key is prefix, bundle and version, so bundle "bg" at version 3 with the default
		// prefix gives "a_bg_v3".
		request.Key = PlatformLink(bundleName);
        // On failure a warning is logged, the callback is not called and the queue moves on.
        PlayFab.PlayFabClientAPI.GetContentDownloadUrl(request, result => OnGetContentDownloadURLSuccess(result, bundleName, assetName, callback), error => { OnPlayFabError(error); inQueue = false; DoAfter1Second(ContinueDownloadQueue); }, null);          
    }



    /// <summary>
    /// Step 2. Calls the coroutine that gets the file from the download URL PlayFab gave us.
    /// </summary>
    /// <param name="bundleName"></param>
    /// <param name="assetName"></param>
    /// <param name="callback"></param>
    static void OnGetContentDownloadURLSuccess(GetContentDownloadUrlResult result, string bundleName, string assetName, Action<GameObject> callback)
    {
        DoWhenAllClear(() =>
           {
               go.StartCoroutine(GetFile(result.URL, bundleName, assetName, callback));
          });

    }

    static void OnPlayFabError(PlayFabError error)
    {
        Debug.LogWarning(string.Format("ERROR: [{0}] -- {1}", error.Error, error.ErrorMessage));

    }


    /// <summary>
    /// Step 3.  Download the asset bundle with the given version, or load it from the cache if that version is already cached.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="bundleName"></param>
    /// <param name="assetName"></param>
    /// <param name="callback"></param>


    static IEnumerator GetFile(string url, string bundleName, string assetName, Action<GameObject> callback)
    {
        yield return Caching.ready;

        // The database version decides reuse: a cached copy of the same version is loaded,
        // anything else is downloaded.
        WWW www = WWW.LoadFromCacheOrDownload(url, GetVersionOfBundle(bundleName));
   
        // Wait for download to complete

        while (!CurrentDownloadOKNotFinished(www, out www))
        {
            // Polls every 0.1 s until the request is done or null.
            yield return new WaitForSeconds(0.1f);
        }
        

        if (www != null)
        {  // Download succeeded
           
            // Concatenation turns a null error into an empty string. Error and bundle are read now
            // because the action below may run frames later.
            string wwwerror = "" + www.error;
            AssetBundle wwwassetBundle = www.assetBundle;
            DoWhenAllClear(() => {
                
             
                // On error the callback is never called. The queue resumes a second later with the
                // next request.
                if (!string.IsNullOrEmpty(wwwerror))
                {
                    // Unable to download the asset bundle. Note that the download is 
                    // handled inside the loading thread, so errors are delayed.
                    inQueue = false;// The thing we tried downloading, failed.
                    DoAfter1Second(ContinueDownloadQueue);
                    return;
                }
                FinishDownload(bundleName, wwwassetBundle, assetName, callback);
             });
        }
        else
        {
            //if the www does not exist, try again.
            GetAssetFromExternalBundle(assetName, callback, true);

                // The retry above finds inQueue still set and is queued. Clearing it and
                // continuing then picks that retry up from the queue.
                inQueue = false;
            ContinueDownloadQueue();
        }


    }

    /// <summary>
    /// True means stop waiting: the request is null or done.
    /// </summary>
    static bool CurrentDownloadOKNotFinished (WWW www, out WWW wwwout)
    {
        bool allClear = ReturnAllClearCondition();
        wwwout = www;
        return www == null|| www.isDone;
    }



    static void FinishDownload(string bundleName, AssetBundle assetBundle, string assetName, Action<GameObject> callback)
    {
        // Get the asset out of the loaded asset bundle

        DoAfter1Second(() =>
        {
            // Dictionary.Add throws if this bundle name is already loaded.
            bundles.Add(bundleName, assetBundle);     //add a bundle to the  list of bundles
            inQueue = false;                                 //the download is no longer in process
            // Without a callback, as with PrepareAsset or GetAsset, the bundle is kept but the
            // asset is not cached. A later request loads it through GetAssetFromCachedBundle.
            if (callback!=null)                          //if there was a callback
            {
                // Throws if the asset name is already in the cache.
                cache.Add(assetName, GetAssetInBundle(assetBundle, assetName));     //add the asset to the cache
                callback(cache[assetName]);                                //jackpot!
            }
            DoAfter1Second(ContinueDownloadQueue);    //continue with the queued downloads a second later
        });
    }

    //a function to collect things for download
    static void Download(string bundle, PABMDownloadRequest request)
    {
        //if we are already downloading something or cache is not ready
        if (inQueue || !Caching.ready)
        {
            // adds an asset bundle to the waiting list for download
            downloadQueue.Enqueue(request);
            actionQueue.Enqueue(request.callback);


        }
        // else if the bundle is already cached! Let's unzip it from cache!       
        else if (Caching.IsVersionCached(PlatformLink(bundle), GetVersionOfBundle(bundle)))      //we already have the thing, just load it.
        {
            inQueue = true;
            LoadBundleFromCache(bundle, request.assetName, request.callback);
        }
        else if (request.downloadIfNotReady)
        {

            // Before login there are no download links, so the request waits for
            // ConnectWithPlayfab.
            if (downloadReady)
            {
                inQueue = true;
                GetContentDownloadURL(bundle, request.assetName, request.callback);

            }

            else
            {
                // Set so further requests queue behind the login. The login callback clears it.
                inQueue = true;

                downloadQueue.Enqueue(request);
                actionQueue.Enqueue(request.callback);
                ConnectWithPlayfab();


            }
        }
    }


    /// <summary>
    /// inQueue is cleared before re-requesting so the dequeued request can start instead of being
    /// queued again.
    /// </summary>
    static void ContinueDownloadQueue()
    {
        DoWhenAllClear(() => {
            if (downloadQueue.Count > 0)
            {
                var next = downloadQueue.Dequeue();
                inQueue = false;
                GetAssetFromExternalBundle(next.assetName, next.callback, next.downloadIfNotReady);
            }
            else
            {

                inQueue = false;
            }
        });
    }
    public static string GetBundleOfAsset(string name)
    {
        string ret;
        // Assets not in the database give an empty bundle name.
        if (database.lookup.TryGetValue(name, out ret))    //returns false if the name is not in the db
        {
			return database.lookup[name];
        }

        return string.Empty;
    }


    public static int GetVersionOfBundle(string bundleName)
    {
        // Throws KeyNotFoundException for a bundle missing from versions.
        return database.versions[bundleName];

    }

    static AssetBundleMyDataBase database
    {
        get
        {
            if (db == null)
            {
                // Loaded once from Resources by dbName and reused afterwards.
                db = (AssetBundleMyDataBase)Resources.Load<AssetBundleMyDataBase>(dbName);

                Debug.LogError("" + db + " is loaded");
            }
            return db;
        }
    }


    /// <summary>
    /// Returns null when the bundle is not loaded. A missing asset is stored in the cache as null.
    /// </summary>
    static GameObject GetAssetFromCachedBundle(string assetName, string bundle)
    {

        if (bundles.ContainsKey(bundle))
        {
            // Called only after a cache miss in GetAssetFromExternalBundle, so the Add inside
            // doesn't collide there.
            CacheAsset(assetName, bundle);
            if (cache.ContainsKey(assetName))
            {
                return cache[assetName];
            }
            else
            {
                Debug.LogError("Bundle with name: " + bundle + " does not contain asset with name: " + assetName);
            }
        }
        return null;
    }

   
    /// <summary>
    /// coverts bundle to playfab format
    /// </summary>
    /// <param name="bundle"></param>
    /// <returns></returns>
    static string PlatformLink(string bundle)//within a database
    {
        // Falls back to the prefix "a" when no platform is set.
        if (string.IsNullOrEmpty(currentPlatform))
        {
            currentPlatform = "a";
        }

        return currentPlatform + "_" + bundle + "_v" + GetVersionOfBundle(bundle);

    }


    static void LoadBundleFromCache(string bundleName, string assetName, Action<GameObject> callback)
    {
        inQueue = true;
        DoWhenAllClear(() =>
        {
            go.StartCoroutine(LoadBundleFromCache2(bundleName, assetName, callback));
        });



    }
    static IEnumerator LoadBundleFromCache2(string bundleName, string assetName, Action<GameObject> callback)
    {
        // This gets an asset bundle from the cache, no downloading required.
        yield return Caching.ready;
        // Reached after Download found this version cached. The same version number is passed so
        // that copy is the one loaded.
        WWW www = WWW.LoadFromCacheOrDownload("http://saveme.com/" + PlatformLink(bundleName), GetVersionOfBundle(bundleName));

        while (!CurrentDownloadOKNotFinished(www, out www ))
        {
            yield return new WaitForSeconds(0.1f);

        }
        if (www!=null)
        {
            string wwwerror = "" + www.error;
            AssetBundle wwwassetBundle = www.assetBundle;
            DoWhenAllClear(() =>
            {

                // Unlike GetFile, a failure here resumes the queue at once, without the one-second
                // delay.
                if (!string.IsNullOrEmpty(wwwerror))
                {
                    inQueue = false;
                    ContinueDownloadQueue();
                    return;
                }
                FinishDownload(bundleName, wwwassetBundle, assetName, callback);
            });
        }
        else
        {// if the www does not exist, try again.
            GetAssetFromExternalBundle(assetName, callback, true);
            inQueue = false;
            ContinueDownloadQueue();
        }

    }

    /// <summary>
    /// Throws if the asset is already cached or the bundle is not loaded.
    /// </summary>
    static void CacheAsset(string assetName, string bundle)
    {
        cache.Add(assetName, GetAssetInBundle(bundles[bundle], assetName));
    }

    static GameObject GetAssetInBundle(AssetBundle assetBundle, string assetName)
    {
        // LoadAsset gives null when the bundle has no GameObject by that name.
        GameObject obj = assetBundle.LoadAsset(assetName, typeof(GameObject)) as GameObject;

        return assetBundle.LoadAsset(assetName, typeof(GameObject)) as GameObject;
    }






    /// <summary>
    /// Must run before the first request that logs in, since the login reads TitleId.
    /// </summary>
    public static void SetPlayfabConnection(string TitleId, string DeveloperSecretKey)
    {
        PlayFab.PlayFabSettings.TitleId = TitleId;
        PlayFab.PlayFabSettings.DeveloperSecretKey = DeveloperSecretKey;
    }

    /// <summary>
    /// Starts getting the asset without waiting for it.
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="downloadIfNotReady"></param>
    public static void PrepareAsset(string assetName, bool downloadIfNotReady = true)
    {
        // With no callback, the bundle is loaded but the asset reaches the cache only on a later
        // request.
        GetAssetFromExternalBundle(assetName, null, downloadIfNotReady);
    }

    /// <summary>
    /// Returns the asset if it is ready, otherwise starts downloading it and returns null.
    /// </summary>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public static GameObject GetAsset(string assetName)
    {
        // With HDMode off nothing is fetched, and callers get null and use standard art.
        if (!PuppetMaybeHD.HDMode)
        {
            return null;
        }
        if (cache.ContainsKey(assetName))
        {
            GameObject cached = cache[assetName];
            return cached;
        }
        // Returns null until the bundle is ready. A later call finds it.
        return GetAssetFromExternalBundle(assetName, null, true);
    }

    /// <summary>
    /// Returns the asset if it is already loaded and calls the callback with it, otherwise queues it for loading.
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="callback"></param>
    /// <param name="downloadIfNotReady"></param>
    /// <returns></returns>
    public static GameObject GetAssetFromExternalBundle(string assetName, Action<GameObject> callback = null, bool downloadIfNotReady = false)
    {
        // With HDMode off the callback is never called.
        if (!PuppetMaybeHD.HDMode)
        {
            return null;
        }
        if (cache.ContainsKey(assetName))
        {
            GameObject cached = cache[assetName];
            if (callback != null)
            {
                callback(cached);
            }
            // The queue is advanced on an immediate hit as well, unless a download is in process.
            if (!inQueue) ContinueDownloadQueue();
            return cached;
        }
        // An unknown asset gives an empty bundle name. A version lookup for it later throws.
        string bundle = GetBundleOfAsset(assetName);
        GameObject fromBundle = GetAssetFromCachedBundle(assetName, bundle);
        if (fromBundle != null)
        {
            if (callback != null)
            {
                callback(fromBundle);
            }
            ContinueDownloadQueue();
            return fromBundle;
        }
        Download(bundle, new PABMDownloadRequest(assetName, callback, downloadIfNotReady));
        return null;
    }

    /// <summary>
    /// Unloads the bundle that holds the asset. With destroyAllLinkedAssets, the assets of that bundle are also removed from the cache.
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="destroyAllLinkedAssets"></param>
    public static void UnloadBundleOfAsset(string assetName, bool destroyAllLinkedAssets = false)
    {
        string bundleName = GetBundleOfAsset(assetName);
        AssetBundle bundle;
        // An empty name or a bundle that isn't loaded does nothing.
        if (bundleName != string.Empty && bundles.TryGetValue(bundleName, out bundle))
        {
            // Unload(true) also destroys objects already loaded from the bundle. With false,
            // cached GameObjects stay usable and served from the cache.
            bundle.Unload(destroyAllLinkedAssets);
            bundles.Remove(bundleName);
            if (destroyAllLinkedAssets)
            {
                // Removes every asset mapped to this bundle so none of the destroyed objects are
                // served from the cache.
                foreach (KeyValuePair<string, string> entry in database.lookup.lud)
                {
                    if (entry.Value == bundleName)
                    {
                        cache.Remove(entry.Key);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Validates the server certificate, rebuilding the chain when there are policy errors other than an unknown revocation status.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="certificate"></param>
    /// <param name="chain"></param>
    /// <param name="sslPolicyErrors"></param>
    /// <returns></returns>
    static bool MyRemoteCertificateValidationCallback(System.Object sender,
    X509Certificate certificate,
     X509Chain chain,
    SslPolicyErrors sslPolicyErrors)
    {
        bool isOk = true;
        // Any error other than a chain error, such as a name mismatch or no certificate, is
        // rejected outright.
        if ((sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) != SslPolicyErrors.None)//host name mismatch or no certificate
        {
            return false;
        }
        if (sslPolicyErrors != SslPolicyErrors.None)//if we have an issue
        {
            if (chain == null || certificate == null)
            {
                return false;
            }
            // Each status other than unknown revocation triggers an online rebuild checking the
            // whole chain. One failed rebuild rejects. Chains with only unknown-revocation
            // statuses pass.
            for (int i = 0; i < chain.ChainStatus.Length; i++)//this is an assortment of status messages
            {
                if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                {
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    // One minute: 0 hours, 1 minute, 0 seconds.
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                    bool chainIsValid = chain.Build((X509Certificate2)certificate);//build the chain
                    if (!chainIsValid)//if the chain is not made properly
                    {
                        isOk = false;
                    }
                }
            }
        }
        return isOk;
    }
}
/// <summary>
/// A class containing stuff about the asset name, and the thing to do once it downloads
/// </summary>
public class PABMDownloadRequest
{
    public string assetName;
    /// <summary>
    /// May be null when the asset is only being prepared.
    /// </summary>
    public Action<GameObject> callback;
    public bool downloadIfNotReady;
    public PABMDownloadRequest (string assetName, Action<GameObject> callback, bool downloadIfNotReady)
    {
        this.assetName = assetName;
        this.callback = callback;
        this.downloadIfNotReady = downloadIfNotReady;
    }
}
