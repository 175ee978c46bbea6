/*
 * Runs the example as a console program: Main passes the command line to RunConsoleApplication,
 * which works with the global name argument and the two actions declared here. Each action's
 * return value counts as success only when it is 0.
 */
using System;
using Privobex.ConsoleUtilities;

namespace ConsoleExample
{
    /// <summary>
    /// A console program made with ConsoleApplicationBase: run an action from the command line,
    /// or start it with no action for the menu.
    /// </summary>
    public sealed class Program : ConsoleApplicationBase
    {
        public static int Main(string[] args)
        {
            return RunConsoleApplication<Program>(args);
        }

        protected override ConsoleArgument[] GetArguments()
        {
            return new ConsoleArgument[]
            {
                new ConsoleArgument<string>("name", "Name of the person.")
            };
        }

        protected override ConsoleAction[] GetActions()
        {
            return new[]
            {
                new ConsoleAction("greet", "Greets the person.", this.Greet, new ConsoleArgument<int>("times", "How many times to greet.", 1)),
                new ConsoleAction("count", "Counts the letters of the name.", this.Count)
            };
        }

        private int Greet()
        {
            // The limit is read again on each pass, so with the default times of 1 the greeting
            // prints once.
            for (int i = 0; i < this.Args("times").GetValue<int>(); i++)
                Console.WriteLine("Hello, {0}!", this.Args("name").GetValue());

            return 0;
        }

        private int Count()
        {
            var name = this.Args("name").GetValue();
            // Length counts every UTF-16 character, spaces included, not letters alone.
            Console.WriteLine("{0} has {1} letters.", name, name.Length);

            return 0;
        }
    }
}
