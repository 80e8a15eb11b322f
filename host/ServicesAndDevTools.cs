// The services' buttons and the developer tools: in the hub, Google Play Games' achievements and the Kongregate
// window with its notification badge; in the settings, a button per debug handler of FPI; and the content upload
// tool's own scene, with the bundle database it and PABM read from Resources.
using System.IO;
using UnityEngine;

public static partial class BootScene
{
    static readonly string[] debugHandlers = { "AddCash", "AddTime", "ShowPinataTest", "ShowPinataAskTest",
        "startRatingFlowTest", "SpawnFlashSale", "TestLocalNotifications", "ShowAdTest" };

    static void ServicesAndDevTools()
    {
        GameObject hub = UIChild("sc_hub/buttons");
        Btn("bt_gameServices", hub, "OpenGameServices", 5, 12);
        // The badge (KongButtonWithNotifications) is the button's child "notifications".
        UIButton kong = Btn("bt_kong", hub, "OnPressKong", 3, 12);
        Build.Obj("notifications", kong.gameObject, typeof(tk2dSprite));
        kong.gameObject.AddComponent<KongButtonWithNotifications>();

        // The debug buttons are on the settings page, which their handlers close (FPI.ShowPinataAskTest).
        GameObject settings = ui.transform.FindChild("sc_settings").gameObject;
        for (int i = 0; i < debugHandlers.Length; i++)
            Btn("bt_" + debugHandlers[i], settings, debugHandlers[i], i % 4, 7 + i / 4);
    }
}

public static partial class Prefabs
{
    // The bundles the upload tool names. Their versions and which HD asset each holds (PABM's "-AssetBundles"
    // database) were inspector data: all at version 1, and EnvironmentN_HD in envNx2_bundle, chosen here.
    internal static readonly string[] bundles = { "env1x2_bundle", "env2x2_bundle", "env3x2_bundle", "env4x2_bundle",
        "env5x2_bundle", "env6x2_bundle", "envinfx2_bundle" };

    static void AssetBundleDatabase()
    {
        AssetBundleMyDataBase db = ScriptableObject.CreateInstance<AssetBundleMyDataBase>();
        db.name = "-AssetBundles";
        db.lookup = new DictionaryStringString();
        db.versions = new DictionaryStringInt();
        foreach (string bundle in bundles) db.versions.Add(bundle, 1);
        for (int n = 1; n <= 6; n++) db.lookup.Add("Environment" + n + "_HD", "env" + n + "x2_bundle");
        Resources.Register(db.name, db);
    }
}

// The content upload tool's scene: the one object with UploadToPlayFabContentService. The tool reads the bundles
// from AssetBundles/Android/ under the working folder (the Unity project's folder in the editor): the start works in
// the save folder, where the bundles are blank placeholder files (no art is built here).
public static class UploadScene
{
    public const string Name = "UploadToPlayFabContentService";

    public static void Make()
    {
        Application.persistentDataPath = Path.GetFullPath(Application.persistentDataPath);
        Directory.SetCurrentDirectory(Application.persistentDataPath);
        Directory.CreateDirectory("AssetBundles/Android");
        foreach (string bundle in Prefabs.bundles)
            if (!File.Exists("AssetBundles/Android/" + bundle)) File.WriteAllBytes("AssetBundles/Android/" + bundle, new byte[0]);
        Build.Obj(Name, (Transform)null, typeof(UploadToPlayFabContentService));
    }
}
