using System.IO;
using System.Reflection;

namespace Privobex.Icons
{
    /// <summary>
    /// Represents a strongly-typed icon. The image of an icon at each <see cref="IconDimensions"/>
    /// is a manifest resource of the assembly that declares the icon's type, named
    /// "{full type name}.{dimensions}.png"; for example "Example.Icons.Save.16x16.png".
    /// </summary>
    public abstract class Icon
    {
        /// <summary>
        /// Returns the name of the manifest resource that holds this icon at the specified dimensions.
        /// </summary>
        /// <param name="dimensions">Dimensions of the image.</param>
        /// <returns>Name of the manifest resource.</returns>
        public string GetResourceName(IconDimensions dimensions)
        {
            return this.GetType().FullName + "." + dimensions + ".png";
        }

        /// <summary>
        /// Opens the icon image stored as the specified manifest resource.
        /// </summary>
        /// <param name="assembly">Assembly that declares the icon.</param>
        /// <param name="resourceName">Name of the manifest resource.</param>
        /// <returns>Stream of the image, or null if the assembly has no such resource.</returns>
        public static Stream GetIconStream(Assembly assembly, string resourceName)
        {
            return assembly.GetManifestResourceStream(resourceName);
        }
    }
}
