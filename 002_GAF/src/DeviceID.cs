using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A stable id for this device, used as the player's custom id by the services: made once, then kept
/// in a file beside the save so later starts find the same one.
/// </summary>
public static class DeviceID
{
    static string _id;

    public static string id
    {
        get
        {
            if (_id == null)
            {
                string path = Path.Combine(Application.persistentDataPath, "device_id");
                if (File.Exists(path))
                {
                    _id = File.ReadAllText(path);
                }
                else
                {
                    _id = Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllText(path, _id);
                }
            }
            return _id;
        }
    }
}
