/*
 * Holds one row of a position table as bindable properties that raise change notifications, so a
 * bound view refreshes whenever a value is set. Data arrives as a string-keyed dictionary whose
 * keys come from TagPackageField. The dictionary constructor fills every displayed field. Update
 * refreshes everything except symbol and name, so an existing row keeps its identity while its
 * figures change. Both paths derive the profit/loss ratio from the last and cost prices instead of
 * reading it from the dictionary, and all other values are kept as the text received.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Ralrorio.Base.Const;
using Ralrorio.Base.Util;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 持仓项目
    /// </summary>
    public class PositionSpModel : ViewModelBase
    {
        /// <summary>
        /// The backing fields store the raw text from the dictionary; nothing is parsed or
        /// validated when it is set.
        /// </summary>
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
        /// <summary>
        /// Neither the constructor nor Update reads selection from the dictionary, so refreshing a
        /// row leaves its selected state as it was.
        /// </summary>
        private bool _isSelected;


        #region 参数

        /// <summary>
        /// 证券代码
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            // Each setter raises PropertyChanged by a literal name on every assignment, even when
            // the value is unchanged; renaming a property means updating its string too.
            set { _symbol = value; RaisePropertyChanged("Symbol"); }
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
        /// 当前拥有数量
        /// </summary>
        public string CurrentAmount
        {
            get { return _currentAmount; }
            set { _currentAmount = value; RaisePropertyChanged("CurrentAmount"); }
        }
        /// <summary>
        /// 可卖数量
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
            set { _frozenAmount = value; RaisePropertyChanged("FrozenAmount"); }
        }
        /// <summary>
        /// 成本价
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
        /// 市值
        /// </summary>
        public string MarketValue
        {
            get { return _marketValue; }
            set { _marketValue = value; RaisePropertyChanged("MarketValue"); }
        }
        /// <summary>
        /// 盈亏额
        /// </summary>
        public string IncomeBalance
        {
            get { return _incomeBalance; }
            set { _incomeBalance = value; RaisePropertyChanged("IncomeBalance"); }
        }
        /// <summary>
        /// 盈亏比
        /// </summary>
        public string IncomePercent
        {
            get { return _incomePercent; }
            set { _incomePercent = value; RaisePropertyChanged("IncomePercent"); }
        }
        /// <summary>
        /// 选中
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; RaisePropertyChanged("IsSelected"); }
        }

        #endregion

        /// <summary>
        /// 计算盈亏比
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        protected static string CalcIncomePercent(Dictionary<string, string> dict)
        {
            // The ratio is (last - cost) / cost, passed to CommonUtil.FormatPercent; for example,
            // last 11 and cost 10 give 0.1.
            try
            {
                // A missing key throws KeyNotFoundException, and a null or unparsable value throws
                // from double.Parse; the catch turns any of these into "-". Parsing uses the
                // current culture.
                double lastPrice = double.Parse(dict[TagPackageField.LastPrice]);
                double costPrice = double.Parse(dict[TagPackageField.CostPrice]);
                // A cost of zero would divide by zero, and a negative cost would flip the sign, so
                // both yield "-".
                if (costPrice > 0)
                {
                    return CommonUtil.FormatPercent((lastPrice - costPrice) / costPrice);
                }
                else
                {
                    return "-";
                }
            }
            catch (Exception)
            {
                return "-";
            }
        }
        /// <summary>
        /// 无参
        /// </summary>
        public PositionSpModel()
        {
        }
        /// <summary>
        /// 有参
        /// </summary>
        public PositionSpModel(Dictionary<string, string> dictionary)
        {
            // Each indexer throws if its key is absent, and nothing here catches it, so an
            // incomplete dictionary makes construction fail, unlike the guarded ratio calculation.
            Symbol = dictionary[TagPackageField.Symbol];
            Name = dictionary[TagPackageField.SymbolName];
            CurrentAmount = dictionary[TagPackageField.CurrentAmount];
            EnableAmount = dictionary[TagPackageField.Enableamount];
            FrozenAmount = dictionary[TagPackageField.FrozenAmount];
            CostPrice = dictionary[TagPackageField.CostPrice];
            LastPrice = dictionary[TagPackageField.LastPrice];
            MarketValue = dictionary[TagPackageField.MarketValue];
            IncomeBalance = dictionary[TagPackageField.IncomeBalance];
            // The ratio is computed from the dictionary rather than from the properties just set,
            // so its position in this sequence does not change the result.
            IncomePercent = CalcIncomePercent(dictionary);
        }
        /// <summary>
        /// 更新仓位
        /// </summary>
        public void Update(Dictionary<string, string> dictionary)
        {
            // A missing key throws partway through, leaving the earlier properties already
            // overwritten. The caller must pass data for the same security, since Symbol is not
            // checked.
            CurrentAmount = dictionary[TagPackageField.CurrentAmount];
            EnableAmount = dictionary[TagPackageField.Enableamount];
            FrozenAmount = dictionary[TagPackageField.FrozenAmount];
            CostPrice = dictionary[TagPackageField.CostPrice];
            LastPrice = dictionary[TagPackageField.LastPrice];
            MarketValue = dictionary[TagPackageField.MarketValue];
            IncomeBalance = dictionary[TagPackageField.IncomeBalance];
            // The ratio is recomputed on every update so that it follows the new LastPrice and
            // CostPrice.
            IncomePercent = CalcIncomePercent(dictionary);
        }
    }
}
