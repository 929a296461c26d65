/*
 * Two-value tag telling a video source from an image source.
 */
namespace Common.WPF.Services.Thumbnail
{
    public enum SourceType
    {
        Video,
        Image
    }
}
