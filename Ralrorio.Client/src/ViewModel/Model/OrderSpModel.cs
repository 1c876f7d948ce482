/*
 * Holds one order as a set of bindable display strings, filled from a dictionary of raw fields
 * keyed by EsNormalDataKey. The constructor hands its dictionary to Update, and Update can be
 * called again later to refresh the same row. Update copies most fields as they are. It runs the
 * trade direction, order status and order type codes through the static Resolve methods, which
 * swap a known code for a localized label from CoreResource. A missing key gives an empty string,
 * while a present but unrecognised code gives "--". Every setter raises PropertyChanged without
 * first comparing values, so each Update call notifies all twelve properties it assigns.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Ralrorio.Base.Core;

namespace Ralrorio.Client.ViewModel.Model
{
    public class OrderSpModel : ViewModelBase
    {
        /// <summary>
        /// The dictionary must not be null, because Update calls ContainsKey on it before anything
        /// else.
        /// </summary>
        public OrderSpModel(Dictionary<string, string> dictionary)
        {
            Update(dictionary);
        }

        #region 字段

        private string _symbol;
        private string _name;
        private string _entrustBs;
        private string _entrustAmount;
        private string _entrustPrice;
        private string _businessAmount;
        private string _businessPrice;
        private string _entrustStatus;
        private string _entrustProp;
        private string _entrustTime;
        private string _entrustNo;
        /// <summary>
        /// Selection state is kept only for the view; Update never assigns it, so refreshing an
        /// order keeps its checked state.
        /// </summary>
        private bool _isSelected;
        private string _reportNo;

        #endregion 字段

        #region 属性

        /// <summary>
        /// Each setter stores the value and then always raises PropertyChanged with its own name,
        /// even when the value is unchanged; a renamed property must have its string literal
        /// renamed too, or the binding stops updating.
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set
            {
                _symbol = value;
                RaisePropertyChanged("Symbol");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string EntrustBs
        {
            get { return _entrustBs; }
            set
            {
                _entrustBs = value;
                RaisePropertyChanged("EntrustBs");
            }
        }

        public string EntrustAmount
        {
            get { return _entrustAmount; }
            set
            {
                _entrustAmount = value;
                RaisePropertyChanged("EntrustAmount");
            }
        }

        public string EntrustPrice
        {
            get { return _entrustPrice; }
            set
            {
                _entrustPrice = value;
                RaisePropertyChanged("EntrustPrice");
            }
        }

        public string BusinessAmount
        {
            get { return _businessAmount; }
            set
            {
                _businessAmount = value;
                RaisePropertyChanged("BusinessAmount");
            }
        }

        public string BusinessPrice
        {
            get { return _businessPrice; }
            set
            {
                _businessPrice = value;
                RaisePropertyChanged("BusinessPrice");
            }
        }

        public string EntrustStatus
        {
            get { return _entrustStatus; }
            set
            {
                _entrustStatus = value;
                RaisePropertyChanged("EntrustStatus");
            }
        }

        public string EntrustProp
        {
            get { return _entrustProp; }
            set
            {
                _entrustProp = value;
                RaisePropertyChanged("EntrustProp");
            }
        }

        public string EntrustTime
        {
            get { return _entrustTime; }
            set
            {
                _entrustTime = value;
                RaisePropertyChanged("EntrustTime");
            }
        }

        public string EntrustNo
        {
            get { return _entrustNo; }
            set
            {
                _entrustNo = value;
                RaisePropertyChanged("EntrustNo");
            }
        }

        public string ReportNo
        {
            get { return _reportNo; }
            set
            {
                _reportNo = value;
                RaisePropertyChanged("ReportNo");
            }
        }

        /// <summary>
        /// Raises PropertyChanged the same way as the order fields, so a list view bound to
        /// IsSelected is told about every assignment.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        #endregion 属性

        /// <summary>
        /// 更新时传入单条委托
        /// </summary>
        public void Update(Dictionary<string, string> dictionary)
        {
            // Each field follows the same pattern: a present key copies its value as is, and a
            // missing key becomes "" so bound text shows blank rather than null; a key present
            // with a null value still stores null.
            Symbol = dictionary.ContainsKey(EsNormalDataKey.WT_ZQDM) ? dictionary[EsNormalDataKey.WT_ZQDM] : "";
            Name = dictionary.ContainsKey(EsNormalDataKey.WT_ZQMC) ? dictionary[EsNormalDataKey.WT_ZQMC] : "";
            //委托买卖方向
            EntrustBs = dictionary.ContainsKey(EsNormalDataKey.WT_MMCD) ? ResolveEntrustBs(dictionary[EsNormalDataKey.WT_MMCD]) : "";
            EntrustAmount = dictionary.ContainsKey(EsNormalDataKey.WT_WTSL) ? dictionary[EsNormalDataKey.WT_WTSL] : "";
            EntrustPrice = dictionary.ContainsKey(EsNormalDataKey.WT_WTJG) ? dictionary[EsNormalDataKey.WT_WTJG] : "";
            BusinessAmount = dictionary.ContainsKey(EsNormalDataKey.WT_CJSL) ? dictionary[EsNormalDataKey.WT_CJSL] : "";
            BusinessPrice = dictionary.ContainsKey(EsNormalDataKey.WT_CJJJ) ? dictionary[EsNormalDataKey.WT_CJJJ] : "";
            // The status, and on the next line the order type, are stored as localized labels and
            // not as raw codes, so code that needs the original code has to read it from the
            // dictionary.
            EntrustStatus = dictionary.ContainsKey(EsNormalDataKey.WT_WTZT) ? ResolveEntrustStatus(dictionary[EsNormalDataKey.WT_WTZT]) : "";
            EntrustProp = dictionary.ContainsKey(EsNormalDataKey.WT_WTFS) ? ResolveEntrustPropSp(dictionary[EsNormalDataKey.WT_WTFS]) : "";
            EntrustTime = dictionary.ContainsKey(EsNormalDataKey.WT_WTSJ) ? dictionary[EsNormalDataKey.WT_WTSJ] : "";
            EntrustNo = dictionary.ContainsKey(EsNormalDataKey.WT_WTBH) ? dictionary[EsNormalDataKey.WT_WTBH] : "";
            // Update reads the WT_BTLSH key into ReportNo; it is the last of the twelve fields
            // Update assigns.
            ReportNo = dictionary.ContainsKey(EsNormalDataKey.WT_BTLSH) ? dictionary[EsNormalDataKey.WT_BTLSH] : "";
        }

        /// <summary>
        /// 委托方式转换成sp
        /// </summary>
        public static string ResolveEntrustPropSp(string prop)
        {
            // A null prop matches no case and falls to default, so a key present with a null value
            // shows "--".
            switch (prop)
            {
                // 限价（买入表单发 1，卖出与预设表单发 0）
                case EdEntrustProp.Limit:
                // Two different codes lead to the same limit-order label, because the forms send
                // different values for a limit order.
                case Ralrorio.Base.Common.DataUtils.SELECT_LIMIT:
                    return CoreResource.GetString("StrXianJia");

                // 市价中心
                case EdEntrustProp.MarketCenter:
                    return CoreResource.GetString("StrShiJiaJD");

                // 市价最优
                case EdEntrustProp.MarketTop:
                    return CoreResource.GetString("ShiJiaZJ");

                // Unknown codes give "--" instead of "", so the view can tell an unrecognised
                // value from a missing key.
                default:
                    return "--";
            }
        }

        /// <summary>
        /// 委托状态转sp
        /// </summary>
        public static string ResolveEntrustStatus(string status)
        {
            // Maps the raw status code to one of ten localized labels; only the listed codes are
            // recognised, and the label key is passed to CoreResource as written.
            switch (status)
            {
                // 已报
                case EdEntrustStatus.Report:
                    return CoreResource.GetString("ReportText");

                // 部分成交
                case EdEntrustStatus.DealPart:
                    return CoreResource.GetString("DealPartText");

                // 全部成交
                case EdEntrustStatus.DealAll:
                    return CoreResource.GetString("DealAllText");

                // 已撤
                case EdEntrustStatus.CannelAll:
                    return CoreResource.GetString("CannelAllText");

                // 部分撤单
                case EdEntrustStatus.CannelPart:
                    return CoreResource.GetString("CannelPartText");

                // 待报
                case EdEntrustStatus.Pending:
                    return CoreResource.GetString("PendingText");

                // 废单
                case EdEntrustStatus.Invalid:
                    return CoreResource.GetString("InvalidText");

                // 已报待成
                case EdEntrustStatus.ReportPending:
                    return CoreResource.GetString("ReportPending");

                // 部成待撤
                case EdEntrustStatus.CannelPending:
                    return CoreResource.GetString("CannelPending");

                // 部撤已报
                case EdEntrustStatus.CannelReport:
                    return CoreResource.GetString("CannelReport");

                // Any other status, including null, shows "--".
                default:
                    return "--";
            }
        }

        /// <summary>
        /// 委托买卖类别
        /// </summary>
        protected static string ResolveEntrustBs(string bs)
        {
            // Only the buy and sell codes get a label; the method is protected, so derived models
            // can reuse it while outside callers cannot.
            switch (bs)
            {
                case EsEntrustBs.Buy:
                    return CoreResource.GetString("TxtBuy");

                case EsEntrustBs.Sale:
                    return CoreResource.GetString("TxtSale");

                // Any code other than buy or sell, including null, gives "--".
                default:
                    return "--";
            }
        }
    }
}
