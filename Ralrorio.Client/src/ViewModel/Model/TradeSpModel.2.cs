/*
 * Represents one trade row for data binding. Each property stores its value and raises
 * PropertyChanged through ViewModelBase. The dictionary constructor fills the row from fixed keys
 * and passes the EntrustBs and EntrustProp codes through two static resolvers. The resolvers turn
 * known codes into text via CoreResource and turn any other code into "". The constructor does not
 * fill Account or IsSelected.
 */
using System.Collections.Generic;
using Ralrorio.Base.Core;
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    public class TradeSpModel : ViewModelBase
    {
        private string _account;
        private string _businessAmount;
        private string _businessBalance;
        private string _businessNo;
        private string _businessPrice;
        private string _businessTime;
        private string _entrustBs;
        private string _entrustProp;
        private bool _isSelected;
        private string _name;
        private string _symbol;

        /// <summary>
        /// Every key is read with the indexer, so a dictionary missing any of the nine keys makes
        /// construction throw KeyNotFoundException. Unlike ScoreUnfreezeModel, there is no fallback
        /// to an empty string here.
        /// </summary>
        public TradeSpModel(Dictionary<string, string> dictionary)
        {
            Symbol = dictionary["StockCode"];
            Name = dictionary["StockName"];
            // The stored EntrustBs is resolved text, not the raw code, so the code cannot be read
            // back from the property.
            EntrustBs = ResolveEntrustBs(dictionary["EntrustBs"]);
            BusinessAmount = dictionary["BusinessAmount"];
            BusinessPrice = dictionary["BusinessPrice"];
            BusinessBalance = dictionary["BusinessBalance"];
            EntrustProp = ResolveEntrustProp(dictionary["EntrustProp"]);
            BusinessTime = dictionary["BusinessTime"];
            BusinessNo = dictionary["BusinessNo"];
        }

        /// <summary>
        /// Leaves every string null and IsSelected false, for a row that is filled one property at
        /// a time.
        /// </summary>
        public TradeSpModel()
        {
        }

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

        public string BusinessBalance
        {
            get { return _businessBalance; }
            set
            {
                _businessBalance = value;
                RaisePropertyChanged("BusinessBalance");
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

        public string BusinessTime
        {
            get { return _businessTime; }
            set
            {
                _businessTime = value;
                RaisePropertyChanged("BusinessTime");
            }
        }

        public string BusinessNo
        {
            get { return _businessNo; }
            set
            {
                _businessNo = value;
                RaisePropertyChanged("BusinessNo");
            }
        }

        public string Account
        {
            get { return _account; }
            set
            {
                _account = value;
                RaisePropertyChanged("Account");
            }
        }

        /// <summary>
        /// IsSelected raises PropertyChanged like the other properties, so changing it from code
        /// also updates bound views.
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

        /// <summary>
        /// "2", "a" and "b" each look up a resource key through CoreResource.GetString. Any other
        /// code, including null, falls to default and returns "". Matching is exact, so "A" or " a"
        /// also give "".
        /// </summary>
        protected static string ResolveEntrustProp(string prop)
        {
            switch (prop)
            {
                case "2":
                    return CoreResource.GetString("剩余撤单");
                case "a":
                    return CoreResource.GetString("非交易时间委托");
                case "b":
                    return CoreResource.GetString("未成交");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Only "b" and "a" give text: "b" looks up the key 买入 and "a" looks up 卖出. These codes are
        /// separate from ResolveEntrustProp, where "a" and "b" map to different keys.
        /// </summary>
        protected static string ResolveEntrustBs(string bs)
        {
            switch (bs)
            {
                case "b":
                    return CoreResource.GetString("买入");
                case "a":
                    return CoreResource.GetString("卖出");
                default:
                    return "";
            }
        }
    }
}
