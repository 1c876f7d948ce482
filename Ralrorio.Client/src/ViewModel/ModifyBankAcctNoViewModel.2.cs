/*
 * Drives a form that changes the user's linked bank account, sending every request through the
 * CoreComm singleton and applying each reply in an overridden Res* method. The constructor loads
 * the supported bank list. Choosing a bank code, then a province, then a city each clears the
 * levels below it and requests the next list. GetSmsCode requests a code and keeps the token from
 * the reply. OnSubmit checks the fields and sends the change with that token, and each button
 * stays disabled until its reply comes back.
 */
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel {

	public class ModifyBankAcctNoViewModel : CommonViewModel
	{
		private bool _submitEnabled;
		private string _smsVerifyCode;
		/// <summary>
		/// Set only by a successful ResSmsSend and passed unchanged to ReqChangeBankAcctNo; it
		/// stays null until such a reply arrives, and OnSubmit does not check it.
		/// </summary>
		private string _smsToken;
		private bool _smsEnabled;

		private string _bankChannel;
		private NameValuePair _bankCode;
		private string _bankChannelName;

		private string _bankAcctNo;
		private string _mobileTel;
		private List<NameValuePair> _bankCodeCollection;

		private List<NameValuePair> _provCollection;
		private NameValuePair _provSelected;

		private List<NameValuePair> _cityCollection;
		private NameValuePair _citySelected;
		
		private List<NameValuePair> _branchCollection;
		private NameValuePair _branchSelected;
		public string BankChannel
		{
			get { return this._bankChannel; }
			// Setting the channel also recomputes BankChannelName through ParseName<EnumBank>, so
			// the display name follows whatever channel is assigned.
			set
			{
				_bankChannel = value;
				BankChannelName = _bankChannel.ParseName<EnumBank>();
				RaisePropertyChanged("BankChannel");
			}
		}
		//银行名称
		public string BankChannelName
		{
			get { return this._bankChannelName; }
			set
			{
				_bankChannelName = value;
				RaisePropertyChanged("BankChannelName");
			}
		}
		//银行代码
		public NameValuePair BankCode
		{
			get { return this._bankCode; }
			set
			{
				// Both branches clear the province first, and setting ProvSelected to null runs
				// its own setter, which clears the city and then the branch, so one assignment
				// resets the whole chain below the bank code.
				_bankCode = value;
				if (_bankCode == null)
				{
					this.ProvSelected = null;
					this.ProvCollection = null;
				}
				else
				{
					this.ProvSelected = null;
					this.ProvCollection = null;
					// The province request is keyed by BankChannel; ResBankProvList fills
					// ProvCollection, and if that reply fails the collection stays null from the
					// line above.
					CoreComm.Instance().ReqBankProvList(this.BankChannel, "");
				}
				RaisePropertyChanged("BankCode");
			}
		}
		public string BankAcctNo
		{
			get { return this._bankAcctNo; }
			set
			{
				_bankAcctNo= value;
				RaisePropertyChanged("BankAcctNo");
			}
		}

		public string MobileTel
		{
			get { return this._mobileTel; }
			set
			{
				_mobileTel = value;
				RaisePropertyChanged("MobileTel");
			}
		}

		//验证码
		public string SmsVerifyCode
		{
			get { return this._smsVerifyCode; }
			set
			{
				_smsVerifyCode = value;
				RaisePropertyChanged("SmsVerifyCode");
			}
		}
		//提交
		public bool SubmitEnabled
		{
			get { return this._submitEnabled; }
			set
			{
				_submitEnabled = value;
				this.RaisePropertyChanged("SubmitEnabled");
			}
		}
		//检验
		public bool SmsEnabled
		{
			get { return this._smsEnabled; }
			set
			{
				_smsEnabled = value;
				this.RaisePropertyChanged("SmsEnabled");
			}
		}

		public List<NameValuePair> BankCodeCollection
		{
			get { return _bankCodeCollection; }
			set
			{
				_bankCodeCollection = value;
				RaisePropertyChanged("BankCodeCollection");
			}
		}
		public List<NameValuePair> ProvCollection
		{
			get { return _provCollection; }
			set
			{
				_provCollection = value;
				RaisePropertyChanged("ProvCollection");
			}
		}
		public NameValuePair ProvSelected
		{
			get { return _provSelected; }
			set
			{
				_provSelected = value;
				if (_provSelected == null)
				{
					this.CitySelected = null;
					this.CityCollection = null;
				}
				else
				{
					this.CitySelected = null;
					this.CityCollection = null;
					// ProvSelected is non-null in this branch, so reading its Value is safe here;
					// the city list comes back through ResBankCityList.
					CoreComm.Instance().ReqBankCityList(this.BankChannel, this.ProvSelected.Value, "");
				}
				RaisePropertyChanged("ProvSelected");
			}
		}
		public List<NameValuePair> CityCollection
		{
			get { return _cityCollection; }
			set
			{
				_cityCollection = value;
				RaisePropertyChanged("CityCollection");
			}
		}

		public NameValuePair CitySelected
		{
			get { return _citySelected; }
			set
			{
				_citySelected = value;
				if (_citySelected == null)
				{
					// Clearing a city clears the branch selection and list, which makes OnSubmit
					// stop at its branch check.
					this.BranchSelected = null;
					this.BranchCollection = null;
				}
				else
				{
					// This request reads ProvSelected.Value, CitySelected.Value and BankCode.Name,
					// so a bank code and a province must both be set before a city is chosen. The
					// existing branch list and selection are not cleared here; ResBankBranchList
					// replaces the list.
					CoreComm.Instance().ReqBankBranchList(this.BankChannel, this.ProvSelected.Value, this.CitySelected.Value, this.BankCode.Name,"");
				}
				RaisePropertyChanged("CitySelected");
			}
		}
		public List<NameValuePair> BranchCollection
		{
			get { return _branchCollection; }
			set
			{
				_branchCollection = value;
				RaisePropertyChanged("BranchCollection");
			}
		}
		public NameValuePair BranchSelected
		{
			get { return _branchSelected; }
			set
			{
				_branchSelected = value;
				RaisePropertyChanged("BranchSelected");
			}
		}
		/// <summary>
		/// Groups supported bank entries by channel; ResSupportBankList clears and refills it on
		/// every successful reply.
		/// </summary>
		Dictionary<string, List<NameValuePair>> SupportBankDictionary
		{
			get
			{
				return this._supportBankDictionary;
			}
			set
			{
				this._supportBankDictionary = value;
			}
		}
		Dictionary<string, List<NameValuePair>> _supportBankDictionary;
		public ModifyBankAcctNoViewModel()
		{
			// The dictionary must exist before the command below runs, because the reply handler
			// clears and fills it without a null check.
			this._supportBankDictionary = new Dictionary<string, List<NameValuePair>>();

			this.SubmitEnabled = true;
			this.SmsEnabled = true;
			this.GetSupportBankList.Execute(null);
			
		}
		/// <summary>
		/// Each read builds a new RelayCommand with no can-execute check, so the buttons are gated
		/// only by SubmitEnabled and SmsEnabled.
		/// </summary>
		public ICommand GetSupportBankList
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(() => { CoreComm.Instance().ReqSupportBankList("",""); });
			}
		}


		//检验
		public ICommand OnSubmit
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
				 {
					 // Checks run in a fixed order and the first failing field reports a single
					 // message and stops, so at most one error is shown per click.
					 if (String.IsNullOrEmpty(this.BankChannel))
					 {
						 this.OnProcessError?.Invoke(new string[] { "银行代码为空" });
						 return;
					 }
					 if (this.BankCode == null)
					  {
						  this.OnProcessError?.Invoke(new string[] { "开户行代码为空" });
						  return;
					  }
					  if (this.BranchSelected == null)
					  {
						  this.OnProcessError?.Invoke(new string[] { "开户行网点为空" });
						  return;
					  }
					  if (String.IsNullOrEmpty(this.MobileTel))
					  {
						  this.OnProcessError?.Invoke(new string[] { "手机号为空" });
						  return;
					  }
					  if (String.IsNullOrEmpty(this.BankAcctNo))
					  {
						  this.OnProcessError?.Invoke(new string[] { "银行帐号为空" });
						  return;
					  }
					  if (String.IsNullOrEmpty(this.SmsVerifyCode))
					  {
						  this.OnProcessError?.Invoke(new string[] { "短信验证码为空" });
						  return;
					  }
					  // Sends the bank code's Value and the branch's Value together with the
					  // stored SMS token. Submit stays disabled until ResChangeBankAcctNo
					  // re-enables it, which blocks duplicate submissions.
					  CoreComm.Instance().ReqChangeBankAcctNo(this.BankChannel, this.BankCode.Value, this.BankAcctNo, this.MobileTel, _smsToken, this.SmsVerifyCode, this.BranchSelected.Value, "");
					  this.SubmitEnabled = false;
				 });
			}
		}
		//取验证码
		public ICommand GetSmsCode
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
				{
					if (this.BankChannel == null)
					{
						this.OnProcessError?.Invoke(new string[] { "银行代码为空" });
						return;
					}
					if (String.IsNullOrEmpty(this.MobileTel))
					 {
						 this.OnProcessError?.Invoke(new string[] { "手机号为空" });
						 return;
					 }
					 
					 CoreComm.Instance().ReqSmsSend(this.BankChannel, EnumElrabexBankBizType.ChangeAccountOrCustomerInfo.GetValue(), this.MobileTel,"","");
					 // Blocks repeated sends until ResSmsSend turns the button back on.
					 this.SmsEnabled = false;
				 });
			}
		}
		public override void ResSupportBankList(WfDataSet dataset)
		{
			base.ResSupportBankList(dataset);
			if (dataset.ReturnCode == 0)
			{
				this.SupportBankDictionary.Clear();
				// Example: rows (channel A, code 1), (channel A, code 2) and (channel B, code 3)
				// give A mapped to [1, 2] and B mapped to [3]. Each entry's display Name is read
				// from key "100003".
				foreach (Dictionary<String, string> di in dataset.Value)
				{
					string bankCode = CommonUtil.GetValue(di, "100001");
					string bankChannel = CommonUtil.GetValue(di, "131082");
					if (!this.SupportBankDictionary.ContainsKey(bankChannel))
					{
						this.SupportBankDictionary[bankChannel] = new List<NameValuePair>();
					}
					this.SupportBankDictionary[bankChannel].Add(new NameValuePair() { Name = CommonUtil.GetValue(di, "100003"), Value = bankCode });
				}
				// Only the ELRABEX channel's list is exposed. If the response holds no ELRABEX rows,
				// BankCodeCollection keeps its previous value, which is null on first load.
				if (this.SupportBankDictionary.ContainsKey(EnumBank.ELRABEX.GetValue()))
				{
					this.BankCodeCollection = this.SupportBankDictionary[EnumBank.ELRABEX.GetValue()];
				}
				
			}
			else
			{
				this.OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
		}
		public override void ResSmsSend(WfDataSet dataset)
		{
			base.ResSmsSend(dataset);
			if (dataset.ReturnCode == 0)
			{
				// Only the first row is read, so a successful reply is expected to hold at least
				// one row; a later successful send overwrites the earlier token.
				_smsToken = CommonUtil.GetValue(dataset.Value[0], "167773");
				this.OnProcessInfo?.Invoke(new string[] { "发送验证码已完成，请查收" });
			}
			else
			{
				this.OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
			// Re-enabled after success and failure alike, so the user can request another code.
			this.SmsEnabled = true;
		}
		public override void ResChangeBankAcctNo(WfDataSet dataset)
		{
			base.ResClientCashIn(dataset);
			if (dataset.ReturnCode == 0)
			{
				// Success raises the finish callback with an empty message array.
				this.OnProcessFinish?.Invoke( new string[] { });
			}
			else
			{
				this.OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
			// Re-enabled after either outcome, so a failed change can be corrected and submitted
			// again.
			this.SubmitEnabled = true;
		}
		public override void ResBankProvList(WfDataSet dataset)
		{
			base.ResBankProvList(dataset);
			if (dataset.ReturnCode == 0)
			{
				this.ProvCollection = new List<NameValuePair>();
				foreach (Dictionary<String, string> di in dataset.Value)
				{
					// The province text is used as both Name and Value, and that Value is what the
					// city request sends.
					this.ProvCollection.Add(new NameValuePair() { Name = CommonUtil.GetValue(di, "196611"), Value = CommonUtil.GetValue(di, "196611") });
				}
			}
			else
			{
				this.OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
		}
		public override void ResBankCityList(WfDataSet dataset)
		{
			base.ResBankCityList(dataset);
			if (dataset.ReturnCode == 0)
			{
				this.CityCollection = new List<NameValuePair>();
				foreach (Dictionary<String, string> di in dataset.Value)
				{
					// As with provinces, the city text serves as both Name and Value and is passed
					// on to the branch request.
					this.CityCollection.Add(new NameValuePair() { Name = CommonUtil.GetValue(di, "196612"), Value = CommonUtil.GetValue(di, "196612") });
				}
			}
			else
			{
				this.OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
		}

		public override void ResBankBranchList(WfDataSet dataset)
		{
			base.ResBankBranchList(dataset);
			if (dataset.ReturnCode == 0)
			{
				this.BranchCollection = new List<NameValuePair>();
				foreach (Dictionary<String, string> di in dataset.Value)
				{
					// The branch's Value, taken from key "100001", is what OnSubmit sends, while
					// Name comes from key "100002" for display.
					this.BranchCollection.Add(new NameValuePair() { Name = CommonUtil.GetValue(di, "100002"), Value = CommonUtil.GetValue(di, "100001") });
				}
			}
			else
			{
				this.OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
		}
	}
}
