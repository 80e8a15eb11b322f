/*
 * Unity component for language, quality, notification, registration and volume settings; language
 * starts at -1.
 */
using UnityEngine;

public class Settings : MonoBehaviour {

    public int language = -1;
    public int quality = 5;

    public bool pushNotifications = true;
    public bool notRegistered = false;
    public float BGMVol;
    public float SFXVol;
}
