/*
 * Three media kinds, numbered Image 0, Audio 1 and Video 2.
 */
namespace Data.Models
{
    public enum FileType
    {
        Image,
        Audio,
        Video
    }
}
