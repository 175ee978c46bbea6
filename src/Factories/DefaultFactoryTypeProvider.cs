using System;

namespace Privobex.Factories
{
    /// <summary>
    /// Default factory configuration type. This provides no extra configuration abilities, and
    /// instantiates the factory by calling its default constructor.
    /// </summary>
    public class DefaultFactoryTypeProvider : IFactoryTypeProvider
    {
        /// <summary>
        /// Returns the type that should be instantiated as the factory.
        /// </summary>
        /// <param name="factoryType">Type of the factory.</param>
        /// <returns><paramref name="factoryType"/> (default implementation)</returns>
        public Type ProvideType( Type factoryType )
        {
            // Returning the type unchanged means the factory type itself is what gets
            // instantiated.
            return factoryType;
        }

        /// <summary>
        /// Returns the assembly-qualified name of the type given by <see cref="ProvideType"/>.
        /// </summary>
        /// <param name="factoryType">Type of the factory.</param>
        public string GetFactoryTypeName( Type factoryType )
        {
            return this.ProvideType( factoryType ).AssemblyQualifiedName;
        }
    }
}
