/*
 * Binds a sell-order entry form to its view model and drives it mostly from the keyboard: symbol,
 * then order type, then price, then quantity, then submit. Messenger registrations keyed by the
 * view's UniqueId let the model show dialogs, move focus, clear the form or refresh the default
 * quantity, while an unkeyed Tick registration refreshes quick prices for the current symbol. Two
 * flags control re-entry: _canEnter stops a held Enter key from submitting twice, and
 * _onlySetSymbol makes the next text change skip its usual lookup. A pending FlashTradeField, set
 * through SetSymbol or SetFlashTrade, is used once, the next time the view becomes visible.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Quote.Core;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ralrorio.Client.View.Preset
{
    /// <summary>
    /// PresetSellView.xaml 的交互逻辑
    /// </summary>
    public partial class PresetSellView
    {
        /// <summary>
        /// 是否可以用enter进行卖出操作, 防止enter没有弹起时出现重复下单的情况
        /// </summary>
        private bool _canEnter;

        /// <summary>
        /// 是否仅仅设置代码
        /// </summary>
        private bool _onlySetSymbol;

        /// <summary>
        /// 输入框TextChange事件
        /// </summary>
        public event SymDelegate SymbolChanged;

        /// <summary>
        /// Subscribes to messages and visibility changes; the model gets this view's UniqueId so
        /// the keyed registrations below receive only messages addressed with that token.
        /// </summary>
        public PresetSellView()
        {
            _canEnter = true;
            InitializeComponent();
            // Choosing index 0 runs comboBoxType_SelectionChanged, which enables the price box.
            comboBoxType.SelectedIndex = 0;
            ModelPresetSellView.UniqueId = this.UniqueId;
            Messenger.Default.Register<DialogMessage>(this, UniqueId, (dlgmsg) =>
            {
                // The dialog is posted through SynContext, so it opens on that context's thread
                // even when the message arrives from elsewhere; the chosen button is handed back
                // through ProcessCallback.
                SynContext.Post(state =>
                {
                    Window parentWindow = Window.GetWindow(this);
                    MessageBoxResult result;
                    // Only the wrong-trading-date caption is shown with the sell direction; every
                    // other caption uses MsgDirection.None.
                    if (dlgmsg.Caption == CoreResource.GetString("msg_trading_date_not_right"))
                    {
                        result = FXMessageManager.Instance().Show(dlgmsg.Content //in a MessageBox with an OK button and an exclamation picture
                            , dlgmsg.Caption
                            , dlgmsg.Button
                            , dlgmsg.Icon
                            , MsgDirection.Sell
                            , parentWindow);
                    }
                    else
                    {
                        result = FXMessageManager.Instance().Show(dlgmsg.Content //in a MessageBox with an OK button and an exclamation picture
                             , dlgmsg.Caption
                             , dlgmsg.Button
                             , dlgmsg.Icon
                             , MsgDirection.None
                             , parentWindow);
                    }
                    dlgmsg.ProcessCallback(result);
                }, null);
            });
            Messenger.Default.Register<NotificationMessage>(this, UniqueId, message =>
            {
                // Clear moves focus back to the symbol box and re-arms Enter, so a submit that
                // left _canEnter false becomes usable again even without a key-up.
                if (message.Notification.Equals(MessageHelper.MsgInsertOrder))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() => this.numericUpDownPrice.Focus());
                }
                else if (message.Notification.Equals(MessageHelper.MsgClear))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        this.textSymbol.Focus();
                        _canEnter = true;
                    });
                }
                else if (message.Notification.Equals(MessageHelper.MsgRefreshParams))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(SetFixCount);
                }
            });

            // Runs at ContextIdle priority, after pending layout and input work, so the focus and
            // selection calls apply to a visible, laid-out form.
            this.IsVisibleChanged += (sender, e) =>
            {
                if (((bool)e.NewValue) == true)
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        if (ModelPresetSellView.TradeField == null)
                        {
                            textSymbol.Focus();
                            textSymbol.CaretIndex = textSymbol.Text.Length;
                            textSymbol.SelectAll();
                            SymbolChanged?.Invoke(textSymbol.Text);
                        }
                        else
                        {
                            // A pending flash trade is run once and then cleared, so the next time
                            // the view is shown it takes the plain symbol-focus path.
                            ModelPresetSellView.FlashSell.Execute(null);
                            ModelPresetSellView.TradeField = null;
                            comboBoxType.SelectedIndex = 0;
                            numericUpDownQuantity.Focus();
                        }
                    }));
                }
            };

            // Registered without a token, so every tick reaches this handler; only ticks whose
            // Code equals the model's current Symbol update the quick prices from the shared quote
            // cache.
            Messenger.Default.Register<Tick>(this, (tick) =>
            {
                if (ModelPresetSellView.Symbol == tick.Code)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        try
                        {
                            if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(ModelPresetSellView.Symbol))
                            {
                                var quote = QuoteCacheInstance.Instance().AllSecurities[ModelPresetSellView.Symbol];
                                ModelPresetSellView.SetQuickPrices(quote);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
            });
        }

        public override void Reset()
        {
            Reset(string.Empty);
        }

        /// <summary>
        /// Assigning the text raises textSymbol_TextChanged before the explicit reset; the
        /// remaining fields are reset in either case.
        /// </summary>
        public void Reset(string symbol)
        {
            this.textSymbol.Text = symbol;
            ResetExceptSymbol();
        }

        private void ResetExceptSymbol()
        {
            ModelPresetSellView.ResetExceptSymbol.Execute(null);
        }

        /// <summary>
        /// An empty symbol only moves focus and leaves any pending trade field untouched.
        /// </summary>
        public void SetSymbol(string symbol, FlashTradeField? field)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                this.textSymbol.Focus();
                return;
            }
            this.ModelPresetSellView.TradeField = field;
            // When the text is already equal, assigning it would not start the text-changed path,
            // so lookup and focus to price are done directly here.
            if (textSymbol.Text == symbol)
            {
                ModelPresetSellView.SymbolInputDone.Execute(null);
                this.numericUpDownPrice.Focus();
            }
            else
            {
                textSymbol.Text = symbol;
            }
        }

        /// <summary>
        /// Only a six-character code counts as complete; anything shorter or longer returns an
        /// empty string.
        /// </summary>
        public string GetSymbol()
        {
            string sym = this.textSymbol.Text;
            if (!string.IsNullOrEmpty(sym) && sym.Length == 6)
            {
                return sym;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Ignored when the price box is disabled, which happens for any order type other than
        /// index 0; text that does not parse as a double leaves the price unchanged.
        /// </summary>
        public void SetPrice(string price)
        {
            if (this.numericUpDownPrice.IsEnabled == false)
            {
                return;
            }
            double line;
            if (double.TryParse(price, out line))
            {
                this.numericUpDownPrice.Focus();
                this.numericUpDownPrice.Value = line;
                this.numericUpDownQuantity.Focus();
            }
        }

        /// <summary>
        /// Ignored when the quantity box is disabled; the decimal count is converted to the
        /// control's double value.
        /// </summary>
        public void SetCount(decimal count)
        {
            if (this.numericUpDownQuantity.IsEnabled == false)
            {
                return;
            }
            this.numericUpDownQuantity.Focus();
            this.numericUpDownQuantity.Value = (double)count;
            this.numericUpDownQuantity.Focus();
        }

        /// <summary>
        /// Sets the default sell quantity from the SellCountType setting: "0" clears it, "1" uses
        /// the full available amount, and "2" uses FixSellCount capped by what is available. For
        /// example, FixSellCount 500 with Available "300" gives 300. Available text that does not
        /// parse counts as 0, and any other setting value leaves the quantity as it is.
        /// </summary>
        private void SetFixCount()
        {
            if (Client.Properties.Settings.Default.SellCountType == "0")
            {
                this.numericUpDownQuantity.Value = null;
            }
            else if (Client.Properties.Settings.Default.SellCountType == "1")
            {
                double available = 0;
                double.TryParse(ModelPresetSellView.Available, out available);
                double count = available;
                this.numericUpDownQuantity.Value = count;
            }

            if (Client.Properties.Settings.Default.SellCountType == "2")
            {
                double available = 0;
                double.TryParse(ModelPresetSellView.Available, out available);
                double count = Client.Properties.Settings.Default.FixSellCount > available ? available : Client.Properties.Settings.Default.FixSellCount;
                this.numericUpDownQuantity.Value = count;
            }
        }

        /// <summary>
        /// The field is only stored; it is used and cleared by the visibility handler the next time
        /// the view is shown.
        /// </summary>
        public void SetFlashTrade(FlashTradeField field)
        {
            ModelPresetSellView.TradeField = field;
        }

        #region event

        /// <summary>
        /// 股票代码输入框的KeyDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textSymbol_KeyDown(object sender, KeyEventArgs e)
        {
            // Once six characters are present with nothing selected, keys other than F1 and F2 are
            // marked handled; with a selection, typing can still replace it. Return is still
            // processed below because this check does not return.
            if (textSymbol.SelectionLength == 0 && textSymbol.Text.Length >= 6 && e.Key != Key.F1 && e.Key != Key.F2)
            {
                e.Handled = true;
            }
            if (e.Key == Key.Return)
            {
                ModelPresetSellView.SymbolInputDone.Execute(null);
                // A null selection or the limit selection needs a price, so focus goes to price;
                // for other selections it skips to quantity.
                if (ModelPresetSellView.SelectedProp == null || ModelPresetSellView.SelectedProp.Value == DataUtils.SELECT_LIMIT)
                {
                    this.numericUpDownPrice.Focus();
                }
                else
                {
                    this.numericUpDownQuantity.Focus();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// 股票代码输入框的TextChange事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textSymbol_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Set by SetSymbolOnly so this one text change neither raises SymbolChanged nor starts
            // lookup; the flag is cleared here so only that one change is skipped.
            if (_onlySetSymbol)
            {
                _onlySetSymbol = false;
                return;
            }
            var sym = textSymbol.Text;
            SymbolChanged?.Invoke(sym);
            // A full six-character code starts lookup and moves to price; any other length,
            // including each step while typing, clears the other fields and the quick prices.
            if (sym.Length == 6)
            {
                ModelPresetSellView.SymbolInputDone.Execute(null);
                this.numericUpDownPrice.Focus();
            }
            else
            {
                ResetExceptSymbol();
                ModelPresetSellView.SetQuickPrices(null);
            }
        }

        private void numericUpDownPrice_GotFocus(object sender, RoutedEventArgs e)
        {
            Console.WriteLine(@"--------numericUpDownPrice_GotFocus------");
            // An empty name box is taken to mean lookup has not run for the current code, so
            // entering the price box starts it.
            if (textName.Text == "")
            {
                ModelPresetSellView.SymbolInputDone.Execute(null);
            }
        }

        private void numericUpDownQuantity_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same lookup trigger as the price box, for when focus goes straight to quantity.
            if (textName.Text == "")
            {
                ModelPresetSellView.SymbolInputDone.Execute(null);
            }
        }

        private void comboBoxType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Index 0 allows a typed price; any other type disables the box and sets it to 0,
            // which still counts as a value for the submit check.
            if (comboBoxType.SelectedIndex == 0)
            {
                numericUpDownPrice.IsEnabled = true;
            }
            else
            {
                numericUpDownPrice.IsEnabled = false;
                this.numericUpDownPrice.Value = 0;
            }
        }

        /// <summary>
        /// 委托类型输入框的KeyDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxType_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (comboBoxType.SelectedIndex == 0)
                    this.numericUpDownPrice.Focus();
                else
                    this.numericUpDownQuantity.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 卖出价格输入框的KeyDown事件
        /// 回车键的处理:跳转数量输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numericUpDownPrice_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.numericUpDownQuantity.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 卖出数量输入框的KeyDown事件
        /// 回车键的处理:按卖出键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numericUpDownQuantity_KeyDown(object sender, KeyEventArgs e)
        {
            // A held Enter repeats KeyDown; after the first submit sets _canEnter to false,
            // repeats are swallowed until KeyUp or the clear message sets it true.
            if (e.Key == Key.Return)
            {
                if (_canEnter)
                {
                    OnSellButtonClick(null, null);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// 卖出数量输入框的KeyUp事件
        /// 回车键抬起的处理:变量_canEnter的赋值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numericUpDownQuantity_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _canEnter = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// 下单按钮的Clik事件
        /// 下单按钮有两种,一种是键盘上的回车键,另一种是鼠标单击按钮
        /// 回车键的处理:把变量_canEnter赋值false
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSellButtonClick(object sender, RoutedEventArgs e)
        {
            // Checks run in order: price present, model accepts the order, quantity present; the
            // first failure shows its message, focuses the field to correct and returns without
            // changing _canEnter.
            if (!this.numericUpDownPrice.Value.HasValue)
            {
                FXMessageManager.Instance().Show("msg_order_price_zero_tip"
                    , CoreResource.GetString(CoreMessageName.ORDER_CONFIRM)
                    , MessageBoxButton.OK
                    , MessageBoxImage.Hand);
                this.numericUpDownPrice.Focus();
                return;
            }
            if (!ModelPresetSellView.CanSubmit())
            {
                FXMessageManager.Instance().Show("msg_order_price_exceed_limit_tip"
                    , CoreResource.GetString(CoreMessageName.ORDER_CONFIRM)
                    , MessageBoxButton.OK
                    , MessageBoxImage.Hand);
                this.numericUpDownPrice.Focus();
                return;
            }
            if (!this.numericUpDownQuantity.Value.HasValue)
            {
                FXMessageManager.Instance().Show("msg_order_quantity_zero_tip"
                    , CoreResource.GetString(CoreMessageName.ORDER_CONFIRM)
                    , MessageBoxButton.OK
                    , MessageBoxImage.Hand);
                this.numericUpDownQuantity.Focus();
                return;
            }
            // A null sender marks a keyboard submit, which disarms Enter until key-up; a button
            // click sets CanOrderInsert on the model instead.
            if (null != sender)
            {
                ModelPresetSellView.CanOrderInsert = true;
            }
            else
            {
                _canEnter = false;
            }
            ModelPresetSellView.OrderInsert.Execute(null);
            // After placing the order, focus returns to the symbol with its text selected so the
            // next code typed replaces it.
            this.textSymbol.Focus();
            this.textSymbol.SelectAll();
        }

        /// <summary>
        /// 可用股票数量Label的MouseLeftButtonDown事件
        /// 将可用股票数量付给录入股票数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double count;
            // Uses the displayed available text; if it does not parse, the quantity is left
            // unchanged.
            if (double.TryParse(textAvailable.Text, out count))
            {
                this.numericUpDownQuantity.Value = count;
                this.numericUpDownQuantity.Focus();
            }
        }

        /// <summary>
        /// 录入股票数量的RadioButtonQuantity1选中时间
        /// 将可用股票数量除以2,替换录入股票数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonQuantity1_OnChecked(object sender, RoutedEventArgs e)
        {
            // Without a lot increment nothing is set. Integer division rounds down to a whole lot:
            // Available "1050" with NumIncrement "100" gives 1050 / 2 = 525, 525 / 100 = 5, 5 *
            // 100 = 500. The available amount is truncated to a long first, and an empty Available
            // gives 0.
            if (String.IsNullOrEmpty(ModelPresetSellView.NumIncrement))
            {
                return;
            }
            int Idigit = int.Parse(ModelPresetSellView.NumIncrement);
            long countPartition = String.IsNullOrEmpty(ModelPresetSellView.Available) ? 0 : (long)(double.Parse(ModelPresetSellView.Available));
            ModelPresetSellView.Quantity = (double)(countPartition / 2 / Idigit * Idigit);
            this.numericUpDownQuantity.Focus();
        }

        /// <summary>
        /// 录入股票数量的RadioButtonQuantity2选中时间
        /// 将可用股票数量除以3,替换录入股票数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonQuantity2_OnChecked(object sender, RoutedEventArgs e)
        {
            // Same rounding as the half split but by thirds: Available "1050" with NumIncrement
            // "100" gives 1050 / 3 = 350, 350 / 100 = 3, 3 * 100 = 300.
            if (String.IsNullOrEmpty(ModelPresetSellView.NumIncrement))
            {
                return;
            }
            int Idigit = int.Parse(ModelPresetSellView.NumIncrement);
            long countPartition = String.IsNullOrEmpty(ModelPresetSellView.Available) ? 0 : (long)(double.Parse(ModelPresetSellView.Available));
            ModelPresetSellView.Quantity = (double)(countPartition / 3 / Idigit * Idigit);
            this.numericUpDownQuantity.Focus();
        }

        /// <summary>
        /// 录入股票数量的RadioButtonQuantity3选中时间
        /// 将可用股票数量除以4,替换录入股票数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonQuantity3_OnChecked(object sender, RoutedEventArgs e)
        {
            // Same rounding by quarters: Available "1050" with NumIncrement "100" gives 1050 / 4 =
            // 262, 262 / 100 = 2, 2 * 100 = 200.
            if (String.IsNullOrEmpty(ModelPresetSellView.NumIncrement))
            {
                return;
            }
            int Idigit = int.Parse(ModelPresetSellView.NumIncrement);
            long countPartition = String.IsNullOrEmpty(ModelPresetSellView.Available) ? 0 : (long)(double.Parse(ModelPresetSellView.Available));
            ModelPresetSellView.Quantity = (double)(countPartition / 4 / Idigit * Idigit);
            this.numericUpDownQuantity.Focus();
        }

        /// <summary>
        /// The flag is raised before the text is assigned so the change handler it triggers skips
        /// lookup; the other fields are reset before the new code appears.
        /// </summary>
        public void SetSymbolOnly(string symbol)
        {
            _onlySetSymbol = true;
            ResetExceptSymbol();
            this.textSymbol.Text = symbol;
        }

        #endregion event
    }
}
