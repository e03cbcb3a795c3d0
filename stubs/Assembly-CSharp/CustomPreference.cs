// Stand-in for the game's preferences, which can't be had here: the scheme used for CDN addresses.
namespace Cute
{
    public class CustomPreference
    {
        public enum eSchemeType { HTTPS, HTTP }

        public static eSchemeType SchemeModeCDN { get; private set; } = eSchemeType.HTTPS;

        public static void SetScemeModeCDN(eSchemeType type)
        {
            SchemeModeCDN = type;
        }
    }
}
