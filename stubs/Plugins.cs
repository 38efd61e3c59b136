// Declarations for the ad and console plugins that the project's files name (GoogleMobileAds,
// LunarConsolePlugin, EasyMobile). The plugins are not here; no job calls them.
namespace GoogleMobileAds.Api
{
    public class AdRequest { }
    public class AdFailedToLoadEventArgs : System.EventArgs { }
    public class CustomNativeEventArgs : System.EventArgs { }
}

namespace LunarConsolePlugin
{
    public class CVar { }
    public class CAction { }
    public class CRegistry { }
}

namespace EasyMobile
{
    public class EasyMobileNamespace { }
}
