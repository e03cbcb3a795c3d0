/*
 * Uses xUnit to check the title-label function and the connection hook against listeners on
 * loopback ports. Listen and Port give each test a free port. Proxy plays a proxy for one
 * connection: it reads the request head and sends a fixed reply. The hook tests set or clear
 * HTTPS_PROXY, which is shared by the whole process, before each call.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Cute;
using Cute.Toolbox;
using Tellalin.Extensions2;
using Xunit;
using HttpTcpClient = BestHTTP.PlatformSupport.TcpClient.General.TcpClient;

// One class, so that the tests that set HTTPS_PROXY don't run in parallel.
public class ShadowverseExtensionsTests
{
    static TcpListener Listen()
    {
        // Port 0 lets the operating system choose a free port, which Port then reads back from
        // LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return listener;
    }

    static int Port(TcpListener listener) => ((IPEndPoint)listener.LocalEndpoint).Port;

    // A proxy that takes one connection, returns the request head it got and sends back the reply.
    static async Task<string> Proxy(TcpListener listener, string reply)
    {
        using var socket = await listener.AcceptTcpClientAsync();
        var stream = socket.GetStream();
        var head = new StringBuilder();
        // Reads one byte at a time, so nothing after the blank line that ends the head is taken
        // from the stream.
        while (!head.ToString().EndsWith("\r\n\r\n"))
            head.Append((char)stream.ReadByte());
        await stream.WriteAsync(Encoding.ASCII.GetBytes(reply));
        return head.ToString();
    }

    [Fact]
    public void TitleLabelShowsAppVersionAndSwitchesCdnToHttp()
    {
        CustomPreference.SetScemeModeCDN(CustomPreference.eSchemeType.HTTPS);
        Assert.Equal("Ver." + DeviceManager.GetAppVersionName() + " GO", ShadowverseExtensions.GetTitleVersionIDLabelText());
        Assert.Equal(CustomPreference.eSchemeType.HTTP, CustomPreference.SchemeModeCDN);
    }

    [Fact]
    public void HookConnectsStraightToHostWithoutProxy()
    {
        Environment.SetEnvironmentVariable("HTTPS_PROXY", null);
        var listener = Listen();
        using var client = new HttpTcpClient();
        ShadowverseExtensions.Hook_BestHTTP_HTTPConnection_Connect("127.0.0.1", Port(listener), client);
        Assert.True(client.Connected);
        listener.Stop();
    }

    [Fact]
    public async Task HookTunnelsThroughProxyAndLeavesTheTunnelledBytes()
    {
        var listener = Listen();
        // The proxy URL is wrapped in double quotes, so the hook must accept a quoted value.
        Environment.SetEnvironmentVariable("HTTPS_PROXY", "\"http://127.0.0.1:" + Port(listener) + "\"");
        var proxy = Proxy(listener, "HTTP/1.1 200 Connection established\r\n\r\nhello");
        using var client = new HttpTcpClient();
        ShadowverseExtensions.Hook_BestHTTP_HTTPConnection_Connect("origin.test", 443, client);
        Assert.StartsWith("CONNECT origin.test:443 HTTP/1.1\r\n", await proxy);
        var buffer = new byte[5];
        // The "hello" after the proxy's reply head must still be readable on the client's stream.
        client.GetStream().ReadExactly(buffer);
        Assert.Equal("hello", Encoding.ASCII.GetString(buffer));
        listener.Stop();
    }

    [Fact]
    public async Task HookLeavesOtherClientsAloneAndEndsOnAClosedProxy()
    {
        Environment.SetEnvironmentVariable("HTTPS_PROXY", null);
        var listener = Listen();
        // The hook must not throw on a null client, and must leave a plain socket client
        // unconnected.
        ShadowverseExtensions.Hook_BestHTTP_HTTPConnection_Connect("127.0.0.1", Port(listener), null);
        using var plain = new TcpClient();
        ShadowverseExtensions.Hook_BestHTTP_HTTPConnection_Connect("127.0.0.1", Port(listener), plain);
        Assert.False(plain.Connected);

        Environment.SetEnvironmentVariable("HTTPS_PROXY", "http://127.0.0.1:" + Port(listener));
        // This reply lacks its closing blank line, and then the socket closes. The hook must
        // return without throwing within five seconds.
        _ = Proxy(listener, "HTTP/1.1 200 OK\r\n");
        using var client = new HttpTcpClient();
        await Task.Run(() => ShadowverseExtensions.Hook_BestHTTP_HTTPConnection_Connect("origin.test", 443, client))
            .WaitAsync(TimeSpan.FromSeconds(5));
        listener.Stop();
    }

    [Fact]
    public void TextAssetCarriesItsString()
    {
        Assert.Equal("some text", new MyTextAss("some text").ToString());
    }
}
