/*
 * Holds one row of a delivery holding list for data binding, including display state for its
 * operation button. Each setter except PositionStr stores the value and raises PropertyChanged
 * under its own property name. Bound cells and the button's text, colour and visibility therefore
 * update on every assignment. Colours are stored as strings, and nothing here checks their format.
 */
using System.Windows;

namespace Ralrorio.Client.ViewModel.Model
{
    public class DeliveryModel : GalaSoft.MvvmLight.ViewModelBase
    {
        int _index;

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                // Index defaults to 0 and is never computed here, so the caller assigns row
                // numbers.
                _index = value;
                RaisePropertyChanged("Index");
            }
        }
        string _stockCode;

        /// <summary>
        /// 股票代码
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
        string _productCode;

        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProductCode
        {
            get { return _productCode; }
            set
            {
                _productCode = value;
                RaisePropertyChanged("ProductCode");
            }
        }
        string _productName;

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            get { return _productName; }
            set
            {
                _productName = value;
                RaisePropertyChanged("ProductName");
            }
        }
        string _productHolder;

        /// <summary>
        /// 持有人
        /// </summary>
        public string ProductHolder
        {
            get { return _productHolder; }
            set
            {
                _productHolder = value;
                RaisePropertyChanged("ProductHolder");
            }
        }
        string _time;

        /// <summary>
        /// 买入时间
        /// </summary>
        public string Time
        {
            get { return _time; }
            set
            {
                _time = value;
                RaisePropertyChanged("Time");
            }
        }
        string _status;

        /// <summary>
        /// 状态
        /// </summary>
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged("Status");
            }
        }
        /// <summary>
        /// State is a separate property from Status, each with its own notification, so setting one
        /// does not refresh the other.
        /// </summary>
        string _state;

        /// <summary>
        /// 行权状态
        /// </summary>
        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                RaisePropertyChanged("State");
            }
        }
        /// <summary>
        /// OperationText, OperationColor and OperationVisible are independent, so a caller changing
        /// the button's role must set each one. None of them is derived from State or Status here.
        /// </summary>
        string _operationText;

        /// <summary>
        /// 操作按钮的文字
        /// </summary>
        public string OperationText
        {
            get { return _operationText; }
            set
            {
                _operationText = value;
                RaisePropertyChanged("OperationText");
            }
        }

        /// <summary>
        /// Left unassigned, the field holds Visible, the zero value of the Visibility enum.
        /// </summary>
        private Visibility _operationVisible;

        /// <summary>
        /// 操作是否可见
        /// </summary>
        public Visibility OperationVisible
        {
            get { return _operationVisible; }
            set { _operationVisible = value;
            RaisePropertyChanged("OperationVisible");
            }
        }
        /// <summary>
        /// Only the text colour of the state is held here, while the button colour is kept
        /// separately in OperationColor.
        /// </summary>
        string _stateTextColor;

        /// <summary>
        /// 转换状态的颜色
        /// </summary>
        public string StateTextColor
        {
            get { return _stateTextColor; }
            set { _stateTextColor = value;
            RaisePropertyChanged("StateTextColor");
            }
        }

        string _operationColor;

        /// <summary>
        /// 操作按钮的颜色值
        /// </summary>
        public string OperationColor
        {
            get { return _operationColor; }
            set { _operationColor = value;
            RaisePropertyChanged("OperationColor");
            }
        }
        /// <summary>
        /// PositionStr is the only property here without a notification, so reassigning it after
        /// binding does not refresh a bound view.
        /// </summary>
        string _positionStr;

        /// <summary>
        /// 仓位存储
        /// </summary>
        public string PositionStr
        {
            get { return _positionStr; }
            set { _positionStr = value; }
        }
    }
}
