/*
 * A view model for changing a bank account number. The constructor asks for the supported bank
 * list; the user then picks a bank, province, city and branch. Each selection setter clears the
 * choices below it and sends a request through CoreComm, and the matching Res* override fills the
 * next list when the reply arrives. OnGetSmsCode asks for an SMS code, and its reply stores a
 * token that OnSend later sends along with the account data. SmsEnabled and SubmitEnabled are
 * switched off when a request goes out and back on when its reply is handled, whether it succeeded
 * or failed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.ViewModel {
	public class ModifyBankAcctNoViewModel : CommonViewModel {
		#region  Fields
		/// <summary>
		/// The channel is the first argument of every province, city, branch, SMS and change
		/// request this class sends.
		/// </summary>
		private string _bankChannel;
		private NameValuePair _bankCode;
		private string _bankChannelName;
		private string _bankAcctNo;
		private string _mobileTel;
		private string _smsVerifyCode;
		/// <summary>
		/// Taken from the first row of a successful SMS reply and passed to ReqChangeBankAcctNo. It
		/// stays null until such a reply arrives.
		/// </summary>
		private string _smsToken;
		private bool _submitEnabled;
		private bool _smsEnabled;
		private List<NameValuePair> _bankCodeCollection;
		private List<NameValuePair> _provCollection;
		private NameValuePair _provSelected;
		private List<NameValuePair> _cityCollection;
		private NameValuePair _citySelected;
		private List<NameValuePair> _branchCollection;
		private NameValuePair _branchSelected;
		#endregion

		#region  Properties
		public string BankChannel {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _bankChannel; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_bankChannel = value;
				// Setting the channel also refreshes BankChannelName, so the display name never
				// has to be assigned separately.
				BankChannelName = _bankChannel.ParseName<EnumBank>();
				RaisePropertyChanged("BankChannel");
			}
		}

		public string BankChannelName {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _bankChannelName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_bankChannelName = value;
				RaisePropertyChanged("BankChannelName");
			}
		}

		public NameValuePair BankCode {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _bankCode; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_bankCode = value;
				// A null bank clears the province, which clears the city, then the branch. Each
				// selection is cleared before its own list. A non-null bank clears the same way,
				// then sends a request, and ProvCollection is replaced later when ResBankProvList arrives.
				if (_bankCode == null) {
					ProvSelected = null;
					ProvCollection = null;
				} else {
					ProvSelected = null;
					ProvCollection = null;
					// The province request is keyed on BankChannel, not on the chosen bank, so
					// BankChannel needs to be set before BankCode for the request to carry a
					// channel.
					CoreComm.Instance().ReqBankProvList(BankChannel, "");
				}
				RaisePropertyChanged("BankCode");
			}
		}

		public string BankAcctNo {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _bankAcctNo; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_bankAcctNo = value;
				RaisePropertyChanged("BankAcctNo");
			}
		}

		public string MobileTel {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _mobileTel; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_mobileTel = value;
				RaisePropertyChanged("MobileTel");
			}
		}

		public string SmsVerifyCode {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _smsVerifyCode; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_smsVerifyCode = value;
				RaisePropertyChanged("SmsVerifyCode");
			}
		}

		public bool SubmitEnabled {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _submitEnabled; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_submitEnabled = value;
				RaisePropertyChanged("SubmitEnabled");
			}
		}

		public bool SmsEnabled {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _smsEnabled; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_smsEnabled = value;
				RaisePropertyChanged("SmsEnabled");
			}
		}

		public List<NameValuePair> BankCodeCollection {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _bankCodeCollection; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_bankCodeCollection = value;
				RaisePropertyChanged("BankCodeCollection");
			}
		}

		public List<NameValuePair> ProvCollection {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _provCollection; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_provCollection = value;
				RaisePropertyChanged("ProvCollection");
			}
		}

		public NameValuePair ProvSelected {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _provSelected; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_provSelected = value;
				// Clearing CitySelected first runs its setter, which clears the branch too, so one
				// null province resets the whole cascade below it.
				if (_provSelected == null) {
					CitySelected = null;
					CityCollection = null;
				} else {
					CitySelected = null;
					CityCollection = null;
					// The city list is requested for the chosen province's Value and replaces
					// CityCollection when ResBankCityList runs.
					CoreComm.Instance().ReqBankCityList(BankChannel, ProvSelected.Value, "");
				}
				RaisePropertyChanged("ProvSelected");
			}
		}

		public List<NameValuePair> CityCollection {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _cityCollection; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_cityCollection = value;
				RaisePropertyChanged("CityCollection");
			}
		}

		public NameValuePair CitySelected {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _citySelected; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_citySelected = value;
				if (_citySelected == null) {
					BranchSelected = null;
					BranchCollection = null;
				} else {
					// This needs ProvSelected and BankCode to be non-null, because their members
					// are read directly. The bank's Name is sent here, not its Value. The branch
					// list is not cleared first; it is replaced when ResBankBranchList arrives.
					CoreComm.Instance().ReqBankBranchList(BankChannel, ProvSelected.Value, CitySelected.Value, BankCode.Name, "");
				}
				RaisePropertyChanged("CitySelected");
			}
		}

		public List<NameValuePair> BranchCollection {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _branchCollection; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_branchCollection = value;
				RaisePropertyChanged("BranchCollection");
			}
		}

		public NameValuePair BranchSelected {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _branchSelected; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { 
				_branchSelected = value;
				RaisePropertyChanged("BranchSelected");
			}
		}

		/// <summary>
		/// Maps each channel value to its banks, with Name holding the bank name and Value the bank
		/// code. It is rebuilt on every successful support-bank reply.
		/// </summary>
		Dictionary<string, List<NameValuePair>> SupportBankDictionary { get; set; }
		#endregion

		#region  Commands
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModifyBankAcctNoViewModel() {
			// The dictionary is created before the first request goes out, because the reply
			// handler clears it and adds to it.
			SupportBankDictionary = new Dictionary<string, List<NameValuePair>>();
			SubmitEnabled = true;
			SmsEnabled = true;
			// This sends the request at once; BankCodeCollection is filled later, in
			// ResSupportBankList.
			GetSupportBankList.Execute(null);
		}
		/// <summary>
		/// Each get returns a new RelayCommand with no CanExecute predicate, so the commands are
		/// always executable. SubmitEnabled and SmsEnabled are the only gates this class exposes.
		/// </summary>
		public ICommand GetSupportBankList{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new RelayCommand(() => CoreComm.Instance().ReqSupportBankList("", "")); }
		}

		public ICommand OnSubmit {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new RelayCommand(OnSend); }
		}

		public ICommand GetSmsCode {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new RelayCommand(OnGetSmsCode); }
		}
		#endregion

		#region  Response
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResSupportBankList (WfDataSet dataset) {
			base.ResSupportBankList(dataset);
			if (dataset.ReturnCode == 0) {
				SupportBankDictionary.Clear();
				// Rows are grouped by channel, and the first row seen for a channel creates its
				// list. For example, rows (A,X), (A,Y), (B,Z) give A:[X,Y] and B:[Z].
				foreach (var dic in dataset.Value) {
					var bankCode = dic.GetValue("BankCode");
					var bankChannel = dic.GetValue("BankChannel");
					if (!SupportBankDictionary.ContainsKey(bankChannel)) {
						SupportBankDictionary[bankChannel] = new List<NameValuePair>();
						var enumBank = new NameValuePair { Name = bankChannel.ParseName<EnumBank>(), Value = bankChannel };
					}
					SupportBankDictionary[bankChannel].Add(new NameValuePair { Name = dic.GetValue("BankName"), Value = bankCode });
				}
				// Only the ELRABEX channel's banks are offered. If the response has no ELRABEX rows,
				// BankCodeCollection keeps its previous value.
				if (SupportBankDictionary.ContainsKey(EnumBank.ELRABEX.GetValue())) {
					BankCodeCollection = SupportBankDictionary[EnumBank.ELRABEX.GetValue()];
				}
			} else {
				OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResSmsSend (WfDataSet dataset) {
			base.ResSmsSend(dataset);
			if (dataset.ReturnCode == 0) {
				// Only the first row is read, so a successful reply with no rows would fail on
				// this index.
				_smsToken = dataset.Value[0].GetValue("SmsToken");
				OnProcessInfo?.Invoke(new string[] {"已发送短信验证码"});
			} else {
				OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
			// Re-enabled after both success and failure, so the user can ask for a code again.
			SmsEnabled = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResChangeBankAcctNo (WfDataSet dataset) {
			base.ResClientCashIn(dataset);
			if (dataset.ReturnCode == 0) {
				// An empty array signals completion; no message is passed on success.
				OnProcessFinish?.Invoke(new string[0]);
			} else {
				OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
			// Restored whatever the outcome, which undoes the false set in OnSend.
			SubmitEnabled = true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResBankProvList (WfDataSet dataset) {
			base.ResBankProvList(dataset);
			if (dataset.ReturnCode == 0) {
				// The new list is assigned before it is filled, so the change notification fires
				// once, for an empty list, and the rows are added afterwards without further
				// notification. Name and Value both hold the province text.
				ProvCollection = new List<NameValuePair>();
				foreach (var d in dataset.Value) {

					ProvCollection.Add(new NameValuePair() {
						Name = d.GetValue("BankProvince"),
						Value = d.GetValue("BankProvince")
					});
				}
			} else {
				OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResBankCityList (WfDataSet dataset) {
			base.ResBankCityList(dataset);
			if (dataset.ReturnCode == 0) {
				// Same pattern as the province list: it is assigned empty and then filled, with
				// the city text as both Name and Value.
				CityCollection = new List<NameValuePair>();
				foreach (var d in dataset.Value) {
					CityCollection.Add(new NameValuePair() {
						Name = d.GetValue("BankCity"),
						Value = d.GetValue("BankCity")
					});
				}
			} else {
				OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResBankBranchList (WfDataSet dataset) {
			base.ResBankBranchList(dataset);
			if (dataset.ReturnCode == 0) {
				// Value holds the branch code, which OnSend sends as the branch argument.
				BranchCollection = new List<NameValuePair>();
				foreach (var d in dataset.Value) {

					BranchCollection.Add(new NameValuePair() {
						Name = d.GetValue("SubBankName"),
						Value = d.GetValue("SubBankCode")
					});
				}
			} else {
				OnProcessError?.Invoke(new string[] {dataset.ErrorInfo});
			}
		}
		#endregion

		#region  Methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSend () {
			// Checks run in a fixed order, and only the first missing field is reported before
			// returning, so one attempt shows one message.
			if (String.IsNullOrEmpty(BankChannel)) {
				OnProcessError?.Invoke(new string[] {"请选择银行"});
				return;
			}
			if (BankCode == null) {
				OnProcessError?.Invoke(new string[] {"请选择开户行"});
				return;
			}
			if (BranchSelected == null) {
				OnProcessError?.Invoke(new string[] {"请选择支行"});
				return;
			}
			if (String.IsNullOrEmpty(MobileTel)) {
				OnProcessError?.Invoke(new string[] {"请输入银行预留手机号"});
				return;
			}
			if (String.IsNullOrEmpty(BankAcctNo)) {
				OnProcessError?.Invoke(new string[] { "请输入银行账号" });
				return;
			}
			if (String.IsNullOrEmpty(SmsVerifyCode)) {
				OnProcessError?.Invoke(new string[] { "请输入短信验证码" });
				return;
			}
			// The code the user typed is sent together with the token from ResSmsSend. Submitting
			// before any successful SMS reply sends a null token.
			CoreComm.Instance().ReqChangeBankAcctNo(BankChannel, BankCode.Value, BankAcctNo, MobileTel, _smsToken,
				SmsVerifyCode, BranchSelected.Value, "");
			// Disabled only after the request is sent, so a failed validation above leaves the
			// button enabled.
			SubmitEnabled = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGetSmsCode () {
			if (BankChannel == null) {
				OnProcessError?.Invoke(new string[] { "请选择银行" });
				return;
			}
			if (String.IsNullOrEmpty(MobileTel)) {
				OnProcessError?.Invoke(new string[] { "请输入银行预留手机号" });
				return;
			}
			// The business type value marks the code as being for an account or customer-info
			// change. SmsEnabled stays false until ResSmsSend runs.
			CoreComm.Instance().ReqSmsSend(BankChannel, EnumElrabexBankBizType.ChangeAccountOrCustomerInfo.GetValue(), MobileTel, "", "");
			SmsEnabled = false;
		}
		#endregion
	}
}
