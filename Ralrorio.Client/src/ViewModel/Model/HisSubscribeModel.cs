/*
 * Holds one row of a subscription-history query: the security, the quantity, amount, price and
 * currency subscribed, the frozen amount, and when it happened. It derives from ViewModelBase, but
 * no setter raises PropertyChanged, so a bound view sees only the values set before it reads the
 * row. Every value except Index is a plain string stored as given, so numbers and dates reach the
 * view without parsing or formatting. No property is derived from another.
 */
using GalaSoft.MvvmLight;
using System;


namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 认购历史-认购查询
    /// </summary>
    public class HisSubscribeModel : ViewModelBase
    {
        /// <summary>
        /// 序号
        /// </summary>
        private int _index;
        /// <summary>
        /// Defaults to 0 when never assigned; the row's position is whatever the caller sets.
        /// </summary>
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

        /// <summary>
        /// 证券代码
        /// </summary>
        private string _stockCode;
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

        /// <summary>
        /// 证券名称
        /// </summary>
        private string _stockName;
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
        /// 认购数量
        /// </summary>
        private string _subscribeNum;
        /// <summary>
        /// Quantity is text, so nothing here checks that it is a whole, positive number.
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

        /// <summary>
        /// 认购金额
        /// </summary>
        private string _subscribeMoney;
        /// <summary>
        /// Amount and quantity are stored independently; this class does not compute the amount
        /// from quantity and price or check that they agree.
        /// </summary>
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

        /// <summary>
        /// 发生时间
        /// </summary>
        private string _subscribeTime;
        /// <summary>
        /// Time and date are held in two separate strings; nothing here joins them or checks either
        /// format.
        /// </summary>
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

        /// <summary>
        /// 发生日期
        /// </summary>
        private string _occurDate;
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
        /// 冻结金额
        /// </summary>
        private string _frozenMoney;
        /// <summary>
        /// Kept apart from SubscribeMoney with no relation enforced between the two amounts.
        /// </summary>
        public string FrozenMoney
        {
            get
            {
                return _frozenMoney;
            }
            set
            {
                _frozenMoney = value;
            }
        }

        private string _subscribePrice;
        /// <summary>
        /// The price is also stored as text with no check against SubscribeNum or SubscribeMoney;
        /// an empty or null value passes straight through to the view.
        /// </summary>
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

        /// <summary>
        /// 认购币种
        /// </summary>
        private string _currency;
        /// <summary>
        /// The currency is not applied to any amount here; formatting the amounts is left to
        /// whoever fills or displays the row.
        /// </summary>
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
