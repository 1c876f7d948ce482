/*
 * Code-behind for a buy order form that drives the view model ModelOrderBuyView through a symbol
 * box, an order-type combo box, price and quantity spinners and a buy button. When a six-character
 * symbol is entered, the model's SymbolInputDone runs and focus moves on to price. Enter then
 * steps through the fields until the quantity box, where it submits through buyButton_Click; that
 * method validates the form and then executes OrderInsert. The constructor subscribes to Messenger
 * dialog requests and focus notifications keyed by UniqueId, and to every Tick, refreshing quick
 * prices when the tick's code matches the current symbol. Two flags coordinate events:
 * _onlySetSymbol turns the next TextChanged into a no-op, and _canEnter stops a held Enter key
 * from submitting again until the key is released.
 */
namespace Ralrorio.Client.View.OrderSp
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Ralrorio.Base;
	using Ralrorio.Base.API;
	using Ralrorio.Base.Common;
	using Ralrorio.Base.Core;
	using Ralrorio.Base.Util;
	using Ralrorio.Quote.Core;
	using GalaSoft.MvvmLight.Messaging;
	using GalaSoft.MvvmLight.Threading;
	using Ralrorio.Client.Common;
	using Ralrorio.Client.Core;
	using Ralrorio.Client.ViewModel;
	using Ralrorio.Expression;
	using Ralrorio.Expression.Controls;

	/// <summary>
	///  Interaction logic for OrderSpBuyView.xaml.
	/// </summary>
	public partial class OrderSpBuyView
	{
		/// <summary>
		/// Raised with the raw symbol text on every handled text change. It is also raised when the
		/// view becomes visible with no pending flash-trade field.
		/// </summary>
		public event SymDelegate SymbolChanged;

	    /// <summary>
	    /// Cleared when Enter in the quantity box submits an order. It is set again by that key's
	    /// KeyUp or by the "FocusSymbol" notification, so auto-repeated KeyDown events from a held
	    /// key cannot submit twice.
	    /// </summary>
	    private bool _canEnter = true;

		/// <summary>
		/// 由 SetSymbolOnly 置位，下一次代码变化只显示代码，不做后续处理
		/// </summary>
		private bool _onlySetSymbol;

		public OrderSpBuyView()
		{
			this.InitializeComponent();

			this.comboBoxType.SelectedIndex = 0;

			// The model gets the same UniqueId that serves as the Messenger token for the
			// DialogMessage and NotificationMessage registrations below. Only messages sent with
			// that token reach this view.
			this.ModelOrderBuyView.UniqueId = this.UniqueId;

			// Shows a dialog requested through the Messenger and passes the user's choice back
			// through the message's callback. The work is posted to SynContext rather than run on
			// the sending thread.
			Messenger.Default.Register<DialogMessage>(this, this.UniqueId, delegate(DialogMessage dlgmsg)
				{
			        SynContext.Post(state =>
			            {
			                var window = System.Windows.Window.GetWindow(this);

			                MessageBoxResult result;
                            // Inside a FloatOrderSp the dialog gets that window as its owner,
                            // otherwise null. In both cases a warning caption is shown with
                            // MsgDirection.Buy and any other caption with MsgDirection.None.
                            if (window is FloatOrderSp)
                            {
                                result = dlgmsg.Caption == CoreResource.GetString("UCXceedMessageBoxCaptionWarning") ?
                                    FXMessageManager.Instance().Show(((GenericMessage<string>)dlgmsg).Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.Buy, window) :
                                    FXMessageManager.Instance().Show(((GenericMessage<string>)dlgmsg).Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None, window);
                            }
                            else
                            {
                                result = dlgmsg.Caption == CoreResource.GetString("UCXceedMessageBoxCaptionWarning") ?
                                    FXMessageManager.Instance().Show(((GenericMessage<string>)dlgmsg).Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.Buy, null) :
                                    FXMessageManager.Instance().Show(((GenericMessage<string>)dlgmsg).Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None, null);
                            }

			            dlgmsg.ProcessCallback(result);
			        }, null);

				});

			// Three notification strings are handled, each marshalled to the UI thread:
			// "FocusToPrice", "FocusSymbol" (which also re-arms _canEnter) and "SetFixCount". Any
			// other string is ignored.
			Messenger.Default.Register<NotificationMessage>(this, this.UniqueId, message =>
			{
                if (message.Notification.Equals("FocusToPrice"))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() => this.numericUpDownPrice.Focus());
                }
                else if (message.Notification.Equals("FocusSymbol"))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        this.textSymbol.Focus();
                        this._canEnter = true;
                    });
                }
                else if (message.Notification.Equals("SetFixCount"))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(this.SetFixCount);
                }
			});

			// 显示的时候，进入代码输入
			this.IsVisibleChanged += (sender, e) =>
			{
				if ((bool)e.NewValue == false)
				{
					return;
				}
				// ContextIdle priority defers this until the dispatcher has finished
				// higher-priority work such as layout and rendering, so focus lands on controls
				// that are ready.
				this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(
				                                                                                                delegate
				                                                                                                    {
				                                                                                                        var info = this.ModelOrderBuyView.TradeField;
				                                                                                                        if (info == null)
				                                                                                                        {
				                                                                                                            textSymbol.Focus();
				                                                                                                            textSymbol.CaretIndex = textSymbol.Text.Length;
				                                                                                                            textSymbol.SelectAll();
				                                                                                                            if (SymbolChanged != null)
				                                                                                                                SymbolChanged(textSymbol.Text);
				                                                                                                            return;
				                                                                                                        }
				                                                                                                        // A pending flash-trade field is consumed once:
				                                                                                                        // FlashBuy runs and TradeField is cleared, so the
				                                                                                                        // next time the view is shown it falls back to
				                                                                                                        // symbol entry. Order type returns to index 0.
				                                                                                                        ModelOrderBuyView.FlashBuy.Execute(null);
				                                                                                                        ModelOrderBuyView.TradeField = null;
				                                                                                                        this.comboBoxType.SelectedIndex = 0;
				                                                                                                        this.numericUpDownQuantity.Focus();
				                                                                                                    }));
			};

			// 报价回调，设置快价
			Messenger.Default.Register<Tick>(this, tick =>
			{
				if (this.ModelOrderBuyView.Symbol == tick.Code)
				{
					DispatcherHelper.CheckBeginInvokeOnUI(delegate
					{
						try
						{
							if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(this.ModelOrderBuyView.Symbol))
							{
								var security = QuoteCacheInstance.Instance().AllSecurities[this.ModelOrderBuyView.Symbol];
								this.ModelOrderBuyView.SetQuickPrices(security);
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
			this.Reset(string.Empty);
		}

		private void Reset(string symbol)
		{
			this.textSymbol.Text = symbol;
			this.ResetExceptSymbol();
		}

		private void ResetExceptSymbol()
		{
			this.ModelOrderBuyView.ResetExceptSymbol.Execute(null);
		}

		/// <summary>
		/// An empty symbol only focuses the symbol box. If the text already equals the symbol,
		/// TextChanged will not fire, so SymbolInputDone runs here directly. Otherwise assigning
		/// the text lets textSymbol_TextChanged do the processing.
		/// </summary>
		public void SetSymbol(string symbol, FlashTradeField? field)
		{
			if (string.IsNullOrEmpty(symbol))
			{
				textSymbol.Focus();
				return;
			}
			ModelOrderBuyView.TradeField = field;
			if (textSymbol.Text == symbol)
			{
				this.ModelOrderBuyView.SymbolInputDone.Execute(null);

				// 焦点到价格
				this.numericUpDownPrice.Focus();
			}
			else
			{
				textSymbol.Text = symbol;
			}
		}

		/// <summary>
		/// Returns the text only when it is exactly six characters, so a partly typed code such as
		/// "60000" gives an empty string.
		/// </summary>
		public string GetSymbol()
		{
			var symObj = this.textSymbol.Text;
			if (!string.IsNullOrEmpty(symObj) && symObj.Length == 6)
			{
				return symObj;
			}
			return string.Empty;
		}

		/// <summary>
		/// Price is focused before the value is set, then quantity is focused, so the quantity
		/// GotFocus handler runs SymbolInputDone or ReqBuyAvailable with the new price. A disabled
		/// price box or an unparsable string leaves everything unchanged.
		/// </summary>
		public void SetPrice(string price)
		{
			if (!numericUpDownPrice.IsEnabled)
			{
				return;
			}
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
			{
				return;
			}
			numericUpDownQuantity.Focus();
			numericUpDownQuantity.Value = (double)count;
			numericUpDownQuantity.Focus();
		}

		private void SetFixCount()
		{
			// "0" clears the quantity and "1" fills in the parsed Available amount. Example for
			// "2": with FixBuyCount 1000 and Available "800", the quantity becomes 800.
			if (Client.Properties.Settings.Default.BuyCountType == "0")
			{
				this.numericUpDownQuantity.Value = null;
			}
			else if (Client.Properties.Settings.Default.BuyCountType == "1")
			{
				double available = 0;
				Double.TryParse(this.ModelOrderBuyView.Available, out available);
				this.numericUpDownQuantity.Value = available;
			}
			// This uses a separate if rather than else-if, but the three setting values are
			// mutually exclusive. "2" caps the configured count at the parsed Available, and an
			// unparsable Available gives 0.
			if (Client.Properties.Settings.Default.BuyCountType == "2")
			{
				double available = 0;
				Double.TryParse(this.ModelOrderBuyView.Available, out available);
				this.numericUpDownQuantity.Value = Client.Properties.Settings.Default.FixBuyCount > available ? available : Client.Properties.Settings.Default.FixBuyCount;
			}
		}

		public void SetFlashTrade(FlashTradeField field)
		{
			this.ModelOrderBuyView.TradeField = field;
		}

		private void textSymbol_KeyDown(object sender, KeyEventArgs e)
		{
			// Once six or more characters are present and nothing is selected, the key is marked
			// handled, which caps input at six characters. F1 and F2 are exempt, and selecting
			// text allows it to be overwritten.
			if (textSymbol.SelectionLength == 0 && (textSymbol.Text.Length >= 6 && e.Key != Key.F1 && e.Key != Key.F2))
			{
				e.Handled = true;
			}
			if (e.Key == Key.Return)
			{
				this.ModelOrderBuyView.SymbolInputDone.Execute(null);
				// With no SelectedProp, or one whose value is "NoFix", focus goes to price; any
				// other property skips straight to quantity.
				if (this.ModelOrderBuyView.SelectedProp == null || this.ModelOrderBuyView.SelectedProp.Value == "NoFix")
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

		private void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Set only by SetSymbolOnly: the flag is consumed here, so this change is neither
			// announced nor processed.
			if (this._onlySetSymbol)
			{
				this._onlySetSymbol = false;
				return;
			}
			var symbol = this.textSymbol.Text;
			if (SymbolChanged != null)
				SymbolChanged(symbol);
			// A six-character code counts as complete input. Any other length clears everything
			// except the symbol and clears quick prices, so stale data for a previous code does
			// not stay on screen.
			if (symbol.Length == 6)
			{
				// 代码输入完毕
				this.ModelOrderBuyView.SymbolInputDone.Execute(null);
				this.numericUpDownPrice.Focus();
			}
			else
			{
				this.ResetExceptSymbol();
				this.ModelOrderBuyView.SetQuickPrices(null);
			}
		}

		private void numericUpDownPrice_GotFocus(object sender, RoutedEventArgs e)
		{
			// An empty name means the symbol lookup has not produced a result yet, so it runs
			// again before the price is edited.
			if (this.textName.Text == "")
				this.ModelOrderBuyView.SymbolInputDone.Execute(null);
		}

		private void numericUpDownPrice_LostFocus(object sender, RoutedEventArgs e)
		{
		}

		private void numericUpDownQuantity_GotFocus(object sender, RoutedEventArgs e)
		{
			if (this.textName.Text == "")
			{
				this.ModelOrderBuyView.SymbolInputDone.Execute(null);
			}
			else
			{
				// With a known symbol, focusing quantity re-requests the buyable amount, so
				// Available reflects the price entered.
				this.ModelOrderBuyView.ReqBuyAvailable.Execute(null);
			}
		}

		private void comboBoxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Index 0 keeps the price editable. Any other index locks the price to UpPrice in both
			// the control and the model, then re-requests the buyable amount at that price.
			if (comboBoxType.SelectedIndex == 0)
			{
				this.numericUpDownPrice.IsEnabled = true;
			}
			else
			{
				// 代表对手价
				this.numericUpDownPrice.IsEnabled = false;
				this.numericUpDownPrice.Value = ModelOrderBuyView.UpPrice;
				this.ModelOrderBuyView.Price = ModelOrderBuyView.UpPrice;
				this.ModelOrderBuyView.ReqBuyAvailable.Execute(null);
			}
		}

		/// <summary>
		/// 下拉框按的最后一个回车后，要窜到下一个输入框，而不是setTable00
		/// </summary>
		private void comboBoxType_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				//先判断这个是否是select中的焦点
				if (comboBoxType.SelectedIndex == 0)
				{
					numericUpDownPrice.Focus();
				}
				else
				{
					//代表对手价，要自动穿点到下面的数量中去
					numericUpDownQuantity.Focus();
				}
				e.Handled = true;
			}
		}

		private void numericUpDownPrice_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.numericUpDownQuantity.Focus();
				e.Handled = true;
			}
		}

		private void numericUpDownQuantity_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
                if (_canEnter)
                {
				    // The null sender marks this as a keyboard submission, which buyButton_Click
				    // uses to clear _canEnter.
				    buyButton_Click(null, null);
                }
				e.Handled = true;
			}
		}

        private void numericUpDownQuantity_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _canEnter = true;
                e.Handled = true;
            }
        }

		/// <summary>
		/// Checks run in order: price present, model CanSubmit, quantity present. The first failure
		/// shows a message, focuses the field at fault and returns without submitting.
		/// </summary>
		private void buyButton_Click(object sender, RoutedEventArgs e)
		{
		    if (!this.numericUpDownPrice.Value.HasValue)
            {
                FXMessageManager.Instance().Show("委托价格不能为空", CoreResource.GetString("MsgBoxTitle"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                this.numericUpDownPrice.Focus();
                return;
            }

            if (!this.ModelOrderBuyView.CanSubmit())
            {
                FXMessageManager.Instance().Show("委托价格不符合滚动申购要求", CoreResource.GetString("MsgBoxTitle"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                this.numericUpDownPrice.Focus();
                return;
            }

            if (!this.numericUpDownQuantity.Value.HasValue)
            {
                FXMessageManager.Instance().Show("委托数量不能为空", CoreResource.GetString("MsgBoxTitle"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                this.numericUpDownQuantity.Focus();
                return;
            }

            // A real button click sets CanOrderInsert. The Enter path instead clears _canEnter
            // until the key is released.
            if (sender != null)
                this.ModelOrderBuyView.CanOrderInsert = true;
            else
                _canEnter = false;
			this.ModelOrderBuyView.OrderInsert.Execute(null);
			// After submitting, focus returns to the symbol with its text selected, so typing the
			// next code replaces it.
			textSymbol.Focus();
			textSymbol.SelectAll();
		}

		private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			double available;
			// Clicking the available-amount area copies it into quantity, but only if the
			// displayed text parses as a number.
			if (double.TryParse(this.textAvailable.Text, out available))
			{
				this.numericUpDownQuantity.Value = available;
				this.numericUpDownQuantity.Focus();
			}
		}

		private void OnRefresh(object sender, RoutedEventArgs e)
		{
			// The model's Price is synced from the spinner before ReqBuyAvailable, so the request
			// uses the price currently shown.
			this.ModelOrderBuyView.ReqQueryAsset.Execute(null);
			this.ModelOrderBuyView.LastPrice = -999;
			this.ModelOrderBuyView.Price = this.numericUpDownPrice.Value;
			this.ModelOrderBuyView.ReqBuyAvailable.Execute(null);
		}

		private void RadioButtonQuantity1_OnChecked(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(this.ModelOrderBuyView.NumIncrement))
			{
				return;
			}
			// Half of Available, rounded down to a multiple of NumIncrement by long integer
			// division. Example: Available "1050", NumIncrement "100" gives 1050 / 2 = 525, 525 /
			// 100 = 5, 5 * 100 = 500.
			var num = int.Parse(this.ModelOrderBuyView.NumIncrement);
			var total = string.IsNullOrEmpty(this.ModelOrderBuyView.Available) ? 0 : (long)double.Parse(this.ModelOrderBuyView.Available);
			this.ModelOrderBuyView.Quantity = total / 2 / num * num;
			this.numericUpDownQuantity.Focus();
		}

		private void RadioButtonQuantity2_OnChecked(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(this.ModelOrderBuyView.NumIncrement))
			{
				return;
			}
			var num = int.Parse(this.ModelOrderBuyView.NumIncrement);
			var total = string.IsNullOrEmpty(this.ModelOrderBuyView.Available) ? 0 : (long)double.Parse(this.ModelOrderBuyView.Available);
			// Same rounding as the half button but over three: Available "1050" with NumIncrement
			// "100" gives 350 / 100 * 100 = 300.
			this.ModelOrderBuyView.Quantity = total / 3 / num * num;
			this.numericUpDownQuantity.Focus();
		}

		private void RadioButtonQuantity3_OnChecked(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(this.ModelOrderBuyView.NumIncrement))
			{
				return;
			}
			var num = int.Parse(this.ModelOrderBuyView.NumIncrement);
			var total = string.IsNullOrEmpty(this.ModelOrderBuyView.Available) ? 0 : (long)double.Parse(this.ModelOrderBuyView.Available);
			// A quarter, rounded the same way: Available "1050" with NumIncrement "100" gives 262
			// / 100 * 100 = 200.
			this.ModelOrderBuyView.Quantity = total / 4 / num * num;
			this.numericUpDownQuantity.Focus();
		}

        /// <summary>
        /// Given textbox, set aboutTotalMoney textblock that outputs about total money.
        /// </summary>
        public void NumericUpDownQuantity_OnApplyTemplateEvent(object sender, RoutedEventArgs e)
        {
            // The spinner's inner text box is hooked here because that box exists only once the
            // template has been applied. Senders that are not DoubleUpDownEx are ignored.
            var x = sender as DoubleUpDownEx;
            if (x != null)
            {
                var tb = x.GetTextBox();
                tb.GotFocus += (_sender, eventArgs) =>
                {
                    // The hint shows Price times Quantity (for example 10.5 * 200 = 2100), passed
                    // through FormatPriceDouble with two decimals and prefixed with "≈". It is
                    // hidden when either value is null.
                    if (ModelOrderBuyView.Price == null || ModelOrderBuyView.Quantity == null)
                    {
                        this.AboutTotalMoney.Text = "";
                        this.AboutTotalMoney.Visibility = Visibility.Collapsed;
                        return;
                    }

                    this.AboutTotalMoney.Text = String.Format("≈{0:N2}", CommonUtil.FormatPriceDouble((double)(ModelOrderBuyView.Price * ModelOrderBuyView.Quantity), 2));
                    this.AboutTotalMoney.Visibility = Visibility.Visible;
                };

                tb.TextChanged += (_sender, eventArgs) =>
                {
                    // Text changes made while the box is unfocused, such as values set by code,
                    // hide the hint rather than updating it.
                    if (!tb.IsFocused || ModelOrderBuyView.Price == null || ModelOrderBuyView.Quantity == null ) { 
                        this.AboutTotalMoney.Text = "";
                        this.AboutTotalMoney.Visibility = Visibility.Collapsed;
                        return;
                    }

                    this.AboutTotalMoney.Text = String.Format("≈{0:N2}", CommonUtil.FormatPriceDouble((double)(ModelOrderBuyView.Price * ModelOrderBuyView.Quantity), 2));

                    this.AboutTotalMoney.Visibility = Visibility.Visible;

                };

                tb.LostFocus += (_sender, eventArgs) =>
                {
                    this.AboutTotalMoney.Visibility = Visibility.Collapsed;
                };
            }
        }

		/// <summary>
		/// 仅仅设置代码,其他还不追踪
		/// </summary>
		/// <param name="symbol"></param>
		public void SetSymbolOnly(string symbol)
		{
			// The flag is set before the text is assigned, so the TextChanged handler raised by
			// that assignment skips SymbolChanged and symbol processing. The model is reset first
			// so other fields do not keep values from the previous code.
			this._onlySetSymbol = true;
			this.ResetExceptSymbol();
			this.textSymbol.Text = symbol;
		}
	}
}
