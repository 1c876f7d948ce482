/*
 * Holds one bindable row of a list that shows product, holder, status and operation details in a
 * WPF view. Each property except PositionStr stores its value in a backing field and then raises
 * PropertyChanged under its own name, so bound controls refresh on every assignment. The display
 * state is spread over separate properties: operation text, colour and visibility, plus status
 * text and colour. The caller must set each of them, because none derives from another.
 */
using System.Windows;

namespace Ralrorio.Client.ViewModel.Model
{
    public class DeliveryModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Starts at 0 until the caller assigns the row's position.
        /// </summary>
        private int _index;
        /// <summary>
        /// 列表序号
        /// </summary>
        public int Index 
        {
            get { return _index; }
            set
            {
                _index = value;
                RaisePropertyChanged("Index");
            }
        }

        private string _stockCode;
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

        private string _productCode;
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

        private string _productName;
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

        private string _productHolder;
        /// <summary>
        /// 产品持有人账户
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

        /// <summary>
        /// The time is kept as text, so its format is whatever the caller supplies, and the string
        /// is not parsed here.
        /// </summary>
        private string _time;
        /// <summary>
        /// 操作时间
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

        /// <summary>
        /// Status and State are separate values with separate notifications, so updating one leaves
        /// the other and its binding unchanged.
        /// </summary>
        private string _status;
        /// <summary>
        /// 指令状态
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

        private string _state;
        /// <summary>
        /// 资金划转状态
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
        /// OperationText, OperationColor and OperationVisible are independent of one another.
        /// Changing the text does not recolour or show the operation, so all three must be set
        /// together for a consistent row.
        /// </summary>
        private string _operationText;
        /// <summary>
        /// 操作显示的文本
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
        /// Visibility.Visible is the enum's zero value, so a new row shows its operation until the
        /// caller sets it otherwise.
        /// </summary>
        private Visibility _operationVisible;
        /// <summary>
        /// 是否显示当前条目
        /// </summary>
        public Visibility OperationVisible 
        {
            get { return _operationVisible; }
            set
            {
                _operationVisible = value;
                RaisePropertyChanged("OperationVisible");
            }
        }

        /// <summary>
        /// Colours are stored as strings, and any conversion to a brush is left to the view's
        /// binding.
        /// </summary>
        private string _stateTextColor;
        /// <summary>
        /// 状态文本颜色
        /// </summary>
        public string StateTextColor 
        {
            get { return _stateTextColor; }
            set
            {
                _stateTextColor = value;
                RaisePropertyChanged("StateTextColor");
            }
        }

        private string _operationColor;
        /// <summary>
        /// 操作按钮颜色
        /// </summary>
        public string OperationColor 
        {
            get { return _operationColor; }
            set
            {
                _operationColor = value;
                RaisePropertyChanged("OperationColor");
            }
        }

        /// <summary>
        /// 出入标志
        /// </summary>
        public string PositionStr { get; set; }
        #endregion

    }

}
