using System;
using PrilaVik.Mobile.API.Models.Parameters;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// Asks for a page of showrooms; an empty SRID asks for all of them.
    /// </summary>
    public class ShowroomQueryParameters : BaseQueryParameters
    {
        public Guid SRID { get; set; }
    }
}
