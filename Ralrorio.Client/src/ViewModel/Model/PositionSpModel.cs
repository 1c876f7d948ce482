/*
 * Wraps one position record, given as a dictionary of short string keys, as a bindable object
 * whose setters each raise PropertyChanged so a bound view refreshes. The dictionary constructor
 * fills every field once; Update later refreshes the quantity, price, value and income fields from
 * a newer record of the same shape and recomputes the income percent. That percent is derived from
 * the last-price and cost-price entries by CalcIncomePercent, which turns any problem into an
 * empty string instead of throwing.
 */
using System.Collections.Generic;
using Ralrorio.Base.Util;
using GalaSoft.MvvmLight;
using System;

namespace Ralrorio.Client.ViewModel.Model
{
    public class PositionSpModel : ViewModelBase
    {
        #region 持仓相关
        private string _costPrice;
        private string _currentAmount;
        private string _enableAmount;
        private string _frozenAmount;
        private string _incomeBalance;
        private string _incomePercent;
        private string _lastPrice;
        private string _marketValue;
        private string _name;
        private string _symbol;

        private bool _isSelected;//自选股的Item是否被选中
        private string _forTakeAmount;//可取数量
        /// <summary>
        /// 证券代码
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set
            {
                _symbol = value;
                // The name passed must match the property name exactly, or bindings to Symbol are
                // not refreshed; the same holds for every setter below.
                RaisePropertyChanged("Symbol");
            }
        }
        /// <summary>
        /// 证券名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged("Name"); }
        }
        /// <summary>
        /// 当前数量
        /// </summary>
        public string CurrentAmount
        {
            get { return _currentAmount; }
            set
            {
                _currentAmount = value;
                RaisePropertyChanged("CurrentAmount");
            }
        }
        /// <summary>
        /// 可用数量
        /// </summary>
        public string EnableAmount
        {
            get { return _enableAmount; }
            set { _enableAmount = value; RaisePropertyChanged("EnableAmount"); }
        }
        /// <summary>
        /// 冻结数量
        /// </summary>
        public string FrozenAmount
        {
            get { return _frozenAmount; }
            set
            {
                _frozenAmount = value;
                RaisePropertyChanged("FrozenAmount");
            }
        }
        /// <summary>
        /// 可取数量
        /// </summary>
        public string ForTakeAmount
        {
            get { return _forTakeAmount; }
            set { _forTakeAmount = value; RaisePropertyChanged("ForTakeAmount"); }
        }
        /// <summary>
        /// 参考成本价
        /// </summary>
        public string CostPrice
        {
            get { return _costPrice; }
            set { _costPrice = value; RaisePropertyChanged("CostPrice"); }
        }
        /// <summary>
        /// 最新价
        /// </summary>
        public string LastPrice
        {
            get { return _lastPrice; }
            set { _lastPrice = value; RaisePropertyChanged("LastPrice"); }
        }
        /// <summary>
        /// 证券市值
        /// </summary>
        public string MarketValue
        {
            get { return _marketValue; }
            set
            {
                _marketValue = value;
                RaisePropertyChanged("MarketValue");
            }
        }
        /// <summary>
        /// 浮动盈亏
        /// </summary>
        public string IncomeBalance
        {
            get { return _incomeBalance; }
            set
            {
                _incomeBalance = value;
                RaisePropertyChanged("IncomeBalance");
            }
        }
        /// <summary>
        /// 浮动盈亏比
        /// </summary>
        public string IncomePercent
        {
            get { return _incomePercent; }
            set { _incomePercent = value; RaisePropertyChanged("IncomePercent"); }
        }
        /// <summary>
        /// 查询页Item是否已经选中
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value; RaisePropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Returns (last - cost) / cost as a ratio handed to CommonUtil.FormatPercent; for example
        /// last 11 and cost 10 give 0.1.
        /// </summary>
        protected static string CalcIncomePercent(Dictionary<string, string> dict)
        {
            try
            {
                // double.Parse follows the current culture, so a decimal separator that does not
                // match it throws and falls into the catch below.
                double lastPrice = double.Parse(dict["F19"]);
                double costPrice = double.Parse(dict["D8"]);
                //当摊派摊股操作数据后，保留金钱数据，成本价的计算会为0或负数
                if (costPrice > 0)
                    return CommonUtil.FormatPercent((lastPrice - costPrice) / costPrice);
                else
                    return "";
            }
            catch (Exception)
            {
                // A missing F19 or D8 key and a null or unparsable value all end here, so the
                // caller sees an empty percent rather than an exception.
                return "";
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Leaves every field null and IsSelected false, for callers that fill properties one by
        /// one.
        /// </summary>
        public PositionSpModel()
        {

        }
        /// <summary>
        /// Reads keys with the indexer, so if any of the ten keys is absent a KeyNotFoundException
        /// is thrown and no object is produced; IncomePercent, by contrast, never throws.
        /// </summary>
        public PositionSpModel(Dictionary<string, string> dictionary)
        {
            Symbol = dictionary["C1"];
            Name = dictionary["C2"];

            CurrentAmount = dictionary["C3"];
            EnableAmount = dictionary["C4"];
            FrozenAmount = dictionary["C5"];
            ForTakeAmount = dictionary["C6"];
            CostPrice = dictionary["D8"];
            LastPrice = dictionary["F19"];
            MarketValue = dictionary["B0"];
            IncomeBalance = dictionary["P1"];
            IncomePercent = CalcIncomePercent(dictionary);
        }
        /// <summary>
        /// Symbol, Name and ForTakeAmount are not refreshed here, so they keep their constructor
        /// values, and IsSelected is untouched too. As in the constructor, a missing key throws,
        /// leaving the properties assigned before it already changed.
        /// </summary>
        public void Update(Dictionary<string, string> dictionary)
        {
            CurrentAmount = dictionary["C3"];
            EnableAmount = dictionary["C4"];
            FrozenAmount = dictionary["C5"];
            CostPrice = dictionary["D8"];
            LastPrice = dictionary["F19"];
            MarketValue = dictionary["B0"];
            IncomeBalance = dictionary["P1"];
            // Recomputed after CostPrice and LastPrice are set, but from the dictionary rather
            // than those properties, so both read the same entries.
            IncomePercent = CalcIncomePercent(dictionary);
        }
        #endregion
    }
}
