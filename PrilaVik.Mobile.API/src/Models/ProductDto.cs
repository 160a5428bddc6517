namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// A product the customer holds; Remain is the quantity left.
    /// </summary>
    public class ProductDto
    {
        public string Name { get; set; }
        public int Remain { get; set; }
    }
}
