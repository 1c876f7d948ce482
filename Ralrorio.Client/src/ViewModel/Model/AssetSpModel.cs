/*
 * Carries one snapshot of account funds for display: current, enabled, asset, frozen and fetchable
 * balances plus market value. The constructor copies these from a string dictionary. Each property
 * setter raises PropertyChanged by its literal name, so bound views refresh when a value is
 * replaced later. Values stay as text; nothing is parsed or formatted here.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    public class AssetSpModel : ViewModelBase
    {
        private string _assetBalance;
        private string _currentBalance;
        private string _enableBalance;
        private string _fetchBalance;
        private string _frozenBalance;
        private string _marketValue;
        public String CurrentBalance
        {
            get { return _currentBalance; }
            set { _currentBalance = value; RaisePropertyChanged("CurrentBalance"); }
        }

        public String EnableBalance
        {
            get { return _enableBalance; }
            set { _enableBalance = value; RaisePropertyChanged("EnableBalance"); }
        }

        public String AssetBalance
        {
            get { return _assetBalance; }
            set { _assetBalance = value; RaisePropertyChanged("AssetBalance"); }
        }

        public String FrozenBalance
        {
            get { return _frozenBalance; }
            set { _frozenBalance = value; RaisePropertyChanged("FrozenBalance"); }
        }

        public String FetchBalance
        {
            get { return _fetchBalance; }
            set { _fetchBalance = value; RaisePropertyChanged("FetchBalance"); }
        }

        public String MarketValue
        {
            get { return _marketValue; }
            set { _marketValue = value; RaisePropertyChanged("MarketValue"); }
        }

        /// <summary>
        /// Each lookup uses the dictionary indexer, so a missing key throws KeyNotFoundException
        /// and no partial model is returned. Extra keys are ignored.
        /// </summary>
        public AssetSpModel(Dictionary<string, string> dictionary)
        {
            CurrentBalance = dictionary["currentbalance"];
            EnableBalance = dictionary["enablebalance"];
            AssetBalance = dictionary["assetbalance"];
            FrozenBalance = dictionary["frozenbalance"];
            FetchBalance = dictionary["fetchbalance"];
            // Market value is read from the key "sumvalue", not from a key named after the
            // property.
            MarketValue = dictionary["sumvalue"];
        }
    }
}
