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
            Assert.Equal("300000", CoreResource.GetString(300000));
        }

        /// <summary>
        /// FXMessageManager.Show 按 CoreResource.GetString 查它收到的文本与标题（Show 打开 WPF 窗口，Mono 上不能运行，这里照它查）：
        /// 出金界面直接交给它的键得到文本，已查出的标题再查不变，出金确认的金额进入查出的文本
        /// </summary>
        [Fact]
        public void MessageBoxTextAndCaptionAreLookedUpAsShowDoes()
        {
            Assert.Equal("请选择银行帐号", CoreResource.GetString("CashSelBank"));
            Assert.Equal("提示", CoreResource.GetString(CoreResource.GetString("APP_TIPS")));
            Assert.Equal("取款金额:100.50", string.Format(CoreResource.GetString("CashOutConfirm"), "100.50"));
        }
    }
}
