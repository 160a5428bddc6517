/*
 * Fetches named site message texts, with an optional default, and the website's list of languages.
 */
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;

namespace PrilaVik.Mobile.API.Services.Interfaces
{
    public interface IWebsiteService
    {
        Task<string> GetSiteMessage(string messageName, string defaultMessage = null);

        Task<LanguageCollectionModel> GetLanguages();
    }
}
