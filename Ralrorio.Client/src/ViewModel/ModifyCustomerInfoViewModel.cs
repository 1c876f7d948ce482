/*
 * A view model for changing a customer's bank details: the user enters a bank, an account number
 * and optionally a new reserved mobile number, asks for SMS codes, then submits. GetSmsCode and
 * GetSmsCodeNew check their inputs, call CoreComm.ReqSmsSend with a control token string, and
 * disable their own button. ResSmsSend then stores the returned smsToken in the private field
 * matching that control token and turns both SMS buttons back on. OnSubmit sends every field,
 * including those stored tokens, through ReqChangeCustomerInfo and disables itself.
 * ResChangeCustomerInfo turns submit back on.
 */
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Base.Util;
using System.Collections.Generic;
using System.Windows.Input;
using Ralrorio.Base.Common;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Client.ViewModel.Base;
using System;

namespace Ralrorio.Client.ViewModel
{
    public class ModifyCustomerInfoViewModel : CommonViewModel
    {
        private bool _submitEnabled;
        private string _smsVerifyCode;
        /// <summary>
        /// Token for the SMS sent to the new mobile number. It is set only in ResSmsSend and read
        /// only by OnSubmit, so it stays null until a reply for CtrlSmsTokenNew arrives.
        /// </summary>
        private string _smsTokenNew;
        /// <summary>
        /// Token for the SMS sent to the old mobile number, filled the same way from CtrlSmsToken
        /// replies.
        /// </summary>
        private string _smsToken;
        private bool _smsEnabled;
        private string _bankChannel;
        private string _bankChannelName;
        private string _bankAcctNo;
        private string _mobileTel;
        private string _mobileTelNew;
        private string _smsVerifyCodeNew;
        private bool _smsNewEnabled;
        private bool _showOldMobile;

        public string BankChannel
        {
            get { return _bankChannel; }
            // Every assignment recomputes BankChannelName from the code via ParseName<EnumBank>.
            // So the display name's change notification is raised before the one for BankChannel.
            set { _bankChannel = value; BankChannelName = _bankChannel.ParseName<EnumBank>(); RaisePropertyChanged(() => BankChannel); }

        }

        public string BankChannelName
        {
            get { return _bankChannelName; }
            set { _bankChannelName = value; RaisePropertyChanged(() => BankChannelName); }

        }
        public string BankAcctNo
        {
            get { return _bankAcctNo; }
            set { _bankAcctNo = value; RaisePropertyChanged(() => BankAcctNo); }

        }

        public string MobileTelNew
        {
            get { return _mobileTelNew; }
            set { _mobileTelNew = value; RaisePropertyChanged(() => MobileTelNew); }
        }

        public string SmsVerifyCodeNew
        {
            get { return _smsVerifyCodeNew; }
            set { _smsVerifyCodeNew = value; RaisePropertyChanged(() => SmsVerifyCodeNew); }
        }

        public bool SmsNewEnabled
        {
            get { return _smsNewEnabled; }
            set { _smsNewEnabled = value; RaisePropertyChanged(() => SmsNewEnabled); }
        }

        public string MobileTel
        {
            get { return _mobileTel; }
            set { _mobileTel = value; RaisePropertyChanged(() => MobileTel); }

        }

        public bool ShowOldMobile
        {
            get { return _showOldMobile; }
            set { _showOldMobile = value; RaisePropertyChanged(() => ShowOldMobile); }
        }

        public string SmsVerifyCode
        {
            get { return _smsVerifyCode; }
            set { _smsVerifyCode = value; RaisePropertyChanged(() => SmsVerifyCode); }
        }

        public bool SubmitEnabled
        {
            get { return _submitEnabled; }
            set { _submitEnabled = value; RaisePropertyChanged(() => SubmitEnabled); }
        }

        public bool SmsEnabled
        {
            get { return _smsEnabled; }
            set { _smsEnabled = value; RaisePropertyChanged(() => SmsEnabled); }
        }

        public ModifyCustomerInfoViewModel()
        {
            //初始状态
            SubmitEnabled = true;
            // All three buttons start enabled. Each is turned off when its request goes out and on
            // again when the matching reply handler runs.
            SmsEnabled = true; SmsNewEnabled = true;

        }

        #region 按钮事件

        public ICommand OnSubmit
        {
            // Each read of the property builds a new RelayCommand with no CanExecute. Button
            // availability comes only from the SubmitEnabled flag.
            get { return new RelayCommand(() =>
            {
                if (string.IsNullOrEmpty(BankChannel))
                {
                    OnProcessError?.Invoke("请选择银行");
                    return;
                }
                if (string.IsNullOrEmpty(BankAcctNo))
                {
                    OnProcessError?.Invoke("请录入银行账号");
                    return;
                }

                // Only bank and account are checked. The new mobile, both codes and both tokens go
                // out as they are, null or empty included, so the server decides whether they are
                // needed.
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    {"bankChannel", BankChannel},
                    {"bankAcctNo", BankAcctNo},
                    {"mobileTelNew", MobileTelNew},
                    {"smsTokenNew", _smsTokenNew},
                    {"smsVerifyCodeNew", SmsVerifyCodeNew},
                    {"smsToken", _smsToken},
                    {"smsVerifyCode", SmsVerifyCode}
                };
                CoreComm.Instance().ReqChangeCustomerInfo(param, "");

                // Submit stays disabled until ResChangeCustomerInfo runs, which blocks a second
                // request while one is pending.
                SubmitEnabled = false;
            });
            }
        }

        public ICommand GetSmsCodeNew
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (string.IsNullOrEmpty(BankChannel))
                    {
                        OnProcessError?.Invoke("请选择银行");
                        return;
                    }

                    if (string.IsNullOrEmpty(MobileTelNew))
                    {
                        OnProcessError?.Invoke("请录入需要变更的银行预留手机号");
                        return;
                    }

                    // The last argument is the control token. ResSmsSend compares the reply's
                    // CtrlToken with this exact string to route the token into _smsTokenNew, so
                    // both strings must stay identical.
                    CoreComm.Instance().ReqSmsSend(BankChannel, EnumElrabexBankBizType.ChangeAccountOrCustomerInfo.GetValue(), MobileTelNew, "", "CtrlSmsTokenNew");
                    SmsNewEnabled = false;
                });
            }
        }

        public ICommand GetSmsCode
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (string.IsNullOrEmpty(BankChannel))
                    {
                        OnProcessError?.Invoke("请选择银行");
                        return;
                    }
                    if (string.IsNullOrEmpty(MobileTel))
                    {
                        OnProcessError?.Invoke("请录入预留银行手机号");
                        return;
                    }

                    // Same request as GetSmsCodeNew, but for the old number, tagged "CtrlSmsToken"
                    // so the reply lands in _smsToken.
                    CoreComm.Instance().ReqSmsSend(BankChannel, EnumElrabexBankBizType.ChangeAccountOrCustomerInfo.GetValue(), MobileTel, "", "CtrlSmsToken");
                    SmsEnabled = false;
                });
            }
        }
        #endregion

        #region 页面事件

        public override void ResSmsSend(WfDataSet dataset)
        {
            base.ResSmsSend(dataset);
            // A ReturnCode of 0 is success. Any other value shows the server's ErrorInfo.
            if (dataset.ReturnCode == 0)
            {
                // With no Token on the reply, nothing is stored but the "sent" message still
                // shows. A CtrlToken matching neither string is ignored the same way.
                if (dataset.Token != null)
                {
                    if (dataset.Token.CtrlToken.Equals("CtrlSmsTokenNew"))
                    {
                        // Only the first row of Value is read for the smsToken field.
                        _smsTokenNew = dataset.Value[0].GetValue("smsToken");
                    }
                    else if (dataset.Token.CtrlToken.Equals("CtrlSmsToken"))
                    {
                        _smsToken = dataset.Value[0].GetValue("smsToken");
                    }
                }
                OnProcessInfo?.Invoke("短信已发送");
            }
            else
            {
                OnProcessError?.Invoke(dataset.ErrorInfo);
            }
            // Both flags are set back on whichever request replied. A reply to one SMS request
            // therefore also turns the other button on, even if that request is still pending.
            SmsEnabled = true;
            SmsNewEnabled = true;
        }

        public override void ResChangeCustomerInfo(WfDataSet dataset)
        {
            base.ResClientCashIn(dataset);
            if (dataset.ReturnCode == 0)
            {
                OnProcessFinish?.Invoke();
            }
            else
            {
                OnProcessError?.Invoke(dataset.ErrorInfo);
            }
            // Re-enabled after both success and failure, so the user can resubmit after an error.
            SubmitEnabled = true;
        }

        #endregion
    }
}
