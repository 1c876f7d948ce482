/*
 * Code-behind for a crowdfunding deal-trade form. One combo box switches the form between a buy
 * panel and a sell panel, and each panel has quantity, amount and entrust-number fields.
 * SetEntrustBs takes a CrowdFundingQuoteModel and fills the view model and text boxes from it. It
 * also sets the direction and asks the view model for either funds or sellable quantity. The OK
 * button checks the active side's fields and then calls the view model's buy or sell request. A
 * later notification sent with the view model as token resets the form.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression.Controls;
using Ralrorio.Quote.Core;

namespace Ralrorio.Client.View.CrowdFunding
{
    /// <summary>
    /// CfDealTradeView.xaml 的交互逻辑
    /// </summary>
    public partial class CfDealTradeView : UserControl
    {
        /// <summary>
        /// Created once in the constructor and set as the DataContext. Reset, SetEntrustBs and
        /// okButton_Click all write to, or call into, this same instance.
        /// </summary>
        private CfDealTradeViewModel ViewModel;

        public CfDealTradeView()
        {
            InitializeComponent();
            this.ViewModel = new CfDealTradeViewModel();
            this.DataContext = this.ViewModel;
            // Throughout this class, index 0 is the buy side and index 1 is the sell side, so
            // selecting 0 here starts the form in buy mode.
            this.BuySellComboBox.SelectedIndex = 0;
            // The view model is passed as the token, so only NotificationMessages sent with that
            // same token reach this handler. The two notification strings are compared exactly,
            // and any other text is ignored.
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, this.ViewModel, message =>
            {
                if (message.Notification.Equals("OneKeyShareQuery"))
                {
                    // Both the buy and the sell outcomes show the crowdfunding board and then
                    // clear the form.
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding, "买入赞成"));
                    this.Reset();
                }
                if (message.Notification.Equals("OneKeyShareSell"))
                {
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding, "买入反对"));
                    this.Reset();
                }
            });
        }

        /// <summary>
        /// 重置界面
        /// </summary>
        private void Reset()
        {
            // Both sides' fields are cleared whatever direction is selected, so switching the
            // combo box later shows no leftover values. The selected direction itself is left as
            // it was.
            this.textSymbol.Text = string.Empty;
            this.textName.Text = string.Empty;
            this.ViewModel.CfName = string.Empty;
            // The available funds are cleared through the view model; the available sell quantity
            // is bound two-way, so clearing it directly clears the view model's value too.
            this.ViewModel.MoneyAvailable = string.Empty;
            this.textSymbol.Text = string.Empty;
            this.buyNum.Text = string.Empty;
            this.buyMoney.Text = string.Empty;
            this.buyEntrustNum.Text = string.Empty;
            this.textAvailableSell.Text = string.Empty;
            this.sellNum.Text = string.Empty;
            this.sellMoney.Text = string.Empty;
            this.sellEntrustNum.Text = string.Empty;
        }

        private void BuySellComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only index 0 counts as buy. Any other index, including -1 when nothing is selected,
            // gets the sell layout and colors.
            if (this.BuySellComboBox.SelectedIndex == 0)
            {
                this.buyKeyGroup.Visibility = Visibility.Visible;
                this.buyValueGroup.Visibility = Visibility.Visible;
                this.sellKeyGroup.Visibility = Visibility.Collapsed;
                this.sellValueGroup.Visibility = Visibility.Collapsed;
                this.SetTextColor(0 , "赞成买入色");
                this.okBtn.Background = CoreResource.FindRsource("赞成买入按钮色") as Brush;
            }
            else
            {
                this.buyKeyGroup.Visibility = Visibility.Collapsed;
                this.buyValueGroup.Visibility = Visibility.Collapsed;
                this.sellKeyGroup.Visibility = Visibility.Visible;
                this.sellValueGroup.Visibility = Visibility.Visible;
                this.SetTextColor(1 , "反对卖出色");
                this.okBtn.Background = CoreResource.FindRsource("反对卖出按钮色") as Brush;
            }
        }

        /// <summary>
        /// 设置字体颜色
        /// </summary>
        /// <param name="index">0为买入1为卖出</param>
        private void SetTextColor(int index , string color)
        {
            // The three shared labels are recolored on every call, but only the chosen side's
            // labels follow them. The hidden side's labels keep whatever color they had last. A
            // brush is looked up separately for each label.
            this.mmfxText.Foreground = DrawingColors.GetBrush(color);
            this.zcdmText.Foreground = DrawingColors.GetBrush(color);
            this.zcmcText.Foreground = DrawingColors.GetBrush(color);
            // Any index other than 0 is treated as sell.
            if (index == 0)
            {
                this.kyzjText.Foreground = DrawingColors.GetBrush(color);
                this.mrslText.Foreground = DrawingColors.GetBrush(color);
                this.mrjeText.Foreground = DrawingColors.GetBrush(color);
                this.wtbhBuyText.Foreground = DrawingColors.GetBrush(color);
            }
            else
            {
                this.kmslText.Foreground = DrawingColors.GetBrush(color);
                this.mcslText.Foreground = DrawingColors.GetBrush(color);
                this.mcjeText.Foreground = DrawingColors.GetBrush(color);
                this.wtbhSellText.Foreground = DrawingColors.GetBrush(color);
            }

        }
        /// <summary>
        /// 界面上光标的行转化为界面值
        /// </summary>
        public void SetEntrustBs(CrowdFundingQuoteModel model)
        {
            // The view model is filled before the text boxes and before the direction changes, so
            // these values are already in place when either query below is sent.
            this.ViewModel.CfCode = model.CfCode;
            this.ViewModel.CfName = model.CfName;
            this.ViewModel.EntrustAmount = model.CfRightNumber;
            this.ViewModel.EntrustBalance = model.CfMoney;
            this.ViewModel.EntrustNum = model.CfEntrustNum;
            this.textSymbol.Text = model.CfCode;
            this.textName.Text = model.CfName;
            // The row is the other side's intent: a sell intent (赎回) is bought here and a buy
            // intent (申购) is sold; any other value leaves the direction and those fields
            // unchanged and sends no query.
            if (model.CfEntrustBs == Ralrorio.Base.Constant.ConstString.ICOpt_Redem)
            {
                // The direction is switched before the buy boxes are filled. The buy path then
                // asks for available funds, while the sell path below asks for the available
                // quantity.
                this.BuySellComboBox.SelectedIndex = 0;
                this.buyNum.Text = model.CfRightNumber;
                this.buyMoney.Text = model.CfMoney;
                this.buyEntrustNum.Text = model.CfEntrustNum;
                this.ViewModel.SendRequestQueryAsset();
            }
            else if(model.CfEntrustBs == Ralrorio.Base.Constant.ConstString.ICOpt_Subs)
            {
                this.BuySellComboBox.SelectedIndex = 1;
                this.sellNum.Text = model.CfRightNumber;
                this.sellMoney.Text = model.CfMoney;
                this.sellEntrustNum.Text = model.CfEntrustNum;
                this.ViewModel.SendRequestEnableAmount();
            }
            // Focus moves to the OK button in every case, including when the entrust value matched
            // neither constant and the direction stayed as it was.
            this.okBtn.Focus();
        }
        /// <summary>
        /// 委托
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in a fixed order: the symbol first, then the active side's quantity,
            // amount and entrust number. The first empty field shows a message and stops the
            // method. Only emptiness is tested, so whitespace or non-numeric text passes through
            // to the view model's request.
            if (string.IsNullOrEmpty(this.textSymbol.Text))
            {
                FXMessageManager.Instance().Show("请输入产品代码", CoreResource.GetString("提示信息"), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // With an index other than 0 or 1, nothing is sent once the symbol check has passed.
            if (this.BuySellComboBox.SelectedIndex == 0)
            {
                if (string.IsNullOrEmpty(this.buyNum.Text))
                {
                    FXMessageManager.Instance().Show("请输入数量", CoreResource.GetString("提示信息"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                if (string.IsNullOrEmpty(this.buyMoney.Text))
                {
                    FXMessageManager.Instance().Show("请输入金额", CoreResource.GetString("提示信息"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                if (string.IsNullOrEmpty(this.buyEntrustNum.Text))
                {
                    FXMessageManager.Instance().Show("请输入委托价格", CoreResource.GetString("提示信息"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                //买入
                this.ViewModel.SendRequestDealTradeBuy();
            }
            else if(this.BuySellComboBox.SelectedIndex == 1)
            {
                if (string.IsNullOrEmpty(this.sellNum.Text))
                {
                    FXMessageManager.Instance().Show("请输入数量", CoreResource.GetString("提示信息"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                if (string.IsNullOrEmpty(this.sellMoney.Text))
                {
                    FXMessageManager.Instance().Show("请输入金额", CoreResource.GetString("提示信息"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                if (string.IsNullOrEmpty(this.sellEntrustNum.Text))
                {
                    FXMessageManager.Instance().Show("请输入委托价格", CoreResource.GetString("提示信息"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                //卖出操作
                this.ViewModel.SendRequestDealTradeSell();
            }
        }
    }
}
