/*
 * Code-behind for a bank-channel change dialog that relays its view model's error, info and finish
 * events to message boxes on the UI thread. A successful finish shows a combined notice, requests
 * the client's bank sign info again and closes the window. Init hands the channel to the view
 * model.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Client.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.View.Cash
{
	public partial class ModifyBankChannel
	{
		public ModifyBankChannel()
		{
			this.InitializeComponent();

			// Nothing appears for a null or empty array, and any strings after the first are
			// dropped.
			this.ViewModelModifyBankChannel.OnProcessError += (values) =>
				{
					if ((values != null) && (values.Length != 0))
					{
						DispatcherHelper.CheckBeginInvokeOnUI(() => FXMessageManager.Instance().Show(values[0], CoreResource.GetString("FXQKT_ERROR_TITLE"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None));
					}
				};

			this.ViewModelModifyBankChannel.OnProcessInfo += (values) =>
				{
					if ((values != null) && (values.Length != 0))
					{
						DispatcherHelper.CheckBeginInvokeOnUI(() => FXMessageManager.Instance().Show(values[0], CoreResource.GetString("FXQKT_INFO_TITLE"), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None));
					}
				};

			// The box is shown first, then the request is sent, then the window closes, all in
			// that order in one UI-thread callback.
			this.ViewModelModifyBankChannel.OnProcessFinish += values =>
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
		public void Init(string bankChannel, string mobileTel)
		{
			// BankChannel is the only view-model state this method sets.
			this.ViewModelModifyBankChannel.BankChannel = bankChannel;
		}
	}
}
