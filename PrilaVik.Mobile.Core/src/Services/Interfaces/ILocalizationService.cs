/*
 * Manages the current app language: it can read it, load it, change it with a bool result, or
 * remove it.
 */
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models;

namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    public interface ILocalizationService
    {
        Language GetCurrentLanguage();

        Task LoadCurrentLanguage();

        Task<bool> ChangeLanguage(Language language);

        Task RemoveCurrentLanguage();
    }
}
