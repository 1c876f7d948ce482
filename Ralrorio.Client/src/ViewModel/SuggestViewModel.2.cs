/*
 * Collects feedback text, submits it, and shows the outcome in a message box. The view model owns
 * a SuggestView, created in its constructor with OnSuggestResponse as its callback. When
 * ResSuggest fires, the view forwards the dataset to that callback. The handler then moves to the
 * UI thread before showing either success or the error text. OnClosed unregisters the view and
 * drops the reference to it.
 */
using System.Text;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.Common;
using Ralrorio.Expression.Controls;
using Ralrorio.Expression;
using System.Windows;

namespace Ralrorio.Client.ViewModel
{
	public class SuggestViewModel: ViewModelBase
	{
		private string _suggestContent;
		private SuggestView _suggestView;
		
		public string SuggestContent
		{
			get {
				return this._suggestContent;
			}
			set {
				// Setting an equal value returns early, so no change notification is raised.
				if (_suggestContent == value)
				{
					return;
				}
				_suggestContent = value;
				this.RaisePropertyChanged("SuggestContent");
			}
		}

		public SuggestViewModel ()
		{
			this._suggestView = new SuggestView(new ObjectDelegate(this.OnSuggestResponse));
		}

		public ICommand OnClosed 
		{
			get {
				return new RelayCommand(() =>
				{
					if (this._suggestView != null)
					{
						// The null check means repeated close commands unregister only once.
						this._suggestView.DoUnRegister();
						this._suggestView = null;
					}
				});
			}
		}

		public ICommand OnSubmit
		{
			get {
				return new RelayCommand(() =>
				{
					CoreComm.Instance().ReqSuggest(this.SuggestContent);
				});
			}
		}

		private void OnSuggestResponse(object obj)
		{
			// An argument that is not a WfDataSet gives null, and the handler then shows nothing.
			var dataset = obj as WfDataSet;
			DispatcherHelper.CheckBeginInvokeOnUI(() => 
			{
				if (dataset != null)
				{
					// An ErrorNo of "0" counts as success and clears the input. Any other value
					// shows ErrorInfo with an error icon, and the text stays.
					if (dataset.ErrorNo == "0")
					{
						FXMessageManager.Instance().Show(CoreResource.GetString("SUGGEST_SUCCESS"), CoreResource.GetString("SM_PROMPT"), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
						this.SuggestContent = string.Empty;
					}
					else
					{
						FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("SM_PROMPT"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);					
					}
				}
			});
		}
	}

	internal class SuggestView: CommonQuoteView
	{
		private readonly ObjectDelegate _responseHandler;
		public SuggestView(ObjectDelegate responseHandler)
		{
			this._responseHandler = responseHandler;
		}

		public override void ResSuggest(WfDataSet dataset)
		{
			base.ResSuggest(dataset);
			// Forwards the reply to the delegate passed in at construction, after the base
			// handling.
			if (_responseHandler != null)
			{
				_responseHandler(dataset);
			}
		}

		public void DoUnRegister()
		{
			this.UnRegister();
		}
	}
}
