using System.Resources;
using Xunit;

namespace Ralrorio.Tests
{
    public class GlobalizationTests
    {
        [Fact]
        public void StringsUseTheEmbeddedResourceOfTheGlobalizationAssembly()
        {
            ResourceManager manager = Ralrorio.Globalization.Strings.ResourceManager;
            Assert.Equal("Ralrorio.Globalization.Strings", manager.BaseName);
        }
    }
}
