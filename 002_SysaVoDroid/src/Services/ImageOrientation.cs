namespace SysaVo.Droid.Services
{
    /// <summary>
    /// The EXIF orientation of a photo; each value is the number the EXIF tag holds, so the tag's text
    /// parses straight into it.
    /// </summary>
    public enum ImageOrientation
    {
        Undefined = 0,
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Transpose = 5,
        Rotate90 = 6,
        Transverse = 7,
        Rotate270 = 8
    }
}
