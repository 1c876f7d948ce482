/*
 * Code-behind for a sell-order entry panel. Focus moves from the symbol box to the order type,
 * price and quantity inputs, and Enter in the quantity box submits the order. Dialog and
 * notification messages are received only on this view's UniqueId token. Tick messages are
 * received from every sender and filtered by the current symbol to refresh quick prices. Two flags
 * shape the flow: _canEnter stops one Enter press from submitting twice, and _onlySetSymbol makes
 * the next symbol change skip lookup.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Expression;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.Common;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Core;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.OrderSp
{
    /// <summary>
    ///     OrderSpSellView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderSpSellView : CommonQuoteView
    {
        /// <summary>
        /// Cleared when an order is submitted by Enter, and set again on the quantity box's Return
        /// KeyUp or on a "FocusOrderOk" notification. Auto-repeated KeyDown events from a held
        /// Enter key therefore cannot place extra orders.
        /// </summary>
        private bool _canEnter;

        public OrderSpSellView() {
            _canEnter = true;
            InitializeComponent();
            // Index 0 keeps the price editable; comboBoxType_SelectionChanged disables and zeroes
            // the price for any other index.
            comboBoxType.SelectedIndex = 0;
            // The view model sends on this token, so it must match the UniqueId used in the two
            // registrations below.
            ModelOrderSellView.UniqueId = UniqueId;
            Messenger.Default.Register<DialogMessage>(this, UniqueId, ReceiveDialogMessage);
            Messenger.Default.Register<NotificationMessage>(this, UniqueId, ReceiveNotify);
            // The work is queued at ContextIdle so that it runs after the newly visible controls
            // are laid out, where Focus can take effect. A pending TradeField is consumed once:
            // FlashSell runs and the field is cleared so later visibility changes take the plain
            // path.
            this.IsVisibleChanged += (sender, e) => {
                if ((bool) e.NewValue) {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() => {
                        var field = ModelOrderSellView.TradeField;
                        if (field == null) {
                            textSymbol.Focus();
                            textSymbol.CaretIndex = textSymbol.Text.Length;
                            textSymbol.SelectAll();
                            if (SymbolChanged != null) {
                                SymbolChanged(textSymbol.Text);
                            }
                            
                        } else {
                            ModelOrderSellView.FlashSell.Execute(null);
                            ModelOrderSellView.TradeField = null;
                            comboBoxType.SelectedIndex = 0;
                            numericUpDownQuantity.Focus();
                        }
                    }));

                }
            };

            // No token here, so every broadcast Tick arrives; only ticks for the current symbol
            // are handled, and the cache lookup runs on the UI thread.
            Messenger.Default.Register<Tick>(this, (tick) =>
            {
                if (ModelOrderSellView.Symbol == tick.Code) {
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        try
                        {
                            if (Quote.Core.QuoteCacheInstance.Instance().AllSecurities.ContainsKey(ModelOrderSellView.Symbol))
                            {
                                Security temp = Quote.Core.QuoteCacheInstance.Instance().AllSecurities[ModelOrderSellView.Symbol];
                                ModelOrderSellView.SetQuickPrices(temp);
                            }
                        }
                        catch (Exception )
                        {
                        }
                    });

                }

            });

        }

        /// <summary>
        /// Raised with the current symbol text on each change not suppressed by _onlySetSymbol, and
        /// when the view becomes visible with no pending trade field.
        /// </summary>
        public event SymDelegate SymbolChanged;

        /// <summary>
        /// The dialog is posted through SynContext rather than shown inline. If this view sits in a
        /// FloatOrderSp window, that window owns the dialog. Warning captions get
        /// MsgDirection.Sell. The chosen button is passed back through ProcessCallback.
        /// </summary>
        private void ReceiveDialogMessage(DialogMessage dlgmsg) {
            SynContext.Post((state) =>
            {
                var window = System.Windows.Window.GetWindow(this);
                MessageBoxResult result;
                if (window is FloatOrderSp)
                {
                    result = dlgmsg.Caption == CoreResource.GetString("Title_Warn_Format")
                        ? FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.Sell, window)
                        : FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None, window);
                }
                else
                {
                    result = dlgmsg.Caption == CoreResource.GetString("Title_Warn_Format")
                        ? FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.Sell, null)
                        : FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None, null);

                }
                dlgmsg.ProcessCallback(result);
            }, null);
        }

        /// <summary>
        /// "FocusReset" focuses the price, "FocusOrderOk" returns to the symbol and re-arms Enter,
        /// and "OrderReenter" reapplies the default quantity. Any other text is ignored.
        /// </summary>
        private void ReceiveNotify(NotificationMessage message) {
            if (message.Notification.Equals("FocusReset")) {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(()
                    => {
                    numericUpDownPrice.Focus();
                });
            } else if (message.Notification.Equals("FocusOrderOk")) {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(()
                    => {
                    textSymbol.Focus();
                    _canEnter = true;
                });
            } else if (message.Notification.Equals("OrderReenter")) {
                
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(()
                    =>
                {
                    this.SetFixCount();
                });
            }
        }

        public override void Reset() {
            Reset(String.Empty);
        }

        /// <summary>
        /// If the text actually changes, textSymbol_TextChanged runs first; for a string that is
        /// not six characters, such as empty, it also resets the fields and clears quick prices.
        /// </summary>
        private void Reset(string symbol) {
            textSymbol.Text = symbol;
            ResetExceptSymbol();
        }

        private void ResetExceptSymbol() {
            ModelOrderSellView.ResetExceptSymbol.Execute(null);
        }

        /// <summary>
        /// An empty symbol only moves focus and leaves TradeField unchanged. When the text already
        /// equals the symbol, TextChanged will not fire, so the lookup is run directly; otherwise
        /// the text change drives it.
        /// </summary>
        public void SetSymbol(string symbol,FlashTradeField? field) {
            if (string.IsNullOrEmpty(symbol)) {
                textSymbol.Focus();
                return;
            }
            ModelOrderSellView.TradeField = field;
            if (textSymbol.Text == symbol) {
                ModelOrderSellView.SymbolInputDone.Execute(null);
                numericUpDownPrice.Focus();
            } else {
                textSymbol.Text = symbol;
            }
        }

        /// <summary>
        /// Only a six-character entry counts as a complete symbol; for example, "60051" returns an
        /// empty string.
        /// </summary>
        public string GetSymbol() {
            var symbol = textSymbol.Text;
            if (!String.IsNullOrEmpty(symbol) && symbol.Length == 6) {
                return symbol;
            }
            return string.Empty;
        }

        /// <summary>
        /// Ignored while the price box is disabled, which happens for any order type other than
        /// index 0. Unparsable text leaves the price as it is; on success focus ends on the
        /// quantity box.
        /// </summary>
        public void SetPrice(string price) {
            if (!numericUpDownPrice.IsEnabled) {
                return;
            }
            double priceValue;
            if (double.TryParse(price, out priceValue)) {
                numericUpDownPrice.Focus();
                numericUpDownPrice.Value = priceValue;
                numericUpDownQuantity.Focus();  
            }
            
        }

        /// <summary>
        /// Ignored when the quantity box is disabled; the decimal is converted to double because
        /// the control holds a double.
        /// </summary>
        public void SetCount(decimal count) {
            if (!numericUpDownQuantity.IsEnabled) {
                return;
            }
            numericUpDownQuantity.Focus();
            numericUpDownQuantity.Value = (double)count;
            numericUpDownQuantity.Focus();
        }

        /// <summary>
        /// Applies the configured default sell quantity. "0" leaves the field empty.
        /// "1" fills in the full holding. "2" uses the fixed count capped at
        /// the available amount. Example: fixed 500 with 300 available gives 300. An unparsable
        /// available value counts as 0.
        /// </summary>
        private void SetFixCount() {
            // A SellCountType value other than "0", "1" or "2" leaves the quantity as it is.
            if (Properties.Settings.Default.SellCountType == "0") {
                numericUpDownQuantity.Value = null;
            }
            else if (Properties.Settings.Default.SellCountType == "1") {
                double res = 0;
                double.TryParse(ModelOrderSellView.Available, out res);
                numericUpDownQuantity.Value = res;
            }
            if (Properties.Settings.Default.SellCountType == "2") {
                double res = 0;
                double.TryParse(ModelOrderSellView.Available, out res);
                numericUpDownQuantity.Value = Properties.Settings.Default.FixSellCount > res
                    ? res
                    : Properties.Settings.Default.FixSellCount;
            }
        }

        public void SetFlashTrade(FlashTradeField field) {
            ModelOrderSellView.TradeField = field;
        }

        private void textSymbol_KeyDown(object sender, KeyEventArgs e) {
            // Once six characters are present with nothing selected, every key except F1 and F2 is
            // swallowed, which keeps the symbol at six characters. Return is still handled by the
            // check below.
            if (textSymbol.SelectionLength == 0 && textSymbol.Text.Length >= 6 && e.Key != Key.F1 && e.Key != Key.F2) {
                e.Handled = true;
            }

            if (e.Key == Key.Return) {
                ModelOrderSellView.SymbolInputDone.Execute(null);
                // With no property selected, or with "AllCount", focus goes to the price;
                // otherwise it goes straight to the quantity.
                if (ModelOrderSellView.SelectedProp == null ||
                    ModelOrderSellView.SelectedProp.Value == "AllCount") {
                    numericUpDownPrice.Focus();
                } else {
                    numericUpDownQuantity.Focus();
                }
                e.Handled = true;
            }
        }

        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e) {
            // Consumes the single suppression set by SetSymbolOnly, so this change neither raises
            // SymbolChanged nor looks up the symbol.
            if (_onlySetSymbol) {
                _onlySetSymbol = false;
                return;
            }
            var symbol = textSymbol.Text;
            if (SymbolChanged != null) {
                SymbolChanged(symbol);
            }
            // A six-character symbol triggers the lookup. Any shorter or longer text clears the
            // other fields and quick prices, so a partial symbol never shows the previous
            // security's data.
            if (symbol.Length == 6) {
                ModelOrderSellView.SymbolInputDone.Execute(null);
                numericUpDownPrice.Focus();
            } else {
                ResetExceptSymbol();    
                ModelOrderSellView.SetQuickPrices(null);
            }
        }

        private void numericUpDownPrice_GotFocus(object sender, RoutedEventArgs e) {
            Console.WriteLine("获取了焦点");
            // An empty name means the symbol lookup has not filled the form yet, so it is run
            // again when focus arrives.
            if (textName.Text == "") {
                ModelOrderSellView.SymbolInputDone.Execute(null);
            }
        }

        private void numericUpDownQuantity_GotFocus(object sender, RoutedEventArgs e) {
            // Same fallback as the price box, so tabbing straight to the quantity also loads the
            // symbol.
            if (textName.Text == "") {
                ModelOrderSellView.SymbolInputDone.Execute(null);
            }
        }

        private void comboBoxType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Only index 0 takes a typed price; any other type disables the box and sets the price
            // to 0.
            if (comboBoxType.SelectedIndex == 0) {
                numericUpDownPrice.IsEnabled = true;
            } else {
                numericUpDownPrice.IsEnabled = false;
                numericUpDownPrice.Value = 0;
            }
        }

        private void comboBoxType_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                // Skips the price box when the selected type has disabled it.
                if (comboBoxType.SelectedIndex == 0) {
                    numericUpDownPrice.Focus();
                } else {
                    numericUpDownQuantity.Focus();
                }
                e.Handled = true;
            }
        }

        private void numericUpDownPrice_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                numericUpDownQuantity.Focus();
                e.Handled = true;
            }
        }

        private void numericUpDownQuantity_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                if (_canEnter) {
                    // A null sender tells sellButton_Click that the submission came from the
                    // keyboard.
                    sellButton_Click(null, null);    
                }
                e.Handled = true;
            }
        }

        private void numericUpDownQuantity_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                _canEnter = true;
                e.Handled = true;
            }
        }

        private void sellButton_Click(object sender, RoutedEventArgs e) {
            // Checks run in order: price present, view model CanSubmit, then quantity present.
            // Each failure shows a warning, focuses the field concerned and stops before any order
            // is sent.
            if (!numericUpDownPrice.Value.HasValue) {
                FXMessageManager.Instance().Show("请输入有效价格", CoreResource.GetString("Title_Warn_Format"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                numericUpDownPrice.Focus();
                return;
            }
            //如果用户输入了一个非法的价格浏览器点击下单会退回到上一步
            if (!ModelOrderSellView.CanSubmit())
            {
                FXMessageManager.Instance().Show("请输入正确价格", CoreResource.GetString("Title_Warn_Format"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                numericUpDownPrice.Focus();
                return;
            } 

            if (!numericUpDownQuantity.Value.HasValue) {
                FXMessageManager.Instance().Show("请输入有效数量", CoreResource.GetString("Title_Warn_Format"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                numericUpDownQuantity.Focus();
                return;
            }
            // A button click (non-null sender) sets CanOrderInsert. An Enter submission clears
            // _canEnter instead, blocking repeats until key-up.
            if (sender != null) {
                ModelOrderSellView.CanOrderInsert = true;
            }
            else {
                _canEnter = false;
            }
            ModelOrderSellView.OrderInsert.Execute(null);
            // Focus returns to the symbol with its text selected, so typing the next symbol
            // replaces the old one instead of being blocked by the six-character limit.
            textSymbol.Focus();
            textSymbol.SelectAll();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            double count;
            // Copies the displayed available amount into the quantity; text that does not parse
            // changes nothing.
            if (double.TryParse(textAvailable.Text, out count)) {
                numericUpDownQuantity.Value = count;
                numericUpDownQuantity.Focus();
            }
        }

        private void RadioButtonQuantity1_OnChecked(object sender, RoutedEventArgs e) {

            // Without NumIncrement nothing is changed; an empty Available counts as 0.
            if (string.IsNullOrEmpty(ModelOrderSellView.NumIncrement)) {
                return;
            }
            int num = int.Parse(ModelOrderSellView.NumIncrement);
            long temp = string.IsNullOrEmpty(ModelOrderSellView.Available) ? 0 : (long)double.Parse(ModelOrderSellView.Available);
            // Integer division rounds half the holding down to a multiple of NumIncrement.
            // Example: Available "1050.7" becomes 1050, NumIncrement "100": 1050/2=525, 525/100=5,
            // 5*100=500.
            ModelOrderSellView.Quantity = temp / 2 / num * num;
            numericUpDownQuantity.Focus();
        }

        private void RadioButtonQuantity2_OnChecked(object sender, RoutedEventArgs e) {

            if (string.IsNullOrEmpty(ModelOrderSellView.NumIncrement))
            {
                return;
            }
            int num = int.Parse(ModelOrderSellView.NumIncrement);
            long temp = string.IsNullOrEmpty(ModelOrderSellView.Available) ? 0 : (long)double.Parse(ModelOrderSellView.Available);
            // One third, rounded down to the increment: Available 1050 with increment 100 gives
            // 350, then 300.
            ModelOrderSellView.Quantity = temp / 3 / num * num;
            numericUpDownQuantity.Focus();
        }

        private void RadioButtonQuantity3_OnChecked(object sender, RoutedEventArgs e) {
            if (string.IsNullOrEmpty(ModelOrderSellView.NumIncrement))
            {
                return;
            }
            int num = int.Parse(ModelOrderSellView.NumIncrement);
            long temp = string.IsNullOrEmpty(ModelOrderSellView.Available) ? 0 : (long)double.Parse(ModelOrderSellView.Available);
            // One quarter, rounded down to the increment: Available 1050 with increment 100 gives
            // 262, then 200.
            ModelOrderSellView.Quantity = temp / 4 / num * num;
            numericUpDownQuantity.Focus();
        }

        /// <summary>
        /// 由 SetSymbolOnly 置位，下一次代码变化只显示代码，不做后续处理
        /// </summary>
        private bool _onlySetSymbol;

        /// <summary>
        /// 仅仅设置代码,其他还不追踪
        /// </summary>
        /// <param name="symbol"></param>
        public void SetSymbolOnly(string symbol) {
            // The flag is set before the text is assigned so that the resulting TextChanged
            // consumes it. If the text is already equal to the symbol, no TextChanged fires and
            // the flag remains set for the next change.
            _onlySetSymbol = true;
            ResetExceptSymbol();
            textSymbol.Text = symbol;
        }
    }
}
