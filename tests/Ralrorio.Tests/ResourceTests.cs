/*
 * Checks that CoreResource.GetString returns localized strings for known keys and returns unknown
 * keys unchanged.
 */
using Ralrorio.Base.Core;
using Xunit;

namespace Ralrorio.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void GetStringReadsTheGlobalizationStringsAndReturnsUnknownKeysAsTheyAre()
        {
            Assert.Equal("关于", CoreResource.GetString("About"));
            Assert.Equal("当前已存在一个连接\n是否替换为新的连接", CoreResource.GetString("CommSet_HasConn"));
            Assert.Equal("交易提示", CoreResource.GetString("交易提示"));
            // An integer key with no entry comes back as its decimal text.
            Assert.Equal("300000", CoreResource.GetString(300000));
        }
    }
}
