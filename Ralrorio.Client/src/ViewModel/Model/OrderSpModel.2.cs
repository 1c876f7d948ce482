/*
 * Holds one order row for display, built from a string-keyed field dictionary, and exposes each
 * field as a property that raises PropertyChanged through MvvmLight's ViewModelBase so bound views
 * refresh. The constructor and Update fill the row through the same assignments. Most values are
 * copied unchanged. The direction, status and property codes are turned into display text by the
 * three static Resolve helpers. A missing key yields an empty string, so a partial dictionary
 * still sets every property.
 */
using Ralrorio.Base.Core;
using Ralrorio.Base.Extention;
using System;
using System.Collections.Generic;
using System.Text;
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 成交模型
    /// </summary>
    public class OrderSpModel:ViewModelBase
    {
        public string Symbol
        {
            get => _symbol; set
            {
                _symbol = value;
                RaisePropertyChanged("Symbol");
            }
        }

        public string Name
        {
            get => _name; set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        /// <summary>
        /// Holds display text from ResolveEntrustBs, not the raw direction code, so comparing it
        /// against codes such as "1" will not match.
        /// </summary>
        public string EntrustBs
        {
            get => _entrustBs; set
            {
                _entrustBs = value;
                RaisePropertyChanged("EntrustBs");
            }
        }
        public string EntrustAmount
        {
            get => _entrustAmount; set
            {
                _entrustAmount = value;
                RaisePropertyChanged("EntrustAmount");
            }
        }
        public string EntrustPrice
        {
            get => _entrustPrice; set
            {
                _entrustPrice = value;
                RaisePropertyChanged("EntrustPrice");
            }
        }
        public string BusinessAmount
        {
            get => _businessAmount; set
            {
                _businessAmount = value;
                RaisePropertyChanged("BusinessAmount");
            }
        }
        public string BusinessPrice
        {
            get => _businessPrice; set
            {
                _businessPrice = value;
                RaisePropertyChanged("BusinessPrice");
            }
        }
        /// <summary>
        /// Holds the Chinese label produced by ResolveEntrustStatus; an unknown or absent code
        /// leaves it empty.
        /// </summary>
        public string EntrustStatus
        {
            get => _entrustStatus; set
            {
                _entrustStatus = value;
                RaisePropertyChanged("EntrustStatus");
            }
        }
        /// <summary>
        /// Holds display text from ResolveEntrustPropSp rather than the raw property code.
        /// </summary>
        public string EntrustProp
        {
            get => _entrustProp; set
            {
                _entrustProp = value;
                RaisePropertyChanged("EntrustProp");
            }
        }
        public string EntrustTime
        {
            get => _entrustTime; set
            {
                _entrustTime = value;
                RaisePropertyChanged("EntrustTime");
            }
        }
        public string EntrustNo
        {
            get => _entrustNo; set
            {
                _entrustNo = value; RaisePropertyChanged("EntrustNo");
            }
        }

        // 是否选中
        public bool IsSelected { get => _isSelected; set { _isSelected = value;RaisePropertyChanged("IsSelected"); } }

        /// <summary>
        /// Filled from FieldId.REPORT_NO in Update, the last property assigned there.
        /// </summary>
        public string ReportNo { get => _reportNo; set
            {
                _reportNo = value;
                RaisePropertyChanged("ReportNo");
            } }

        /// <summary>
        /// Backing fields are written only through the property setters in Update, so every change
        /// goes out as a notification.
        /// </summary>
        private String _symbol;
        private String _name;
        private String _entrustBs;
        private String _entrustAmount;
        private String _entrustPrice;
        private String _businessAmount;
        private String _businessPrice;
        private String _entrustStatus;
        private String _entrustProp;
        private String _entrustTime;
        private String _entrustNo;
        private bool _isSelected;
        private string _reportNo;

        /// <summary>
        /// Delegates entirely to Update, so a new row and a refreshed row go through the same
        /// mapping; a null dictionary throws at the first ContainsKey call.
        /// </summary>
        public OrderSpModel(Dictionary<string, string> dictionary)
        {
            Update(dictionary);
        }

        /// <summary>
        /// 更换
        /// </summary>
        /// <param name="dictionary"></param>
        public void Update(Dictionary<string, string> dictionary)
        {
            // Every property is reassigned through its setter, so each call raises twelve
            // PropertyChanged notifications even when a value has not changed, and any field
            // absent from the dictionary is cleared to "" rather than kept.
            Symbol = dictionary.ContainsKey(FieldId.SYMBOL) ? dictionary[FieldId.SYMBOL] : "";
            Name = dictionary.ContainsKey(FieldId.NAME) ? dictionary[FieldId.NAME] : "";
            // The three code fields go through their Resolve helper only when the key exists; when
            // it is missing the property is set to "" directly, without calling the helper.
            EntrustBs = dictionary.ContainsKey(FieldId.ENTRUST_BS) ? ResolveEntrustBs(dictionary[FieldId.ENTRUST_BS]) : "";
            EntrustAmount = dictionary.ContainsKey(FieldId.ENTRUST_AMOUNT) ? dictionary[FieldId.ENTRUST_AMOUNT] : "";
            EntrustPrice = dictionary.ContainsKey(FieldId.ENTRUST_PRICE) ? dictionary[FieldId.ENTRUST_PRICE] : "";
            BusinessAmount = dictionary.ContainsKey(FieldId.BUSINESS_AMOUNT) ? dictionary[FieldId.BUSINESS_AMOUNT] : "";
            BusinessPrice = dictionary.ContainsKey(FieldId.BUSINESS_PRICE) ? dictionary[FieldId.BUSINESS_PRICE] : "";
            EntrustStatus = dictionary.ContainsKey(FieldId.ENTRUST_STATUS) ? ResolveEntrustStatus(dictionary[FieldId.ENTRUST_STATUS]) : "";
            // Uses the Sp variant for the property code, whose mapping differs from the direction
            // mapping in ResolveEntrustBs.
            EntrustProp = dictionary.ContainsKey(FieldId.ENTRUST_PROP) ? ResolveEntrustPropSp(dictionary[FieldId.ENTRUST_PROP]) : "";
            EntrustTime = dictionary.ContainsKey(FieldId.ENTRUST_TIME) ? dictionary[FieldId.ENTRUST_TIME] : "";
            EntrustNo = dictionary.ContainsKey(FieldId.ENTRUST_NO) ? dictionary[FieldId.ENTRUST_NO] : "";
            ReportNo = dictionary.ContainsKey(FieldId.REPORT_NO) ? dictionary[FieldId.REPORT_NO] : "";
        }
        /// <summary>
        /// 处理成交类型
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public static string ResolveEntrustPropSp(string prop)
        {
            // Matches on the exact string, so "0" maps to the buy resource, "2" to sell and "1" to
            // the MTL resource, while " 0" or "00" fall to the default.
            switch (prop)
            {
                case "0":
                    return CoreResource.GetString("OrderWindow_EntrustBs_Buy");
                case "2":
                    return CoreResource.GetString("OrderWindow_EntrustBs_Sell");
                case "1":
                    return CoreResource.GetString("OrderWindow_EntrustProp_52_MTL");
                // Unknown or null codes give "" instead of throwing, matching the missing-key case
                // in Update.
                default:
                    return "";
            }
        }
        /// <summary>
        /// 委托状态
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string ResolveEntrustStatus(string status)
        {
            // The ten codes "0" to "9" map to fixed Chinese labels written inline, not resource
            // lookups, so these labels do not follow the CoreResource strings used by the other
            // helpers.
            switch (status)
            {
                case "0":
                    return "未报";
                case "1":
                    return "待报";
                case "2":
                    return "已报";
                case "3":
                    return "已报待撤";
                case "4":
                    return "部成待撤";
                case "5":
                    return "部撤";
                case "6":
                    return "已撤";
                case "7":
                    return "部成";
                case "8":
                    return "已成";
                case "9":
                    return "废单";
                // Any other value, including null, yields an empty label.
                default:
                    return "";
            }
        }
        /// <summary>
        /// 解析委托方向
        /// </summary>
        /// <param name="bs"></param>
        /// <returns></returns>
        protected static string ResolveEntrustBs(string bs)
        {
            // Protected, unlike the other two helpers, so only this class and derived classes can
            // call it; "1" maps to buy and "2" to sell.
            switch (bs)
            {
                // 买
                case "1":
                    return CoreResource.GetString("OrderWindow_EntrustBs_Buy");
                // 卖
                case "2":
                    return CoreResource.GetString("OrderWindow_EntrustBs_Sell");
                default:
                    return "";
            }
        }
    }
}
