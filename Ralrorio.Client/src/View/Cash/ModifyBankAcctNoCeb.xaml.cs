/*
 * Code-behind for a bank-account modification dialog whose view model reports progress through
 * events. The constructor hooks the view model's error, info and finish events to message boxes,
 * and every box is shown on the UI thread. Init passes the bank channel to the view model.
 * Double-clicking a branch in the list stores it as the selected branch and runs the branch search
 * command.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Client.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.View.Cash
{
	public partial class ModifyBankAcctNoCeb
	{
		public ModifyBankAcctNoCeb()
		{
			this.InitializeComponent();

			// Only the first string in the array is shown, and a null or empty array shows
			// nothing. CheckBeginInvokeOnUI runs the call at once when already on the UI thread
			// and otherwise queues it there.
			this.ViewModelModifyBankAcctNoCeb.OnProcessError += (values) =>
				{
					if ((values != null) && (values.Length != 0))
					{
						DispatcherHelper.CheckBeginInvokeOnUI(() => FXMessageManager.Instance().Show(values[0], CoreResource.GetString("FXQKT_ERROR_TITLE"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None));
					}
				};

			this.ViewModelModifyBankAcctNoCeb.OnProcessInfo += (values) =>
				{
					if ((values != null) && (values.Length != 0))
					{
						DispatcherHelper.CheckBeginInvokeOnUI(() => FXMessageManager.Instance().Show(values[0], CoreResource.GetString("FXQKT_INFO_TITLE"), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None));
					}
				};

			// The values argument is ignored here. On the UI thread, the success box joins two
			// resource strings with a CRLF, then bank sign info is requested again, then the
			// window closes.
			this.ViewModelModifyBankAcctNoCeb.OnProcessFinish += values =>
				{
					DispatcherHelper.CheckBeginInvokeOnUI(() =>
						{
							FXMessageManager.Instance().Show(CoreResource.GetString("FXQKT_TRADE_HALT_RISK") + "\r\n" + CoreResource.GetString("FXQKT_TRADE_INFO_TRADEBANK_MODIFY_SUC"), CoreResource.GetString("FXQKT_INFO_TITLE"), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);

							CoreComm.Instance().ReqClientBankSignInfo(null, null, "");

							this.Close();
						});
				};
		}

		/// <summary>
		/// 验证成功后对窗口界面进行初始化
		/// </summary>
		public void Init(string bankChannel)
		{
			this.ViewModelModifyBankAcctNoCeb.BankChannel = bankChannel;
		}

		private void OnListBoxItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var item = sender as ListBoxItem;
			if (item != null)
			{
				// A direct cast is used, so a DataContext of another type throws
				// InvalidCastException. The selection is set before the command runs with false.
				var p = item.DataContext;
				this.ViewModelModifyBankAcctNoCeb.BranchSelected = (NameValuePair)p;
				this.ViewModelModifyBankAcctNoCeb.ShowBranchSearchCommand.Execute(false);
			}
		}
	}
}
