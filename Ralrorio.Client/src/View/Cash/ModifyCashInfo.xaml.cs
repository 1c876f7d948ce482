/*
 * Lets the user change either the nickname or the mobile phone number of the cash account held in
 * CustAcctId. The combo box picks the mode: index 0 edits the nickname and index 1 edits the old
 * and new phone numbers. Its selection handler shows only the labels and text boxes for the chosen
 * mode. The confirm handler checks that the chosen mode's inputs are not empty, sends
 * ReqModifyCashInfo through CoreComm with a mode keyword and the values, and then closes the
 * window. SetCashInfo should be called with the account id before confirming, because the id is
 * sent exactly as stored.
 */
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// ModifyCashInfo.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyCashInfo : FXWindow
    {
        /// <summary>
        /// Account id sent with each modify request; it is null unless SetCashInfo or the setter
        /// assigns it.
        /// </summary>
        private string custAcctId;
        public string CustAcctId
        {
            get
            {
                return custAcctId;
                
            }
            set
            {
                this.custAcctId = value;
            }
        }

        public ModifyCashInfo()
        {
            InitializeComponent();

            // Labels use the quote field colour, while the editable inputs below use the trade
            // input foreground and background colours.
            fieldModifyType.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            fieldClientName.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            fieldOldPhone.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            fieldNewPhone.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);

            comboBoxModifyType.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            comboBoxModifyType.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);

            oldPhoneTextBox.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            oldPhoneTextBox.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);

            newPhoneTextBox.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            newPhoneTextBox.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);

  
            // Starts in nickname mode, so OnConfirmClick takes the index 0 branch until the user
            // changes the selection.
            comboBoxModifyType.SelectedIndex = 0;
        }

        public void SetCashInfo(string custAcctId)
        {
            CustAcctId = custAcctId;
        }

        private void OnConfirmClick(object sender, RoutedEventArgs e)
        {
            // Each branch checks only its own inputs. A failed check shows a warning and returns,
            // leaving the window open so the user can correct the entry.
            if (comboBoxModifyType.SelectedIndex == 0)
            {
                if (string.IsNullOrEmpty(clientNameTextBox.Text))
                {
                    FXMessageManager.Instance().Show("昵称不能为空", "警告", MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                    return;
                }
                // Nickname mode sends the new name in the third argument and null in both phone
                // slots.
                CoreComm.Instance().ReqModifyCashInfo(CustAcctId, "NICKNAME", clientNameTextBox.Text, null,null, "");
            }
            else if (comboBoxModifyType.SelectedIndex == 1)
            {
                if (string.IsNullOrEmpty(oldPhoneTextBox.Text))
                {
                    FXMessageManager.Instance().Show("旧手机号码不能为空", "警告", MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                    return;
                }
                if (string.IsNullOrEmpty(newPhoneTextBox.Text))
                {
                    FXMessageManager.Instance().Show("新手机号码不能为空", "警告", MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                    return;
                }

                // Phone mode reverses the pattern: null for the nickname, then the old and new
                // numbers. Both must be non-empty, and their format is not checked.
                CoreComm.Instance().ReqModifyCashInfo(CustAcctId, "MOBILETEL", null, oldPhoneTextBox.Text, newPhoneTextBox.Text, "");
            }
           // Reached after either request is sent, or with no request when the selected index is
           // neither 0 nor 1. The window closes without waiting for the request's result.
           this.Close();
        }

        private void ComboBoxModifyType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           // Hidden rather than Collapsed keeps the hidden controls' layout space, so the form
           // does not change size when the mode changes.
           if (comboBoxModifyType.SelectedIndex == 0)
           {
               fieldClientName.Visibility = Visibility.Visible;
               fieldOldPhone.Visibility = Visibility.Hidden;
               fieldNewPhone.Visibility = Visibility.Hidden;

               clientNameTextBox.Visibility = Visibility.Visible;
               oldPhoneTextBox.Visibility = Visibility.Hidden;
               newPhoneTextBox.Visibility = Visibility.Hidden;

           }
           else if (comboBoxModifyType.SelectedIndex == 1)
           {
               fieldClientName.Visibility = Visibility.Hidden;
               fieldOldPhone.Visibility = Visibility.Visible;
               fieldNewPhone.Visibility = Visibility.Visible;

               clientNameTextBox.Visibility = Visibility.Hidden;
               oldPhoneTextBox.Visibility = Visibility.Visible;
               newPhoneTextBox.Visibility = Visibility.Visible;
           }
        }
    }
}
