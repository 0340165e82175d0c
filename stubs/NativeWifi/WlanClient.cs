// Stand-in for the NativeWifi (Managed Wifi API) wrapper of Windows' WLAN service, written for this
// project's scripts: this machine has no Wi-Fi device, so the client lists no interfaces.
namespace NativeWifi
{
    public static class Wlan
    {
        public enum Dot11BssType { Infrastructure = 1, Independent = 2, Any = 3 }
        public enum Dot11CipherAlgorithm { None = 0, WEP40 = 1, TKIP = 2, CCMP = 4, WEP104 = 5, WEP = 0x101 }
        public enum WlanConnectionMode { Profile = 0 }
        public enum WlanProfileFlags { AllUser = 0 }

        public struct Dot11Ssid
        {
            public uint SSIDLength;
            public byte[] SSID;
        }

        public struct WlanAvailableNetwork
        {
            public Dot11Ssid dot11Ssid;
            public Dot11CipherAlgorithm dot11DefaultCipherAlgorithm;
        }

        public struct WlanProfileInfo
        {
            public string profileName;
        }
    }

    public class WlanClient
    {
        public WlanInterface[] Interfaces { get { return new WlanInterface[0]; } }

        /// <summary>
        /// Every member here is inert: network and profile lists are empty, GetProfileXml gives an
        /// empty string, and SetProfile and Connect do nothing, unlike Managed Wifi API, which
        /// calls Windows' WLAN service.
        /// </summary>
        public class WlanInterface
        {
            public Wlan.WlanAvailableNetwork[] GetAvailableNetworkList(int flags) { return new Wlan.WlanAvailableNetwork[0]; }
            public Wlan.WlanProfileInfo[] GetProfiles() { return new Wlan.WlanProfileInfo[0]; }
            public string GetProfileXml(string profileName) { return ""; }
            public void SetProfile(Wlan.WlanProfileFlags flags, string profileXml, bool overwrite) { }
            public void Connect(Wlan.WlanConnectionMode mode, Wlan.Dot11BssType bssType, string profile) { }
        }
    }
}
