using System;
using System.Diagnostics;
using System.IO;

// Plays the host, the program's own start, in its own process: commands in, what it prints out.
public static class HostRun
{
    public static string NewSaveFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-save-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A new save folder holding a returning player's save with these Progress fields (JSON members), and the other
    // save objects given (JSON members, e.g. ,"Times":{...}).
    public static string ReturningPlayer(string progress, string others = "")
    {
        string save = NewSaveFolder();
        File.WriteAllText(Path.Combine(save, "_save_.json"), "{\"Progress\":{" + progress + ",\"firstLaunch\":false}" + others + "}");
        return save;
    }

    public static string SaveFile(string save)
    {
        return File.ReadAllText(Path.Combine(save, "_save_.json"));
    }

    public static string Play(string saveDir, params string[] commands)
    {
        string script = Path.Combine(saveDir, "commands.txt");
        File.WriteAllLines(script, commands);
        ProcessStartInfo si = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" \"" + script + "\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        si.Environment["GAME_SAVE_DIR"] = saveDir;
        using (Process p = Process.Start(si))
        {
            var err = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output + err.Result;
        }
    }

    // What each `screen` command printed, in order.
    public static string[] Screens(string output)
    {
        var screens = new System.Collections.Generic.List<string>();
        string[] parts = output.Split("> screen\n");
        for (int i = 1; i < parts.Length; i++)
        {
            int end = parts[i].IndexOf("\n> ", StringComparison.Ordinal);
            screens.Add(end < 0 ? parts[i] : parts[i].Substring(0, end + 1));
        }
        return screens.ToArray();
    }
}
