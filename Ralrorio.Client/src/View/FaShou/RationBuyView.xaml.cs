/*
 * Dialog that shows a stock's code, name, ration number and buy amount and lets the user edit the
 * amount. On submit it checks that the amount is a positive integer, hands the four displayed
 * texts to OnRationBuyCallBack and closes. The caller fills the dialog through Init and assigns
 * the callback before the user submits.
 */
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.FaShou
{
    /// <summary>
    /// 原始股认购
    /// </summary>
    public partial class RationBuyView : FXWindow
    {
        /// <summary>
        /// Parsed in Init only to decide whether to fill the boxes.
        /// </summary>
        private int _buyAmount;
        private double _rationNo;

        public RationBuyView()
        {
            InitializeComponent();
        }

        public void Init(string stockCode, string stockName, string rationNo, string buyAmount)
        {
            // If either value fails to parse, Init returns before filling any box, so the dialog
            // stays empty.
            if (!double.TryParse(rationNo, out _rationNo))
            {
                return;
            }
            if (!int.TryParse(buyAmount, out _buyAmount))
            {
                return;
            }
            TextSymbol.Text = stockCode;
            TextName.Text = stockName;
            TextRationNo.Text = rationNo;
            TextBuyAmount.Text = buyAmount;

            TextBuyAmount.Focus();
            // A zero-length selection at the end of the text puts the caret after the amount.
            TextBuyAmount.Select(TextBuyAmount.Text.Length, 0);//显示光标
        }

        /// <summary>
        /// 申请事件
        /// </summary>
        private void OnSubmitClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TextSymbol.Text))
            {
                FXMessageManager.Instance().Show("请填写有效的股票代码！", CoreResource.GetString("ResAppName_Title_Warning"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            int amount;
            if (!int.TryParse(TextBuyAmount.Text, out amount))
            {
                FXMessageManager.Instance().Show("请填写有效的认购数量！", CoreResource.GetString("ResAppName_Title_Warning"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            if (amount <= 0)
            {
                FXMessageManager.Instance().Show("请填写有效的认购数量！", CoreResource.GetString("ResAppName_Title_Warning"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            // Values are passed in order: code, name, ration number, amount, all as displayed
            // text. The callback is invoked directly, so it must already be assigned.
            OnRationBuyCallBack.Invoke(new[] { TextSymbol.Text, TextName.Text, TextRationNo.Text, TextBuyAmount.Text });
            Close();
        }

        /// <summary>
        /// The params form lets a handler receive the values as one array.
        /// </summary>
        public delegate void RationBuyCallbackDelegate(params string[] values);

        public RationBuyCallbackDelegate OnRationBuyCallBack;

        private void OnTextBuyAmountChanged(object sender, TextChangedEventArgs e)
        {
            int result;
            int.TryParse(TextBuyAmount.Text, out result);
        }
    }
}
