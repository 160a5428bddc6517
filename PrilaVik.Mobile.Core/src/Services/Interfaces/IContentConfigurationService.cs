/*
 * Gets page content for a content type in three ways: the persisted live copy, live content that
 * is loaded and persisted with caching on by default, or preview content with caching off by
 * default.
 */
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models.ContentManagement.Pages;
using PrilaVik.Mobile.Core.ViewModels.Base;

namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    public interface IContentConfigurationService
    {
        Task<PageContentManagement> GetPersistedLiveContentManagement(ContentType contentType);

        Task<PageContentManagement> LoadAndPersistLiveContentManagement(ContentType contentType, bool useCache = true);

        Task<PageContentManagement> LoadPreviewContentManagement(ContentType contentType, bool useCache = false);
    }
}
