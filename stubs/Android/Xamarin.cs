// Stand-in for Mono.Android: Xamarin.Android.Net.AndroidMessageHandler (SocketsHttpHandler underneath; network failures come out as the Java exceptions Android's handler throws).
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;

namespace Xamarin.Android.Net;

public partial class AndroidMessageHandler() : DelegatingHandler(new SocketsHttpHandler())
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // The real handler makes no such check. Here offline or airplane mode fails at once with
        // an unknown-host error, before any request is sent.
        if (!Device.Online || Device.AirplaneMode)
        {
            throw new Java.Net.UnknownHostException("Unable to resolve host \"" + request.RequestUri?.Host + "\": No address associated with hostname");
        }

        try
        {
            return await base.SendAsync(request, cancellationToken);
        }
        catch (TaskCanceledException e) when (!cancellationToken.IsCancellationRequested)
        {
            throw new Java.Net.SocketTimeoutException(e.Message);
        }
        catch (HttpRequestException e) when (e.InnerException is AuthenticationException)
        {
            throw new Javax.Net.Ssl.SSLHandshakeException(e.Message);
        }
        catch (HttpRequestException e) when (e.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound)
        {
            throw new Java.Net.UnknownHostException(e.Message);
        }
        catch (HttpRequestException e) when (e.InnerException is SocketException)
        {
            throw new Java.Net.ConnectException(e.Message);
        }
        catch (HttpRequestException e)
        {
            throw new Java.IO.IOException(e.Message);
        }
    }
}
