/*
 * Code behind for a WPF crowd-funding trade form that lets the user pick buy or sell, enter a
 * six-character code, a quantity and an amount, and submit them through CfIntentTradeViewModel.
 * The view model is created here and shared as the DataContext, so the bindings and these handlers
 * work on the same instance. The Enter key moves focus from code to quantity to amount and then
 * submits. The side chosen in BuySellComboBox decides which input group is visible, which colours
 * are used and which send method runs. Replies come back as MvvmLight notifications that switch
 * the shown view and reset the form.
 */
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Quote.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;

namespace Ralrorio.Client.View.CrowdFunding
{
    /// <summary>
    /// Interaction logic for CfIntentTradeView.xaml
    /// </summary>
    public partial class CfIntentTradeView : UserControl
    {
        #region 私有成员变量
        /// <summary>
        /// Single view model instance created in the constructor; every handler below reads and
        /// writes it directly.
        /// </summary>
        private CfIntentTradeViewModel ViewModel;
        #endregion

        #region 构造函数
        public CfIntentTradeView()
        {
            InitializeComponent();
            this.ViewModel = new CfIntentTradeViewModel();
            this.DataContext = this.ViewModel;
            // Index 0 is the buy side throughout this class; TradeType is set right after so the
            // view model starts on the buy side before any selection change.
            BuySellComboBox.SelectedIndex = 0;
            this.ViewModel.TradeType = (int)TradeType.BUY;

            #region MVVM消息处理
            //提交成功
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, ViewModel, (message) =>
            {
                if (message.Notification.Equals("OnEntrustSend"))
                {
                    // A successful submission switches to CfView, while an error switches to
                    // CrowdFundBuySell; in both cases the form is cleared and focus goes back to
                    // the code box.
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding, ViewNames.CfView));

                    Reset();
                    textSymbol.Focus();
                }
                else if (message.Notification.Equals("OnError"))
                {
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding, ViewNames.CrowdFundBuySell));

                    Reset();
                    textSymbol.Focus();
                }

            }); 
            #endregion

        }
        #endregion

        #region 交易操作
        /// <summary>
        /// 输入代码响应函数
        /// </summary>
        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The query fires only when the text is exactly six characters long, so typing "12345"
            // clears the shown details, "123456" queries and moves focus on, and a seventh
            // character clears them again.
            if (textSymbol.Text.Length == 6)
            {
                // CfCode must be set before the request is sent, since SendRequestItemQuery is
                // called without arguments.
                this.ViewModel.CfCode = textSymbol.Text;
                ViewModel.SendRequestItemQuery();

                if (BuySellComboBox.SelectedIndex == 0)
                {
                    numericUpDownQuantityBuy.Focus();
                }
                else if (BuySellComboBox.SelectedIndex == 1)
                {
                    numericUpDownQuantitySell.Focus();
                }
            }
            else
            {
                // Reached whenever the length differs from six, including when Reset empties the
                // box.
                this.ViewModel.CfName = string.Empty;
                this.ViewModel.MoneyAvailable = string.Empty;
                this.ViewModel.CfEnableNumber = string.Empty;
            }
        }

        /// <summary>
        /// 重置函数
        /// </summary>
        private void Reset()
        {
            // Emptying textSymbol raises TextChanged when the box held text, and that handler also
            // clears CfEnableNumber.
            this.ViewModel.CfName = string.Empty;
            this.ViewModel.MoneyAvailable = string.Empty;
            textSymbol.Text = string.Empty;

            numericUpDownQuantityBuy.Text = string.Empty;
            tradeMoneyBuy.Text = string.Empty;

            // Both the buy and sell fields are cleared whatever side is selected, so switching
            // sides leaves no stale values behind.
            textAvailableSell.Text = string.Empty;
            numericUpDownQuantitySell.Text = string.Empty;
            tradeMoneySell.Text = string.Empty;
        }

        /// <summary>
        /// 代码按下回车
        /// </summary>
        private void textSymbol_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the code box moves focus to the quantity box of the visible side; Handled
            // stops the key from travelling further.
            if (e.Key == Key.Enter)
            {
                if (BuySellComboBox.SelectedIndex == 0)
                {
                    numericUpDownQuantityBuy.Focus();
                }
                else if (BuySellComboBox.SelectedIndex == 1)
                {
                    numericUpDownQuantitySell.Focus();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// 回车键
        /// </summary>
        private void tradeMoneySell_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // okButton_Click reads neither sender nor e, so passing nulls is enough to submit
                // from the keyboard.
                this.okButton_Click(null, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 回车键
        /// </summary>
        private void numericUpDownQuantitySell_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // On the sell side, Enter on the quantity box moves focus to the amount box, and
                // Enter there submits.
                tradeMoneySell.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 回车键
        /// </summary>
        private void tradeMoneyBuy_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.okButton_Click(null, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 回车键
        /// </summary>
        private void numericUpDownQuantityBuy_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // On the buy side, Enter on the quantity box moves focus to the amount box, and
                // Enter there submits.
                tradeMoneyBuy.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 确定键
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // A code shorter than six digits is treated as missing, so only a complete code goes
            // on to the side-specific checks.
            if (string.IsNullOrEmpty(textSymbol.Text) || textSymbol.Text.Length < 6)
            {
                FXMessageManager.Instance().Show("需要输入代码", CoreResource.GetString("提示"),
                                                  MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);

                textSymbol.Focus();
                return;
            }


            // Any index other than 0 or 1, such as -1 when nothing is selected, passes the code
            // check and then sends nothing.
            if (BuySellComboBox.SelectedIndex == 0)//买入
            {
                #region 买操作

                //数量
                if (string.IsNullOrEmpty(numericUpDownQuantityBuy.Text) ||
                    numericUpDownQuantityBuy.Text == "0")
                {
                    FXMessageManager.Instance().Show("股票数量不能为0.", CoreResource.GetString("提示"),
                         MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);

                    numericUpDownQuantityBuy.Focus();
                    return;
                }

                //返回的钱
                if (string.IsNullOrEmpty(tradeMoneyBuy.Text) ||
                   tradeMoneyBuy.Text == "0")
                {
                    FXMessageManager.Instance().Show("返还资金不能为0.", CoreResource.GetString("提示"),
                         MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);

                    tradeMoneyBuy.Focus();
                    return;
                }

                // Quantity and amount are passed as text; afterwards the code is selected so the
                // next code typed replaces it.
                ViewModel.SendRequestIntentTradeBuy(numericUpDownQuantityBuy.Text, tradeMoneyBuy.Text);
                textSymbol.Focus();
                textSymbol.SelectAll();
                #endregion
            }
            else if (BuySellComboBox.SelectedIndex == 1)//卖出
            {
                #region 卖操作

                //数量
                if (string.IsNullOrEmpty(numericUpDownQuantitySell.Text) ||
                    numericUpDownQuantitySell.Text == "0")
                {
                    // Same checks as the buy side, applied to the sell fields.
                    FXMessageManager.Instance().Show("股票数量不能为0.", CoreResource.GetString("提示"),
                                                      MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);

                    numericUpDownQuantitySell.Focus();
                    return;
                }

                //返回的钱
                if (string.IsNullOrEmpty(tradeMoneySell.Text) ||
                   tradeMoneySell.Text == "0")
                {
                    FXMessageManager.Instance().Show("返回资金不能为0.", CoreResource.GetString("提示"),
                                                      MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                    tradeMoneySell.Focus();
                    return;
                }

                ViewModel.SendRequestIntentTradeSell(numericUpDownQuantitySell.Text, tradeMoneySell.Text);
                textSymbol.Focus();
                textSymbol.SelectAll();
                #endregion
            }
        }

        /// <summary>
        /// 买卖更改
        /// </summary>
        private void BuySellComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Hidden rather than Collapsed keeps the hidden group's layout space, so the form does
            // not shift when the side changes.
            if (BuySellComboBox.SelectedIndex == 0)
            {
                buyKeyGroup.Visibility = Visibility.Visible;
                buyValueGroup.Visibility = Visibility.Visible;
                sellKeyGroup.Visibility = Visibility.Hidden;
                sellValueGroup.Visibility = Visibility.Hidden;

                // The first argument picks which side's labels SetTextColor colours, and the
                // button brush comes from the ButtonBuy or ButtonSell resource.
                SetTextColor(0, "Red");
                okBtn.Background = CoreResource.FindRsource("ButtonBuy") as Brush;
            }
            else
            {
                buyKeyGroup.Visibility = Visibility.Hidden;
                buyValueGroup.Visibility = Visibility.Hidden;
                sellKeyGroup.Visibility = Visibility.Visible;
                sellValueGroup.Visibility = Visibility.Visible;

                SetTextColor(1, "Green");
                okBtn.Background = CoreResource.FindRsource("ButtonSell") as Brush;
            }

            // Reset runs before TradeType is updated, and TradeType is set straight from the
            // index, so any non-zero index is stored as given.
            this.Reset();
            this.ViewModel.TradeType = BuySellComboBox.SelectedIndex;
        }

        /// <summary>
        /// 设置字体的颜色
        /// </summary>
        private void SetTextColor(int index, string color)
        {
            // mmfxText, zcdmText and zcmcText are shared by both sides and are recoloured on every
            // call.
            mmfxText.Foreground = DrawingColors.GetBrush(color);
            zcdmText.Foreground = DrawingColors.GetBrush(color);
            zcmcText.Foreground = DrawingColors.GetBrush(color);

            // Only the labels of the side named by index are recoloured, so the hidden side keeps
            // whatever colour it had before.
            if (index == 0)
            {
                kyzjText.Foreground = DrawingColors.GetBrush(color);
                mrslText.Foreground = DrawingColors.GetBrush(color);
                mrjeText.Foreground = DrawingColors.GetBrush(color);
            }
            else
            {
                kmslText.Foreground = DrawingColors.GetBrush(color);
                mcslText.Foreground = DrawingColors.GetBrush(color);
                mcjeText.Foreground = DrawingColors.GetBrush(color);
            }
        }

        /// <summary>
        /// 左键按下
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the border copies the text of textAvailableSell into the sell quantity as
            // is; after Reset that text is empty.
            numericUpDownQuantitySell.Text = textAvailableSell.Text;
            numericUpDownQuantitySell.Focus();
        }
        #endregion
    }
}
