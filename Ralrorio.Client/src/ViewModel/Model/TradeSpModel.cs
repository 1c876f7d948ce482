/*
 * Holds one trade record for data binding. The dictionary constructor copies fields from a keyed
 * string map, turning the raw buy/sell and order-type codes into resource text through the two
 * static resolvers, while the other fields pass through unchanged. Every setter stores its value
 * and then raises a change notification through the inherited ViewModelBase, so bound views
 * refresh whenever a field is reassigned, including by the constructor. Account and IsSelected are
 * never filled from the dictionary.
 */
using System.Collections.Generic;
using System.Text;
using Ralrorio.Base.Core;

namespace Ralrorio.Client.ViewModel.Model {
    public class TradeSpModel : GalaSoft.MvvmLight.ViewModelBase {

        private string _symbol;

        private string _name;

        private string _entrustBs;

        private string _businessAmount;

        private string _businessPrice;

        private string _businessBalance;

        private string _entrustProp;

        private string _businessTime;

        private string _businessNo;

        private string _account;

        private bool _isSelected;
        /// <summary>
        /// Each lookup uses the dictionary indexer, so a map missing any of these nine keys throws
        /// KeyNotFoundException and no model is built; extra keys are ignored.
        /// </summary>
        public TradeSpModel( Dictionary<string, string> dictionary ) {
            Symbol = dictionary[Field.Symbol];
            Name = dictionary[Field.Name];
            // A raw value of "1" is stored as the text of resource STRING_BUY rather than as "1",
            // so the original code is not kept on the object.
            EntrustBs = ResolveEntrustBs( dictionary[Field.EntrustBs] );
            BusinessAmount = dictionary[Field.BusinessAmount];
            BusinessPrice = dictionary[Field.BusinessPrice];
            BusinessBalance = dictionary[Field.BusinessBalance];
            EntrustProp = ResolveEntrustProp( dictionary[Field.EntrustProp] );
            BusinessTime = dictionary[Field.BusinessTime];
            BusinessNo = dictionary[Field.BusinessNo];
        }

        /// <summary>
        /// Leaves every string property null and IsSelected false until callers assign them.
        /// </summary>
        public TradeSpModel() {
        }

        public string Symbol {
            get { return _symbol; }
            set {
                _symbol = value;
                // The literal must match the property name exactly, or bound views will not see
                // the change after a rename; the event fires even when the new value equals the
                // old one.
                RaisePropertyChanged( "Symbol" );
            }
        }

        public string Name {
            get { return _name; }
            set {
                _name = value;
                RaisePropertyChanged( "Name" );
            }
        }

        public string EntrustBs {
            get { return _entrustBs; }
            set {
                _entrustBs = value;
                RaisePropertyChanged( "EntrustBs" );
            }
        }

        public string BusinessAmount {
            get { return _businessAmount; }
            set { 
                _businessAmount = value;
                RaisePropertyChanged( "BusinessAmount" );
            }
        }

        public string BusinessPrice {
            get { return _businessPrice; }
            set { 
                _businessPrice = value;
                RaisePropertyChanged( "BusinessPrice" );
            }
        }

        public string BusinessBalance {
            get { return _businessBalance; }
            set { 
                _businessBalance = value;
                RaisePropertyChanged( "BusinessBalance" );
            }
        }

        public string EntrustProp {
            get { return _entrustProp; }
            set {
                _entrustProp = value;
                RaisePropertyChanged( "EntrustProp" );
            }
        }

        public string BusinessTime {
            get { return _businessTime; }
            set {
                _businessTime = value;
                RaisePropertyChanged( "BusinessTime" );
            }
        }

        public string BusinessNo {
            get { return _businessNo; }
            set {
                _businessNo = value;
                RaisePropertyChanged( "BusinessNo" );
            }
        }

        public string Account {
            get { return _account; }
            set {
                _account = value;
                RaisePropertyChanged( "Account" );
            }
        }

        public bool IsSelected {
            get { return _isSelected; }
            set {
                _isSelected = value;
                RaisePropertyChanged( "IsSelected" );
            }
        }

        /// <summary>
        /// Maps "0", "2" and "1" to their resource strings. Any other code, including null, falls
        /// to default and yields an empty string rather than throwing.
        /// </summary>
        protected static string ResolveEntrustProp( string prop ) {
            switch( prop ) {
                case "0":
                    return CoreResource.GetString( "STRING_ORDER_TYPE_BUY" );
                case "2":
                    return CoreResource.GetString( "STRING_ORDER_TYPE_SELL" );
                case "1":
                    return CoreResource.GetString( "STRING_ORDER_TYPE_CANCEL" );
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only "1" and "2" are recognised; anything else, null included, gives an empty string.
        /// </summary>
        protected static string ResolveEntrustBs( string bs ) {
            switch( bs ) {
                case "1":
                    return CoreResource.GetString( "STRING_BUY" );
                case "2":
                    return CoreResource.GetString( "STRING_EXPANSION" );
                default:
                    return string.Empty;
            }
        }
    }
}
