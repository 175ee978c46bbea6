using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Privobex.ConsoleUtilities
{
    /// <summary>
    /// Represents the collection of arguments specified on the command line.
    /// </summary>
    internal sealed class CommandLineArguments
    {
        /// <summary>
        /// A prefix of '/' or '-' marks an option; the name runs up to the first '=' or ':', and
        /// the rest is the value. For example, "/out=a:b" gives name "out" and value "a:b".
        /// </summary>
        private static readonly Regex ArgumentRegex = new Regex( @"^(?<prefix>[/-])?(?<param>[^=:]+)([=:](?<value>.*))?$", RegexOptions.Compiled | RegexOptions.Singleline );
        private Dictionary<string, string> options = new Dictionary<string, string>();

        /// <summary>
        /// Gets the first (unprefixed) argument specified at the command line (if any).
        /// </summary>
        public string ActionArgument { get; private set; }

        /// <summary>
        /// Gets the options specified at the command line.
        /// </summary>
        public IDictionary<string, string> Options
        {
            get { return this.options; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineArguments"/> class.
        /// </summary>
        /// <param name="args">Arguments specified at the command line.</param>
        public CommandLineArguments( string[] args )
        {
            if( args == null )
                throw new ArgumentNullException();

            // With no arguments, ActionArgument stays null and the options stay empty.
            if( args.Length == 0 )
                return;

            string actionArg = null;

            foreach( string arg in args )
            {
                var match = ArgumentRegex.Match( arg );
                bool prefixSpecified = match.Groups["prefix"].Success;
                // Value is an empty string when no '=' or ':' follows, so "-v" is stored as "v"
                // with value "".
                var value = match.Groups["value"].Value;

                // A match fails only for an empty argument or one that starts with '=' or ':',
                // because the name needs at least one other character.
                if( !match.Success )
                    throw new ArgumentException( "Invalid argument: " + arg );

                if( !prefixSpecified )
                {
                    // Only one unprefixed argument is allowed; a second one is rejected rather
                    // than ignored.
                    if( actionArg != null )
                        throw new ArgumentException( "Invalid argument: " + arg + " (command " + actionArg + " already specified)" );

                    actionArg = arg;
                    continue;
                }

                // A repeated option overwrites its earlier value. The last one wins, and names are
                // case-sensitive.
                this.options[match.Groups["param"].Value] = value;
            }

            this.ActionArgument = actionArg;
        }
    }
}
