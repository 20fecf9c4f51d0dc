using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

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

// The host run live, fed one script at a time: Do returns the lines its commands printed, up to an
// unknown command it answers "? markN" when all before it ran; the log (stderr) collects in Log.
public sealed class LiveHost : IDisposable
{
    readonly Process p;
    readonly StringBuilder log = new StringBuilder();
    int n;
    public readonly string Data;

    public LiveHost(string data, string bin = null, params string[] args)
    {
        Data = data;
        bin ??= AppContext.BaseDirectory;
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = bin };
        info.ArgumentList.Add(Path.Combine(bin, "Host.dll"));
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(data);
        foreach (string a in args) info.ArgumentList.Add(a);
        p = Process.Start(info);
        p.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
        p.BeginErrorReadLine();
    }

    public string Log { get { lock (log) return log.ToString(); } }

    public List<string> Do(string commands)
    {
        string mark = "mark" + ++n;
        p.StandardInput.Write(commands + "\n" + mark + "\n");
        p.StandardInput.Flush();
        var lines = new List<string>();
        for (string l; (l = p.StandardOutput.ReadLine()) != null && l != "? " + mark;) lines.Add(l);
        return lines;
    }

    public void Dispose()
    {
        p.StandardInput.Write("quit\n");
        p.StandardInput.Close();
        if (!p.WaitForExit(60000)) p.Kill();
        p.WaitForExit(); // and the log read to its end
        p.Dispose();
    }
}
