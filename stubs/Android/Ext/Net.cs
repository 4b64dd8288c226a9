// Stand-in for Mono.Android: Android.Net connectivity (ConnectivityManager, NetworkInfo) answering from the device's Online setting.
using Android.Host;

namespace Android.Net;

public partial class NetworkInfo : Java.Lang.Object
{
    internal NetworkInfo() { }
    public bool IsConnectedOrConnecting => Device.Online;
}

public partial class ConnectivityManager : Java.Lang.Object
{
    public NetworkInfo ActiveNetworkInfo => Device.Online ? new NetworkInfo() : null;
}
