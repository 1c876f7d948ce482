/*
 * A subscription entry form: typing a six-character code sends an item query and moves focus to
 * the quantity, and the Enter key steps from code to quantity and then submits. OK checks both
 * fields, sends the quantity as text, clears it, and returns focus to the code for the next entry.
 */
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression.Controls;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Control;

namespace Ralrorio.Client.View.CrowdFunding
{
    /// <summary>
    /// CfSubscribeView.xaml 的交互逻辑
    /// </summary>
    public partial class CfSubscribeView : UserControl
    {
        CfSubscribeViewModel ViewModel;
        public CfSubscribeView()
        {
            InitializeComponent();
            this.ViewModel = new CfSubscribeViewModel();
            this.DataContext = this.ViewModel;
        }

        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only a code exactly six characters long is queried; any other length resets every
            // field except the code, so typing the fifth character resets and the sixth queries.
            if (textSymbol.Text.Length == 6)
            {
                // CfCode is set first because SendRequestItemQuery takes no argument.
                ViewModel.CfCode = textSymbol.Text;
                ViewModel.SendRequestItemQuery();
                numericUpDownQuantity.Focus();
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
                numericUpDownQuantity.Focus();
                // Marking the key handled stops Return from reaching other handlers.
                e.Handled = true;
            }
        }

        private void numericUpDownQuantity_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the quantity box submits, just as the OK button does.
                okButton_Click(null, null);
                e.Handled = true;
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Only a six-character code has been handed to the view model (see TextChanged), so
            // any other length is treated as missing.
            if (string.IsNullOrEmpty(textSymbol.Text) || textSymbol.Text.Length != 6)
            {
                FXMessageManager.Instance().Show(CoreResource.GetString("CodeCannotBeNull"), CoreResource.GetString("Prompt"), MessageBoxButton.OK, MessageBoxImage.Hand);
                textSymbol.Focus();
                return;
            }

            // An empty quantity blocks the request and puts focus back on the quantity box.
            if (!numericUpDownQuantity.Value.HasValue)
            {//没有填写
                FXMessageManager.Instance().Show(CoreResource.GetString("AmountCannotBeNull"), CoreResource.GetString("Prompt"), MessageBoxButton.OK, MessageBoxImage.Hand);
                numericUpDownQuantity.Focus();
                return;
            }

            ViewModel.SendRequestSubscribe(numericUpDownQuantity.Value.ToString());
            // The code text stays unchanged, so TextChanged does not fire and no new query is
            // sent; selecting the text lets the next code replace it.
            this.numericUpDownQuantity.Value = null;
            textSymbol.Focus();
            textSymbol.SelectAll();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the border copies the available amount into the quantity; if the text does
            // not parse as a number, the quantity stays as it was.
            double available = 0;
            if (double.TryParse(this.textAvailable.Text, out available))
            {
                this.numericUpDownQuantity.Value = available;
                numericUpDownQuantity.Focus();
            }
        }

        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            this.ViewModel.SendRequestQueryAsset();
        }

        public void SetTextSymbol(string symbol)
        {
            // Setting Text raises TextChanged, which queries a six-character code.
            textSymbol.Text = symbol;
            // Focus is queued at ContextIdle priority, which runs after higher-priority dispatcher
            // work such as layout and rendering, so it takes effect once that work is done.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (Action)delegate()
            {
                numericUpDownQuantity.Focus();
            });
        }

    }
}
