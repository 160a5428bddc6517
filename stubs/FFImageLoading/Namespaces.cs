// Stand-in for FFImageLoading namespaces that the project imports but takes no member from: one type each, so the namespace exists.
namespace FFImageLoading.Work
{
    public enum ImageSource
    {
        Url
    }
}

namespace FFImageLoading.Transformations
{
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Helpers.Exif
{
    public enum ExifOrientation
    {
        Normal
    }
}
