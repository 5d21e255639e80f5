/*
 * Enumerates four named image kinds, followed by a final NONE member.
 */
namespace BraveZa.API
{
    public enum ImageType
    {
        feature_image,
        wide_thumbnail_image,
        large_thumbnail_image,
        small_thumbnail_image,
        NONE
    }
}
