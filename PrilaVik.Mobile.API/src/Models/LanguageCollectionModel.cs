/*
 * The languages the app offers, wrapped together as one model.
 */
using System.Collections.Generic;

namespace PrilaVik.Mobile.API.Models
{
    public class LanguageCollectionModel
    {
        public List<Language> Languages { get; set; }
    }
}
