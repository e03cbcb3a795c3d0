// Stand-in for the game's HTTP client's TCP client, which can't be had here: a real socket client.
namespace BestHTTP.PlatformSupport.TcpClient.General
{
    public class TcpClient : System.Net.Sockets.TcpClient
    {
    }
}
