/*
 * Holds one subscription success record: the subscribed, frozen, success, fare and unfrozen
 * amounts, plus price, currency and a date. All of these are strings apart from Index. Setters
 * only assign their backing fields and raise no change notifications, despite the ViewModelBase
 * base class. A bound view therefore reflects only values set before it reads them. No field is
 * derived from another, so every amount arrives already formatted from the caller.
 */
using GalaSoft.MvvmLight;
using System;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// U市债券申购中签查询
    /// </summary>
    public class HisSubscribeSuccessModel : ViewModelBase
    {
        /// <summary>
        /// Index defaults to 0 and is not assigned by the model.
        /// </summary>
        private int _index;
        private string _stockCode;
        private string _stockName;
        private string _subscribeNum;
        private string _subscribeMoney;
        /// <summary>
        /// The field name matches the public FreezeMoney property, unlike the history record, which
        /// exposes its equivalent as FrozenMoney.
        /// </summary>
        private string _freezeMoney;
        private string _successNum;
        private string _successMoney;
        private string _successFare;
        private string _unfreezeMoney;
        /// <summary>
        /// SuccessNum and SuccessNumCount are separate strings with no link in code; neither is
        /// computed from the other.
        /// </summary>
        private string _successNumCount;
        private string _subscribePrice;
        private string _currency;
        private string _yaohaoDate;

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }
        public string StockCode
        {
            get
            {
                return _stockCode;
            }
            set
            {
                _stockCode = value;
            }
        }
        public string StockName
        {
            get
            {
                return _stockName;
            }
            set
            {
                _stockName = value;
            }
        }

        public string SubscribeNum
        {
            get
            {
                return _subscribeNum;
            }
            set
            {
                _subscribeNum = value;
            }
        }
        public string SubscribeMoney
        {
            get
            {
                return _subscribeMoney;
            }
            set
            {
                _subscribeMoney = value;
            }
        }
        public string FreezeMoney
        {
            get
            {
                return _freezeMoney;
            }
            set
            {
                _freezeMoney = value;
            }
        }
        public string SuccessNum
        {
            get
            {
                return _successNum;
            }
            set
            {
                _successNum = value;
            }
        }

        /// <summary>
        /// SuccessMoney, SuccessFare and UnfreezeMoney are not reconciled against FreezeMoney. For
        /// example, a frozen 1000 with a success amount of 600 does not yield an unfrozen 400
        /// unless the caller supplies it.
        /// </summary>
        public string SuccessMoney
        {
            get
            {
                return _successMoney;
            }
            set
            {
                _successMoney = value;
            }
        }
        public string SuccessFare
        {
            get
            {
                return _successFare;
            }
            set
            {
                _successFare = value;
            }
        }
        public string UnfreezeMoney
        {
            get
            {
                return _unfreezeMoney;
            }
            set
            {
                _unfreezeMoney = value;
            }
        }
        public string SuccessNumCount
        {
            get
            {
                return _successNumCount;
            }
            set
            {
                _successNumCount = value;
            }
        }
        public string SubscribePrice
        {
            get
            {
                return _subscribePrice;
            }
            set
            {
                _subscribePrice = value;
            }
        }
        public string Currency
        {
            get
            {
                return _currency;
            }
            set
            {
                _currency = value;
            }
        }
        /// <summary>
        /// The date is kept as the text it was given; the model does not parse it into a date
        /// value.
        /// </summary>
        public string YaohaoDate
        {
            get
            {
                return _yaohaoDate;
            }
            set
            {
                _yaohaoDate = value;
            }
        }
    }
}
