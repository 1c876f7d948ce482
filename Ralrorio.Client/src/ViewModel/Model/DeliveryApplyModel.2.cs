/*
 * Holds one row of a delivery application for data binding, with each field exposed as a property.
 * Every setter except ApplyId stores the new value and then calls RaisePropertyChanged with the
 * property's name as a string literal. Because no equality check is made, bound views are notified
 * on each assignment, even when the value has not changed. Amounts and fees are kept as strings
 * and are never parsed here. Instances are filled property by property by the caller, since there
 * is no constructor logic.
 */
using System;
using System.Windows;

namespace Ralrorio.Client.ViewModel.Model
{
    public class DeliveryApplyModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Defaults to 0 until a caller assigns a row number.
        /// </summary>
        int _index;

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get { return _index; }
            // The field is assigned before the notification, so handlers that read Index in
            // response see the new value.
            set
            {
                _index = value;
                // The name passed to RaisePropertyChanged must match the property name exactly.
                // Renaming a property without updating this string stops its binding from
                // refreshing.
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
        string _stockName;

        /// <summary>
        /// 股票名称
        /// </summary>
        public string StockName
        {
            get { return _stockName; }
            set
            {
                _stockName = value;
                RaisePropertyChanged("StockName");
            }
        }
        string _productNo;

        /// <summary>
        /// 申请编号
        /// </summary>
        public string ProductNo
        {
            get { return _productNo; }
            set
            {
                _productNo = value;
                RaisePropertyChanged("ProductNo");
            }
        }
        string _stockOccurAmount;

        /// <summary>
        /// 股票数量
        /// </summary>
        public string StockOccurAmount
        {
            get { return _stockOccurAmount; }
            set
            {
                _stockOccurAmount = value;
                RaisePropertyChanged("StockOccurAmount");
            }
        }
        string _validStatus;

        /// <summary>
        /// 产品状态
        /// </summary>
        public string ValidStatus
        {
            get { return _validStatus; }
            set
            {
                _validStatus = value;
                RaisePropertyChanged("ValidStatus");
            }
        }
        /// <summary>
        /// The field is spelled _addres but backs the Address property, and the event is raised
        /// under the property name, not the field name.
        /// </summary>
        string _addres;

        /// <summary>
        /// 配送地址
        /// </summary>
        public string Address
        {
            get { return _addres; }
            set
            {
                _addres = value;
                RaisePropertyChanged("Address");
            }
        }
        string _telephone;

        /// <summary>
        /// 联系电话
        /// </summary>
        public string Telephone
        {
            get { return _telephone; }
            set
            {
                _telephone = value;
                RaisePropertyChanged("Telephone");
            }
        }
        string _postCode;

        /// <summary>
        /// 邮寄编码
        /// </summary>
        public string PostCode
        {
            get { return _postCode; }
            set
            {
                _postCode = value;
                RaisePropertyChanged("PostCode");
            }
        }
        string _contact;

        /// <summary>
        /// 联系人
        /// </summary>
        public string Contact
        {
            get { return _contact; }
            set
            {
                _contact = value;
                RaisePropertyChanged("Contact");
            }
        }

        /// <summary>
        /// Frozen and charged express fees are separate strings, and nothing here relates them or
        /// adds them up.
        /// </summary>
        string _deliverExpfeeFrozen;

        /// <summary>
        /// 冻结快递手续费
        /// </summary>
        public string DeliverExpfeeFrozen
        {
            get { return _deliverExpfeeFrozen; }
            set
            {
                _deliverExpfeeFrozen = value;
                RaisePropertyChanged("DeliverExpfeeFrozen");
            }
        }
        string _deliverExpfee;

        /// <summary>
        /// 快递手续费
        /// </summary>
        public string DeliverExpfee
        {
            get { return _deliverExpfee; }
            set
            {
                _deliverExpfee = value;
                RaisePropertyChanged("DeliverExpfee");
            }
        }
        string _deliverFee;

        /// <summary>
        /// 过户费
        /// </summary>
        public string DeliverFee
        {
            get { return _deliverFee; }
            set
            {
                _deliverFee = value;
                RaisePropertyChanged("DeliverFee");
            }
        }

        /// <summary>
        /// An unassigned Visibility field holds the enum's zero value, Visible, so the operation
        /// control shows until a caller sets Hidden or Collapsed.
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

        private string _initDate;

        /// <summary>
        /// 申请日期
        /// </summary>
        public string InitDate
        {
            get { return _initDate; }
            set { _initDate = value;
            RaisePropertyChanged("InitDate");
            }
        }
        /// <summary>
        /// ApplyId's setter raises no PropertyChanged, so a view bound to it does not update when
        /// the value is reassigned after binding.
        /// </summary>
        string applyId;

        /// <summary>
        /// ApplyId
        /// </summary>
        public string ApplyId
        {
            get { return applyId; }
            set { applyId = value; }
        }
    }
}
