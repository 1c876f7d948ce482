/*
 * Holds a client's asset-level and integral figures as bindable strings, filled from two query
 * replies. ReqQuery sends the level request and the integral request together. Each reply arrives
 * separately through its own Res override, which copies columns from the first row into the
 * properties. Every property setter raises change notification, so bound views update. ResetValue
 * blanks all eight values, and the close and minimize commands only post messages to
 * MessageCenter.
 */
using System.Windows.Input;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using GalaSoft.MvvmLight.Command;

namespace Ralrorio.Client.ViewModel
{
	public class QueryScoreViewModel : CommonViewModel
	{
		/// <summary>
		/// Backing fields hold the raw column text from the replies; nothing here parses or formats
		/// it.
		/// </summary>
		private string _allAvgAsset;
		private string _allInBalance;
		private string _allOutBalance;
		private string _assetLevel;
		private string _enableIntegral;
		private string _frozenIntegral;
		private string _monAvgBizBalance;
		private string _overdueIntegral;

		public string AllAvgAsset
		{
			get {
				return this._allAvgAsset;
			}
			set {
				this._allAvgAsset = value;
				this.RaisePropertyChanged("AllAvgAsset");
			}
		}

		public string AllInBalance
		{
			get {
				return this._allInBalance;
			}
			set {
				this._allInBalance = value;
				this.RaisePropertyChanged("AllInBalance");
			}
		}

		public string AllOutBalance
		{
			get {
				return this._allOutBalance;
			}
			set {
				this._allOutBalance = value;
				this.RaisePropertyChanged("AllOutBalance");
			}
		}

		public string AssetLevel
		{
			get {
				return this._assetLevel;
			}
			set {
				this._assetLevel = value;
				this.RaisePropertyChanged("AssetLevel");
			}
		}

		public string EnableIntegral
		{
			get {
				return this._enableIntegral;
			}
			set {
				this._enableIntegral = value;
				this.RaisePropertyChanged("EnableIntegral");
			}
		}

		public string FrozenIntegral
		{
			get {
				return this._frozenIntegral;
			}
			set {
				this._frozenIntegral = value;
				this.RaisePropertyChanged("FrozenIntegral");
			}
		}

		public string MonAvgBizBalance
		{
			get {
				return this._monAvgBizBalance;
			}
			set {
				this._monAvgBizBalance = value;
				this.RaisePropertyChanged("MonAvgBizBalance");
			}
		}

		public string OverdueIntegral
		{
			get {
				return this._overdueIntegral;
			}
			set {
				this._overdueIntegral = value;
				this.RaisePropertyChanged("OverdueIntegral");
			}
		}

		/// <summary>
		/// Each read of a command property builds a new RelayCommand, so a binding gets a fresh
		/// instance on every get.
		/// </summary>
		public ICommand ResetValue
		{
			get {
				return new RelayCommand(() => {
					// Each of the eight properties is set to an empty string rather than null, so
					// each raises its change notification and its bound text shows blank.
					this.AssetLevel = string.Empty;
					this.MonAvgBizBalance = string.Empty;
					this.AllAvgAsset = string.Empty;
					this.AllInBalance = string.Empty;
					this.AllOutBalance = string.Empty;
					this.EnableIntegral = string.Empty;
					this.FrozenIntegral = string.Empty;
					this.OverdueIntegral = string.Empty;
				});
			}
		}

		public ICommand ReqQuery
		{
			get {
				return new RelayCommand(() => {
					// Both requests pass an empty string argument. Their results come back through
					// ResQueryClientLevel and ResQueryClientIntegral below, not as return values.
					CoreComm.Instance().ReqQueryClientLevel("");
					CoreComm.Instance().ReqQueryClientIntegral("");
				});
			}
		}

		public ICommand CloseTrade
		{
			get {
				return new RelayCommand(() => {
					MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CloseTrade, null));
				});
			}
		}

		public ICommand MinimizeTrade
		{
			get {
				return new RelayCommand(() => {
					MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CollapseTrade, null));
				});
			}
		}

		public override void ResQueryClientLevel(WfDataSet dataset)
		{
			base.ResQueryClientLevel(dataset);
			// A nonzero ReturnCode or an empty row list leaves the previous values in place. Only
			// row 0 is read, so any further rows are ignored.
			if (dataset.ReturnCode == 0 && dataset.Value.Count > 0) {
				this.AssetLevel = dataset.Value [0] ["assetlvl"];
				this.MonAvgBizBalance = dataset.Value [0] ["monavglvl"];
				this.AllAvgAsset = dataset.Value [0] ["llavglvl"];
				this.AllInBalance = dataset.Value [0] ["sumfundina"];
				// Transfers out are read from their own column, separate from transfers in.
				this.AllOutBalance = dataset.Value [0] ["sumfundouta"];
			}
		}

		public override void ResQueryClientIntegral(WfDataSet dataset)
		{
			base.ResQueryClientIntegral(dataset);
			if (dataset.ReturnCode == 0 && dataset.Value.Count > 0) {
				// The integral fields come from a separate reply, so they update independently of
				// the level fields.
				this.EnableIntegral = dataset.Value [0] ["usableintegral"];
				this.FrozenIntegral = dataset.Value [0] ["frozenintegral"];
				this.OverdueIntegral = dataset.Value [0] ["overdueintegral"];
			}
		}
	}
}
