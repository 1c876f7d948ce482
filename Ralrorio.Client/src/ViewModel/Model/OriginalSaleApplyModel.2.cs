/*
 * Holds one application row as plain settable properties on an MvvmLight ViewModelBase. The
 * setters only store the value and raise no PropertyChanged, so a binding shows whatever is
 * present when it evaluates, and later assignments stay unseen until it reads again. The
 * parameterless constructor sets nothing, so the strings start as null and OperationVisible starts
 * as the Visibility default.
 */
using GalaSoft.MvvmLight;
using System;
using System.Windows;

namespace Ralrorio.Client.ViewModel.Model
{
    public class OriginalSaleApplyModel : ViewModelBase
    {
        /// <summary>
        /// Row position kept alongside the data; nothing in this class assigns or checks it.
        /// </summary>
        public int Index { get => index; set => index = value; }
        public string Id { get => id; set => id = value; }
        public string StockCode { get => stockCode; set => stockCode = value; }
        public string BuyUnit { get => buyUnit; set => buyUnit = value; }
        public string ApplyTotalAmount { get => applyTotalAmount; set => applyTotalAmount = value; }
        public string ApplyTotalBalance { get => applyTotalBalance; set => applyTotalBalance = value; }
        public string ApplyTotalFee { get => applyTotalFee; set => applyTotalFee = value; }
        public string ApplyDate { get => applyDate; set => applyDate = value; }
        public string ApplyStatus { get => applyStatus; set => applyStatus = value; }
        /// <summary>
        /// Stored separately from ApplyStatus, so the code and its display text can drift apart
        /// unless both are set together.
        /// </summary>
        public string ApplyStatusText { get => applyStatusText; set => applyStatusText = value; }
        public string IpoPrice { get => ipoPrice; set => ipoPrice = value; }
        public string IpoAmount { get => ipoAmount; set => ipoAmount = value; }
        public string IpoFeeRate { get => ipoFeeRate; set => ipoFeeRate = value; }
        public string OperationText { get => operationText; set => operationText = value; }
        /// <summary>
        /// WPF Visibility value for the row's operation control, paired with OperationText; it
        /// defaults to Visible, the enum's zero value.
        /// </summary>
        public Visibility OperationVisible { get => operationVisible; set => operationVisible = value; }

        private int index;
        private string id;
        private string stockCode;
        private string buyUnit;
        private string applyTotalAmount;
        private string applyTotalBalance;
        private string applyTotalFee;
        private string applyDate;
        private string applyStatus;
        private string applyStatusText;
        private string ipoPrice;
        private string ipoAmount;
        private string ipoFeeRate;
        private string operationText;
        private Visibility operationVisible;

        public OriginalSaleApplyModel()
        {
        }
    }
}
