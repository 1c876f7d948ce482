using System.Windows;
using System.Windows.Controls;

namespace Ralrorio.Quote
{
    /// <summary>
    /// 主窗口的行情区：在行情报价、大盘指数、自选与分时走势之间切换。
    /// 客户端不连接行情服务器（CoreComm.InitQuote 为空），所以这里只记下当前视图并显示其名称，不显示行情数据。
    /// 主窗口可把别的报表（如众筹报表）设为 Content 放在行情区，转到这里的视图时换回。
    /// </summary>
    public class MainQuote : UserControl
    {
        private readonly TextBlock title = new TextBlock
        {
            Margin = new Thickness(8),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };

        private bool viewQuote;

        public MainQuote()
        {
            Content = title;
            OnForwardQuoteMarket(string.Empty);
        }

        /// <summary>
        /// 当前视图是否为行情报价列表。
        /// </summary>
        public bool IsVisibleViewQuote()
        {
            return viewQuote;
        }

        /// <summary>
        /// 转到某一市场的行情报价列表。
        /// </summary>
        /// <param name="market">市场名称</param>
        public void OnForwardQuoteMarket(string market)
        {
            ShowView(true, string.IsNullOrEmpty(market) ? "行情报价" : "行情报价 - " + market);
        }

        /// <summary>
        /// 转到大盘指数。
        /// </summary>
        public void OnForwardIndex()
        {
            ShowView(false, "大盘指数");
        }

        /// <summary>
        /// 转到自选。
        /// </summary>
        public void OnForwardPortfolio()
        {
            ShowView(false, "自选");
        }

        /// <summary>
        /// 转到某一商品的分时走势。
        /// </summary>
        /// <param name="symbol">商品代码</param>
        public void OnForwardTrend(string symbol)
        {
            ShowView(false, "分时走势 - " + symbol);
        }

        private void ShowView(bool quote, string name)
        {
            viewQuote = quote;
            title.Text = name;
            Content = title;
        }
    }
}
