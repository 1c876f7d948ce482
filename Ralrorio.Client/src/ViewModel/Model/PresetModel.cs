/*
 * Represents one preset order as a bindable row that can be built empty or filled from a string
 * dictionary with snake_case keys. Every property setter raises PropertyChanged, so bound views
 * refresh when a value changes. IsChecked is a selection flag that is not read from the
 * dictionary. All the other fields are strings, so prices and amounts keep the text form they
 * arrived in.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
// ReSharper disable InconsistentNaming

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 预设委托
    /// </summary>
    public class PresetModel : ViewModelBase
    {
        /// <summary>
        /// Leaves every string property null and IsChecked false; callers then fill the row through
        /// the setters, and each setter still raises change notification.
        /// </summary>
        public PresetModel()
        {
            
        }

        /// <summary>
        /// Maps each key to its property through CommonUtil.GetValue, so the value a property gets
        /// when a key is absent depends on that helper. Each assignment goes through the setter and
        /// raises PropertyChanged, although no handler can be attached yet during construction.
        /// </summary>
        public PresetModel(Dictionary<string, string> dictionary)
        {
            // Every row built from a dictionary starts unchecked, whatever the dictionary
            // contains.
            IsChecked = false;
            StockCode = CommonUtil.GetValue(dictionary, "stock_code");
            ClientId = CommonUtil.GetValue(dictionary, "client_id");
            StockName = CommonUtil.GetValue(dictionary, "stock_name");
            PresetId = CommonUtil.GetValue(dictionary, "preset_id");
            EntrustProp = CommonUtil.GetValue(dictionary, "entrust_prop");
            CreateDttm = CommonUtil.GetValue(dictionary, "create_dttm");
            EntrustPrice = CommonUtil.GetValue(dictionary, "entrust_price");
            EntrustAmount = CommonUtil.GetValue(dictionary, "entrust_amount");
            // Unlike the other fields, the raw entrust_bs text passes through ParseName with
            // EnumEntrustBs as the type argument, and the string it returns is what gets stored,
            // so EntrustBs can differ from the source text.
            EntrustBs = CommonUtil.GetValue(dictionary, "entrust_bs").ParseName<EnumEntrustBs>();
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                // Notification names are string literals, so renaming a property without changing
                // its literal breaks bindings that listen for it. Notification fires on every
                // assignment, even when the value is unchanged.
                RaisePropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode
        {
            get { return _stockCode; }
            set
            {
                _stockCode = value;
                RaisePropertyChanged("StockCode");
            }
        }
        /// <summary>
        /// 客户号
        /// </summary>
        public string ClientId
        {
            get { return _clientId; }
            set
            {
                _clientId = value;
                RaisePropertyChanged("ClientId");
            }
        }
        /// <summary>
        /// 证券名称
        /// </summary>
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
        /// 预设委托ID
        /// </summary>
        public string PresetId
        {
            get { return _presetId; }
            set
            {
                _presetId = value;
                RaisePropertyChanged("PresetId");
            }
        }
        /// <summary>
        /// 委托属性
        /// </summary>
        public string EntrustProp
        {
            get { return _entrustProp; }
            set
            {
                _entrustProp = value;
                RaisePropertyChanged("EntrustProp");
            }
        }
        /// <summary>
        /// 日期
        /// </summary>
        public string CreateDttm
        {
            get { return _createDttm; }
            set
            {
                _createDttm = value;
                RaisePropertyChanged("CreateDttm");
            }
        }
        /// <summary>
        /// 委托价格
        /// </summary>
        public string EntrustPrice
        {
            get { return _entrustPrice; }
            set
            {
                _entrustPrice = value;
                RaisePropertyChanged("EntrustPrice");
            }
        }
        /// <summary>
        /// 委托数量
        /// </summary>
        public string EntrustAmount
        {
            get { return _entrustAmount; }
            set
            {
                _entrustAmount = value;
                RaisePropertyChanged("EntrustAmount");
            }
        }
        /// <summary>
        /// 操作方向
        /// </summary>
        public string EntrustBs
        {
            get { return _entrustBs; }
            set
            {
                _entrustBs = value;
                RaisePropertyChanged("EntrustBs");
            }
        }

        #region Private member

        /// <summary>
        /// Within this class each field is written only through its property, so every change made
        /// here raises notification.
        /// </summary>
        private bool _isChecked;
        private string _stockCode;
        private string _clientId;
        private string _stockName;
        private string _presetId;
        private string _entrustProp;
        private string _createDttm;
        private string _entrustPrice;
        private string _entrustBs;
        private string _entrustAmount;

        #endregion
    }
}
