namespace Privobex.Icons
{
    /// <summary>
    /// Represents the size at which an <see cref="Icon"/> is drawn, such as 16x16.
    /// </summary>
    public sealed class IconDimensions
    {
        private readonly int width;
        private readonly int height;

        /// <summary>
        /// Initializes a new instance of the <see cref="IconDimensions"/> class.
        /// </summary>
        /// <param name="width">Width in pixels.</param>
        /// <param name="height">Height in pixels.</param>
        public IconDimensions(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Returns the dimensions as they appear in resource names, such as "16x16".
        /// </summary>
        public override string ToString()
        {
            return this.width + "x" + this.height;
        }
    }
}
