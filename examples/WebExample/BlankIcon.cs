using Privobex.Icons;

namespace WebExample
{
    /// <summary>
    /// The example's own icon; its 16x16 image is the embedded placeholder BlankIcon.16x16.png.
    /// </summary>
    public sealed class BlankIcon : Icon
    {
    }
}
