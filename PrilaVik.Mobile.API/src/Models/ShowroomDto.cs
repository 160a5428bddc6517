/*
 * A showroom in a page from GetShowroomCollection: its code and name.
 */
namespace PrilaVik.Mobile.API.Models
{
    public class ShowroomDto
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
