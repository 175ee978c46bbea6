/*
 * Tests ConsoleApplicationBase through App, a program with global name and count arguments and
 * three actions. The console's input is fed from a string, and its output and error are captured.
 * App keeps its switches and the list of raised events in static fields because
 * RunConsoleApplication creates the App itself. The test class constructor resets those fields and
 * redirects the console before every test. One test runs the example program in a separate process
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Privobex.ConsoleUtilities;
using Xunit;

namespace Privobex.Tests
{
    /// <summary>
    /// Console's input and output are shared, so every test that redirects them stays in this class.
    /// </summary>
    public class ConsoleTests
    {
        private sealed class App : ConsoleApplicationBase
        {
            /// <summary>
            /// Set when GetActions runs, so a test can inspect the greet action's arguments.
            /// </summary>
            public static ConsoleAction Greet;
            public static bool CancelStart;
            public static bool HandleExceptions;
            /// <summary>
            /// Records, in order, the events App raised during a run.
            /// </summary>
            public static List<string> Events = new List<string>();

            public App()
            {
                this.Starting += (s, e) => { Events.Add("Starting"); e.Cancel = CancelStart; };
                this.Closing += (s, e) => Events.Add("Closing");
                // Read in the constructor, so a test must set HandleExceptions before the run
                // creates the App.
                if (HandleExceptions)
                    this.UnhandledException += (s, e) => Events.Add("Unhandled " + ((Exception)e.ExceptionObject).Message);
            }

            public static int Run(params string[] args)
            {
                return RunConsoleApplication<App>(args);
            }

            protected override ConsoleArgument[] GetArguments()
            {
                return new ConsoleArgument[]
                {
                    new ConsoleArgument<string>("name", "Who is greeted."),
                    new ConsoleArgument<int>("count", "Times to greet.", 1)
                };
            }

            protected override ConsoleAction[] GetActions()
            {
                Greet = new ConsoleAction("greet", "Greets someone.", () =>
                {
                    Console.WriteLine("Hello {0} x{1}", this.Args("name").GetValue(), this.Args("count").GetValue<int>());
                    // A non-zero return, which the menu reports as not indicating success.
                    return 3;
                }, new ConsoleArgument<string>("name", "Greeting's own name.", "own"));

                return new[]
                {
                    Greet,
                    new ConsoleAction("who", "Names the global name.", () => { Console.WriteLine("Who: " + this.Args("name").GetValue() + " x" + this.Args("count").GetValue()); return 0; }),
                    new ConsoleAction("fail", "Fails.", () => { throw new InvalidOperationException("boom"); })
                };
            }
        }

        private readonly StringWriter output = new StringWriter();
        private readonly StringWriter error = new StringWriter();

        public ConsoleTests()
        {
            App.CancelStart = false;
            App.HandleExceptions = false;
            App.Events.Clear();
            Console.SetOut(this.output);
            Console.SetError(this.error);
        }

        private int Run(string input, params string[] args)
        {
            Console.SetIn(new StringReader(input));
            return App.Run(args);
        }

        [Fact]
        public void ActionArgumentShadowsGlobalOneOfTheSameName()
        {
            new App();

            // The action's own name wins, count falls back to the global argument, and an unknown
            // name yields null.
            Assert.Equal("Greeting's own name.", App.Greet.GetArgument("name").Description);
            Assert.Equal("Times to greet.", App.Greet.GetArgument("count").Description);
            Assert.Null(App.Greet.GetArgument("missing"));
        }

        [Fact]
        public void ActionFromTheCommandLineRunsWithItsOwnArgumentAndGivesItsExitCode()
        {
            // Shows that both "/name=value" and "-count:value" set arguments, and that Run returns
            // the action's own code, 3.
            Assert.Equal(3, this.Run("", "greet", "/name=Ann", "-count:2"));
            Assert.Contains("Hello Ann x2", this.output.ToString());
            Assert.Equal(new[] { "Starting", "Closing" }, App.Events);
        }

        [Fact]
        public void MissingRequiredValueIsReadFromTheInput()
        {
            // The required global name is missing from the command line, so the program prompts
            // for it and takes it from the input; count keeps its default of 1.
            Assert.Equal(0, this.Run("\nBea\n", "who"));
            Assert.Contains("New Value for name", this.output.ToString());
            Assert.Contains("Who: Bea x1", this.output.ToString());
        }

        [Fact]
        public void InputEndingAtARequiredPromptEndsTheRunWithMinusOne()
        {
            App.HandleExceptions = true;
            // Runs on a task so that a prompt that kept waiting would fail the ten-second wait
            // rather than hang the test.
            var prompt = System.Threading.Tasks.Task.Run(() => this.Run("", "who"));

            Assert.True(prompt.Wait(10000));
            Assert.Equal(-1, prompt.Result);
            // The end of input surfaces as an exception that reaches the UnhandledException
            // handler, and the run exits with -1.
            Assert.Contains("Unhandled Input ended before a value was entered for: New Value for name", App.Events);
        }

        [Fact]
        public void MenuShowsTheActionsAndRunsOneByItsNumber()
        {
            // Ann answers the required name, 1 runs greet, and Q ends the menu. The run returns 0
            // even though greet returned 3; that code is written to the error output instead.
            Assert.Equal(0, this.Run("Ann\n1\n\n\n\nQ\n"));
            var text = this.output.ToString();
            Assert.Contains("*  [ 1] greet: Greets someone.", text);
            Assert.Contains("*  [ 3] fail: Fails.", text);
            // greet prints its own default name, not Ann, because its argument shadows the global
            // one.
            Assert.Contains("Hello own x1", text);
            Assert.Contains("Action did not indicate success (ret code 3)", this.error.ToString());
        }

        /// <summary>
        /// Help names the entry assembly, which a test runner's domain lacks, so the example
        /// program runs in a process of its own.
        /// </summary>
        [Fact]
        public void HelpShowsTheHeaderActionsAndOptions()
        {
            // Runs the built example program with its input and output redirected.
            var start = new ProcessStartInfo("mono", "ConsoleExample.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            string text;
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write("Ann\nH\n\nQ\n");
                // Closing the input marks its end, so the program cannot wait for further lines.
                process.StandardInput.Close();
                text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }

            Assert.Contains("* Console Example 1.2.0.0", text);
            Assert.Contains("Greets a person by name", text);
            Assert.Contains("ConsoleExample ACTION /name=value", text);
            // times is listed as optional under greet, and name is listed as required with the
            // value Ann typed in.
            Assert.Contains("greet: Greets the person.\n  Options:\n   /times=\"?\" (optional)", text);
            Assert.Contains("count: Counts the letters of the name.", text);
            Assert.Contains(" /name=\"Ann\" (required)", text);
        }

        [Fact]
        public void CancelledStartExitsWithZeroAndNoClosing()
        {
            App.CancelStart = true;

            // Cancelling Starting skips the action, returns 0 and never raises Closing.
            Assert.Equal(0, this.Run("", "greet"));
            Assert.Equal(new[] { "Starting" }, App.Events);
        }

        [Fact]
        public void HandledExceptionExitsWithMinusOne()
        {
            App.HandleExceptions = true;

            Assert.Equal(-1, this.Run("Ann\n", "fail"));
            // With a handler attached, the action's exception is reported, Closing still follows,
            // and the run returns -1.
            Assert.Equal(new[] { "Starting", "Unhandled boom", "Closing" }, App.Events);
        }

        [Fact]
        public void SecondUnprefixedWordIsRejected()
        {
            // The command line is rejected before Starting, so no event is recorded.
            Assert.Equal(-1, this.Run("", "greet", "again"));
            Assert.Contains("Invalid argument: again (command greet already specified)", this.error.ToString());
            Assert.Empty(App.Events);
        }
    }
}
