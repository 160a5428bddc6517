namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// Wraps the model a service call returns.
    /// </summary>
    public class ServiceResponse<T>
    {
        public T Model { get; set; }
    }
}
