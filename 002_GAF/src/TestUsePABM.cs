/*
 * Test behaviour for HD assets: on start it places the standard Environment12 background through
 * PuppetMaybeHD and asks PABM for Environment12_HD. The other methods chain through
 * PuppetMaster.WaitToDo with 120, cycling StartInstantiate, InstantiateIt, Uninstantiate,
 * DestroyNext, StartInstantiate2, InstantiateIt2, DestroyNext2 and back, with the field go holding
 * the instance being tested.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TestUsePABM : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
        Debug.LogError("start");
        PuppetMaybeHD.instantiate("Backgrounds/Environment12", new Vector3(0, 4000, 0));
        // With false, a bundle that is neither loaded nor in Unity's cache is not fetched from
        // PlayFab, so HeyLa may never run.
        PABM.GetAssetFromExternalBundle("Environment12_HD", HeyLa, false);
    }


    void HeyLa(GameObject obj)
    {
        // Placed at y -4000, opposite the first copy; PuppetMaybeHD now uses the HD prefab if PABM
        // holds it.
        var go = PuppetMaybeHD.instantiate("Backgrounds/Environment12", new Vector3(0, -4000, 0));
    }
    void StartInstantiate()
    {
        Debug.LogError("StartInstantiate");
        PABM.GetAssetFromExternalBundle("Environment12_HD", InstantiateIt, false);
    }
    void StartInstantiate2()
    {
        Debug.LogError("StartInstantiate2");
        PABM.GetAssetFromExternalBundle("Environment12_HD", InstantiateIt2, false);
    }
    GameObject go;
    void InstantiateIt2(GameObject obj)
    {
        Debug.LogError("InstantiateIt2");
        go = Puppet.instantiate(obj, default(Vector3));
        PuppetMaster.WaitToDo(DestroyNext2, 120);
    }

    void DestroyNext2()
    {
        Debug.LogError("DestroyNext2");
        Destroy(go);
        go = null;
        PuppetMaster.WaitToDo(StartInstantiate, 120);
    }

    /// <summary>
    /// Like Uninstantiate, but passing true also drops that bundle's assets from PABM's cache.
    /// </summary>
    void Uninstantiate2()
    {
        Debug.LogError("Uninstantiate");
        PABM.UnloadBundleOfAsset("Environment12_HD", true);
        PuppetMaster.WaitToDo(DestroyNext, 120);
    }

    void InstantiateIt(GameObject obj)
    {
        Debug.LogError("InstantiateIt");
        go = Puppet.instantiate(obj, default(Vector3));
        PuppetMaster.WaitToDo(Uninstantiate, 120);
    }

    void Uninstantiate()
    {
        Debug.LogError("Uninstantiate");

        PABM.UnloadBundleOfAsset("Environment12_HD", false);
        PuppetMaster.WaitToDo(DestroyNext, 120);
    }

    void DestroyNext()
    {
        Debug.LogError("DestroyNext");
        Destroy(go);
        go = null;
        PuppetMaster.WaitToDo(StartInstantiate2, 120);
    }


}
