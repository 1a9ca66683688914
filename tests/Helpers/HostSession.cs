using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace CalroVio.Tests.Helpers;

/// <summary>
/// The app started on the Android host stand-in (stubs/AndroidHost) in a process of its own,
/// against the web service stand-in; a user's actions go in a line each and what the screen
/// shows comes back.
/// </summary>
public sealed class HostSession : IDisposable
{
    private readonly Process _host;

    public string Screen { get; private set; }

    public HostSession(ServerFixture server, string dataFolder, IDictionary<string, string> settings = null)
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "CalroVio.sln")))
            root = Path.GetDirectoryName(root)!;
        var configuration = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(root, "stubs", "AndroidHost", "bin", configuration, "net10.0", "AndroidHost.dll")}\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8
        };
        start.Environment["MISALIO_API_HOST"] = server.Host;
        start.Environment["ANDROID_DATA_DIR"] = dataFolder;
        foreach (var (key, value) in settings ?? new Dictionary<string, string>())
            start.Environment[key] = value;
        _host = Process.Start(start)!;
        _host.ErrorDataReceived += (_, _) => { };
        _host.BeginErrorReadLine();
        Screen = ReadScreen();
    }

    public static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "calrovio-tests-device-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Plays the action and returns the screen after it.
    /// </summary>
    public string Do(string action)
    {
        _host.StandardInput.WriteLine(action);
        _host.StandardInput.Flush();
        return Screen = ReadScreen();
    }

    /// <summary>
    /// What the host wrote up to its "---", waiting two minutes at most.
    /// </summary>
    private string ReadScreen()
    {
        var read = System.Threading.Tasks.Task.Run(() =>
        {
            var screen = new StringBuilder();
            while (_host.StandardOutput.ReadLine() is { } line && line != "---")
                screen.AppendLine(line);
            return screen.ToString();
        });
        if (!read.Wait(TimeSpan.FromMinutes(2)))
            throw new TimeoutException("the host wrote no screen");
        return read.Result;
    }

    public void Dispose()
    {
        try
        {
            _host.StandardInput.Close();
            if (!_host.WaitForExit(5000))
                _host.Kill(true);
        }
        finally
        {
            _host.Dispose();
        }
    }
}
