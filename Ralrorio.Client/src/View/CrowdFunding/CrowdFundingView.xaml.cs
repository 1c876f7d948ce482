/*
 * Online subscription view with three tabbed sub-views: subscribe, intent trade and deal trade.
 * Each tab has a button that marks itself and reveals its view. When the view becomes visible, it
 * sends a ShowCrowdFunding message so the main window can update its menu state. The quote module
 * calls the two ForwardCfDealTradeView overloads to switch tabs and pass in the data.
 */
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Client.Common;
using Ralrorio.Client.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Model;

namespace Ralrorio.Client.View.CrowdFunding
{
    /// <summary>
    /// 网上认购 view
    /// </summary>
    public partial class CrowdFundingView : CommonQuoteView
    {
        public CrowdFundingView()
        {
            InitializeComponent();

            this.IsVisibleChanged += (s, e) =>
            {
                // NewValue is a boxed bool, so the message is sent only when the view is shown and
                // not when it is hidden.
                if ((bool)e.NewValue)
                {
                    //发消息给主界面,传入view类型,主界面据此切换菜单项状态等
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding));
                }
            };


        }
        //switch view
        private void Button_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Ralrorio.Control.UserButton;
            SetBtnMarked(button);
        }
        //switch view
        private void SetBtnMarked(Ralrorio.Control.UserButton btn)
        {
            // All three buttons are cleared and all views hidden first, so one of the three
            // buttons leaves exactly one view visible. Any other button ends up marked while all
            // three views stay hidden.
            this.SubscribeBtn.Marked = false;
            this.CfSubscribeView.Visibility = Visibility.Hidden;
            this.IntentTradeBtn.Marked = false;
            this.CfIntentTradeView.Visibility = Visibility.Hidden;
            this.DealTradeBtn.Marked = false;
            this.CfDealTradeView.Visibility = Visibility.Hidden;

            btn.Marked = true;
            if (btn == SubscribeBtn)
            {
                this.CfSubscribeView.Visibility = Visibility.Visible;
            }
            else if (btn == IntentTradeBtn)
            {
                this.CfIntentTradeView.Visibility = Visibility.Visible;
            }
            else if (btn == DealTradeBtn)
            {
                this.CfDealTradeView.Visibility = Visibility.Visible;
            }
        }

        #region 从行情模块转发请求
        public void ForwardCfDealTradeView(CrowdFundingQuoteModel model)
        {
            // The tab is switched before the model is passed to SetEntrustBs.
            this.SetBtnMarked(this.DealTradeBtn);
            this.CfDealTradeView.SetEntrustBs(model);
        }

        /// <summary>
        /// This overload is picked for a CfItemQueryModel argument. It opens the subscribe tab and
        /// fills in only model.CfCode.
        /// </summary>
        public void ForwardCfDealTradeView(CfItemQueryModel model)
        {
            SetBtnMarked(SubscribeBtn);
            this.CfSubscribeView.SetTextSymbol(model.CfCode);
        }
        #endregion
    }
}
