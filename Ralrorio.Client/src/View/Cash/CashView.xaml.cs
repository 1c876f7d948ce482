/*
 * Hosts the cash-out and cash-in child views and switches between them with two marked buttons,
 * starting on cash-out. BankSignInfo holds one bank account as built from the server reply in
 * CashInView and read back when submitting.
 */
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Base.Util;

namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// CashView.xaml 的交互逻辑
    /// </summary>
    public partial class CashView : CommonQuoteView
    {
        public CashView()
        {
            InitializeComponent();
            // Calling the handler directly with outButton makes cash-out the starting view.
            ButtonClick(outButton, null);
        }

        /// <summary>
        /// Applies the theme brushes from BaseColors to the border and both toggle buttons.
        /// </summary>
        private void SetColor()
        {
            border.BorderBrush = BaseColors.GetBrush(BaseColors.QuoteBorder);
            outButton.Foreground = BaseColors.GetBrush(BaseColors.QuoteValue);
            outButton.Background = BaseColors.GetBrush(BaseColors.QuoteButtonBg);
            inButton.Foreground = BaseColors.GetBrush(BaseColors.QuoteValue);
            inButton.Background = BaseColors.GetBrush(BaseColors.QuoteButtonBg);
        }

        /// <summary>
        /// Any sender other than the two buttons does nothing. Making cashInView visible raises its
        /// IsVisibleChanged, which requests a fresh bank list.
        /// </summary>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            Control.UserButton button = sender as Control.UserButton;
            if (button != null)
            {
                if (button == (outButton))
                {
                    outButton.Marked = true;
                    inButton.Marked = false;
                    cashOutView.Visibility = Visibility.Visible;
                    cashInView.Visibility = Visibility.Hidden;
                    return;
                }

                if (button == inButton)
                {
                    outButton.Marked = false;
                    inButton.Marked = true;
                    cashOutView.Visibility = Visibility.Hidden;
                    cashInView.Visibility = Visibility.Visible;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Filled in CashInView.ResClientBankSignInfo, where BankCardNo receives custAcctId and
    /// CustAcctId and OrganFlag are left unset.
    /// </summary>
    public class BankSignInfo
    {

        public string BankChannel { get; set; }

        public string BankCode { get; set; }

        public string BankCardNo { get; set; }

        public string BankAcctStatus { get; set; }

        public string BankAcctType { get; set; }

        public string MobileTel { get; set; }

        public string CustAcctId { get; set; }

        public string OrganFlag { get; set; }


    }
}
