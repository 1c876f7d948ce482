/*
 * Holds one row of a subscription-confirmation history query. The row carries the security, what
 * was subscribed and frozen, how much succeeded, the fee, the money returned, the price, the
 * currency and the YaohaoDate. Like the other history rows it derives from ViewModelBase, but no
 * setter raises PropertyChanged, so values must be in place before a view reads them. Every value
 * except Index is a string stored as supplied. No amount is computed from another, so a row whose
 * figures do not add up is held and shown exactly as given.
 */
using GalaSoft.MvvmLight;
using System;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 认购历史-认购确认查询
    /// </summary>
    public class HisSubscribeSuccessModel : ViewModelBase
    {
        /// <summary>
        /// 序号
        /// </summary>
        private int _index;
        /// <summary>
        /// Defaults to 0 when never assigned, and a later change is not pushed to a bound view.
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
        /// Quantity is kept as text with no check that it is numeric or non-negative.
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
        /// 已冻结金额
        /// </summary>
        private string _freezeMoney;
        /// <summary>
        /// Stored separately from SubscribeMoney; the two may differ and nothing here compares
        /// them.
        /// </summary>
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

        /// <summary>
        /// 中签数量
        /// </summary>
        private string _successNum;
        /// <summary>
        /// Independent of SubscribeNum; this class does not check that the successful quantity
        /// stays within the subscribed quantity.
        /// </summary>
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
        /// 中签金额
        /// </summary>
        private string _successMoney;
        /// <summary>
        /// The class does not derive this amount from SuccessNum and SubscribePrice; it holds
        /// whatever text was supplied.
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

        /// <summary>
        /// 应扣认购费
        /// </summary>
        private string _successFare;
        /// <summary>
        /// The fee is a separate string and is not added to or subtracted from any other amount
        /// here.
        /// </summary>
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

        /// <summary>
        /// 已退回冻结资金
        /// </summary>
        private string _unfreezeMoney;
        /// <summary>
        /// No balance is worked out here: this returned amount is stored as given, not computed
        /// from FreezeMoney, SuccessMoney or SuccessFare.
        /// </summary>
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

        private string _successNumCount;
        /// <summary>
        /// Held apart from SuccessNum with no link between them; neither is set from the other or
        /// checked against it.
        /// </summary>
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

        /// <summary>
        /// 申购价格
        /// </summary>
        private string _subscribePrice;
        /// <summary>
        /// The price is text, so an empty or null value reaches the view unchanged, and nothing
        /// here multiplies it into any amount.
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
        /// The currency is not applied to any amount field; each amount string is shown as
        /// supplied.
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

        /// <summary>
        /// 摇号日期
        /// </summary>
        private string _yaohaoDate;
        /// <summary>
        /// Stored as text, so the date's format is whatever the caller passes in, and nothing here
        /// orders it against the other dates.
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
