/*
 * Holds one trade account's name, number and display text as bindable properties, and each setter
 * raises PropertyChanged through MvvmLight's ViewModelBase so bound views refresh. SelectCommand
 * passes a chosen account string to the shared MessageCenter as a ChangeTradeAccount message.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Core;
using Ralrorio.Base.Common;

namespace Ralrorio.Client.ViewModel.Model
{ 
    public class AccountModel:ViewModelBase
    {
        private string _accountName;
        private string _accountNum;
        private string _accountShow;
        public AccountModel()
	    {
            
	    }


        public String AccountName
        {
            get { return _accountName; }
            set { _accountName = value; RaisePropertyChanged("AccountName"); }
        }
        public String AccountNum 
        {
            get { return _accountNum; }
            set { _accountNum = value; RaisePropertyChanged("AccountNum"); }
        }

        public string AccountShow
        {
            get { return _accountShow; }
            set { _accountShow = value; RaisePropertyChanged("AccountShow"); }
        }
        public ICommand SelectCommand
        {
            get
            {
                // The getter builds a new RelayCommand on every read. The string it forwards is
                // the parameter supplied when the command runs, not this model's own AccountNum or
                // AccountName.
                return new RelayCommand<string>((account) =>
                {
                    MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ChangeTradeAccount, account));//通知切换账号
                });
            }
        }
    }
}
