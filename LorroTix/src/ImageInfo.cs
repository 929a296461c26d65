namespace LorroTix
{
    /// <summary>
    /// Describes where an image comes from, without loading it; views turn it into a picture.
    /// </summary>
    public abstract class ImageInfo
    {
    }
}
