/*
 * Supplies the top-bar commands. Three of them start a process with a web address, and
 * NavigateToTrade posts a CollapseTrade message to MessageCenter.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;

namespace Ralrorio.Client.ViewModel
{
	public class TopButtonViewModel : ViewModelBase
	{
		public ICommand NavigateToInfo
		{
			get {
				// The try covers only building the RelayCommand. If that throws, the getter
				// returns null and the binding gets no command.
				try {
					return new RelayCommand(() => 
					{
						System.Diagnostics.Process.Start("http://www.portal.example/website.php?templateID=home&flagID=0");
					});
				} catch (Exception) {
					return null;
				}
			}
		}

		public ICommand NavigateToNotify {
			get {
				try {
					return new RelayCommand(() => 
					{
						System.Diagnostics.Process.Start("http://www.portal.example/website.php?templateID=home&flagID=1");
					});
				} catch (Exception) {
					return null;
				}
			}
		}

		public ICommand NavigateToWebsite
		{
			get {
				try {
					return new RelayCommand(() => {
						// Opens the same address as NavigateToInfo.
						System.Diagnostics.Process.Start("http://www.portal.example/website.php?templateID=home&flagID=0");
					});
				} catch (Exception) {
					return null;
				}
			}
		}

		public ICommand NavigateToTrade
		{
			get {
				// Sends the same collapse message as MinimizeTrade in QueryScoreViewModel.
				return new RelayCommand(() => {
					MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CollapseTrade, null));
				});
			}
		}
	}
}
