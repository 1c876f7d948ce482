/*
 * Holds one row of delivery data for a WPF view. The row carries stock and product identifiers,
 * the holder, the required position, two status texts, and the text, visibility and colours of a
 * per-row operation button. Because it derives from ViewModelBase, every setter except PositionStr
 * raises PropertyChanged, so bound controls refresh as soon as a value is assigned. Nothing here
 * parses, validates or converts: each property hands back exactly what was last assigned.
 */
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    public class DeliveryNsModel : ViewModelBase
    {
		/// <summary>
		/// Row number, 0 until assigned. The setter does no equality check, so assigning the same
		/// number still raises a notification.
		/// </summary>
		private int _index;
        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                // The lambda form lets ViewModelBase read the property name from the expression,
                // so renaming the property keeps the notified name in step.
                RaisePropertyChanged(() => Index);
            }
        }

        private string _stockCode;
        public string StockCode
        {
            get { return _stockCode; }
            set
            {
                _stockCode = value;
                RaisePropertyChanged(() => StockCode);
            }
        }
    
        /// <summary>
        /// Stored next to StockCode with no link between them; setting one leaves the other
        /// unchanged.
        /// </summary>
        private string _productCode;
        public string ProductCode
        {
            get { return _productCode; }
            set
            {
                _productCode = value;
                RaisePropertyChanged(() => ProductCode);
            }
        }

        private string _stockName;
        public string StockName
        {
            get { return _stockName; }
            set
            {
                _stockName = value;
                RaisePropertyChanged(() => StockName);
            }
        }

        private string _productHolder;
        public string ProductHolder
        {
            get { return _productHolder; }
            set
            {
                _productHolder = value;
                RaisePropertyChanged(() => ProductHolder);
            }
        }

        /// <summary>
        /// Kept as text, so no numeric check or conversion happens when a position is assigned.
        /// </summary>
        private string _needPosition;
        /// <summary>
        /// 需要账户/持仓
        /// </summary>
        public string NeedPosition
        {
            get { return _needPosition; }
            set
            {
                _needPosition = value;
                RaisePropertyChanged(() => NeedPosition);
            }
        }

        private string _status;
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        /// <summary>
        /// Status and State are independent strings; nothing here keeps them consistent or derives
        /// one from the other.
        /// </summary>
        private string _state;
        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged(() => State);
            }
        }

        /// <summary>
        /// Only the button's caption is held here; whatever action the button triggers is not part
        /// of this class.
        /// </summary>
        private string _operationText;
        /// <summary>
        /// 操作按钮显示
        /// </summary>
        public string OperationText
        {
            get { return _operationText; }
            set
            {
                _operationText = value;
                RaisePropertyChanged(() => OperationText);
            }
        }

        /// <summary>
        /// An unassigned Visibility field holds Visibility.Visible, the enum's zero value, so a new
        /// row shows its operation button until a caller assigns Hidden or Collapsed.
        /// </summary>
        private System.Windows.Visibility _operationVisible;
        /// <summary>
        /// 操作按钮显示
        /// </summary>
        public System.Windows.Visibility OperationVisible
        {
            get { return _operationVisible; }
            set
            {
                _operationVisible = value;
                RaisePropertyChanged(() => OperationVisible);
            }
        }

        /// <summary>
        /// The colour is held as a string with no format check; turning it into a brush is left to
        /// the binding that reads it.
        /// </summary>
        private string _stateTextColor;
        /// <summary>
        /// 状态颜色
        /// </summary>
        public string StateTextColor
        {
            get { return _stateTextColor; }
            set
            {
                _stateTextColor = value;
                RaisePropertyChanged(() => StateTextColor);
            }
        }

        private string _operationColor;
        /// <summary>
        /// 操作颜色
        /// </summary>
        public string OperationColor
        {
            get { return _operationColor; }
            set
            {
                _operationColor = value;
                RaisePropertyChanged(() => OperationColor);
            }
        }

        /// <summary>
        /// Unlike every other property in this class, the setter raises no PropertyChanged. A bound
        /// view therefore shows a new value only when it re-reads the property for some other
        /// reason.
        /// </summary>
        private string _positionStr;
        public string PositionStr
        {
            get
            {
                return _positionStr;
            }
            set
            {
                _positionStr = value;
            }
        }
    }
}
