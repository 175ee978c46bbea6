using System;

namespace Privobex.ConsoleUtilities
{
    /// <summary>
    /// Represents an argument related to command-line/console applications.
    /// </summary>
    public abstract class ConsoleArgument
    {
        /// <summary>
        /// Gets the name of the argument.
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the description of the argument.
        /// </summary>
        public string Description { get; private set; }
        /// <summary>
        /// Gets a value indicating whether this argument is required.
        /// </summary>
        public bool Required { get; private set; }

        private string defaultValue;

        /// <summary>
        /// Gets the current value of this argument.
        /// </summary>
        /// <returns>Value of the argument specified by the user from the console or
        /// command line, or the default value if it was not specified.</returns>
        public string GetValue()
        {
            return this.Value ?? this.defaultValue;
        }
        /// <summary>
        /// Gets the current value of this argument as the type specified by the type parameter.
        /// </summary>
        /// <typeparam name="T">Type that the argument should be returned as.</typeparam>
        /// <returns>Value of the argument specified by the user from the console or
        /// command line, or the default value if it was not specified.</returns>
        [CLSCompliant( false )]
        public T GetValue<T>() where T : IConvertible
        {
            var type = this.GetArgumentType();
            // T must be exactly the declared argument type; a type that is merely convertible is
            // rejected.
            if( type != typeof( T ) )
                throw new ArgumentException( "T" );

            // A set Value takes precedence over the default. A required argument with no value
            // converts null, which yields null for string and throws for value types.
            return (T)Convert.ChangeType( this.Value ?? this.defaultValue, type );
        }

        /// <summary>
        /// Value is the raw text from the command line or a prompt; it is converted only in
        /// GetValue.
        /// </summary>
        internal string Value { get; set; }
        internal ConsoleArgument( string name, string description, string defaultValue )
        {
            this.Name = name;
            this.Description = description;
            
            // A null default is what marks an argument as required; there is no separate flag.
            if( defaultValue == null )
            {
                this.defaultValue = null;
                this.Required = true;
            }
            else
            {
                this.defaultValue = defaultValue;
                this.Required = false;
            }
        }

        /// <summary>
        /// In an inheriting class, gets the type of this instance.
        /// </summary>
        /// <returns>Type that will be returned when calling <see cref="GetValue"/>.</returns>
        protected abstract Type GetArgumentType();
    }

    /// <summary>
    /// A strongly-typed argument related to command-line/console applications.
    /// </summary>
    /// <typeparam name="T">Type of the argument.</typeparam>
    [CLSCompliant(false)]
    public sealed class ConsoleArgument<T> : ConsoleArgument where T : IConvertible
    {
        /// <summary>
        /// Initializes a new instance of this class with the specified name and description.
        /// Default value is assumed to not exist, which makes this argument required by the
        /// application.
        /// </summary>
        public ConsoleArgument( string name, string description )
            : base( name, description, null )
        {
        }
        /// <summary>
        /// The default is stored through ToString, so culture-formatted text must parse back in
        /// GetValue. A null reference-type default throws here.
        /// </summary>
        public ConsoleArgument( string name, string description, T defaultValue )
            : base( name, description, defaultValue.ToString() )
        {
        }

        protected override Type GetArgumentType()
        {
            return typeof( T );
        }
    }
}
