/*
 * Answers whether the app can reach a network, asking Android's connectivity service on each call.
 */
using Android.App;
using Android.Content;
using Android.Net;
using PrilaVik.Mobile.API.Services.Interfaces;

namespace PrilaVik.Mobile.Droid.Services
{
    public class NetworkService : INetworkService
    {
        /// <summary>
        /// True while the device has a connected network.
        /// </summary>
        public bool IsOnline()
        {
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
            // With no active network the info is null, which gives false.
            return connectivityManager.ActiveNetworkInfo?.IsConnected == true;
        }
    }
}
