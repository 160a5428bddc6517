/*
 * Supplies page content-management models for the Home and Account pages by reading JSON text,
 * deserializing it into a PageContentManagement with custom converters, and keeping the raw text
 * in a persistent cache. The load path takes its text from
 * GetPageContentManagementStringRepresentationForContentType, which for Home and Account reads
 * JSON embedded in the assembly. When that text yields a model it is persisted; otherwise the
 * cached copy and then the embedded default are tried in turn. Each content type maps to a
 * resource page name and a cache key, which reading, writing and resource lookup share. Failures
 * are reported to the tracking service and come back as null results.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using FFImageLoading.Work;
using PrilaVik.Mobile.API;
using PrilaVik.Mobile.API.Models.ContentManagement;
using PrilaVik.Mobile.API.Models.ContentManagement.Converters;
using PrilaVik.Mobile.API.Models.ContentManagement.Pages;
using PrilaVik.Mobile.API.Services;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace PrilaVik.Mobile.Core.Services
{
    public class ContentConfigurationService : ServiceBase, IContentConfigurationService
    {
        /// <summary>
        /// Each page has a name used for the embedded resource lookup and a separate key naming its
        /// cache entry; GetKeysForContentType hands both out together.
        /// </summary>
        private const string HomeContentPageName = "home";
        private const string HomeContentManagementPersistenceKey = "HomeContentManagementPersistenceKey";

        private const string AccountContentPageName = "account";
        private const string AccountContentManagementPersistenceKey = "AccountContentManagementPersistenceKey";

        public ContentConfigurationService(IClientService clientService, INetworkService networkService, ITrackingService trackingService, ICacheService cacheService) : 
            base(clientService, networkService, trackingService, cacheService)
        {
        }

        #region IContentConfigurationService

        /// <summary>
        /// Reads the bytes stored under the content type's cache key, decodes them as UTF-8 and
        /// deserializes them. Missing data, empty text or any exception gives null.
        /// </summary>
        public async Task<PageContentManagement> GetPersistedLiveContentManagement(ContentType contentType)
        {
            try
            {
                var keys = GetKeysForContentType(contentType);
                PageContentManagement result = null;

                var byteData = await cacheService.LoadPersistedData(keys.Key).ConfigureAwait(true);
                if (byteData != null)
                {
                    var storedStringData = Encoding.UTF8.GetString(byteData, 0, byteData.Length);
                    if (storedStringData != null)
                    {
                        result = await DeserializeContentManagementString(storedStringData);
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                TrackingService.TrackException(e);
                return null;
            }
        }

        /// <summary>
        /// The text is persisted only after it deserializes, so a payload that fails to parse never
        /// overwrites a good cached copy.
        /// </summary>
        public async Task<PageContentManagement> LoadAndPersistLiveContentManagement(ContentType contentType, bool useCache = true)
        {
            PageContentManagement result = null;

            var responseString = await GetPageContentManagementStringRepresentationForContentType(contentType).ConfigureAwait(true);
            if (responseString != null)
            {
                result = await DeserializeContentManagementString(responseString);
                if (result != null)
                {
                    await PersistContentManagementData(responseString, contentType);
                }
            }

            // Fallback applies only to Home and Account; other types end with null. The cached
            // copy is tried first, then the embedded default, which is written to the cache so a
            // later persisted read finds it.
            if (result == null)
            {
                if (contentType == ContentType.Home || contentType == ContentType.Account)
                {
                    result = await GetPersistedLiveContentManagement(contentType);
                    if (result == null)
                    {
                        // The raw string and the model are both needed: the string is what gets
                        // persisted, and the model is what gets returned, so the default resource
                        // is read twice here.
                        var resultString = GetDefaultLocalContentManagementStringRepresentation(contentType);
                        result = await GetDefaultLocalContentManagement(contentType);
                        if (resultString != null && result != null)
                        {
                            await PersistContentManagementData(resultString, contentType);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same fetch and deserialize step as the live load, but persists nothing and has
        /// no fallback, so missing or invalid text yields null.
        /// </summary>
        public async Task<PageContentManagement> LoadPreviewContentManagement(ContentType contentType, bool useCache = false)
        {
            PageContentManagement result = null;

            var responseString = await GetPageContentManagementStringRepresentationForContentType(contentType).ConfigureAwait(true);
            if (responseString != null)
            {
                result = await DeserializeContentManagementString(responseString);
            }

            return result;
        }

        #endregion

        #region Private

        /// <summary>
        /// Home and Account have fixed names and keys; any other type gets null for both.
        /// </summary>
        private (string PageName, string Key) GetKeysForContentType(ContentType contentType)
        {
            switch (contentType)
            {
                case ContentType.Home:
                    return (PageName: HomeContentPageName, Key: HomeContentManagementPersistenceKey);

                case ContentType.Account:
                    return (PageName: AccountContentPageName, Key: AccountContentManagementPersistenceKey);

                default:
                    return (PageName: null, Key: null);
            }
        }

        /// <summary>
        /// Starts from an empty string, so types other than Home and Account return empty text,
        /// which DeserializeContentManagementString maps to null. For Home and Account the embedded
        /// resource text is returned, or null if that read failed.
        /// </summary>
        private async Task<string> GetPageContentManagementStringRepresentationForContentType(ContentType contentType)
        {
            string responseString = string.Empty;

            if (contentType == ContentType.Home || contentType == ContentType.Account)
            {
                responseString = GetDefaultLocalContentManagementStringRepresentation(contentType);
            }

            return responseString;
        }

        private string GetDefaultLocalContentManagementStringRepresentation(ContentType contentType)
        {
            try
            {
                var keys = GetKeysForContentType(contentType);

                var assembly = typeof(Resources).Assembly;
                // For Home this is "PrilaVik.Mobile.Core.Services.ContentManagement.home.json";
                // the page name must match the embedded resource file name.
                var resource = $"PrilaVik.Mobile.Core.Services.ContentManagement.{keys.PageName}.json";
                
                // If no resource has that name, GetManifestResourceStream returns null and the
                // StreamReader constructor throws; the catch below tracks this and returns null.
                using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resource)))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                TrackingService.TrackException(e);
                return null;
            }
        }

        private async Task<PageContentManagement> GetDefaultLocalContentManagement(ContentType contentType)
        {
            var responseString = GetDefaultLocalContentManagementStringRepresentation(contentType);
            return await DeserializeContentManagementString(responseString);
        }

        /// <summary>
        /// Null or empty text returns null before any parsing. Otherwise the text goes to
        /// DeserializeModel with the widget, action, page type and page widget type converters, and
        /// any exception during deserialization is tracked and turned into null.
        /// </summary>
        private async Task<PageContentManagement> DeserializeContentManagementString(string stringData)
        {
            if (string.IsNullOrEmpty(stringData))
            {
                return null;
            }

            try
            {
                return DeserializeModel<PageContentManagement>(stringData, new WidgetConverter(),
                    new ActionConverter(),
                    new PageTypeConverter(),
                    new PageWidgetTypeConverter());
            }
            catch (Exception e)
            {
                TrackingService.TrackException(e);
                return null;
            }
        }

        private async Task PersistContentManagementData(string responseString, ContentType contentType)
        {
            // Stores the raw JSON rather than the model, as UTF-8 bytes, which is the form
            // GetPersistedLiveContentManagement decodes back. Callers pass only text that has
            // already deserialized, or the embedded default.
            var byteData = Encoding.UTF8.GetBytes(responseString);
            var keys = GetKeysForContentType(contentType);
            await cacheService.PersistData(keys.Key, byteData).ConfigureAwait(true);
        }

        #endregion
    }
}
