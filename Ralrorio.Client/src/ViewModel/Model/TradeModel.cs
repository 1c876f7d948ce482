/*
 * Holds the row and summary objects that a trading client's WPF views bind to: pick-up application
 * query rows, position detail rows, selectable trade accounts, and an asset summary. Each property
 * keeps its value in a private backing field and, on set, raises PropertyChanged through MVVM
 * Light's ViewModelBase so bound controls re-read it. Nearly every value is kept as a display
 * string, so nothing here parses, formats or checks numbers or dates. AccountModel hands a chosen
 * account string to the message center instead of acting on it itself. AssetSpModel is the only
 * type that fills itself, copying six entries from a string dictionary in its constructor.
 */
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using Ralrorio.Base.Core;
using Ralrorio.Comm;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// One row of a pick-up application query result, shown as a list entry; every field except
    /// Index and OperationVisible is a plain string copied in by whoever builds the row.
    /// </summary>
    public class PickUpApplyQueryModel : ViewModelBase
    {
        /// <summary>
        /// Row position within its list; nothing here assigns it, so the code that fills the list
        /// is responsible for numbering rows.
        /// </summary>
        private int _index;
        public int Index
        {
            // NoInlining stops the JIT from inlining this accessor; every getter and setter in
            // this file carries the same attribute, so a new property should follow the pattern.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _index; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is written before the notification is raised, so a handler reading
                // Index during the event sees the new value.
                _index = value;
                // The string must match the property name exactly, or WPF bindings listening for
                // "Index" never refresh; the setter raises the event on every assignment, even
                // when the value is unchanged.
                RaisePropertyChanged("Index");
            }
        }

        /// <summary>
        /// Identifier of the application, kept as text, so any comparison with it is a string
        /// comparison rather than a numeric one.
        /// </summary>
        private string _takeApplyId;
        public string TakeApplyId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _takeApplyId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _takeApplyId = value;
                RaisePropertyChanged("TakeApplyId");
            }
        }

        /// <summary>
        /// Held as an unparsed string, so sorting rows by this value orders them as text, not by
        /// calendar date.
        /// </summary>
        private string _initDate;
        public string InitDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _initDate; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _initDate = value;
                RaisePropertyChanged("InitDate");
            }
        }

        /// <summary>
        /// Code and name are set independently; nothing keeps StockCode and StockName consistent
        /// with each other.
        /// </summary>
        private string _stockCode;
        public string StockCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _stockCode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _stockCode = value;
                RaisePropertyChanged("StockCode");
            }
        }

        private string _stockName;
        public string StockName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _stockName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _stockName = value;
                RaisePropertyChanged("StockName");
            }
        }

        /// <summary>
        /// Stored as text like the other identifiers; nothing here checks it against the logged-in
        /// account.
        /// </summary>
        private string _clientId;
        public string ClientId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _clientId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _clientId = value;
                RaisePropertyChanged("ClientId");
            }
        }

        /// <summary>
        /// Free text received as is; no set of allowed values is enforced in this class.
        /// </summary>
        private string _takeWay;
        public string TakeWay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _takeWay; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _takeWay = value;
                RaisePropertyChanged("TakeWay");
            }
        }

        /// <summary>
        /// Contacts, ContactsMobile, ContactsAddress and ContactsZipcode together hold the contact
        /// details attached to the application, each notified separately when changed.
        /// </summary>
        private string _contacts;
        public string Contacts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _contacts; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _contacts = value;
                RaisePropertyChanged("Contacts");
            }
        }


        /// <summary>
        /// Kept as a string, so leading zeros or separators in the number stay intact for display.
        /// </summary>
        private string _contactsMobile;
        public string ContactsMobile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _contactsMobile; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _contactsMobile = value;
                RaisePropertyChanged("ContactsMobile");
            }
        }

        private string _contactsAddress;
        public string ContactsAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _contactsAddress; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _contactsAddress = value;
                RaisePropertyChanged("ContactsAddress");
            }
        }

        /// <summary>
        /// Not validated for length or format; any string, including null, is accepted and shown.
        /// </summary>
        private string _contactsZipcode;
        public string ContactsZipcode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _contactsZipcode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _contactsZipcode = value;
                RaisePropertyChanged("ContactsZipcode");
            }
        }

        /// <summary>
        /// Quantities and costs below are strings, so a caller that adds or compares them has to
        /// parse them first, and an empty or non-numeric value will fail that parse, not this
        /// setter.
        /// </summary>
        private string _takeAmount;
        public string TakeAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _takeAmount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _takeAmount = value;
                RaisePropertyChanged("TakeAmount");
            }
        }
        /// <summary>
        /// TakeFare0 and TakeExpCost are separate cost fields with no relationship enforced between
        /// them or with TakeAmount.
        /// </summary>
        private string _takeFare0;
        public string TakeFare0
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _takeFare0; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _takeFare0 = value;
                RaisePropertyChanged("TakeFare0");
            }
        }
        private string _takeExpCost;
        public string TakeExpCost
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _takeExpCost; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _takeExpCost = value;
                RaisePropertyChanged("TakeExpCost");
            }
        }

        /// <summary>
        /// Status is shown as received; no state transitions are checked here.
        /// </summary>
        private string _takeStatus;
        public string TakeStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _takeStatus; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _takeStatus = value;
                RaisePropertyChanged("TakeStatus");
            }
        }

        /// <summary>
        /// Application timestamp as text, in whatever format the source supplied.
        /// </summary>
        private string _applyDttm;
        public string ApplyDttm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _applyDttm; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _applyDttm = value;
                RaisePropertyChanged("ApplyDttm");
            }
        }

        /// <summary>
        /// Optional note; null and empty strings pass straight through to the view.
        /// </summary>
        private string _remark;
        public string Remark
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _remark; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _remark = value;
                RaisePropertyChanged("Remark");
            }
        }

        /// <summary>
        /// The only flag on this row; a view can bind to it to show or hide per-row actions, and it
        /// starts as false until explicitly set.
        /// </summary>
        private bool _operationVisible;
        public bool OperationVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _operationVisible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _operationVisible = value;
                RaisePropertyChanged("OperationVisible");
            }
        }
    }

    /// <summary>
    /// One row of a position detail list, with the same notify-on-set pattern as the pick-up rows;
    /// all amounts, prices and values are strings, so no figure here is computed from the others.
    /// </summary>
    public class PositionDetailModel : ViewModelBase
    {

        /// <summary>
        /// Row position in the list, assigned by the code that fills it.
        /// </summary>
        private int _index;
        public int Index
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _index; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _index = value;
                RaisePropertyChanged("Index");
            }
        }

        /// <summary>
        /// Detail identifier for the row, kept as text.
        /// </summary>
        private string _csDtlId;
        public string CsDtlId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _csDtlId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _csDtlId = value;
                RaisePropertyChanged("CsDtlId");
            }
        }

        private string _stockCode;
        public string StockCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _stockCode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _stockCode = value;
                RaisePropertyChanged("StockCode");
            }
        }

        private string _stockName;
        public string StockName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _stockName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _stockName = value;
                RaisePropertyChanged("StockName");
            }
        }


        /// <summary>
        /// BusinessPrice and BusinessAmount are separate strings; a product such as price 10.5
        /// times amount 200 is never calculated here and must come in already formatted.
        /// </summary>
        private string _businessPrice;
        public string BusinessPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _businessPrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _businessPrice = value;
                RaisePropertyChanged("BusinessPrice");
            }
        }


        private string _businessAmount;
        public string BusinessAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _businessAmount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _businessAmount = value;
                RaisePropertyChanged("BusinessAmount");
            }
        }


        /// <summary>
        /// Begin, current, enable, fetch and frozen amounts are independent; for example
        /// CurrentAmount is not checked to equal EnableAmount plus FrozenAmount.
        /// </summary>
        private string _beginAmount;
        public string BeginAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _beginAmount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _beginAmount = value;
                RaisePropertyChanged("BeginAmount");
            }
        }


        private string _currentAmount;
        public string CurrentAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _currentAmount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _currentAmount = value;
                RaisePropertyChanged("CurrentAmount");
            }
        }


        private string _enableAmount;
        public string EnableAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _enableAmount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _enableAmount = value;
                RaisePropertyChanged("EnableAmount");
            }
        }


        private string _fetchAmount;
        public string FetchAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fetchAmount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _fetchAmount = value;
                RaisePropertyChanged("FetchAmount");
            }
        }


        private string _frozenAmount;
        public string FrozenAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _frozenAmount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _frozenAmount = value;
                RaisePropertyChanged("FrozenAmount");
            }
        }

        /// <summary>
        /// Setting a new LastPrice does not update MarketValue or IncomeBalance; each has to be
        /// assigned separately for the view to change.
        /// </summary>
        private string _lastPrice;
        public string LastPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _lastPrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _lastPrice = value;
                RaisePropertyChanged("LastPrice");
            }
        }


        /// <summary>
        /// Stored exactly as given, so its rounding and currency format are whatever the caller
        /// supplied.
        /// </summary>
        private string _marketValue;
        public string MarketValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _marketValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _marketValue = value;
                RaisePropertyChanged("MarketValue");
            }
        }


        /// <summary>
        /// Any sign or formatting of this value comes from the caller; nothing here computes it
        /// from the prices above.
        /// </summary>
        private string _incomeBalance;
        public string IncomeBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _incomeBalance; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _incomeBalance = value;
                RaisePropertyChanged("IncomeBalance");
            }
        }

        /// <summary>
        /// Timestamp of the business event as a raw string.
        /// </summary>
        private string _businessDttm;
        public string BusinessDttm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _businessDttm; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _businessDttm = value;
                RaisePropertyChanged("BusinessDttm");
            }
        }

        /// <summary>
        /// Flag text shown as received; no mapping to meanings happens here.
        /// </summary>
        private string _businessFlag;
        public string BusinessFlag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _businessFlag; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _businessFlag = value;
                RaisePropertyChanged("BusinessFlag");
            }
        }

        /// <summary>
        /// Visibility flag for per-row actions, false by default like its counterpart on the
        /// pick-up rows.
        /// </summary>
        private bool _operationVisible;
        public bool OperationVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _operationVisible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _operationVisible = value;
                RaisePropertyChanged("OperationVisible");
            }
        }
    }
    /// <summary>
    /// One selectable trade account; AccountName, AccountNum and AccountShow are set separately,
    /// and AccountShow is not built from the other two here.
    /// </summary>
    public class AccountModel : ViewModelBase
    {
        /// <summary>
        /// Display name of the account, not tied to AccountNum by this class.
        /// </summary>
        private string _accountName;
        public string AccountName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _accountName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _accountName = value;
                RaisePropertyChanged("AccountName");
            }
        }

        /// <summary>
        /// Account number as text; this is not necessarily the value SelectCommand sends, since the
        /// command uses its own parameter.
        /// </summary>
        private string _accountNum;
        public string AccountNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _accountNum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _accountNum = value;
                RaisePropertyChanged("AccountNum");
            }
        }

        /// <summary>
        /// Text for the view to show for the account, assigned by the caller.
        /// </summary>
        private string _accountShow;
        public string AccountShow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _accountShow; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _accountShow = value;
                RaisePropertyChanged("AccountShow");
            }
        }

        /// <summary>
        /// The getter builds a fresh RelayCommand on every read, so two reads return different
        /// command objects; no CanExecute predicate is given, so the command can always run.
        /// </summary>
        public System.Windows.Input.ICommand SelectCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The lambda receives the command parameter cast to string, so the account it
                // forwards comes from the binding's CommandParameter, not from this object's
                // fields.
                return new RelayCommand<string>(
                    account =>
                    {
                        // Wraps the account string in a ChangeTradeAccount control message and
                        // passes it to the shared MessageCenter instance; this model changes none
                        // of its own properties, leaving the switch to whatever handles that
                        // message type.
                        MessageCenter.Instance().GotMessage(
                                CtrlMessage.CreateMessage(
                                MessageType.ChangeTradeAccount, account));
                    });
            }
        }
    }

    /// <summary>
    /// Account asset summary with six balance strings, filled once from a key/value dictionary by
    /// its constructor; like the other types, each value can still be replaced later through its
    /// setter.
    /// </summary>
    public class AssetSpModel : ViewModelBase
    {
        /// <summary>
        /// Like the other balances here, a display string copied verbatim from the source
        /// dictionary.
        /// </summary>
        private string _currentBalance;
        public string CurrentBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _currentBalance; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _currentBalance = value;
                RaisePropertyChanged("CurrentBalance");
            }
        }

        private string _enableBalance;
        public string EnableBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _enableBalance; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _enableBalance = value;
                RaisePropertyChanged("EnableBalance");
            }
        }

        /// <summary>
        /// Total asset figure as text; it is not summed from the other balances.
        /// </summary>
        private string _assetBalance;
        public string AssetBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _assetBalance; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _assetBalance = value;
                RaisePropertyChanged("AssetBalance");
            }
        }

        private string _frozenBalance;
        public string FrozenBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _frozenBalance; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _frozenBalance = value;
                RaisePropertyChanged("FrozenBalance");
            }
        }

        private string _fetchBalance;
        public string FetchBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fetchBalance; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _fetchBalance = value;
                RaisePropertyChanged("FetchBalance");
            }
        }

        /// <summary>
        /// Market value as supplied; no link to position rows is kept.
        /// </summary>
        private string _marketValue;
        public string MarketValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _marketValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _marketValue = value;
                RaisePropertyChanged("MarketValue");
            }
        }
        /// <summary>
        /// Reads six fixed keys with the dictionary indexer, so a missing key throws
        /// KeyNotFoundException and a null dictionary throws NullReferenceException, and no object
        /// is returned in either case; extra keys are ignored. Each assignment goes through its
        /// setter, so PropertyChanged fires during construction, before anyone has had a chance to
        /// subscribe.
        /// </summary>
        public AssetSpModel(Dictionary <string,string> dictionary )
        {
            // Key names differ from property names: "Curr_Amount" fills CurrentBalance,
            // "Asset_Amount" fills AssetBalance and "Market_Amount" fills MarketValue, so renaming
            // either side needs both updated.
            this.CurrentBalance = dictionary["Curr_Amount"];
            this.EnableBalance = dictionary["Enable_Amount"];
            this.AssetBalance = dictionary["Asset_Amount"];
            this.FrozenBalance = dictionary["Frozen_Amount"];
            this.FetchBalance = dictionary["Fetch_Amount"];
            // Assignments run in order, so if "Market_Amount" is absent the exception comes after
            // the first five properties are set, but the half-built object is discarded.
            this.MarketValue = dictionary["Market_Amount"];
        }
    }
}
