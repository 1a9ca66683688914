/*
 * Tests image helpers. CssRenderer must accept border shorthands with parts missing.
 * ImageUtils.SetUri must end up showing the last URI set, even when an earlier download finishes
 * later. The second test runs a local HTTP server whose "slow" path waits for a signal, swaps
 * ImageUtils.FromStream for a function that returns the body text, and then checks the final
 * native bitmap.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Utils;
using Xunit;

namespace CalroVio.Tests.Screens;

public class ImageUtilsTests
{
    [Fact]
    public void BorderWithoutAllOfWidthStyleAndColourIsTakenWithoutFailing()
    {
        new CssRenderer("background: #FFFFFF; border: 2px #FF0000; margin: 4px");
        new CssRenderer("border: 1px solid");
    }

    [Fact]
    public async Task ImageKeepsItsLatestUriWhenAnEarlierDownloadEndsLast()
    {
        // Port 0 yields a free port number, which the HttpListener then binds.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var prefix = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        listener.Stop();
        using var http = new HttpListener { Prefixes = { prefix } };
        http.Start();
        var release = new TaskCompletionSource();
        _ = Task.Run(async () =>
        {
            while (http.IsListening)
            {
                var context = await http.GetContextAsync();
                _ = Task.Run(async () =>
                {
                    var name = context.Request.Url!.AbsolutePath.Trim('/');
                    // The slow response is held until the test releases it, so the fast one
                    // finishes first.
                    if (name == "slow")
                        await release.Task;
                    using (var writer = new StreamWriter(context.Response.OutputStream))
                        await writer.WriteAsync(name);
                    context.Response.Close();
                });
            }
        });
        var read = new TaskCompletionSource();
        // Returning the body text makes the native bitmap comparable as a string. It also signals
        // once the slow body has been read.
        ImageUtils.FromStream = stream =>
        {
            var text = new StreamReader(stream).ReadToEnd();
            if (text == "slow")
                read.TrySetResult();
            return text;
        };
        var image = new Image();

        ImageUtils.SetUri(image, prefix + "slow");
        ImageUtils.SetUri(image, prefix + "fast");
        // Waits up to about 5 seconds (100 × 50 ms) for the fast image to land before releasing
        // the slow one.
        for (var i = 0; i < 100 && ImageUtils.GetNativeBitmap(image) == null; i++)
            await Task.Delay(50);
        release.SetResult();
        await read.Task.WaitAsync(System.TimeSpan.FromSeconds(10));
        // Gives the late slow result time to be applied, if it were going to be, before the check.
        await Task.Delay(300);

        Assert.Equal("fast", ImageUtils.GetNativeBitmap(image));
    }
}
