// Stand-in for FFImageLoading's ImageService and its Configuration (FFImageLoading is not served here).
using System.Net.Http;
using FFImageLoading.Config;

namespace FFImageLoading
{
    public interface IImageService
    {
        Configuration Config { get; }

        void Initialize(Configuration configuration);
    }

    /// <summary>
    /// The shared image service; its configuration starts with a fresh HttpClient that images are
    /// fetched with.
    /// </summary>
    public class ImageService : IImageService
    {
        public static IImageService Instance { get; } = new ImageService();

        public Configuration Config { get; private set; } = new Configuration { HttpClient = new HttpClient() };

        public void Initialize(Configuration configuration)
        {
            Config = configuration;
        }
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public HttpClient HttpClient { get; set; }
    }
}
