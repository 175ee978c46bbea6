using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;

namespace Privobex.ConsoleUtilities
{
    /// <summary>
    /// Provides a base implementation of a console application offering interactive,
    /// console, and help modes.
    /// </summary>
    public abstract class ConsoleApplicationBase
    {
        #region Fields

        private Dictionary<string, ConsoleAction> actions = new Dictionary<string, ConsoleAction>();
        private Dictionary<string, ConsoleArgument> arguments = new Dictionary<string, ConsoleArgument>();
        private ConsoleAction[] actionsArray;

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates a new instance of this type.
        /// </summary>
        protected ConsoleApplicationBase()
        {
            // Actions are requested from the constructor, so an override runs before the derived
            // class's constructor body and cannot rely on its fields being set.
            this.actionsArray = this.GetActions();
            foreach( var action in this.actionsArray )
            {
                // The global dictionary is still empty at this point and is filled below; it is
                // linked now and seen later only because it is shared by reference.
                action.SetGlobalArguments( this.arguments );
                // A duplicate action name makes Add throw, and the constructor fails.
                this.actions.Add( action.Name, action );
            }

            // A duplicate argument name makes Add throw.
            foreach( var arg in this.GetArguments() )
                this.arguments.Add( arg.Name, arg );
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs before the console application begins execution.
        /// </summary>
        public event CancelEventHandler Starting;
        /// <summary>
        /// Occurs before the console application exits.
        /// </summary>
        public event EventHandler Closing;
        /// <summary>
        /// Occurs when an unhandled exception is encountered while the console application is executing.
        /// </summary>
        public event UnhandledExceptionEventHandler UnhandledException;
        /// <summary>
        /// Occurs after the user has updated the configuration from the console, but before
        /// any actions are performed.
        /// </summary>
        public event EventHandler Configured;

        #endregion

        #region Base Methods

        /// <summary>
        /// Method that is called by the constructor to obtain the main application arguments.
        /// </summary>
        /// <returns>Arguments that specify the main application arguments.</returns>
        protected abstract ConsoleArgument[] GetArguments();
        /// <summary>
        /// Method that is called by the constructor to obtain the actions.
        /// </summary>
        /// <returns>Arguments that specify the actions that the application can perform.</returns>
        protected abstract ConsoleAction[] GetActions();

        #endregion

        #region Protected Methods

        /// <summary>
        /// Gets an argument from the collection of either command arguments or global arguments.
        /// If the argument does not exist, null is returned.
        /// </summary>
        /// <param name="name">Name of argument to get.</param>
        /// <returns>Specified argument if it exists, or null otherwise.</returns>
        protected ConsoleArgument Args( string name )
        {
            ConsoleArgument arg;
            // While an action runs, lookups include its own arguments, which take precedence over
            // the globals.
            if( this.CurrentAction != null )
                this.CurrentAction.AllArguments.TryGetValue( name, out arg );
            else
                this.arguments.TryGetValue( name, out arg );

            return arg;
        }

        /// <summary>
        /// Retrieves the action that is selected, or null if no actions have been selected.
        /// </summary>
        protected ConsoleAction CurrentAction { get; private set; }

        /// <summary>
        /// Gets the title of this application, as extracted from the AssemblyTitleAttribute.
        /// </summary>
        protected virtual string Title
        {
            get 
            { 
                // The attribute is read from the assembly of the derived type, not from this
                // library.
                object[] o = this.GetType().Assembly.GetCustomAttributes( typeof( AssemblyTitleAttribute ), false );
                if( o.Length > 0 )
                    return ( (AssemblyTitleAttribute)o[0] ).Title;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the description of this application, as extracted from the AssemblyDescriptionAttribute.
        /// </summary>
        protected virtual string Description
        {
            get 
            {
                object[] o = this.GetType().Assembly.GetCustomAttributes( typeof( AssemblyDescriptionAttribute ), false );
                if( o.Length > 0 )
                    return ( (AssemblyDescriptionAttribute)o[0] ).Description;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the version of this application, as extracted from the assembly's name.
        /// </summary>
        protected virtual string Version
        {
            get 
            {
                return this.GetType().Assembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Gets the copyright claim of this application, as extracted from the
        /// AssemblyCopyrightAttribute.
        /// </summary>
        protected virtual string Copyright
        {
            get 
            {
                object[] o = this.GetType().Assembly.GetCustomAttributes( typeof( AssemblyCopyrightAttribute ), false );
                if( o.Length > 0 )
                    return ( (AssemblyCopyrightAttribute)o[0] ).Copyright;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the company that produced this application, as extracted from the
        /// AssemblyCompanyAttribute.
        /// </summary>
        protected virtual string Company
        {
            get 
            {
                object[] o = this.GetType().Assembly.GetCustomAttributes( typeof( AssemblyCompanyAttribute ), false );
                if( o.Length > 0 )
                    return ( (AssemblyCompanyAttribute)o[0] ).Company;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Prompts the use at the console and returns the entered (casted) result,
        /// continuing to prompt if the entered value is not able to be converted.
        /// </summary>
        /// <typeparam name="T">Type the entered value will be converted to.</typeparam>
        /// <param name="prompt">Prompt to display to the user.</param>
        /// <returns>Value specified by user.</returns>
        protected T Prompt<T>( string prompt )
        {
            return this.Prompt<T>( prompt, true );
        }
        /// <summary>
        /// Prompts the use at the console and returns the entered (casted) result,
        /// continuing to prompt if the entered value is not able to be converted.
        /// </summary>
        /// <typeparam name="T">Type the entered value will be converted to.</typeparam>
        /// <param name="prompt">Prompt to display to the user.</param>
        /// <param name="continuePromptingOnInvalid">True to indicate that the application should continue
        /// to prompt if an invalid value is entered; false to indicate that the application should return
        /// the default value (so long as the value was able to be cast) even if it is empty, and continue execution.</param>
        /// <returns>Value specified by user.</returns>
        protected T Prompt<T>( string prompt, bool continuePromptingOnInvalid )
        {
            Console.WriteLine( prompt + ":" );

            // With continuePromptingOnInvalid false, one bad or empty entry returns default(T);
            // for string that is null.
            do
            {
                Console.Write( ">> " );

                var input = Console.ReadLine();
                // At the end of the input no value can come, so a prompt that would go on fails.
                if( input == null && continuePromptingOnInvalid )
                    throw new System.IO.EndOfStreamException( "Input ended before a value was entered for: " + prompt );
                // Empty input is never converted; it loops again or ends the prompt.
                if( !string.IsNullOrEmpty( input ) )
                {
                    try
                    {
                        // ChangeType uses the current culture, so the accepted number formats
                        // follow it.
                        return (T)Convert.ChangeType( input, typeof( T ) );
                    }
                    catch( Exception ex )
                    {
                        Console.WriteLine( "Invalid entry: {0})", ex.Message );
                    }
                }

            } while( continuePromptingOnInvalid );

            return default( T );
        }

        /// <summary>
        /// Wraps the specified text into an array of strings, with each string a maximum of
        /// the specified length.
        /// </summary>
        /// <param name="text">Text to wrap.</param>
        /// <param name="maxLength">Maximum length of each line result.</param>
        /// <returns>Array of strings with the desired wrapped text.</returns>
        protected string[] WrapText( string text, int maxLength )
        {
            if( string.IsNullOrEmpty( text ) )
                return new string[0];
            if( maxLength <= 0 )
                throw new ArgumentOutOfRangeException( "maxLength" );

            var lines = new List<string>();
            string currString = string.Empty;

            string[] words = text.Split( ' ' );
            foreach( string word in words )
            {
                // A single word longer than maxLength still fills a line of its own, so lines can
                // exceed maxLength. With maxLength 5, "ab cdefgh i" gives "ab", "cdefgh", "i".
                // The space that joins a word to the line counts toward maxLength.
                if( currString.Length > 0 && ( currString.Length + 1 + word.Length > maxLength ) )
                {
                    lines.Add( currString );
                    currString = string.Empty;
                }

                if( currString.Length > 0 )
                    currString += " " + word;
                else
                    currString += word;
            }

            if( currString.Length > 0 )
                lines.Add( currString );

            return lines.ToArray();
        }

        /// <summary>
        /// Prompts the user for a new configuration, and then saves it.
        /// </summary>
        /// <param name="actionScope">Action to configure. If null, the main arguments are configured.</param>
        /// <param name="requiredOnly">True to indicate that only required arguments should be configured.</param>
        private void SetConfiguration( ConsoleAction actionScope, bool requiredOnly )
        {
            // For an action, this shows both its own and the global arguments; otherwise it shows
            // only the globals.
            var args = actionScope != null ? actionScope.AllArguments.Values : this.arguments.Values;

            foreach( var arg in args )
            {
                // With requiredOnly set, only required arguments that have no value are prompted
                // for.
                if( ( arg.Required && string.IsNullOrEmpty( arg.Value ) ) || !requiredOnly )
                {
                    Console.Write( "** " + arg.Name + " ** (" );
                    if( string.IsNullOrEmpty( arg.Value ) )
                        Console.Write( "empty" );
                    else
                        Console.Write( "\"" + arg.Value + "\"" );

                    Console.WriteLine( ")" );

                    foreach( var wrappedText in this.WrapText( arg.Description, 45 ) )
                        Console.WriteLine( "   " + wrappedText );

                    // Required arguments are prompted for until a value is given; for optional
                    // ones, an empty entry clears the value to null, so the default applies.
                    arg.Value = this.Prompt<string>( "New Value for " + arg.Name, arg.Required );

                    Console.WriteLine();
                }
            }

            // Raised after every configuration pass, even when no argument was prompted for.
            this.OnConfigured( EventArgs.Empty );
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Writes the console application's header to the console.
        /// </summary>
        protected virtual void WriteHeader()
        {
            Console.WriteLine( "* {0} {1}", this.Title, this.Version );
            Console.WriteLine( "* {0}, {1}", this.Copyright, this.Company );
        }

        /// <summary>
        /// Writes the application's help to the console.
        /// </summary>
        protected virtual void WriteHelp()
        {
            this.WriteHeader();

            Console.WriteLine();
            foreach( var line in this.WrapText( this.Description, 45 ) )
                Console.WriteLine( ' ' + line );
            Console.WriteLine();
            Console.WriteLine( "Usage:" );
            Console.Write( ' ' + Assembly.GetEntryAssembly().GetName().Name );
            // ACTION appears in the usage line only when there is more than one action.
            if( this.actions.Count > 1 )
                Console.Write( " ACTION" );
            if( this.arguments.Count > 0 )
            {
                foreach( var arg in this.arguments.Values )
                    Console.Write( @" {0}/{1}=value{2}", arg.Required ? "" : "[", arg.Name, arg.Required ? "" : "]" );
            }

            Console.WriteLine();
            Console.WriteLine();

            if( this.actions.Count > 1 )
            {
                Console.WriteLine( "ACTION is one of:" );
                Console.WriteLine();

                foreach( var action in this.actions.Values )
                {
                    Console.WriteLine( action );

                    if( action.Arguments.Count > 0 )
                    {
                        Console.WriteLine( "  Options:" );
                        foreach( var arg in action.Arguments )
                        {
                            // "?" marks an argument that has no value yet; the default value is
                            // not shown.
                            Console.Write( @"   /{0}=""{1}""", arg.Name, arg.Value ?? "?" );

                            if( arg.Required )
                                Console.Write( " (required)" );
                            else
                                Console.Write( " (optional)" );

                            Console.WriteLine();

                            foreach( var line in this.WrapText( arg.Description, 45 ) )
                                Console.WriteLine( "    " + line );
                        }
                    }

                    Console.WriteLine();
                }
            }

            if( this.arguments.Count > 0 )
            {
                Console.WriteLine( "Options:" );
                foreach( var arg in this.arguments.Values )
                {
                    Console.Write( @" /{0}=""{1}""", arg.Name, arg.Value ?? "?" );

                    if( arg.Required )
                        Console.Write( " (required)" );
                    else
                        Console.Write( " (optional)" );

                    Console.WriteLine();

                    foreach( var line in this.WrapText( arg.Description, 45 ) )
                        Console.WriteLine( "   " + line );
                }

                Console.WriteLine();
            }

            Console.WriteLine();
        }

        /// <summary>
        /// Displays the application's menu with configuration and command options.
        /// </summary>
        protected virtual void Menu()
        {
            while( true )
            {
                Console.WriteLine( new string( '*', 50 ) );
                this.WriteHeader();
                Console.WriteLine( new string( '*', 50 ) );
                Console.WriteLine( "* " );
                if( this.arguments.Count > 0 )
                {
                    Console.WriteLine( "* [C] Set Configuration" );
                    Console.WriteLine( "* [V] View Configuration" );
                }
                Console.WriteLine( "* [H] Display Help" );
                Console.WriteLine( "* [Q] Quit" );
                Console.WriteLine( "* " );
                Console.WriteLine( "* Actions:" );
                int i;
                // Menu numbers start at 1, matching the selection - 1 index below.
                for( i = 0; i < this.actionsArray.Length; i++ )
                {
                    Console.WriteLine( "*  [{0: 0}] {1}", ( i + 1 ), this.actionsArray[i] );
                }
                Console.WriteLine( "* " );
                Console.WriteLine( "* " );
                Console.WriteLine( new string( '*', 50 ) );
                Console.WriteLine();

                Console.Write( ">> " );

                // ReadLine returns null at end of input, which quits as [Q] does.
                string input = ( Console.ReadLine() ?? "Q" ).Trim();
                Console.WriteLine();

                switch( input.ToUpper() )
                {
                    case "H":
                        this.WriteHelp();
                        break;
                    case "Q":
                        return;
                    case "C":
                        this.SetConfiguration( null, false );
                        break;
                    case "V":
                        this.WriteConfiguration();
                        break;
                    default:
                        // Text that is not a number falls to 0, which selects nothing and simply
                        // shows the menu again.
                        int selection = int.TryParse( input, out selection ) ? selection : 0;
                        if( selection > 0 && selection <= this.actionsArray.Length )
                        {
                            // CurrentAction is set before configuring so that Args can resolve the
                            // action's own arguments while it runs.
                            this.CurrentAction = this.actionsArray[selection - 1];
                            this.SetConfiguration( this.CurrentAction, false );
                            var ret = this.CurrentAction.Action();

                            // If the action throws, CurrentAction is not reset, because there is
                            // no finally block here.
                            this.CurrentAction = null;

                            if( ret != 0 )
                                Console.Error.WriteLine( "Action did not indicate success (ret code {0})", ret );
                        }
                        break;
                }

                Console.WriteLine( "Press ENTER to continue..." );
                Console.ReadLine();
            }
        }

        /// <summary>
        /// Writes the configuration to the console.
        /// </summary>
        protected virtual void WriteConfiguration()
        {
            foreach( var arg in this.arguments.Values )
            {
                Console.Write( "** " + arg.Name + " ** (" );
                if( string.IsNullOrEmpty( arg.Value ) )
                    Console.Write( "empty" );
                else
                    Console.Write( "\"" + arg.Value + "\"" );

                Console.WriteLine( ")" );

                foreach( var line in this.WrapText( arg.Description, 45 ) )
                    Console.WriteLine( "   " + line );

                Console.WriteLine();
            }

            Console.WriteLine();
        }

        /// <summary>
        /// This is the true entry point of the Console Application, because when the arguments are
        /// actually read your code is not run to do so. Therefore, exception-handling code
        /// must be here rather than in Main.
        /// </summary>
        /// <param name="command">Arguments to pass from the command line.</param>
        /// <param name="args">Options specified at the command line.</param>
        /// <returns>Return code of the application.</returns>
        protected virtual int Main( string command, IDictionary<string, string> args )
        {
            ConsoleAction action = null;
            // An unknown command leaves action null and falls back to the interactive menu.
            if( !string.IsNullOrEmpty( command ) )
                this.actions.TryGetValue( command, out action );

            // This must be set before the loop so that options resolve against the action's
            // arguments as well as the globals.
            this.CurrentAction = action;

            foreach( var arg in args )
            {
                var argument = this.Args( arg.Key );

                // Options that match no known argument are silently ignored.
                if( argument != null )
                    argument.Value = arg.Value;
            }

            // Missing required values are prompted for even when running from the command line.
            this.SetConfiguration( action, true );

            if( action != null )
            {
                return action.Action.Invoke();
            }
            else
            {
                this.Menu();

                return 0;
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Executes a new instance of the type specified by the type parameter. This method should
        /// be called by the application's entry point to retrieve the return code for the application.
        /// </summary>
        /// <typeparam name="T">Type of console application class that should be instantiated and run.</typeparam>
        /// <param name="args">Arguments specified at the command line.</param>
        /// <returns>Exit code of the application.</returns>
        protected static int RunConsoleApplication<T>( string[] args )
            where T : ConsoleApplicationBase, new()
        {
            ConsoleApplicationBase app;
            try
            {
                // A failure in the constructor, including from GetActions or GetArguments, is
                // reported with exit code -1.
                app = Activator.CreateInstance<T>();
            }
            catch( Exception ex )
            {
                Console.Error.WriteLine( ex.Message );
                return -1;
            }

            CommandLineArguments cmdLine;
            try
            {
                // Only ArgumentException is caught, which covers the parse errors and a null args
                // array.
                cmdLine = new CommandLineArguments( args );
            }
            catch( ArgumentException ex )
            {
                Console.Error.WriteLine( ex.Message );
                return -1;
            }

            return app._Main( cmdLine );
        }

        #endregion

        #region Execution and Event Invokers

        private int _Main( CommandLineArguments args )
        {
            var eh = new CancelEventArgs();
            try
            {
                // A handler that sets Cancel makes the program exit with 0 and also skips Closing.
                this.OnStarting( eh );
                if( eh.Cancel )
                    return 0;

                return this.Main( args.ActionArgument, args.Options );
            }
            catch( Exception ex )
            {
                if( this.UnhandledException != null )
                {
                    try
                    {
                        // When a handler exists, the exception is treated as handled, and
                        // execution falls through to return -1.
                        this.OnUnhandledException( new System.UnhandledExceptionEventArgs( ex, true ) );
                    }
                    catch( Exception fault )
                    {
                        //if we get a fault in an exception handler,
                        //just nuke the process (worse than even the
                        //CLR does, but there is no other way
                        Console.Error.WriteLine( fault );
                        // FailFast ends the process at once, skipping finally blocks, so Closing
                        // does not run.
                        Environment.FailFast( fault.Message );
                    }
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Closing runs on success, on a handled exception, and also while a rethrown
                // exception is unwinding.
                if( !eh.Cancel )
                {
                    try
                    {
                        this.OnClosing( EventArgs.Empty );
                    }
                    catch( Exception ex )
                    {
                        Console.Error.WriteLine( ex.Message );

                        //if we get a fault in an exception handler,
                        //just nuke the process (worse than even the
                        //CLR does, but there is no other way
                        Environment.FailFast( ex.Message );
                    }
                }
            }

            // Reached only after an exception passed to the UnhandledException handlers.
            return -1;
        }

        protected virtual void OnStarting( CancelEventArgs e )
        {
            if( this.Starting != null )
                this.Starting( this, e );
        }
        protected virtual void OnClosing( EventArgs e )
        {
            if( this.Closing != null )
                this.Closing( this, e );
        }
        protected virtual void OnUnhandledException( UnhandledExceptionEventArgs e )
        {
            if( this.UnhandledException != null )
                this.UnhandledException( this, e );
        }
        protected virtual void OnConfigured( EventArgs e )
        {
            if( this.Configured != null )
                this.Configured( this, e );
        }

        #endregion
    }
}
