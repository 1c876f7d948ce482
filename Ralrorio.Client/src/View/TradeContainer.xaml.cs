/*
 * Hosts the trading tabs and routes requests into them. Quick-trade requests, whether from F1/F2,
 * an order-query event, or an outside caller, select the trade tab and hand a QuickTradeField to
 * the order insert view. Crowd-funding requests select the crowd-funding tab and forward either
 * model type to its view.
 */
using System.Windows.Controls;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Client.Common;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Client.View.OrderSp;
using System.Windows.Input;
namespace Ralrorio.Client.View
{
    /// <summary>
    ///     TradeContainer.xaml 的交互逻辑
    /// </summary>
    public partial class TradeContainer : CommonQuoteView
    {
        public string TradeType { get; set; }
        public bool CanForwardQuoteList { get; set; }
        public TradeContainer()
        {
            this.InitializeComponent();
            CanForwardQuoteList = true;
        }

        public void QuickTrade(QuickTradeField field)
        {
            // The tab is selected first so the order form is the visible tab when it receives the
            // field.
            TabControlTrade.SelectedItem = TabItemTrade;
            OrderInsertView.QuickTrade(field);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F1 sends Buy and F2 sends Sell, each with an empty Symbol. The key is marked
                // handled before the base handler runs.
                case Key.F1:
                    QuickTrade(new QuickTradeField() { Direction = BuyOrSell.Buy, Symbol = string.Empty });
                    e.Handled = true;
                    break;
                case Key.F2:
                    QuickTrade(new QuickTradeField() { Direction = BuyOrSell.Sell, Symbol = string.Empty });
                    e.Handled = true;
                    break;
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// Reuses the same path as the hotkeys and then marks the event handled.
        /// </summary>
        private void OnQueryOrderQuickTrade(object sender,QuickTradeEventArgs e)
        {
            QuickTrade(e.Field);
            e.Handled = true;
        }
        public void ForwardCrowdFunding(CrowdFundingQuoteModel model)
        {
            TabControlTrade.SelectedItem = TabItemCrowdFunding;
            CrowdFundingView.ForwardCfDealTradeView(model);
        }

        /// <summary>
        /// This overload takes a CfItemQueryModel and does the same tab switch and forward as the
        /// quote-model version.
        /// </summary>
        public void ForwardCrowdFunding(CfItemQueryModel model)
        {
            TabControlTrade.SelectedItem = TabItemCrowdFunding;
            CrowdFundingView.ForwardCfDealTradeView(model);
        }
    }
}
