using Privobex.ConsoleUtilities;
using Xunit;

namespace Privobex.Tests
{
    public class ConsoleTests
    {
        private sealed class App : ConsoleApplicationBase
        {
            public static ConsoleAction Greet;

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
                Greet = new ConsoleAction("greet", "Greets someone.", () => 0, new ConsoleArgument<string>("name", "Greeting's own name.", "own"));
                return new[] { Greet };
            }
        }

        [Fact]
        public void ActionArgumentShadowsGlobalOneOfTheSameName()
        {
            new App();

            Assert.Equal("Greeting's own name.", App.Greet.GetArgument("name").Description);
            Assert.Equal("Times to greet.", App.Greet.GetArgument("count").Description);
            Assert.Null(App.Greet.GetArgument("missing"));
        }
    }
}
