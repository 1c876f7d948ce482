/*
 * Code-behind for a subscription form. Typing a six-character product code queries subscription
 * info. The quantity is typed in or copied from the available amount, and OK sends the
 * subscription through the view model. DialogMessages tagged with this view's UniqueId are shown
 * through SynContext, and the user's answer is handed back to the sender.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression.Controls;
using Ralrorio.Base.Core;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Client.Common;

namespace Ralrorio.Client.View.FaShou
{
    /// <summary>
    /// 认购界面
    /// </summary>
    public partial class SubscribeView : CommonQuoteView
    {
        #region 字段
        /// <summary>
        /// Read only through the ViewModel property and assigned once in the constructor.
        /// </summary>
        private readonly SubscribeViewModel viewModel;
        #endregion

        public SubscribeView()
        {
            this.InitializeComponent();
            this.TextSymbol.Focus();
            this.viewModel = new SubscribeViewModel();
            // This line must come after the assignment above, because ViewModel returns this field
            // and would otherwise give null as the DataContext.
            this.DataContext = this.ViewModel;
            // The view model receives the same UniqueId that the registration below uses as its
            // token. Only DialogMessages sent with that token reach OnShowMessage.
            this.ViewModel.UniqueId = this.UniqueId;
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.DialogMessage>(this,this.UniqueId, OnShowMessage);
        }
        #region 系统事件
        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Exactly six characters triggers the query. For example, "123456" sends it and moves
            // focus to the quantity box. "12345", an empty box or a seventh character instead
            // clears everything except the symbol.
            if (TextSymbol.Text.Length == 6)
            {
                ViewModel.StockCode = TextSymbol.Text;
                ViewModel.SendReqSpQuerySubscribeInfo();
                this.NumericUpDownQuantity.Focus();
            }
            else
            {
                this.ViewModel.ResetExceptSymbol.Execute(null);
            }
        }

        private void textSymbol_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.NumericUpDownQuantity.Focus();
                e.Handled = true;
            }
        }

        private void numericUpDownQuantity_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // okButton_Click reads neither of its arguments, so pressing Enter in the quantity
                // box submits just as a click does.
                this.okButton_Click(null, null);
                e.Handled = true;
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.TextSymbol.Text))
            {
                FXMessageManager.Instance().Show("请您填写产品代码！", CoreResource.GetString("提示信息"), MessageBoxButton.OK,
                            MessageBoxImage.Error);
                this.TextSymbol.Focus();
                return;
            }

            if (NumericUpDownQuantity.Value == null)
            {
                FXMessageManager.Instance().Show("请输入认购数量！", CoreResource.GetString("提示信息"), MessageBoxButton.OK,
                            MessageBoxImage.Error);
                this.NumericUpDownQuantity.Focus();
                return;
            }

            // After sending, the quantity is cleared and the code is reselected, so the next code
            // typed replaces it. Because the code stays, repeating an order needs only a new
            // quantity.
            this.ViewModel.SendReqSpNewSubscribe(this.NumericUpDownQuantity.Value.ToString());
            this.NumericUpDownQuantity.Value = null;
            this.TextSymbol.Focus();
            this.TextSymbol.SelectAll();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double num;
            // Text that is not a number leaves the quantity unchanged. Available text "1500" sets
            // the quantity to 1500 and moves focus to it.
            if (double.TryParse(this.TextAvailable.Text, out num))
            {
                this.NumericUpDownQuantity.Value = num;
                this.NumericUpDownQuantity.Focus(); 
            }
        }

        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            ViewModel.ReqQueryAsset.Execute(null);
        }
        #endregion

        #region Offpage_UI显示

        private SubscribeViewModel ViewModel
        {
            get { return this.viewModel; }
        }

        private void OnShowMessage(GalaSoft.MvvmLight.Messaging.DialogMessage dlgmsg)
        {
            // The dialog is shown inside SynContext.Post rather than directly. Whichever result
            // the user picks is passed to the message's callback.
            SynContext.Post(delegate(object state)
            {
                var result = FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon);

                dlgmsg.ProcessCallback(result);
            }, null);
        }

        #endregion
    }
}
