using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Interfaces;
using MvvmCross;
using System;

namespace PrilaVik.Mobile.Core.Extensions
{
    public static class UrlStringExtensions
    {
        public static string MakeValidUrl(this string urlString)
        {
            if (!string.IsNullOrEmpty(urlString))
            {
                if (!urlString.StartsWith("http", StringComparison.Ordinal))
                {
                    urlString = "https://" + urlString;
                }

                urlString = Uri.EscapeUriString(urlString);
            }

            // Null or empty input also reaches this check and gives null.
            return Uri.IsWellFormedUriString(urlString, UriKind.Absolute) ? urlString : null;
        }

        /// <summary>
        /// It removes environemnt https:// or http:// and www. from string
        /// </summary>
        /// <returns>String without environment www.</returns>
        /// <param name="urlString">URL string to check.</param>
        public static string MakeSimpleUrl(this string urlString)
        {
            if (!string.IsNullOrEmpty(urlString))
            {
                if (urlString.Contains("https://"))
                {
                    urlString = urlString.Replace("https://", string.Empty);
                }
                else if (urlString.Contains("http://"))
                {
                    urlString = urlString.Replace("http://", string.Empty);
                }

                if (urlString.StartsWith("www."))
                {
                    urlString = urlString.Remove(0, "www.".Length);
                }

                urlString = Uri.EscapeUriString(urlString);
            }

            return urlString;
        }

        /// <summary>
        /// It removes /-backslash from string and appends domnain
        /// </summary>
        public static string MakeImageUrl(this string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath))
            {
                // A null or empty path falls back to the platform's not-found image path.
                return Mvx.IoCProvider.Resolve<IPlatformService>().ImageNotFoundImagePath;
            }

            if (imagePath.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
            {
                return imagePath;
            }

            if (imagePath.StartsWith("/", StringComparison.CurrentCultureIgnoreCase))
            {
                // Only one leading slash is dropped, so "/img/a.png" becomes "img/a.png" before
                // the base address is prefixed.
                imagePath = imagePath.Substring(1, imagePath.Length - 1);
            }

            // The base AbsoluteUri is concatenated directly, so the path lands after whatever that
            // address ends with.
            return Mvx.IoCProvider.Resolve<IClientService>().Url.AbsoluteUri + imagePath;
        }
    }
}
