/*
 * Decides whether the device is online: it checks MAUI's connectivity state first, then sends a
 * GET to AppConfig.URIServer, and counts only a successful HTTP status as connected.
 */
using Microsoft.Maui.Networking;
using RestSharp;

namespace MiriRo.Helpers;

public static class NetworkHelper
{
    public static async Task<bool> IsConnectedAsync()
    {
        try
        {
            // Returns without any network call when the OS reports anything less than full
            // internet access, such as local-only or none.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return false;
            }

            //realiza la consulta en background y toma la respuesta en memoria
            using var client = new RestClient();
            var request = new RestRequest(AppConfig.URIServer, Method.Get);

            var response = await client.GetAsync(request);
            if (response is not null && response.IsSuccessStatusCode)
            {
                return true;
            }

            return false;
        }
        catch
        {
            // Any exception, such as a timeout or an unreachable host, is reported as not
            // connected.
            return false;
        }
    }
}
