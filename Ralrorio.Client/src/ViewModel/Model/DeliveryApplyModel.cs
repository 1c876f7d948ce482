/*
 * Holds one bindable row of a transfer-custody application list for a WPF view. Every property
 * except ApplyId stores its value in a backing field and then calls RaisePropertyChanged with its
 * own name, so a bound control refreshes on each assignment, even when the value is unchanged.
 * ApplyId is an auto-property that notifies nothing. Amounts and fees are kept as strings, so no
 * parsing, checking or formatting happens in this class.
 */
using System.Windows;

namespace Ralrorio.Client.ViewModel.Model
{
    public class DeliveryApplyModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Backing field for Index; as an int it starts at 0 until the caller assigns a position.
        /// </summary>
        private int _index;
        /// <summary>
        /// 转托管申请列表序号
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                // The field is written before the notification is raised, so a handler that reads
                // Index while handling the event already sees the new value.
                _index = value;
                // The name string must match the property name exactly; nothing at compile time
                // ties the two, and a mismatch would leave bound controls showing the old value.
                RaisePropertyChanged("Index");
            }
        }

        private string _stockCode;
        /// <summary>
        /// 母券代码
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

        private string _stockName;
        /// <summary>
        /// 母券名称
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

        private string _productNo;
        /// <summary>
        /// 产品代码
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

        /// <summary>
        /// The share amount is plain text and is shown exactly as the caller supplies it; it must
        /// be parsed before any arithmetic.
        /// </summary>
        private string _stockOccurAmount;
        /// <summary>
        /// 委托份额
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

        private string _validStatus;
        /// <summary>
        /// 委托状态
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
        /// The field is spelled _addres, but the notification uses the property name "Address", and
        /// that is the name bindings listen for.
        /// </summary>
        private string _addres;
        /// <summary>
        /// 联系地址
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

        private string _telephone;
        /// <summary>
        /// 电话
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

        private string _postCode;
        /// <summary>
        /// 邮编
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

        private string _contact;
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
        /// The estimated frozen fee, the actual frozen fee and the agency fee are three independent
        /// strings; setting one neither recalculates nor notifies the others.
        /// </summary>
        private string _deliverExpfeeFrozen;
        /// <summary>
        /// 预估物流费冻结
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

        private string _deliverExpfee;
        /// <summary>
        /// 实际物流费冻结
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

        private string _deliverFee;
        /// <summary>
        /// 代理物流费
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
        /// Visibility.Visible is the enum's zero value, so a new instance shows its operation area
        /// until the caller sets Collapsed or Hidden.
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

        private string _initDate;
        /// <summary>
        /// 日期
        /// </summary>
        public string InitDate
        {
            get { return _initDate; }
            set
            {
                _initDate = value;
                RaisePropertyChanged("InitDate");
            }
        }

        /// <summary>
        /// 转托管单号
        /// </summary>
        public string ApplyId { get; set; }
    }
}
