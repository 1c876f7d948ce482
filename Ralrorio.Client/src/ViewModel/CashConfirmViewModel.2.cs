/*
 * Drives a form for moving cash in or out of an account, where the user first asks for an SMS code
 * and then submits the amount, the bank password and that code. DoGetSmsCode checks the bank,
 * amount and phone, sends the SMS request and disables SMS until ResSmsSend arrives. ResSmsSend
 * stores the returned token and re-enables SMS. DoSubmit checks the fields and that a token
 * exists, sends the cash-in or cash-out request according to BizCash, and disables submit until
 * the matching response handler re-enables it. Results reach the view only through the
 * OnProcessInfo, OnProcessError and OnProcessFinish callbacks.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using System;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel
{
    public class CashConfirmViewModel : CommonViewModel
    {
        private bool _submitEnabled;
        private String _smsVerifyCode;
        /// <summary>
        /// Token from the last successful SMS send. DoSubmit refuses to run while it is null or
        /// empty, and a later failed send leaves an earlier value in place.
        /// </summary>
        private String _smsToken;
        private String _occurBalance;
        private bool _smsEnabled;
        public String OccurBalance { set { _occurBalance = value; RaisePropertyChanged("OccurBalance"); } get { return _occurBalance; } }
        private String _bankChannel;
        private String _bankChannelName;

        public String BankChannel
        {
            set
            {
                _bankChannel = value;
                // Every assignment also refreshes the display name, so BankChannelName follows the
                // code without a separate set.
                BankChannelName = _bankChannel.ParseName<EnumBank>();
                RaisePropertyChanged("BankChannel");
            }
            get { return _bankChannel; }
        }

        public String BankChannelName
        {
            set { _bankChannelName = value; RaisePropertyChanged("BankChannelName"); }
            get { return _bankChannelName; }
        }
        /// <summary>
        /// Chooses which request DoSubmit sends. It raises no change notification.
        /// </summary>
        public EnumCashInOut BizCash { set; get; }

        /// <summary>
        /// Plain auto-property with no change notification, read only by DoSubmit.
        /// </summary>
        public String Password { set; get; }

        private String _mobileTel;

        public String MobileTel
        {
            get
            {
                return _mobileTel;
            }

            set
            {
                _mobileTel = value;
                RaisePropertyChanged("MobileTel");
            }
        }

        public String SmsVerifyCode
        {
            set { _smsVerifyCode = value; RaisePropertyChanged("SmsVerifyCode"); }
            get { return _smsVerifyCode; }
        }
        public ICommand OnSubmit
        {
            // Each read returns a new command wrapping DoSubmit. No CanExecute predicate is given;
            // SubmitEnabled is the flag that DoSubmit and the response handlers toggle instead.
            get { return new RelayCommand(() => { DoSubmit(); }); }
        }

        public bool SubmitEnabled
        {
            set { _submitEnabled = value; RaisePropertyChanged("SubmitEnabled"); }
            get { return _submitEnabled; }
        }
        public bool SmsEnabled
        {
            set { _smsEnabled = value; RaisePropertyChanged("SmsEnabled"); }
            get { return _smsEnabled; }
        }

        public ICommand GetSmsCode
        {
            get { return new RelayCommand(() => { DoGetSmsCode(); }); }
        }

        /// <summary>
        /// Unlike the cash handlers, this one does not filter by control token. On success, the
        /// InstitutionCode field of the first row becomes the token DoSubmit needs. SmsEnabled is
        /// restored whatever the outcome, so the user can ask again.
        /// </summary>
        public override void ResSmsSend(WfDataSet dataset)
        {
            base.ResSmsSend(dataset);
            if (dataset.ReturnCode == 0)
            {
                _smsToken = CommonUtil.GetValue(dataset.Value[0], "InstitutionCode");
                OnProcessInfo?.Invoke(new String[] { "短信验证码已发送" });
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            SmsEnabled = true;
        }

        public override void ResClientCashIn(WfDataSet dataset)
        {
            // Drops replies tagged for another instance. A reply with no token at all still falls
            // through and is handled.
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
            {
                return;
            }
            if (dataset.ReturnCode == 0)
            {
                OnProcessFinish?.Invoke(new string[] { });
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            // Re-enables submit after success or failure, undoing the lock set in DoSubmit.
            SubmitEnabled = true;
        }

        /// <summary>
        /// Same token filter and flow as ResClientCashIn, for the cash-out reply.
        /// </summary>
        public override void ResClientCashOut(WfDataSet dataset)
        {
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
            {
                return;
            }
            if (dataset.ReturnCode == 0)
            {
                OnProcessFinish?.Invoke(new string[] { });
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            SubmitEnabled = true;
        }

        public CashConfirmViewModel()
        {

            this.SubmitEnabled = true;
            this.SmsEnabled = true;
        }

        private void DoSubmit()
        {

            // Checks run in a fixed order and stop at the first failure, so each click raises at
            // most one error message.
            if (String.IsNullOrEmpty(OccurBalance))
            {
                OnProcessError?.Invoke(new string[] { "请填入金额!" });

                return;
            }
            if (String.IsNullOrEmpty(Password))
            {
                OnProcessError?.Invoke(new string[] { "请填入银行账户密码!" });
                return;
            }
            if (String.IsNullOrEmpty(SmsVerifyCode))
            {
                OnProcessError?.Invoke(new string[] { "请填入验证码!" });

                return;
            }
            // Blocks a submit made before a successful SMS send has produced a token.
            if (String.IsNullOrEmpty(_smsToken))
            {
                OnProcessError?.Invoke(new string[] { "请先获取短信验证码" });
                return;
            }

            if (BizCash == EnumCashInOut.In)
            {
                CoreComm.Instance().ReqClientCashIn(OccurBalance, Password, _smsToken, SmsVerifyCode, Identifier);
            }
            else if (EnumCashInOut.Out == BizCash)
            {
                CoreComm.Instance().ReqClientCashOut(OccurBalance, Password,"" ,_smsToken, SmsVerifyCode, Identifier);
            }

            // Stays false until ResClientCashIn or ResClientCashOut runs.
            SubmitEnabled = false;
        }

        private void DoGetSmsCode()
        {

            if (String.IsNullOrEmpty(BankChannel))
            {
                OnProcessError?.Invoke(new string[] { "请选择银行!" });

                return;
            }
            if (String.IsNullOrEmpty(OccurBalance))
            {
                OnProcessError?.Invoke(new string[] { "请填入金额!" });

                return;
            }
            if (String.IsNullOrEmpty(MobileTel))
            {
                OnProcessError?.Invoke(new string[] { "请输入银行预留手机号!" });
                return;
            }
            // Sends the bank, business type, phone and amount. SmsEnabled stays false until
            // ResSmsSend restores it.
            CoreComm.Instance().ReqSmsSend(BankChannel, EnumElrabexBankBizType.CanshInOut.GetValue(), MobileTel, OccurBalance, "");
            SmsEnabled = false;
        }
    }
}
