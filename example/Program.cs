// Does the game's part: shows the title label and the CDN scheme, takes a text asset, and
// connects to each URL through the connection hook, as the game's HTTP connection does.
using System;
using System.IO;
using System.Text;
using BestHTTP.PlatformSupport.TcpClient.General;
using Cute;
using Tellalin.Extensions2;

Console.WriteLine(ShadowverseExtensions.GetTitleVersionIDLabelText());
Console.WriteLine(CustomPreference.SchemeModeCDN);
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--text")
    {
        Console.WriteLine(new MyTextAss(File.ReadAllText(args[++i])).ToString());
        continue;
    }
    var uri = new Uri(args[i]);
    using var client = new TcpClient();
    ShadowverseExtensions.Hook_BestHTTP_HTTPConnection_Connect(uri.Host, uri.Port, client);
    var stream = client.GetStream();
    stream.Write(Encoding.ASCII.GetBytes($"GET {uri.PathAndQuery} HTTP/1.1\r\nHost: {uri.Authority}\r\nConnection: close\r\n\r\n"));
    Console.WriteLine(new StreamReader(stream).ReadLine());
}
