// Stand-in for the game's device manager, which can't be had here: the app version of the running program.
using System.Reflection;

namespace Cute.Toolbox
{
    public class DeviceManager
    {
        public static string GetAppVersionName()
        {
            return Assembly.GetEntryAssembly().GetName().Version.ToString(3);
        }
    }
}
