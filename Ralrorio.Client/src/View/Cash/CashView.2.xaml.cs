/*
 * Hosts a quote-style view with two toggle buttons that switch between the cashOutView panel and
 * the cashInView panel, along with a plain holder for bank signing details. The constructor loads
 * the XAML and then routes outButton through the same click handler, so the out panel starts
 * selected. The handler keeps the buttons' Marked flags and the panels' visibility in step, with
 * exactly one of each pair active at a time.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// CashView.xaml 的交互逻辑
    /// </summary>
    public partial class CashView : Ralrorio.Client.Common.CommonQuoteView
    {
        public CashView()
        {
            InitializeComponent();
            // InitializeComponent must run first because the handler touches named XAML elements.
            // Passing null for the event args is fine, since the handler reads only the sender.
            ButtonClick(outButton, null);
        }

        /// <summary>
        /// Pulls brushes from the shared BaseColors palette. Both buttons get identical foreground
        /// and background, so the selected state is not shown by colour here, only through the
        /// Marked flag.
        /// </summary>
        private void SetColor()
        {
            // 边框色
            border.BorderBrush = Base.Core.BaseColors.GetBrush(Base.Core.BaseColors.QuoteBorder);

            // 按钮色
            outButton.Foreground = Base.Core.BaseColors.GetBrush(Base.Core.BaseColors.QuoteValue);
            outButton.Background = Base.Core.BaseColors.GetBrush(Base.Core.BaseColors.QuoteButtonBg);
            inButton.Foreground = Base.Core.BaseColors.GetBrush(Base.Core.BaseColors.QuoteValue);
            inButton.Background = Base.Core.BaseColors.GetBrush(Base.Core.BaseColors.QuoteButtonBg);
        }

        /// <summary>
        /// Only a UserButton that is one of the two toggle buttons has an effect, and a null or
        /// other sender is ignored. The inactive panel is set to Hidden rather than Collapsed, so
        /// it still reserves its layout space.
        /// </summary>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            Control.UserButton btn = sender as Control.UserButton;
            if (btn != null)
            {
                if (btn == outButton)
                {
                    outButton.Marked = true;
                    inButton.Marked = false;

                    cashOutView.Visibility = Visibility.Visible;
                    cashInView.Visibility = Visibility.Hidden;
                }
                else if (btn == inButton)
                {
                    outButton.Marked = false;
                    inButton.Marked = true;

                    cashOutView.Visibility = Visibility.Hidden;
                    cashInView.Visibility = Visibility.Visible;
                }
            }
        }
    }

    /// <summary>
    /// 银行签约信息
    /// </summary>
    public class BankSignInfo
    {
        /// <summary>
        /// Every member is a string stored exactly as assigned, with no validation or conversion,
        /// so nulls and empty values pass through unchanged.
        /// </summary>
        private string bankChannel;
        /// <summary>
        /// 银行通道
        /// </summary>
        public string BankChannel
        {
            get { return bankChannel; }
            set { bankChannel = value; }
        }

        private string bankCode;
        /// <summary>
        /// 银行代码
        /// </summary>
        public string BankCode
        {
            get { return bankCode; }
            set { bankCode = value; }
        }

        private string bankCardNo;
        /// <summary>
        /// 银行卡号
        /// </summary>
        public string BankCardNo
        {
            get { return bankCardNo; }
            set { bankCardNo = value; }
        }

        private string bankAcctStatus;
        /// <summary>
        /// 银行卡账户状态
        /// </summary>
        public string BankAcctStatus
        {
            get { return bankAcctStatus; }
            set { bankAcctStatus = value; }
        }

        private string bankAcctType;
        /// <summary>
        /// 银行卡类型
        /// </summary>
        public string BankAcctType
        {
            get{ return bankAcctType; }
            set { bankAcctType = value; }
        }

        private string mobileTel;
        /// <summary>
        /// 预留手机
        /// </summary>
        public string MobileTel
        {
            get { return mobileTel; }
            set { mobileTel = value; }
        }

        private string custAcctId;
        /// <summary>
        /// 客户交易账户号
        /// </summary>
        public string CustAcctId
        {
            get { return custAcctId; }
            set { custAcctId = value; }
        }

        private string organFlag;
        /// <summary>
        /// 签约机构
        /// </summary>
        public string OrganFlag
        {
            get { return organFlag; }
            set { organFlag = value; }
        }
    }
}
