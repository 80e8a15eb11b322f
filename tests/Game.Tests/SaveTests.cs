/*
 * Saved progress and settings are checked to survive a simulated restart over one temp folder, and
 * NewGame is checked to bring the defaults back; the second test boots the game and counts the
 * SaveUpdated events one load raises.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The save: SaveObject and the six save components, kept in a file under Application.persistentDataPath.
public class SaveTests
{
    static string Folder()
    {
        // A GUID-named folder per test keeps each test's save file apart.
        string dir = Path.Combine(Path.GetTempPath(), "save-test-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A new start of the program over the same folder.
    static int Start(string dir)
    {
        // Resetting the engine and pointing persistentDataPath at the folder before Initialize
        // makes each call a new start over the same file; the returned count covers refresh
        // callbacks during Initialize and Load, one on a fresh folder.
        Engine.Reset();
        Application.persistentDataPath = dir;
        int refreshed = 0;
        SaveObject.SetRefreshCallback(() => refreshed++);
        Assert.True(SaveObject.Initialize("_save_"));
        Assert.False(SaveObject.Initialize("_save_", null));
        SaveObject.Load("player");
        return refreshed;
    }

    [Fact]
    public void WhatIsSavedIsThereAfterANewStartAndNewGameBringsTheDefaultsBack()
    {
        string dir = Folder();
        Assert.Equal(1, Start(dir));
        Progress p = SaveObject.Get<Progress>();
        Assert.True(p.firstLaunch);
        p.golds = 4242;
        p.firstLaunch = false;
        p.characters.Add("pollo");
        SaveObject.Get<Settings>().language = 3;
        SaveObject.Save();

        Start(dir);
        p = SaveObject.Get<Progress>();
        Assert.Equal(4242L, (long)p.golds);
        Assert.False(p.firstLaunch);
        Assert.Contains("pollo", p.characters);
        Assert.Equal(3, SaveObject.Get<Settings>().language);

        // The restart after NewGame makes the defaults come from a fresh load.
        SaveObject.NewGame();
        Start(dir);
        p = SaveObject.Get<Progress>();
        Assert.Equal(0L, (long)p.golds);
        Assert.True(p.firstLaunch);
        Assert.Equal(-1, SaveObject.Get<Settings>().language);
    }

    [Fact]
    public void ALoadInTheBootedGameRaisesSaveUpdatedThroughFPI()
    {
        Engine.Reset();
        LoadAudioController.loaded = false;     // a new start of the program: the flag is the game's static
        Program.Boot(Folder());
        Program.Frames(30);
        int heard = 0;
        System.Action onSaveUpdated = () => heard++;
        Master.caller.Listen("SaveUpdated", onSaveUpdated);
        SaveObject.Load("");
        // Cancelling before the assert limits the count to this Load.
        Master.caller.CancelListen("SaveUpdated", onSaveUpdated);
        Assert.Equal(1, heard);
        Engine.Reset();
    }
}
