/*
 * Holds one application record as a plain data row with an index, an id, amounts, IPO terms, a
 * status, and the text and visibility of an operation control. It derives from ViewModelBase, but
 * its setters only store values and raise no PropertyChanged. A bound view therefore shows
 * whatever it reads when it binds, and assignments made after that are not announced.
 */
using System.Windows;
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    public class OriginalSaleApplyModel : ViewModelBase
    {
        public OriginalSaleApplyModel()
        {
        }

        private int _number;
        private string _id;
        private string _stockCode;
        private string _buyUnit;
        private string _applyTotalAmount;
        private string _applyTotalBalance;
        private string _applyTotalFee;
        private string _applyDate;
        private string _applyStatus;
        /// <summary>
        /// The raw status and its display text are separate fields, and nothing here keeps them in
        /// step; callers set both.
        /// </summary>
        private string _applyStatusText;
        private string _ipoPrice;
        private string _ipoAmount;
        private string _ipoFeeRate;
        private string _operationText;
        /// <summary>
        /// Its default is Visibility.Visible, the first value of the enum, until a caller assigns
        /// it.
        /// </summary>
        private Visibility _operationVisible;

        /// <summary>
        /// Index is backed by _number, not by a field of the same name.
        /// </summary>
        public int Index
        {
            get { return _number; }
            set { _number = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string StockCode { get => _stockCode; set => _stockCode = value; }
        public string BuyUnit { get => _buyUnit; set => _buyUnit = value; }
        public string ApplyTotalAmount { get => _applyTotalAmount; set => _applyTotalAmount = value; }
        public string ApplyTotalBalance { get => _applyTotalBalance; set => _applyTotalBalance = value; }
        public string ApplyTotalFee { get => _applyTotalFee; set => _applyTotalFee = value; }

        public string ApplyDate { get => _applyDate; set => _applyDate = value; }
        public string ApplyStatus { get => _applyStatus; set => _applyStatus = value; }
        public string ApplyStatusText { get => _applyStatusText; set => _applyStatusText = value; }
        public string IpoPrice { get => _ipoPrice; set => _ipoPrice = value; }
        public string IpoAmount { get => _ipoAmount; set => _ipoAmount = value; }
        public string IpoFeeRate { get => _ipoFeeRate; set => _ipoFeeRate = value; }
        public string OperationText { get => _operationText; set => _operationText = value; }
        public Visibility OperationVisible { get => _operationVisible; set => _operationVisible = value; }
    }
}
