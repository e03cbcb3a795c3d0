/*
 * Routes BestHTTP TCP connections through an HTTP CONNECT tunnel when the HTTPS_PROXY environment
 * variable is set, and otherwise connects directly to the requested host. It also builds a version
 * label with a " GO" suffix, and defines a TextAsset subclass whose ToString returns the string
 * given to its constructor.
 */
using Cute.Toolbox;
using System;
using System.Text;
using System.IO;
using UnityEngine;
using BestHTTP.Extensions;
using BestHTTP.PlatformSupport.TcpClient.General;
namespace Tellalin.Extensions2
{
    public class MyTextAss : TextAsset
    {
        private string mytext;
        public MyTextAss(string str) { mytext = str; }
        public override string ToString() { return mytext; }
    }

    public class ShadowverseExtensions
    {
        static ShadowverseExtensions()
        {
        }

        public static string GetTitleVersionIDLabelText()
        {
            // For an app version name of "1.2.3" this returns "Ver.1.2.3 GO".
            return "Ver." + DeviceManager.GetAppVersionName() + " GO";
        }

        public static void Hook_BestHTTP_HTTPConnection_Connect(string Host, int Port, object ClientObj)
        {
            // The exact type comparison means a subclass of TcpClient is not connected here at
            // all.
            if ((ClientObj != null) && (ClientObj.GetType() == typeof(BestHTTP.PlatformSupport.TcpClient.General.TcpClient)))
            {
                var client = ClientObj as BestHTTP.PlatformSupport.TcpClient.General.TcpClient;
                if (client == null)
                    return;
                Uri myProxyUri = null;
                var _proxy_env = Environment.GetEnvironmentVariable("HTTPS_PROXY");
                if (!String.IsNullOrEmpty(_proxy_env)){
                    // Surrounding quotes are stripped so a quoted value still parses; a malformed
                    // value makes the Uri constructor throw.
                    _proxy_env = _proxy_env.Trim('"');
                    myProxyUri = new Uri(_proxy_env);
                }
                if (myProxyUri != null)
                {
                    Uri uri = myProxyUri;
                    // The client connects to the proxy itself, and the real target travels only in
                    // the CONNECT line below.
                    client.Connect(uri.Host, uri.Port);
                    var stream = client.GetStream();
                    var outStream = new BinaryWriter(stream);
                    outStream.SendAsASCII(string.Format("CONNECT {0}:{1} HTTP/1.1\r\n", Host, Port));
                    outStream.SendAsASCII("Proxy-Connection: Keep-Alive\r\n");
                    outStream.SendAsASCII("Connection: Keep-Alive\r\n");
                    outStream.SendAsASCII("\r\n");
                    outStream.Flush();
                    var sb = new StringBuilder();
                    char c;

                    // Bytes are read one at a time until the blank line that ends the proxy's
                    // reply headers, so no bytes after the headers are taken from the stream; the
                    // status line is not checked.
                    while (sb.ToString().IndexOf("\r\n\r\n") < 0)
                    {
                        var rc = stream.ReadByte();
                        // A read of -1 (end of stream) or a zero byte returns at once, without
                        // finishing the header read.
                        if (rc <= 0) return;
                        c = ((char)rc);
                        sb.Append(c); 
                    }
                }
                else
                {
                    client.Connect(Host, Port);
                }
            }
        }
    }
}
