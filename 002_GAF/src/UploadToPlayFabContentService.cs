using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using PlayFab;
using PlayFab.AdminModels;
using PlayFab.ClientModels;
using UnityEngine;



/// <summary>
/// Developer tool: logs in, then uploads each environment bundle in turn to the PlayFab content
/// service under a platform and version key.
/// </summary>
public class UploadToPlayFabContentService : MonoBehaviour
{
    string currPlatform;
    private bool isPlayFabServiceReady = false;
    private bool isImageDownloaded = false;
    private bool isAllFilesUploaded = false;
    private bool isUploading = false;

    private string[] bundle = new string[]{
        "env1x2_bundle",
        "env2x2_bundle",
        "env3x2_bundle",
        "env4x2_bundle",
        "env5x2_bundle",
        "env6x2_bundle",
        "envinfx2_bundle",
        };
    private string[] mimeType = new string[]{
        "application/x-gzip",
        "text/cache-manifest", 
        };
    private string assetPath = string.Empty;
    private int numFilesToUpload;
    private int fileIndexToUpload;

    string currPlatformShort;

    void Start()
    {

        numFilesToUpload = bundle.Length;
        fileIndexToUpload = 0;

        PlayFabSettings.TitleId = "YOUR_TITLE_ID";

        PlayFabSettings.DeveloperSecretKey = "YOUR_DEVELOPER_SECRET_KEY";

        //Log into PlayFab
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest()
        {
            CustomId = DeviceID.id,
            CreateAccount = true,
                            TitleId = PlayFabSettings.TitleId
                              
        }, result =>
        {
            ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
            // The first file path is resolved only after login succeeds; GetFilePath sets
            // assetPath, which the upload reads.
            StartCoroutine(GetFilePath(bundle[fileIndexToUpload]));                
            isPlayFabServiceReady = true;
        }, PlayFabErrorHandler.HandlePlayFabError);

        currPlatform = "Android";

        currPlatformShort = "a";
    }

    public bool MyRemoteCertificateValidationCallback(System.Object sender,
        X509Certificate certificate,
        X509Chain chain,
        SslPolicyErrors sslPolicyErrors)
    {
        bool isOk = true;
        // A name mismatch or a missing certificate always rejects; other chain errors are rebuilt
        // with an online revocation check.
        if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None)
        {
            isOk = false;
        }
        // If there are errors in the certificate chain, look at each error to determine the cause.
        if (sslPolicyErrors != SslPolicyErrors.None)
        {
            for (int i = 0; i < chain.ChainStatus.Length; i++)
            {
                // Only chain errors other than an unknown revocation status trigger the rebuild.
                if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                {
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                    bool chainIsValid = chain.Build((X509Certificate2)certificate);
                    if (!chainIsValid)
                    {
                        isOk = false;
                    }
                }
            }
        }
        if (isOk)
        {
            Debug.Log("Cross Domain stuff is fine!");
        }
        return isOk;
    }

    private IEnumerator GetFilePath(string fileName){
        string assetBundlesPath = "AssetBundles/";
        // Example: "AssetBundles/Android/env1x2_bundle". A local path is used as is; a URL is
        // downloaded and its text is used.
        string filePath = Path.Combine(assetBundlesPath + currPlatform, fileName);
        
        if (filePath.Contains("://")){
            WWW www = new WWW(filePath);
            yield return www;
            assetPath = www.text;
        }
        else
        {
            assetPath = filePath;
        }
        
    }

    void OnGUI()
    {
        if (isPlayFabServiceReady)
        {
            if (!isUploading)
            {
                if (!isAllFilesUploaded)
                {
                    if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2 - 50, 200, 100), "UPLOAD ALL"))
                    {
                        isAllFilesUploaded = false;
                        isImageDownloaded = false;
                        Debug.Log(string.Format("File: {0}",assetPath));
                        isUploading=true;
                        GetContentUploadURL();
                            
                    }
                }
                else
                {
                    if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2 - 50, 200, 100), "COMPLETED!")){
                    }    
                }
            }
            else
            {
                if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2 - 50, 200, 100), "UPLOADING "+fileIndexToUpload+" / "+numFilesToUpload)){
                }    
            }
            
        }
        
        // Once all files are done the uploading flag is cleared, so the COMPLETED button shows.
        if (isAllFilesUploaded)
        {
            isUploading = false;
        }
    }


    //Step 1: PlayFab Content File Upload APIs have two parts. First call this API for a URL that you can use to upload your files to:


    private void GetContentUploadURL()
    {
        var request = new GetContentUploadUrlRequest();
        // Key format is short platform, bundle, version, e.g. "a_env1x2_bundle_v" followed by the
        // version number.
        request.Key = currPlatformShort + "_"+bundle[fileIndexToUpload]+"_v"+PABM.GetVersionOfBundle(bundle[fileIndexToUpload])+""; //Name that you'll access the content by in the future
        Debug.Log("Uploading asset to: "+request.Key);
        request.ContentType = mimeType[0]; //The MIME type of the content you're uploading
        Debug.Log("Type = "+request.ContentType);
        PlayFabAdminAPI.GetContentUploadUrl(request, OnGetContentUploadURLSuccess, OnPlayFabError);
    }

    //Step 2: Parse the response returned by PlayFab from the above step and upload your files by doing a HTTP PUT request with its content.
    private void OnGetContentUploadURLSuccess(GetContentUploadUrlResult result)
    {
        Debug.Log(string.Format("Endpoint URL Recieved: {0}", result.URL)); //Important properties in the result model are: result.URL, which tells you where you need to upload, and result.Key, which you will use to download content.

        // Reads the whole bundle into memory; a missing file throws here.
        byte[] payload = File.ReadAllBytes(assetPath);

        PutFile(result.URL, payload); //This function call can be replaced by your own function that is responsible for uploading the payload byte array to the result.URL returned in the response
    }
    
    private void OnPlayFabError(PlayFabError error)
    {
        Debug.LogWarning(string.Format("ERROR: [{0}] -- {1}", error.Error, error.ErrorMessage));
    }

    //Uploading the content to PlayFab using System.Net
    public void PutFile(string putURL, byte[] payload)
    {
        //Create the request object and set it to be an HTTP PUT Request.
        var request = (HttpWebRequest)WebRequest.Create(putURL);
        request.Method = "PUT";
        request.ContentType = mimeType[0];

        if (payload != null)
        {
            //Associate the payload with the request object so that
            //the payload will be uploaded when the request executes.
            Stream dataStream = request.GetRequestStream();
            dataStream.Write(payload, 0, payload.Length);
            dataStream.Close();
        }
        else
        {
            Debug.LogWarning(string.Format("ERROR: Byte arrry was empty or null"));
            return;
        }

        Debug.Log("Starting HTTP PUT...");

        ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
        // GetResponse blocks the caller until the PUT finishes.
        var response = (HttpWebResponse)request.GetResponse();

        //You can check the return status by evaluating the response.StatusCode object when debugging or with Fiddler
        if (response.StatusCode == HttpStatusCode.OK)
        {
            Debug.Log("...HTTP PUT Successful");
            // On success the next bundle is started, chaining all uploads one after another.
            fileIndexToUpload++;
            if (fileIndexToUpload<numFilesToUpload)
            {
                ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
                StartCoroutine(GetFilePath(bundle[fileIndexToUpload]));  
                Debug.Log(string.Format("File: {0}",assetPath));
                GetContentUploadURL();   
            }
            else
            {
                Debug.Log("Completed!");
                isAllFilesUploaded = true;
            }
        }
        else
        {
            Debug.LogWarning(string.Format("ERROR: [{0}] -- {1}", response.StatusCode, response.StatusDescription));
        }
    }

    void Update()
    {
    
    }
}
