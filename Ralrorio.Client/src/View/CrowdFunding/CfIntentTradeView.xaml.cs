/*
 * Runs an order-entry form for buying or selling by a six-character code, using a
 * CfIntentTradeViewModel it creates and sets as DataContext. Typing the code passes it to the view
 * model and asks for item data. Return then moves focus from code to quantity to amount, and
 * finally submits. The buy/sell combo box chooses which field group is shown, recolours the
 * labels, clears the inputs and copies its index into TradeType. Two messenger notifications
 * switch to another page and clear the form.
 */
namespace Ralrorio.Client.View.CrowdFunding
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using Ralrorio.Base.Common;
	using Ralrorio.Base.Core;
	using Ralrorio.Client.ViewModel;
	using Ralrorio.Expression.Controls;
	using Ralrorio.Expression;
	using Ralrorio.Quote.Core;

	public partial class CfIntentTradeView
	{
		/// <summary>
		/// Created once in the constructor and shared by every handler. It is also the DataContext
		/// and the messenger token.
		/// </summary>
		CfIntentTradeViewModel ViewModel;

		public CfIntentTradeView()
		{
			this.InitializeComponent();

			this.ViewModel = new CfIntentTradeViewModel();
			this.DataContext = this.ViewModel;

			this.BuySellComboBox.SelectedIndex = 0;

			// TradeType mirrors the combo box index: 0 is buy and 1 is sell.
			this.ViewModel.TradeType = 0;

			// The view model is passed as the token, so with MvvmLight only NotificationMessages
			// sent with that same token reach this handler. Notification texts matching neither
			// branch are ignored.
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, this.ViewModel, message =>
			{
				if (message.Notification.Equals(CoreResource.GetStringBrokerInSetting(100063)))
				{
					// After the shell is asked to show another page, the form is cleared and focus
					// goes back to the code box.
					GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding, "/Ralrorio.Client;component/View/InformalTrade/CommonIntentTradeView.xaml"));
					Reset();
					this.textSymbol.Focus();
				}
				else if (message.Notification.Equals(CoreResource.GetStringBrokerInSetting(100061)))
				{
					GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding, "/Ralrorio.Client;component/View/InformalTrade/CommonIntentCancelTradeView.xaml"));
					Reset();
					this.textSymbol.Focus();
				}

				return;
			});
		}

		/// <summary>
		/// Runs on every edit of the code box. Only at exactly six characters is the code stored
		/// and the item query sent. For example, typing the sixth character sends a query, and
		/// deleting back to five clears the shown name, available money and sellable quantity.
		/// Reset also lands here, because it empties the box.
		/// </summary>
		void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
		{
			if(this.textSymbol.Text.Length == 6)
			{
				this.ViewModel.CfCode = this.textSymbol.Text;
				this.ViewModel.SendRequestItemQuery();
				// Focus moves to the quantity field of the visible side. With any other index,
				// focus stays where it is.
				if (this.BuySellComboBox.SelectedIndex == 0)
				{
					this.numericUpDownQuantityBuy.Focus();
				}
				else if (this.BuySellComboBox.SelectedIndex == 1)
				{
					this.numericUpDownQuantitySell.Focus();
				}
				
			}
			else
			{
				this.ViewModel.CfName = string.Empty;
				this.ViewModel.MoneyAvailable = string.Empty;
				this.ViewModel.CfEnableNumber = string.Empty;
			}
		}

		/// <summary>
		/// Clears the inputs and shown values of both sides, whichever is visible, so switching
		/// sides leaves nothing behind from the other.
		/// </summary>
		void Reset()
		{
			this.ViewModel.CfName = string.Empty;
			this.ViewModel.MoneyAvailable = string.Empty;
			this.textSymbol.Text = string.Empty;
			this.numericUpDownQuantityBuy.Text = string.Empty;
			this.tradeMoneyBuy.Text = string.Empty;

			// The sellable quantity is bound two-way, so clearing it here clears CfEnableNumber too
			// and the binding stays.
			this.textAvailableSell.Text = string.Empty;
			this.numericUpDownQuantitySell.Text = string.Empty;
			this.tradeMoneySell.Text = string.Empty;
		}

		#region Event

		/// <summary>
		/// Return moves on to the quantity field. Marking the key handled stops it from being
		/// routed any further.
		/// </summary>
		private void textSymbol_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				if (this.BuySellComboBox.SelectedIndex == 0)
				{
					this.numericUpDownQuantityBuy.Focus();
				}
				else if (this.BuySellComboBox.SelectedIndex == 1)
				{
					this.numericUpDownQuantitySell.Focus();
				}

				e.Handled = true;
			}
		}

		/// <summary>
		/// Return in the last field of either side submits, as if OK had been pressed.
		/// okButton_Click does not read its arguments, so nulls are passed.
		/// </summary>
		private void tradeMoneySell_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.okButton_Click(null, null);
				e.Handled = true;
			}
		}

		private void numericUpDownQuantitySell_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.tradeMoneySell.Focus();
				e.Handled = true;
			}
		}

		/// <summary>
		/// 金额买入
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tradeMoneyBuy_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.okButton_Click(null, null);
				e.Handled = true;
			}
		}

		/// <summary>
		/// 数量买入
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void numericUpDownQuantityBuy_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.tradeMoneyBuy.Focus();
				e.Handled = true;
			}
		}

		/// <summary>
		/// 确定按钮
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void okButton_Click(object sender, RoutedEventArgs e)
		{
			// Only a six-character code, the one last handed to the view model, goes on.
			if (string.IsNullOrEmpty(this.textSymbol.Text) || this.textSymbol.Text.Length != 6)
			{
				FXMessageManager.Instance().Show(CoreResource.GetStringBrokerInSetting(100152), CoreResource.GetString(200000), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
				this.textSymbol.Focus();
				return;
			}

			// Index 0 checks the buy fields and index 1 the sell fields; any other index sends
			// nothing. A field is refused when it is empty or its text is exactly "0.0000". Each
			// refusal shows an error, focuses that field and stops.
			if (this.BuySellComboBox.SelectedIndex == 0)
			{
				string quantity = this.numericUpDownQuantityBuy.Text;
				string money = this.tradeMoneyBuy.Text;
				if (string.IsNullOrEmpty(quantity) || quantity == "0.0000")
				{
					FXMessageManager.Instance().Show(CoreResource.GetStringBrokerInSetting(100153), CoreResource.GetString(200000), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
					this.numericUpDownQuantityBuy.Focus();
					return;
				}
				if (string.IsNullOrEmpty(money) || money == "0.0000")
				{
					FXMessageManager.Instance().Show(CoreResource.GetStringBrokerInSetting(100154), CoreResource.GetString(200000), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
					this.tradeMoneyBuy.Focus();
					return;
				}

				this.ViewModel.SendRequestIntentTradeBuy(quantity, money);
				// After a request is sent, the code is selected so that typing the next code
				// replaces it and starts a new query at six characters.
				this.textSymbol.Focus();
				this.textSymbol.SelectAll();
			}
			else if (this.BuySellComboBox.SelectedIndex == 1)
			{
				string quantity = this.numericUpDownQuantitySell.Text;
				string money = this.tradeMoneySell.Text;
				if (string.IsNullOrEmpty(quantity) || quantity == "0.0000")
				{
					FXMessageManager.Instance().Show(CoreResource.GetStringBrokerInSetting(100158), CoreResource.GetString(200000), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
					this.numericUpDownQuantitySell.Focus();
					return;
				}
				if (string.IsNullOrEmpty(money) || money == "0.0000")
				{
					FXMessageManager.Instance().Show(CoreResource.GetStringBrokerInSetting(100159), CoreResource.GetString(200000), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
					this.tradeMoneySell.Focus();
					return;
				}

				this.ViewModel.SendRequestIntentTradeSell(quantity, money);
				this.textSymbol.Focus();
				this.textSymbol.SelectAll();
			}
		}

		private void BuySellComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Index 0 shows the buy groups. Every other index, including -1, shows the sell
			// groups.
			if (this.BuySellComboBox.SelectedIndex == 0)
			{
				this.buyKeyGroup.Visibility = System.Windows.Visibility.Visible;
				this.buyValueGroup.Visibility = System.Windows.Visibility.Visible;
				this.sellKeyGroup.Visibility = System.Windows.Visibility.Collapsed;
				this.sellValueGroup.Visibility = System.Windows.Visibility.Collapsed;
				SetTextColor(0, "商品名称");
				this.okBtn.Background = CoreResource.FindRsource("CommonBtnTopColor") as Brush;
			}
			else
			{
				this.buyKeyGroup.Visibility = System.Windows.Visibility.Collapsed;
				this.buyValueGroup.Visibility = System.Windows.Visibility.Collapsed;
				this.sellKeyGroup.Visibility = System.Windows.Visibility.Visible;
				this.sellValueGroup.Visibility = System.Windows.Visibility.Visible;
				SetTextColor(1, "卖出金额");
				this.okBtn.Background = CoreResource.FindRsource("CommonBtnBottomColor") as Brush;
			}

			// Reset runs before TradeType changes, which clears values typed for the previous
			// side.
			this.Reset();

			this.ViewModel.TradeType = this.BuySellComboBox.SelectedIndex;
		}

		/// <summary>
		/// The three shared labels always change. Index 0 also sets the buy labels, and any other
		/// index sets the sell labels, all with the brush DrawingColors.GetBrush returns for the
		/// given string.
		/// </summary>
		void SetTextColor(int index, string color)
		{
			this.mmfxText.Foreground = DrawingColors.GetBrush(color);
			this.zcdmText.Foreground = DrawingColors.GetBrush(color);
			this.zcmcText.Foreground = DrawingColors.GetBrush(color);

			if (index == 0)
			{
				this.kyzjText.Foreground = DrawingColors.GetBrush(color);
				this.mrslText.Foreground = DrawingColors.GetBrush(color);
				this.mrjeText.Foreground = DrawingColors.GetBrush(color);
			}
			else
			{
				this.kmslText.Foreground = DrawingColors.GetBrush(color);
				this.mcslText.Foreground = DrawingColors.GetBrush(color);
				this.mcjeText.Foreground = DrawingColors.GetBrush(color);
			}
		}
		#region 点击可卖数量自动填充到卖出股数

		/// <summary>
		/// 鼠标左键点击时发生
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Copies the shown sellable quantity into the sell quantity field and focuses it, so
			// Return then moves on to the amount.
			this.numericUpDownQuantitySell.Text = this.textAvailableSell.Text;
			this.numericUpDownQuantitySell.Focus();
		}
		#endregion
		#endregion
	}
}
