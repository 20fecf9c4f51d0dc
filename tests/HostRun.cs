using System;
using System.Diagnostics;
using System.IO;

// Runs the game from its start, as `dotnet run --project host` does: the host program in its own
// process (the game keeps static state, as on a device), fed the commands of a script.
public static class HostRun
{
    public static string NewDataFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "wordgame-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // Returns what the host printed (the `show` lines); the log goes to Log.
    public static string Run(string data, string script, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(data);
        foreach (string a in args) info.ArgumentList.Add(a);
        using Process p = Process.Start(info);
        var err = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(script);
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Log = err.Result;
        return output;
    }

    [ThreadStatic] public static string Log;
}
