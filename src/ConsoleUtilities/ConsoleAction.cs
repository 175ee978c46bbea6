using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Privobex.ConsoleUtilities
{
    /// <summary>
    /// Defines an action that can be undertaken by a console application.
    /// </summary>
    public class ConsoleAction
    {
        /// <summary>
        /// Gets the name of the action. This is the command used on
        /// the command line to invoke the action.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the command description. This is displayed in the interactive console
        /// application menu, as well as from the console program's help.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the delegate that will be invoked when this command is issued.
        /// </summary>
        public ConsoleActionDelegate Action { get; private set; }

        /// <summary>
        /// Gets a collection of the arguments specific to this command.
        /// </summary>
        public ReadOnlyCollection<ConsoleArgument> Arguments { get; private set; }

        /// <summary>
        /// Gets a collection of both the command arguments as well the global application arguments.
        /// </summary>
        public MultilevelReadOnlyDictionary<string, ConsoleArgument> AllArguments { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsoleAction"/> class.
        /// </summary>
        /// <param name="name">Name of the action. This is the command used on
        /// the command line to invoke the action.</param>
        /// <param name="description">Command description. This is displayed in the
        /// interactive console application menu, as well as from the console
        /// program's help.</param>
        /// <param name="action">Delegate that will be invoked when this command is issued.</param>
        /// <param name="arguments">Arguments specific to this command.</param>
        public ConsoleAction( string name, string description, ConsoleActionDelegate action, params ConsoleArgument[] arguments )
        {
            // An empty name is rejected too, because the name is the key used in dictionary
            // lookups.
            if( string.IsNullOrEmpty( name ) )
                throw new ArgumentNullException( "name" );
            if( action == null )
                throw new ArgumentNullException( "action" );
            if( arguments == null )
                throw new ArgumentNullException( "arguments" );

            this.Name = name;
            this.Description = description ?? string.Empty;
            this.Action = action;
            // The array is cloned so that later changes by the caller to the params array do not
            // alter this action's arguments.
            this.Arguments = Array.AsReadOnly( (ConsoleArgument[])arguments.Clone() );

            // AllArguments is set here so that GetArgument works before the application supplies
            // its global arguments.
            this.SetGlobalArguments( null );
        }

        /// <summary>
        /// Gets the argument specified by the command with the specified name.
        /// If it does not exist, the application's arguments are searched. If
        /// it still does not exist, null is returned.
        /// </summary>
        /// <param name="name">Name of argument to retrieve.</param>
        /// <returns>Desired argument, or null if it does not exist.</returns>
        public ConsoleArgument GetArgument( string name )
        {
            if( string.IsNullOrEmpty( name ) )
                throw new ArgumentNullException( "name" );

            ConsoleArgument arg;
            this.AllArguments.TryGetValue( name, out arg );

            return arg;
        }

        public override string ToString()
        {
            if( !string.IsNullOrEmpty( this.Description ) )
                return this.Name + ": " + this.Description;
            else
                return this.Name;
        }

        /// <summary>
        /// The action's own arguments are placed first, so they shadow global arguments that have
        /// the same name.
        /// </summary>
        internal void SetGlobalArguments( IDictionary<string, ConsoleArgument> globalArgs )
        {
            var argsDict = new Dictionary<string, ConsoleArgument>( this.Arguments.Count );
            // Add throws on a duplicate name, so two arguments of one action cannot share a name.
            foreach( var arg in this.Arguments )
                argsDict.Add( arg.Name, arg );

            // The global dictionary is passed by reference, so arguments added to it later can
            // still be seen through AllArguments.
            if( globalArgs != null )
                this.AllArguments = new MultilevelReadOnlyDictionary<string, ConsoleArgument>( argsDict, globalArgs );
            else
                this.AllArguments = new MultilevelReadOnlyDictionary<string, ConsoleArgument>( argsDict, new Dictionary<string, ConsoleArgument>( 0 ) );
        }
    }
}
