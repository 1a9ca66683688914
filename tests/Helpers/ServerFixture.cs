using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using global::Misalio;
using Services;
using Xunit;

namespace CalroVio.Tests.Helpers;

/// <summary>
/// Starts the web service stand-in (stubs/server) on a free loopback port and points the app's
/// API client at it. Its certificate is trusted through SSL_CERT_FILE, which test.runsettings
/// names for the test process.
/// </summary>
public sealed class ServerFixture : IDisposable
{
    public const string StateFolder = "/tmp/calrovio-tests-server";

    private readonly Process _server;
    public readonly string Host;

    public ServerFixture()
    {
        var root = AppContext.BaseDirectory;
        // Walks up from the test binaries to the folder holding CalroVio.sln, which anchors the
        // stub path.
        while (!File.Exists(Path.Combine(root, "CalroVio.sln")))
            root = Path.GetDirectoryName(root)!;
        var configuration = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
        var dll = Path.Combine(root, "stubs", "server", "bin", configuration, "net10.0", "Server.dll");

        // Binding to port 0 lets the OS choose a free port. The listener is stopped at once so the
        // server can bind that number.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        Host = "localhost:" + port;
        _server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls https://{Host} --state {StateFolder}")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true
        })!;
        // Output is read and dropped, and errors are copied to the test's stderr.
        _server.OutputDataReceived += (_, _) => { };
        _server.ErrorDataReceived += (_, e) => Console.Error.WriteLine(e.Data);
        _server.BeginOutputReadLine();
        _server.BeginErrorReadLine();

        MisalioApi.Host = Host;
        MisalioDevice.Init(MisalioDevice.GooglePlay);
        CryptographyExtension.Service = new CryptographyService();

        using var http = new HttpClient();
        // Retries while HEAD fails, 200 ms apart. Once i reaches 100 (about 20 s) or the server
        // has exited, the filter no longer matches and the HttpRequestException escapes, failing
        // the fixture.
        for (var i = 0; ; i++)
        {
            try
            {
                http.Send(new HttpRequestMessage(HttpMethod.Head, "https://" + Host));
                return;
            }
            catch (HttpRequestException) when (i < 100 && !_server.HasExited)
            {
                Thread.Sleep(200);
            }
        }
    }

    public void Dispose()
    {
        _server.Kill(true);
        _server.Dispose();
    }
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture>
{
}
