// Stand-in for the game's HTTP client extensions, which can't be had here.
using System.IO;

namespace BestHTTP.Extensions
{
    public static class Extensions
    {
        public static void SendAsASCII(this BinaryWriter stream, string str)
        {
            foreach (char c in str)
                stream.Write((byte)c);
        }
    }
}
