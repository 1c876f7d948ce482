/*
 * Code-behind for a buy order entry form. The user types a six-character symbol, picks an order
 * type, enters price and quantity, and submits through commands on ModelPresetBuyView. The
 * constructor subscribes to Messenger channels: dialog requests and reset notifications keyed by
 * this view's UniqueId, plus every Tick, which refreshes quick prices for the current symbol.
 * Focus moves from symbol to price to quantity on Enter. Pressing Enter in quantity submits the
 * order. The _canEnter and _onlySetSymbol flags coordinate keyboard submission and programmatic
 * symbol changes between handlers.
 */
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Ralrorio.Client.ViewModel.Preset;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Client.Core;
using Ralrorio.Quote.Core;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Properties;
using Ralrorio.Base.Util;


namespace Ralrorio.Client.View.Preset
{
    /// <summary>
    /// PresetBuyView.xaml 的交互逻辑
    /// </summary>
    public partial class PresetBuyView : CommonQuoteView
    {
        /// <summary>
        /// Blocks repeated Enter submissions. It is cleared when Enter in the quantity box submits,
        /// and set again when that key is released or the OrderInsertBuyReset notification arrives.
        /// </summary>
        bool _canEnter = true;
        /// <summary>
        /// One-shot flag set by SetSymbolOnly so the next TextChanged skips its lookup and reset
        /// logic and clears the flag.
        /// </summary>
        bool _onlySetSymbol = false;

        public PresetBuyView()
        {
            InitializeComponent();
            // Index 0 is the priced order type that keeps the price box enabled. See
            // comboBoxType_SelectionChanged.
            comboBoxType.SelectedIndex = 0;
           // Shares this view's UniqueId with the view model, so the Messenger registrations below
           // that use UniqueId as their token receive only messages meant for this form.
           ModelPresetBuyView.UniqueId = this.UniqueId;

            // Dialog requests are posted through SynContext so the message box opens on that
            // context, owned by the window hosting this view.
            Messenger.Default.Register<DialogMessage>(this, UniqueId, dlgmsg => {

                SynContext.Post(state =>
                    {
                        var owner = System.Windows.Window.GetWindow(this);
                        MessageBoxResult result;
                        // The caption is compared with the localized CONFIRM_ORDER text. Only an
                        // order confirmation is shown with MsgDirection.Buy, and every other
                        // dialog uses MsgDirection.None.
                        if (dlgmsg.Caption == CoreResource.GetString("CONFIRM_ORDER"))
                        {
                         
                           result = FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.Buy, owner);
                        }
                        else
                        {
                            result = FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None, owner);
                        }

                        // Hands the user's choice back to whoever sent the DialogMessage.
                        dlgmsg.ProcessCallback(result);
                    },
                    null);
            });

            // Message from mainview
            Messenger.Default.Register<NotificationMessage>(this, UniqueId, message =>
            {
                // Each notification is marshalled to the UI thread before touching controls,
                // because messages may arrive from another thread.
                if (message.Notification.Equals("OrderBuyReset"))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        numericUpDownPrice.Focus();
                    });
                }
                else if (message.Notification.Equals("OrderInsertBuyReset"))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        textSymbol.Focus();
                        // Re-enables Enter submission after an inserted order has been reset.
                        _canEnter = true;
                    });
                }
                else if (message.Notification.Equals("ResetFixCount"))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(SetFixCount);
                }
            });


            this.IsVisibleChanged += PresetBuyView_IsVisibleChanged;
            // Registered without a token, so every Tick is delivered here and filtered by
            // comparing its Code with the current Symbol.
            Messenger.Default.Register<Tick>(this, delegate (Tick tick)
            {
                bool flag2 = this.ModelPresetBuyView.Symbol == tick.Code;
                if (flag2)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(delegate
                    {
                        try
                        {
                            // The cache lookup and the quick-price update run on the UI thread,
                            // and any exception they throw is caught and ignored.
                            bool flag3 = QuoteCacheInstance.Instance().AllSecurities.ContainsKey(this.ModelPresetBuyView.Symbol);
                            if (flag3)
                            {
                                Security value = QuoteCacheInstance.Instance().AllSecurities[this.ModelPresetBuyView.Symbol];
                                this.ModelPresetBuyView.SetQuickPrices(value);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
            });
        }
        /// <summary>
        /// Runs only when the view becomes visible. The work is queued at ContextIdle so it happens
        /// after pending layout and input work, letting Focus take effect.
        /// </summary>
        private void PresetBuyView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool flag = (bool)e.NewValue;
            if (flag)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new Action(delegate
                {
                    var trade = ModelPresetBuyView.TradeField;
                    if (trade != null)
                    {
                        // A pending TradeField from SetSymbol or SetFlashTrade triggers FlashBuy
                        // once. It is then cleared so showing the view again does not repeat it,
                        // the order type goes back to index 0, and focus lands on quantity.
                        ModelPresetBuyView.FlashBuy.Execute(null);
                        ModelPresetBuyView.TradeField = null;
                        comboBoxType.SelectedIndex = 0;
                        numericUpDownQuantity.Focus();
                    }
                    else { textSymbol.Focus();
                        textSymbol.CaretIndex = textSymbol.Text.Length;
                        textSymbol.SelectAll();
                        // Without a pending flash trade, listeners are told the current symbol
                        // again, even though the text has not changed.
                        this.SymbolChanged?.Invoke(textSymbol.Text);
                    }
                }));
              
            }
        }
        /// <summary>
        /// Raised with the symbol text whenever it changes through typing or when the view is shown
        /// without a flash trade.
        /// </summary>
        public event SymDelegate SymbolChanged;

        public override void Reset()
        {
            // An empty symbol means the TextChanged handler sees length 0 and also resets the
            // other fields and clears quick prices.
            Reset(string.Empty);
        }
        /// <summary>
        /// 清空表单重新填写, 例如鼠标双击表格数据设置数据到下单模块
        /// </summary>
        /// <param name="symbol"></param>
        public void Reset(string symbol)
        {
            // Setting the text fires textSymbol_TextChanged first, which does its own lookup or
            // reset, before the explicit reset of the other fields below.
            textSymbol.Text = symbol;
            ResetExceptSymbol();
        }
        
        private void ResetExceptSymbol()
        {
            ModelPresetBuyView.ResetExceptSymbol.Execute(null);
        }
        /// <summary>
        /// 根据快捷键 站位I 设置代码
        /// </summary>
        /// <param name="symbol"></param>
        public void SetSymbol(string symbol, FlashTradeField? field)
        {
            // An empty symbol only focuses the symbol box and leaves TradeField untouched.
            if (string.IsNullOrEmpty(symbol))
            {
                textSymbol.Focus();
                return;
            }
            this.ModelPresetBuyView.TradeField = field;
            // Assigning the same text would not raise TextChanged, so the lookup is run directly
            // and focus goes to price.
            if (this.textSymbol.Text == symbol)
            {
                ModelPresetBuyView.SymbolInputDone.Execute(null);
                numericUpDownPrice.Focus();
                return;
            }

            // A different symbol goes through textSymbol_TextChanged. If it has six characters,
            // that handler runs SymbolInputDone and focuses price.
            this.textSymbol.Text = symbol;
           
           
        }
        public string GetSymbol()
        {
            string symbol = textSymbol.Text;
            // Only a symbol of exactly six characters is returned. Shorter or longer input gives
            // an empty string.
            if (!string.IsNullOrEmpty(symbol) && symbol.Length == 6)
            {
                return symbol;
            }
            return string.Empty;
        }
        public void SetPrice(string price)
        {
            // Ignored while the price box is disabled, that is, when an order type other than
            // index 0 is selected. Text that does not parse as a double is also ignored.
            if (!numericUpDownPrice.IsEnabled)
                return;
            double p;
            if (double.TryParse(price, out p))
            {
                numericUpDownPrice.Focus();
                numericUpDownPrice.Value = p;
             
                numericUpDownQuantity.Focus();
            }
        }
        public void SetCount(decimal count)
        {
            if (!numericUpDownQuantity.IsEnabled)
                return;
            numericUpDownQuantity.Focus();
            // Decimal is converted to the control's double value, so very precise counts may be
            // rounded.
            numericUpDownQuantity.Value = (double)count;
           
            numericUpDownQuantity.Focus();
        }

        /// <summary>
        /// Prefills quantity according to the BuyCountType setting. "0" clears it, "1" uses all of
        /// Available, and "2" uses FixBuyCount capped by Available. Any other value leaves quantity
        /// unchanged.
        /// </summary>
        private void SetFixCount()
        {
            bool flag = Settings.Default.BuyCountType == "0";
            if (flag)
            {
                this.numericUpDownQuantity.Value = null;
            }
            else
            {
                bool flag2 = Settings.Default.BuyCountType == "1";
                if (flag2)
                {
                    double value = 0.0;
                    // TryParse leaves value at 0 when Available is null or not numeric, so
                    // quantity becomes 0 in that case.
                    Double.TryParse(this.ModelPresetBuyView.Available, out value);
                    this.numericUpDownQuantity.Value = value;
                }
            }
            bool flag3 = Settings.Default.BuyCountType == "2";
            if (flag3)
            {
                var maxValue = 0.0;
                double.TryParse(ModelPresetBuyView.Available, out maxValue);
                // Takes the smaller of the fixed count and Available. For example, FixBuyCount 500
                // with Available "300" gives 300, and with Available "800" gives 500.
                this.numericUpDownQuantity.Value = Properties.Settings.Default.FixBuyCount > maxValue ? maxValue : Properties.Settings.Default.FixBuyCount;
            }
        }
        /// <summary>
        /// 用快捷键下单，光标有些特殊或其他界面使用
        /// </summary>
        /// <param name="field"></param>
        public void SetFlashTrade(FlashTradeField field)
        {
            // Only stores the field. FlashBuy runs the next time the view becomes visible.
            ModelPresetBuyView.TradeField = field;
        }

        #region  界面操作


        private void textSymbol_KeyDown(object sender, KeyEventArgs e)
        {
            // Once six or more characters are entered and nothing is selected, every key except F1
            // and F2 is marked handled, so typing stops there until the text is selected.
            if ((textSymbol.SelectionLength == 0 && textSymbol.Text.Length >= 6)
                && (!(e.Key == Key.F1 || e.Key == Key.F2)))
            {
                e.Handled = true;
            }

            // Enter still reaches this branch, because Handled does not stop this method.
            if (e.Key == Key.Return)
            {
                ModelPresetBuyView.SymbolInputDone.Execute(null);
                // Limit price orders, or no selection at all, need a price next. Other order types
                // skip straight to quantity.
                if (ModelPresetBuyView.SelectedProp == null || ModelPresetBuyView.SelectedProp.Value == OrderPriceType.LimitPrice)
                {
                    numericUpDownPrice.Focus();
                }
                else
                {
                    numericUpDownQuantity.Focus();
                }
                e.Handled = true;
            }
        }

        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Programmatic change from SetSymbolOnly: consume the flag and skip lookup and reset.
            if (this._onlySetSymbol)
            {
                this._onlySetSymbol = false;
                return;
            }
          
            var symbol = textSymbol.Text;
            // Listeners hear every intermediate value, not only complete six-character codes.
            SymbolChanged?.Invoke(symbol);
            // A complete six-character code triggers the lookup. Any other length clears the
            // dependent fields and quick prices so stale data for a previous symbol is not shown.
            if (symbol.Length == 6)
            {
                ModelPresetBuyView.SymbolInputDone.Execute(null);

                numericUpDownPrice.Focus();
            }
            else
            {
                ResetExceptSymbol();
                ModelPresetBuyView.SetQuickPrices(null);
            }

        }

        private void numericUpDownPrice_GotFocus(object sender, RoutedEventArgs e)
        {
            // An empty name means the lookup for the symbol has not filled the form yet, so it is
            // run when the user reaches price.
            if (textName.Text == "")
                ModelPresetBuyView.SymbolInputDone.Execute(null);
        }

        private void numericUpDownPrice_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void numericUpDownQuantity_GotFocus(object sender, RoutedEventArgs e)
        {
            // Before the name is known, run the lookup. Once it is known, refresh the buy
            // available amount, which may depend on the price just entered.
            if (textName.Text == "")
                ModelPresetBuyView.SymbolInputDone.Execute(null);
            else
                ModelPresetBuyView.ReqBuyAvailable.Execute(null);
        }
        private void comboBoxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBoxType.SelectedIndex == 0)
            {
                numericUpDownPrice.IsEnabled = true;
                return;
               
            }

            // Non-zero order types disable manual price entry. They use UpPrice both in the
            // control and in the model, and re-request availability for that price.
            numericUpDownPrice.IsEnabled = false;
            numericUpDownPrice.Value = ModelPresetBuyView.UpPrice;
            ModelPresetBuyView.Price = ModelPresetBuyView.UpPrice;
            ModelPresetBuyView.ReqBuyAvailable.Execute(null);
        }

        private void comboBoxType_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Mirrors the focus rule of the symbol box: a price is needed only for order type
                // index 0.
                if (comboBoxType.SelectedIndex == 0)
                {
                    numericUpDownPrice.Focus();
                }
                else
                {
                    numericUpDownQuantity.Focus();
                }

                e.Handled = true;
            }

        }

        private void numericUpDownPrice_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                numericUpDownQuantity.Focus();
                e.Handled = true;
            }
        }

        private void numericUpDownQuantity_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (_canEnter)
                {
                    // A null sender marks a keyboard submission in OnBuyButtonClick, which then
                    // clears _canEnter so a held-down Enter cannot submit twice.
                    OnBuyButtonClick(null, null);
                }
                e.Handled = true;
            }
        }

        private void numericUpDownQuantity_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Releasing Enter re-arms keyboard submission.
                _canEnter = true;
                e.Handled = true;
            }
        }
        private void OnBuyButtonClick(object sender, RoutedEventArgs e)
        {
            // Checks run in order: price present, then model CanSubmit, then quantity present. The
            // first failure shows a hint, focuses the field to fix, and aborts.
            if(!numericUpDownPrice.Value.HasValue)
            {
                FXMessageManager.Instance().Show("RSPINFO_TIP1", CoreResource.GetString("HINT"), MessageBoxButton.OK, MessageBoxImage.Hand);
                this.numericUpDownPrice.Focus();
                return;
            }
            if (!ModelPresetBuyView.CanSubmit())
            {
                FXMessageManager.Instance().Show("RSPINFO_TIP2_1", CoreResource.GetString("HINT"), MessageBoxButton.OK, MessageBoxImage.Hand);
                this.numericUpDownPrice.Focus();
                return;
            }
            if (!numericUpDownQuantity.Value.HasValue)
            {
                FXMessageManager.Instance().Show("RSPINFO_TIP3", CoreResource.GetString("HINT"), MessageBoxButton.OK, MessageBoxImage.Hand);
                this.numericUpDownQuantity.Focus();
                return;
            }

            // A button click sets CanOrderInsert on the model, while a keyboard submission instead
            // blocks further Enter presses until key-up.
            if (sender != null)
            {
                ModelPresetBuyView.CanOrderInsert = true;
            }
            else
            {
                _canEnter = false;
            }

            this.ModelPresetBuyView.OrderInsert.Execute(null);
            // After submitting, focus returns to the symbol with its text selected, so typing a
            // new code replaces it.
            textSymbol.Focus();
            textSymbol.SelectAll();
        }

        /// <summary>
        /// Hooks the quantity control's inner TextBox once its template is applied, so the
        /// estimated total follows focus and typing.
        /// </summary>
        public void NumericUpDownQuantity_OnApplyTemplateEvent(object sender, RoutedEventArgs e)
        {
            DoubleUpDownEx doubleUpDownEx= sender as DoubleUpDownEx;
            if (doubleUpDownEx !=null)
            {
                var textBox = doubleUpDownEx.GetTextBox();
                textBox. GotFocus+= _textBox_GotFocus;
                textBox.TextChanged += textBox_TextChanged;
                textBox.LostFocus += textBox_LostFocus;
            }

        }

        private void textBox_LostFocus(object _sender, RoutedEventArgs eventArgs)
        {
            this.AboutTotalMoney.Visibility = Visibility.Collapsed;
        }

        private void textBox_TextChanged(object _sender, TextChangedEventArgs eventArgs)
        {
            var textBox = _sender as TextBox;
            // The estimate is shown only while the box has focus and both Price and Quantity on
            // the model are set. For example, price 10.5 and quantity 200 give 2100, formatted to
            // two decimals. Otherwise the label is cleared and collapsed.
            if (textBox != null && textBox.IsFocused)
            {
                if(ModelPresetBuyView.Price!=null&& ModelPresetBuyView.Quantity!=null)
                {
                    var total = ModelPresetBuyView.Price * ModelPresetBuyView.Quantity;
                    var tt = CommonUtil.FormatPriceDouble(total.Value, 2);
                    this.AboutTotalMoney.Text = string.Format("数量约合： {0}", tt);
               
                    this.AboutTotalMoney.Visibility = Visibility.Visible;
                    return;
                }
             
            }
            this.AboutTotalMoney.Text = "";
            this.AboutTotalMoney.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the same estimate as the TextChanged handler as soon as the box gains focus,
        /// before any typing.
        /// </summary>
        private void _textBox_GotFocus(object _sender, RoutedEventArgs eventArgs)
        {
            if (ModelPresetBuyView.Price != null && ModelPresetBuyView.Quantity != null)
            {
                var total = ModelPresetBuyView.Price * ModelPresetBuyView.Quantity;
                var tt = CommonUtil.FormatPriceDouble(total.Value, 2);
                this.AboutTotalMoney.Text = string.Format("数量约合： {0}", tt);

                this.AboutTotalMoney.Visibility = Visibility.Visible;
                return;
            }
            this.AboutTotalMoney.Text = "";
            this.AboutTotalMoney.Visibility = Visibility.Collapsed;
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double d;
            // Clicking the available amount copies it into quantity when it parses as a number.
            // Non-numeric text does nothing.
            if (double.TryParse(this.textAvailable.Text, out d))
            {
                this.numericUpDownQuantity.Value = d;
                // 自动输入之后光标集位于数量输入框
                this.numericUpDownQuantity.Focus();
            }
        }

        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            // Re-queries assets, sets LastPrice to -999 and copies the price from the control into
            // the model before requesting availability, so the request uses what is on screen.
            this.ModelPresetBuyView.ReqQueryAsset.Execute(null);

            ModelPresetBuyView.LastPrice = -999d;
            ModelPresetBuyView.Price = this.numericUpDownPrice.Value;

            ModelPresetBuyView.ReqBuyAvailable.Execute(null);
        }

        private void RadioButtonQuantity1_OnChecked(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.ModelPresetBuyView.NumIncrement ))
            {
               
                return;
            }
            // Quantity is half of Available, rounded down to a multiple of NumIncrement using
            // integer division. With Available "1050" and NumIncrement "100": 1050/2 = 525,
            // 525/100 = 5, 5*100 = 500. Nothing happens when NumIncrement is empty.
            var  num = int.Parse(this.ModelPresetBuyView.NumIncrement);
            var avaiable = string.IsNullOrEmpty( ModelPresetBuyView.Available)?0: (long)double.Parse(ModelPresetBuyView.Available);

            ModelPresetBuyView.Quantity =(double)(avaiable/2/num*num);
            numericUpDownQuantity.Focus();
        }

        private void RadioButtonQuantity2_OnChecked(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.ModelPresetBuyView.NumIncrement))
            {

                return;
            }
            var num = int.Parse(this.ModelPresetBuyView.NumIncrement);
            var avaiable = string.IsNullOrEmpty(ModelPresetBuyView.Available) ? 0 : (long)double.Parse(ModelPresetBuyView.Available);

            // Same as the half button but with one third. Available 1050 and increment 100 gives
            // 350, then 3, then 300.
            ModelPresetBuyView.Quantity = (double)(avaiable / 3 / num * num);
            numericUpDownQuantity.Focus();
        }

        private void RadioButtonQuantity3_OnChecked(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.ModelPresetBuyView.NumIncrement))
            {

                return;
            }
            var num = int.Parse(this.ModelPresetBuyView.NumIncrement);
            var avaiable =  string.IsNullOrEmpty(ModelPresetBuyView.Available) ? 0 : (long)double.Parse(ModelPresetBuyView.Available);

            // One quarter, rounded down to the increment. Available 1050 and increment 100 gives
            // 262, then 2, then 200.
            ModelPresetBuyView.Quantity = (double)(avaiable / 4 / num * num);
            numericUpDownQuantity.Focus();
        }
        /// <summary>
        /// 仅仅设置代码,其他还不追踪
        /// </summary>
        /// <param name="symbol"></param>
        public void SetSymbolOnly(string symbol)
        {
            // The flag must be set before the text changes, because the assignment below fires
            // textSymbol_TextChanged synchronously. The other fields are reset first so only the
            // symbol remains.
            this._onlySetSymbol = true;
            ResetExceptSymbol();
            textSymbol.Text = symbol;
        }

        #endregion
    }
}
