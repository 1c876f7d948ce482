/*
 * Dialog that shows a code, name and ration number passed to Init, lets the user edit the buy
 * amount, then hands the four displayed strings to OnRationBuyCallBack and closes. Init must run
 * before the dialog is used. If rationNo or buyAmount fails to parse, it returns before filling
 * any box. Submission requires a non-empty code and a positive integer amount.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Client.ViewModel;

namespace Ralrorio.Client.View.FaShou
{
    /// <summary>
    /// Interaction logic for RationBuyView.xaml
    /// </summary>
    public partial class RationBuyView : FXWindow
    {
        int _buyAmount = 0;
        /// <summary>
        /// Parsed by Init; a failed parse stops Init, so the text boxes keep their initial
        /// contents.
        /// </summary>
        double _rationNo = 0;

        public delegate void RationBuyCallbackDelegate(params string[] values);

        /// <summary>
        /// Called on submit with code, name, ration number and amount in that order, so it must be
        /// assigned before the user can submit.
        /// </summary>
        public RationBuyCallbackDelegate OnRationBuyCallBack;

        public RationBuyView()
        {
            InitializeComponent();
        }

        public void Init(string stockCode, string stockName, string rationNo, string buyAmount)
        {
            if (!double.TryParse(rationNo, out _rationNo))
                return;

            if (!int.TryParse(buyAmount, out _buyAmount))
                return;

            this.TextSymbol.Text = stockCode;
            this.TextName.Text = stockName;
            this.TextRationNo.Text = rationNo;
            this.TextBuyAmount.Text = buyAmount;
            this.TextBuyAmount.Focus();
            // Places the caret after the prefilled amount so the user can edit it straight away.
            this.TextBuyAmount.Select(this.TextBuyAmount.Text.Length, 0);
        }

        private void OnSubmitClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TextSymbol.Text))
            {
                FXMessageManager.Instance().Show("请输入正确的证券代码", Ralrorio.Base.Core.CoreResource.GetString("SYS_Tip"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            int buy_amount;
            if (!int.TryParse(TextBuyAmount.Text, out buy_amount))
            {
                FXMessageManager.Instance().Show("请输入正确的买入数量", Ralrorio.Base.Core.CoreResource.GetString("SYS_Tip"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            if (buy_amount <= 0)
            {
                FXMessageManager.Instance().Show("请输入正确的买入数量", Ralrorio.Base.Core.CoreResource.GetString("SYS_Tip"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }

            // The amount is passed as the typed text rather than buy_amount. The callback runs
            // before Close, so the handler sees the dialog still open.
            this.OnRationBuyCallBack(TextSymbol.Text, TextName.Text, TextRationNo.Text, TextBuyAmount.Text);
            this.Close();
        }

        private void OnTextBuyAmountChanged(object sender, TextChangedEventArgs e)
        {
            int amount;
            int.TryParse(this.TextBuyAmount.Text, out amount);
        }
    }
}
