/*
 * Tests Config's reading and writing of scoped application settings, and AbstractFactoryBase's
 * single instance. TestConfig exposes the protected read and write methods under the scope Test,
 * and its written keys appear in the file as Test. followed by the key. Factory has only a private
 * constructor yet still gets an instance. BrokenFactory's type provider names a type that cannot
 * be loaded, so no instance can be made.
 */
using System;
using System.IO;
using Privobex.Configuration;
using Privobex.Factories;
using Xunit;

namespace Privobex.Tests
{
    public class ConfigurationTests
    {
        private sealed class TestConfig : Config
        {
            public TestConfig() : base("Test") { }
            public string Read(string key) { return this.ReadValue(key); }
            public void Write(string key, string value) { this.WriteValue(key, value); }
        }

        private sealed class Factory : AbstractFactoryBase<Factory>
        {
            private Factory() { }
            public static Factory Instance { get { return FactoryInstance; } }
            public static bool Available { get { return IsInstanceAvailable; } }
        }

        private sealed class MissingTypeProvider : IFactoryTypeProvider
        {
            /// <summary>
            /// Names a type the test expects not to load.
            /// </summary>
            public string GetFactoryTypeName(Type t) { return "Privobex.Tests.NoSuchFactory"; }
        }

        private sealed class BrokenFactory : AbstractFactoryBase<BrokenFactory, MissingTypeProvider>
        {
            public static BrokenFactory Instance { get { return FactoryInstance; } }
            public static bool Available { get { return IsInstanceAvailable; } }
        }

        /// <summary>
        /// Runs in a domain of its own over a copy of the test project's configuration file, so
        /// that the configuration system is a console program's, whatever other tests did here.
        /// </summary>
        [Fact]
        public void ConfigReadsAndWritesScopedAppSettings()
        {
            var file = Path.GetTempFileName();
            // Copying keeps the test project's own file unchanged when the test writes a setting.
            File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, file, true);
            var domain = AppDomain.CreateDomain("config", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
            try
            {
                var value = Guid.NewGuid().ToString();
                // The value crosses into the other domain through SetData, and ReadWriteRead,
                // which runs there, reports back the same way.
                domain.SetData("value", value);
                domain.DoCallBack(ReadWriteRead);

                Assert.Equal("hello", domain.GetData("before"));
                Assert.Equal(value, domain.GetData("after"));
                // Checks that the write reached the copied file under the scoped key.
                Assert.Contains("<add key=\"Test.Written\" value=\"" + value + "\" />", File.ReadAllText(file));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(file);
            }
        }

        private static void ReadWriteRead()
        {
            var domain = AppDomain.CurrentDomain;
            var config = new TestConfig();
            // Greeting is expected to read "hello" from the copied configuration file.
            domain.SetData("before", config.Read("Greeting"));
            config.Write("Written", (string)domain.GetData("value"));
            domain.SetData("after", config.Read("Written"));
        }

        [Fact]
        public void FactoryMakesOneInstanceThroughItsPrivateConstructor()
        {
            Assert.True(Factory.Available);
            Assert.NotNull(Factory.Instance);
            // Getting the same object each time shows there is a single instance.
            Assert.Same(Factory.Instance, Factory.Instance);
        }

        [Fact]
        public void FactoryThatCannotBeMadeThrowsItsLoadFailure()
        {
            Assert.False(BrokenFactory.Available);
            // The failure's message names the type that could not be found.
            var failure = Assert.Throws<TypeLoadException>(() => BrokenFactory.Instance);
            Assert.Contains("NoSuchFactory", failure.Message);
        }
    }
}
