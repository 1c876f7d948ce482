/*
 * Defines two binding models built on MvvmLight. TodayFundSerialModel holds one fund record as
 * strings, covering dates and times, serial and order numbers, currency, amounts and balances,
 * business flag and name, and remark. None of its setters raise PropertyChanged, so it suits
 * values that are filled in before display. SubscribeGoodQuery holds one new-share subscription
 * entry, and each of its setters stores the value and then raises PropertyChanged with the
 * property's own name, so bound views refresh as soon as any field changes. Neither class parses,
 * checks or relates its values, and every field except SubscribeGoodQuery.Index is a string that
 * starts as null.
 */
using System;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// Although this class derives from ViewModelBase, no property here calls RaisePropertyChanged.
    /// A view that has already read a value keeps showing it after a later assignment.
    /// </summary>
    public class TodayFundSerialModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private string _initDate;
        /// <summary>
        /// 发生日期
        /// </summary>
        public string InitDate
        {
            get { return _initDate; }
            set { _initDate = value; }
        }

        private string _serialNo;
        /// <summary>
        /// 流水序号
        /// </summary>
        public string SerialNo
        {
            get { return _serialNo; }
            set { _serialNo = value; }
        }

        /// <summary>
        /// CurrDate and InitDate are separate fields, so setting one leaves the other untouched.
        /// </summary>
        private string _currDate;
        /// <summary>
        /// 发生日期
        /// </summary>
        public string CurrDate
        {
            get { return _currDate; }
            set { _currDate = value; }
        }

        private string _currTime;
        /// <summary>
        /// 发生时间
        /// </summary>
        public string CurrTime
        {
            get { return _currTime; }
            set { _currTime = value; }
        }

        private string _clientId;
        /// <summary>
        /// 客户代码
        /// </summary>
        public string ClientId
        {
            get { return _clientId; }
            set { _clientId = value; }
        }

        /// <summary>
        /// MoneyType is a free string, and no set of allowed values is enforced.
        /// </summary>
        private string _moneyType;
        /// <summary>
        /// 币种
        /// </summary>
        public string MoneyType
        {
            get { return _moneyType; }
            set { _moneyType = value; }
        }

        private string _occurBalance;
        /// <summary>
        /// 发生金额
        /// </summary>
        public string OccurBalance
        {
            get { return _occurBalance; }
            set { _occurBalance = value; }
        }

        /// <summary>
        /// PostBalance is not computed from OccurBalance. It holds whatever text the caller
        /// supplies, so the two agree only if the source data does.
        /// </summary>
        private string _postBalance;
        /// <summary>
        /// 发生后余额
        /// </summary>
        public string PostBalance
        {
            get { return _postBalance; }
            set { _postBalance = value; }
        }

        private string _businessFlag;
        /// <summary>
        /// 业务标志
        /// </summary>
        public string BusinessFlag
        {
            get { return _businessFlag; }
            set { _businessFlag = value; }
        }

        /// <summary>
        /// BusinessFlagName is not looked up from BusinessFlag. Both must be assigned for the code
        /// and its name to match.
        /// </summary>
        private string _businessFlagName;
        /// <summary>
        /// 业务名称
        /// </summary>
        public string BusinessFlagName
        {
            get { return _businessFlagName; }
            set { _businessFlagName = value; }
        }

        private string _remark;
        /// <summary>
        /// 摘要
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        /// <summary>
        /// EntrustNo, SerialNo and BizUniqueId are kept as text, so leading zeros or non-digit
        /// characters survive exactly as supplied.
        /// </summary>
        private string _entrustNo;
        /// <summary>
        /// 委托序号
        /// </summary>
        public string EntrustNo
        {
            get { return _entrustNo; }
            set { _entrustNo = value; }
        }

        private string _bizUniqueId;
        /// <summary>
        /// 业务唯一标识
        /// </summary>
        public string BizUniqueId
        {
            get { return _bizUniqueId; }
            set { _bizUniqueId = value; }
        }

        private string _enableBalance;
        /// <summary>
        /// 可用金额
        /// </summary>
        public string EnableBalance
        {
            get { return _enableBalance; }
            set { _enableBalance = value; }
        }

        /// <summary>
        /// EnableBalance and FetchBalance are stored independently, with no check that one bounds
        /// the other.
        /// </summary>
        private string _fetchBalance;
        /// <summary>
        /// 可取金额
        /// </summary>
        public string FetchBalance
        {
            get { return _fetchBalance; }
            set { _fetchBalance = value; }
        }

        private string _businessDetailNo;
        /// <summary>
        /// 成交编号
        /// </summary>
        public string BusinessDetailNo
        {
            get { return _businessDetailNo; }
            set { _businessDetailNo = value; }
        }

        /// <summary>
        /// JoinSerialNo is only text, and nothing here resolves it to another record's SerialNo.
        /// </summary>
        private string _joinSerialNo;
        /// <summary>
        /// 关联流水序号
        /// </summary>
        public string JoinSerialNo
        {
            get { return _joinSerialNo; }
            set { _joinSerialNo = value; }
        }
    }

    /// <summary>
    /// 各类新股申购信息
    /// </summary>
    public class SubscribeGoodQuery : GalaSoft.MvvmLight.ObservableObject
    {
        /// <summary>
        /// Index is the only numeric property and defaults to 0 until it is assigned.
        /// </summary>
        private int _index;
        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                // The event fires on every assignment, even when the new value equals the old one.
                // Its name string must match the property, or bound views stop refreshing without
                // any error.
                RaisePropertyChanged("Index");
            }
        }
        private string _stockCode;
        public string StockCode
        {
            get { return _stockCode; }
            set
            {
                _stockCode = value;
                RaisePropertyChanged("StockCode");
            }
        }
        private string _stockName;
        public string StockName
        {
            get { return _stockName; }
            set
            {
                _stockName = value;
                RaisePropertyChanged("StockName");
            }
        }
        /// <summary>
        /// MinSubscribeNum, MaxSubscribeNum and UserMaxSubscribeNum are plain text. Nothing here
        /// checks that the minimum is below the maximum or that the user's limit falls between
        /// them, so callers comparing them must parse them first.
        /// </summary>
        private string _minSubscribeNum;
        public string MinSubscribeNum
        {
            get { return _minSubscribeNum; }
            set
            {
                _minSubscribeNum = value;
                RaisePropertyChanged("MinSubscribeNum");
            }
        }
        private string _maxSubscribeNum;
        public string MaxSubscribeNum
        {
            get { return _maxSubscribeNum; }
            set
            {
                _maxSubscribeNum = value;
                RaisePropertyChanged("MaxSubscribeNum");
            }
        }

        private string _userMaxSubscribeNum;
        public string UserMaxSubscribeNum
        {
            get { return _userMaxSubscribeNum; }
            set
            {
                _userMaxSubscribeNum = value;
                RaisePropertyChanged("UserMaxSubscribeNum");
            }
        }
        private string _totalShares;
        public string TotalShares
        {
            get { return _totalShares; }
            set
            {
                _totalShares = value;
                RaisePropertyChanged("TotalShares");
            }
        }
        /// <summary>
        /// SubscribeFeeRate is stored as the text it arrives in, and no fee is computed from it in
        /// this class.
        /// </summary>
        private string _subscribeFeeRate;
        /// <summary>
        /// 申购费率
        /// </summary>
        public string SubscribeFeeRate
        {
            get { return _subscribeFeeRate; }
            set
            {
                _subscribeFeeRate = value;
                RaisePropertyChanged("SubscribeFeeRate");
            }
        }
        /// <summary>
        /// SubscribDate and SubscribEndDate are not compared, so an end date earlier than the start
        /// is stored as given.
        /// </summary>
        private string _subscribDate;
        /// <summary>
        /// 申购起始日期
        /// </summary>
        public string SubscribDate
        {
            get { return _subscribDate; }
            set
            {
                _subscribDate = value;
                RaisePropertyChanged("SubscribDate");
            }
        }
        private string _subscribEndDate;
        /// <summary>
        /// 申购终止日期
        /// </summary>
        public string SubscribEndDate
        {
            get { return _subscribEndDate; }
            set
            {
                _subscribEndDate = value;
                RaisePropertyChanged("SubscribEndDate");
            }
        }
        private string _yaoHaoDate;
        /// <summary>
        /// 摇号日期
        /// </summary>
        public string YaoHaoDate
        {
            get { return _yaoHaoDate; }
            set
            {
                _yaoHaoDate = value;
                RaisePropertyChanged("YaoHaoDate");
            }
        }
        private string _allocateDate;
        /// <summary>
        /// 配售缴款日
        /// </summary>
        public string AllocateDate
        {
            get { return _allocateDate; }
            set
            {
                _allocateDate = value;
                RaisePropertyChanged("AllocateDate");
            }
        }
        /// <summary>
        /// LotteryUnit is likewise only text and is not applied to any amount here.
        /// </summary>
        private string _lotteryUnit;
        /// <summary>
        /// 中签单位
        /// </summary>
        public string LotteryUnit
        {
            get { return _lotteryUnit; }
            set
            {
                _lotteryUnit = value;
                RaisePropertyChanged("LotteryUnit");
            }
        }
        private string _marketDate;
        /// <summary>
        /// 上市日期
        /// </summary>
        public string MarketDate
        {
            get { return _marketDate; }
            set
            {
                _marketDate = value;
                RaisePropertyChanged("MarketDate");
            }
        }
        /// <summary>
        /// The backing field is named _lssuePrice, while the property and its notification use
        /// MarketPrice, so bindings must target MarketPrice.
        /// </summary>
        private string _lssuePrice;
        /// <summary>
        /// 发行价
        /// </summary>
        public string MarketPrice
        {
            get { return _lssuePrice; }
            set
            {
                _lssuePrice = value;
                RaisePropertyChanged("MarketPrice");
            }
        }
        private string _moneyAvailable;
        /// <summary>
        /// 资金可用额度
        /// </summary>
        public string MoneyAvailable
        {
            get { return _moneyAvailable; }
            set
            {
                _moneyAvailable = value;
                RaisePropertyChanged("MoneyAvailable");
            }
        }
        /// <summary>
        /// Available and MoneyAvailable are separate limits, and neither is reduced or recalculated
        /// when the other changes.
        /// </summary>
        private string _available;
        /// <summary>
        /// 可用股份数
        /// </summary>
        public string Available
        {
            get { return _available; }
            set
            {
                _available = value;
                RaisePropertyChanged("Available");
            }
        }
        /// <summary>
        /// No amount in this class is rounded to the NumIncrement step. Any such check has to be
        /// done by the code that uses these values.
        /// </summary>
        private string _numIncrement;
        /// <summary>
        /// 递增单位
        /// </summary>
        public string NumIncrement
        {
            get { return _numIncrement; }
            set
            {
                _numIncrement = value;
                RaisePropertyChanged("NumIncrement");

            }
        }

    }
}
