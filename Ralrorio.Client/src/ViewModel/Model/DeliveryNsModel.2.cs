/*
 * Holds one display row of delivery data as bindable text: identifiers, names, the quantity to
 * transfer, two status values, and the text, colours and visibility of an operation column. Each
 * setter stores the value in its backing field. Every setter except PositionStr's then calls
 * RaisePropertyChanged from the MvvmLight ViewModelBase, so a bound view re-reads the property.
 * Nothing is computed, parsed or validated here. Callers fill the properties and the view reads
 * them, so any formatting of numbers or colours must happen before assignment.
 */
using GalaSoft.MvvmLight;
using System;
using System.Windows;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// Ns交割
    /// </summary>
    public class DeliveryNsModel : ViewModelBase
    {
        #region Field
        /// <summary>
        /// 序号
        /// </summary>
        private int _index;
        /// <summary>
        /// 股东代码
        /// </summary>
        private string _stockCode;
        /// <summary>
        /// 信用账户
        /// </summary>
        private string _productCode;
        /// <summary>
        /// 股东名称
        /// </summary>
        private string _stockName;
        /// <summary>
        /// 信用账户户名
        /// </summary>
        private string _productHolder;
        /// <summary>
        /// 需划转的数量
        /// </summary>
        private string _needPosition;
        /// <summary>
        /// 账户状态
        /// </summary>
        private string _status;
        /// <summary>
        /// 划转状态
        /// </summary>
        private string _state;
        /// <summary>
        /// 操作
        /// </summary>
        private string _operationText;
        /// <summary>
        /// 操作列显示
        /// </summary>
        private Visibility _operationVisible;
        /// <summary>
        /// 划转状态文本颜色
        /// </summary>
        private string _stateTextColor;
        /// <summary>
        /// 操作文本颜色
        /// </summary>
        private string _operationColor;
        /// <summary>
        /// 持仓数
        /// </summary>
        private string _positionStr;
        #endregion

        #region Properpty
        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            // Index stays 0 until a caller assigns it; the model does not number its rows itself.
            get
            {
                return _index;
            }
            set
            {
                // The field is written before the notification so that handlers reacting to the
                // event already read the new value. The event fires on every assignment, even when
                // the value is unchanged, because no equality check comes first.
                _index = value;
                // The property name is passed as a literal string. If the property is renamed
                // without editing this string, the event names a property that no longer exists
                // and bound views stop refreshing.
                this.RaisePropertyChanged("Index");
            }
        }

        /// <summary>
        /// 股东代码
        /// </summary>
        public string StockCode
        {
            get
            {
                return _stockCode;
            }
            set
            {
                // The value is stored exactly as given; null or empty text is accepted and passed
                // on to the view unchanged.
                _stockCode = value;
                this.RaisePropertyChanged("StockCode");
            }
        }
        /// <summary>
        /// 信用账户
        /// </summary>
        public string ProductCode
        {
            get
            {
                return _productCode;
            }
            set
            {
                _productCode = value;
                this.RaisePropertyChanged("ProductCode");
            }
        }
        /// <summary>
        /// 股东名称
        /// </summary>
        public string StockName
        {
            get
            {
                return _stockName;
            }
            set
            {
                _stockName = value;
                this.RaisePropertyChanged("StockName");
            }
        }
        /// <summary>
        /// 信用账户户名
        /// </summary>
        public string ProductHolder
        {
            get
            {
                return _productHolder;
            }
            set
            {
                _productHolder = value;
                this.RaisePropertyChanged("ProductHolder");
            }
        }
        /// <summary>
        /// 需划转的数量
        /// </summary>
        public string NeedPosition
        {
            get
            {
                return _needPosition;
            }
            set
            {
                // The quantity is kept as text, so the model neither parses it nor checks it for a
                // sign or range; any number format must be applied by the caller.
                _needPosition = value;
                this.RaisePropertyChanged("NeedPosition");
            }
        }
        /// <summary>
        /// 账户状态
        /// </summary>
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                this.RaisePropertyChanged("Status");
            }
        }
        /// <summary>
        /// 划转状态
        /// </summary>
        public string State
        {
            get
            {
                return _state;
            }
            set
            {
                // State and Status are separate properties with separate notifications. Changing
                // one updates neither the other nor the colour properties.
                _state = value;
                this.RaisePropertyChanged("State");
            }
        }
        /// <summary>
        /// 操作
        /// </summary>
        public string OperationText
        {
            get
            {
                return _operationText;
            }
            set
            {
                _operationText = value;
                this.RaisePropertyChanged("OperationText");
            }
        }
        /// <summary>
        /// 操作可见性
        /// </summary>
        public Visibility OperationVisible
        {
            get
            {
                // The default Visibility value is Visible, so for a new instance the operation
                // column shows until a caller sets Hidden or Collapsed.
                return _operationVisible;
            }
            set
            {
                _operationVisible = value;
                this.RaisePropertyChanged("OperationVisible");
            }
        }
        /// <summary>
        /// 划转状态文本颜色
        /// </summary>
        public string StateTextColor
        {
            get
            {
                return _stateTextColor;
            }
            set
            {
                // Colours are held as plain strings and never converted here, so the caller must
                // supply them in the form the binding expects.
                _stateTextColor = value;
                this.RaisePropertyChanged("StateTextColor");
            }
        }
        /// <summary>
        /// 操作文本颜色
        /// </summary>
        public string OperationColor
        {
            get
            {
                return _operationColor;
            }
            set
            {
                _operationColor = value;
                this.RaisePropertyChanged("OperationColor");
            }
        }
        /// <summary>
        /// 总持仓数
        /// </summary>
        public string PositionStr
        {
            get
            {
                return _positionStr;
            }
            // Unlike the other setters, this one raises no change notification. A view bound to
            // PositionStr therefore shows only the value present when it reads the property, so
            // this value should be set before the row is bound.
            set
            {
                _positionStr = value;
            }
        }
        #endregion

        #region 构造器
        /// <summary>
        /// 构造器
        /// </summary>
        public DeliveryNsModel()
        {
        }
        #endregion
    }
}
