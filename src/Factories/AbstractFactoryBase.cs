using System;

namespace Privobex.Factories
{
    /// <summary>
    /// Provides a base class for singleton factories using the standard .NET singleton pattern.
    /// </summary>
    public abstract class AbstractFactoryBase<TFactory, TFactoryConfig> where TFactory : AbstractFactoryBase<TFactory, TFactoryConfig>
        where TFactoryConfig : IFactoryTypeProvider, new()
    {
        /// <summary>
        /// The provider is created once per closed generic type, so each TFactory/TFactoryConfig
        /// pair has its own.
        /// </summary>
        private static readonly TFactoryConfig config = new TFactoryConfig();
        /// <summary>
        /// Set once per closed generic type by the static constructor: the factory, or the
        /// exception that stopped it from being made.
        /// </summary>
        private static readonly TFactory instance;
        private static readonly Exception loadException;

        /// <summary>
        /// Makes the factory of the type that the provider names, through a non-public
        /// constructor too; any failure is kept for <see cref="FactoryInstance"/> to throw.
        /// </summary>
        static AbstractFactoryBase()
        {
            try
            {
                var factoryType = Type.GetType( config.GetFactoryTypeName( typeof( TFactory ) ), true );
                instance = (TFactory)Activator.CreateInstance( factoryType, true );
            }
            catch( Exception ex )
            {
                loadException = ex;
            }
        }

        /// <summary>
        /// Gets the factory instance, or throws the exception encountered while loading it.
        /// </summary>
        protected static TFactory FactoryInstance
        {
            get
            {
                // When the instance is null this throws loadException; if that is also null, the
                // throw statement itself raises NullReferenceException.
                if( instance == null )
                    throw loadException;

                return instance;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the factory instance is successfully loaded and available for use.
        /// </summary>
        protected static bool IsInstanceAvailable
        {
            // Check this before FactoryInstance to avoid the exception when loading failed.
            get { return instance != null; }
        }

        /// <summary>
        /// Instantiates a new instance of this type.
        /// </summary>
        protected AbstractFactoryBase()
        {
        }
    }

    /// <summary>
    /// Provides a base class for singleton factories using the standard .NET singleton pattern.
    /// </summary>
    public abstract class AbstractFactoryBase<TFactory> : AbstractFactoryBase<TFactory, DefaultFactoryTypeProvider>
        where TFactory : AbstractFactoryBase<TFactory>
    {
        /// <summary>
        /// Instantiates a new instance of this type.
        /// </summary>
        protected AbstractFactoryBase()
        {
        }
    }
}
