/*
 * Holds one subscription history record for display: the security, quantity, amount, price,
 * currency, frozen amount, time and date. All of these are strings except the integer Index. It
 * inherits ViewModelBase, but its setters only assign fields and raise no change notifications.
 * Values must therefore be in place before a view binds to the record.
 */
using GalaSoft.MvvmLight;
using System;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// U市债券申购历史
    /// </summary>
    public class HisSubscribeModel : ViewModelBase
    {
        /// <summary>
        /// Index defaults to 0 and is never set by the model itself.
        /// </summary>
        private int _index;
        private string _stockCode;
        private string _stockName;
        private string _subscribeNum;
        private string _subscribeMoney;
        private string _subscribeTime;
        /// <summary>
        /// The time and the date are kept as separate unparsed strings; the model neither combines
        /// nor orders them.
        /// </summary>
        private string _occurDate;
        private string _freezeMoney;
        private string _subscribePrice;
        private string _currency;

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

        /// <summary>
        /// SubscribeNum, SubscribeMoney and SubscribePrice are not cross-checked, and no amount is
        /// computed here from quantity and price.
        /// </summary>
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
        public string SubscribeTime
        {
            get
            {
                return _subscribeTime;
            }
            set
            {
                _subscribeTime = value;
            }
        }
        public string OccurDate
        {
            get
            {
                return _occurDate;
            }
            set
            {
                _occurDate = value;
            }
        }
        /// <summary>
        /// The public name FrozenMoney is backed by _freezeMoney. The success record exposes the
        /// same kind of amount as FreezeMoney, so bindings must use each class's own property name.
        /// </summary>
        public string FrozenMoney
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
    }
}
