/*
 * A view model for confirming a cash transfer in or out of the account, which needs an SMS code
 * before it will submit. GetSmsCode checks the bank channel, amount and phone number, sends an SMS
 * request and disables its button. ResSmsSend stores the TOKEN_ID from a successful reply and
 * enables the button again. OnSubmit checks the amount, password, SMS code and stored token, then
 * sends a cash-in or cash-out request tagged with Identifier and disables submit. ResClientCashIn
 * and ResClientCashOut skip replies tagged for another view model, report success or the error
 * text, and enable submit again.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Base.Common;
using Ralrorio.Expression.Controls;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Client.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.ViewModel
{
    public class CashConfirmViewModel : CommonViewModel
    {
        /// <summary>
        /// Cleared once a cash request is sent and set again by either cash response, so a second
        /// submit waits for the reply.
        /// </summary>
        private bool _submitEnabled;
        private string _smsVerifyCode;
        /// <summary>
        /// Set only from TOKEN_ID in a successful SMS response, and OnSubmit refuses to run while
        /// it is empty; no code here clears it afterwards.
        /// </summary>
        private string _smsToken;
        /// <summary>
        /// Kept as the text the user typed and passed unchanged to both the SMS and cash requests;
        /// only emptiness is checked.
        /// </summary>
        private string _occurBalance;
        private bool _smsEnabled;
        private string _bankChannel;
        private string _bankChannelName;
        private string _mobileTel;
        /// <summary>
        /// 出入金 - >单位：(元)
        /// </summary>
        public string OccurBalance
        {
            get { return _occurBalance; }
            set
            {
                _occurBalance = value;
                RaisePropertyChanged("OccurBalance");
            }
        }
        /// <summary>
        /// 通路标记
        /// </summary>
        public string BankChannel
        {
            get { return _bankChannel; }
            set
            {
                _bankChannel = value;
                // Setting the code also refreshes BankChannelName through ParseName<EnumBank>, and
                // that name's change notification is raised before BankChannel's own.
                BankChannelName = _bankChannel.ParseName<EnumBank>();
                RaisePropertyChanged("BankChannel");
            }
        }
        /// <summary>
        /// 通路名称
        /// </summary>
        public string BankChannelName
        {
            get { return _bankChannelName; }
            set
            {
                _bankChannelName = value;
                RaisePropertyChanged("BankChannelName");
            }
        }
        /// <summary>
        /// 出入金 方向
        /// </summary>
        public EnumCashInOut BizCash
        {
            // Has no change notification; its value only decides which request OnSubmit sends.
            get;
            set;
        }
        /// <summary>
        /// 资金密码
        /// </summary>
        public string Password
        {
            get;
            set;
        }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobileTel
        {
            set
            {
                _mobileTel = value;
                RaisePropertyChanged("MobileTel");
            }
            get { return _mobileTel; }
        }
        public string SmsVerifyCode
        {
            get { return _smsVerifyCode; }
            set
            {
                _smsVerifyCode = value;
                RaisePropertyChanged("SmsVerifyCode");
            }
        }
        public bool SubmitEnabled
        {
            set
            {
                _submitEnabled = value;
                RaisePropertyChanged("SubmitEnabled");
            }
            get { return _submitEnabled; }
        }
        public bool SmsEnabled
        {
            set
            {
                _smsEnabled = value;
                RaisePropertyChanged("SmsEnabled");
            }
            get { return _smsEnabled; }
        }
        /// <summary>
        /// Both buttons start enabled; each is turned off only while its request is waiting for a
        /// reply.
        /// </summary>
        public CashConfirmViewModel()
        {
            SubmitEnabled = true;
            SmsEnabled = true;
        }
        #region 按钮事件
        /// <summary>
        /// 确定
        /// </summary>
        public ICommand OnSubmit
        {
            get
            {
                // A new RelayCommand is built on every get and has no can-execute predicate, so
                // the pending state is tracked through SubmitEnabled.
                return new RelayCommand(() =>
                {
                    // Checks run in order and the first failure reports a single message and
                    // stops; with both amount and password empty, only the amount message appears.
                    if (String.IsNullOrEmpty(OccurBalance))
                    {
                        OnProcessError?.Invoke(new string[] { "出入金金额不能为空" });
                        return;
                    }
                    if (String.IsNullOrEmpty(Password))
                    {
                        OnProcessError?.Invoke(new string[] { "资金密码不能为空" });
                        return;
                    }
                    if (String.IsNullOrEmpty(SmsVerifyCode))
                    {
                        OnProcessError?.Invoke(new string[] { "短信验证码不能为空" });
                        return;
                    }
                    // The token check comes after the field checks, so a complete form still needs
                    // a successful ResSmsSend first.
                    if (string.IsNullOrEmpty(_smsToken))
                    {
                        OnProcessError?.Invoke(new string[] { "请先获取短信验证码" });
                        return;
                    }
                    // The two calls take their arguments in different positions: cash-in has two
                    // empty strings after the SMS code, while cash-out has one empty string
                    // between the password and the token.
                    if (EnumCashInOut.In == BizCash)  //入金
                    {
                        CoreComm.Instance().ReqClientCashIn(OccurBalance,
                      Password, _smsToken, SmsVerifyCode,
                      "","", Identifier);
                    }
                    else if (EnumCashInOut.Out == BizCash)
                    {
                        CoreComm.Instance().ReqClientCashOut(OccurBalance,
                     Password, "", _smsToken, SmsVerifyCode,
                     Identifier);
                    }
                    // Re-enabled by ResClientCashIn or ResClientCashOut once a reply carrying this
                    // Identifier, or no token, arrives.
                    SubmitEnabled = false;
                });
            }
        }
        /// <summary>
        /// 获取短信验证码
        /// </summary>
        public ICommand GetSmsCode
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        // Checked in order channel, amount, phone; only the first missing value is
                        // reported.
                        if (String.IsNullOrEmpty(BankChannel))
                        {
                            OnProcessError?.Invoke(new string[] { "请选择一种银行通路" });
                            return;
                        }
                        if (string.IsNullOrEmpty(OccurBalance))
                        {
                            OnProcessError?.Invoke(new string[] { "出入金金额不能为空" });
                            return;
                        }
                        if (String.IsNullOrEmpty(MobileTel))
                        {
                            OnProcessError?.Invoke(new string[] { "手机号码不能为空" });
                            return;
                        }
                        // The empty last argument and the CanshInOut biz-type value go with the
                        // channel, phone and amount; SmsEnabled stays false until ResSmsSend runs.
                        CoreComm.Instance().ReqSmsSend(BankChannel,
                          EnumElrabexBankBizType.CanshInOut.GetValue(), MobileTel, OccurBalance, "");
                        SmsEnabled = false;
                    });
            }
        }

        #endregion
        #region 响应
        /// <summary>
        /// 获取短信验证码
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSmsSend(WfDataSet dataset)
        {
            // The base handling runs first, then the token is taken from the first row of the
            // reply.
            base.ResSmsSend(dataset);
            if (dataset.ReturnCode == 0)
            {
                //取出短信token 
                _smsToken = CommonUtil.GetValue(dataset.Value[0],
                    "TOKEN_ID");
                OnProcessInfo?.Invoke(new string[] {"短信已发送至你的手机，请注意查收"});
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            // Restored on success and on error, so the user can ask for another code either way.
            SmsEnabled = true;
        }
        public override void ResClientCashIn(WfDataSet dataset)
        {
            // A reply with no Token is processed; one whose CtrlToken differs from Identifier is
            // dropped and leaves SubmitEnabled unchanged.
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
            {
                return;
            }
            if (dataset.ReturnCode == 0)
            {
                OnProcessFinish?.Invoke(new string[0]);
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            SubmitEnabled = true;
        }
        public override void ResClientCashOut(WfDataSet dataset)
        {
            // The same filter as the cash-in reply, so only this view model's request re-enables
            // submit.
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
            {
                return;
            }
            if (dataset.ReturnCode == 0)
            {
                OnProcessFinish?.Invoke(new string[0]);
            }
            else
            {
                OnProcessError?.Invoke(new string[] { dataset.ErrorInfo });
            }
            SubmitEnabled = true;
        }


        #endregion

    }
}
