/*
 * Holds one row of a pick-up application query result for a data-bound view. Each property has a
 * backing field and a setter that stores the value and then raises PropertyChanged through
 * ViewModelBase under the property's own name, so every change made after binding reaches the
 * view. All values except the int Index and the bool OperationVisible are kept as raw strings,
 * with no parsing, trimming or validation. The setters notify on every assignment, including when
 * the new value equals the old one.
 */
using System;
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 取出申请查询（U5）
    /// </summary>
    public class PickUpApplyQueryModel : ViewModelBase
    {
        /// <summary>
        /// Starts at 0 until a caller numbers the row; nothing here keeps row numbers unique or in
        /// sequence.
        /// </summary>
        private int _index;
        private string _applyDttm;
        private string _clientId;
        private string _contacts;
        private string _contactsAddress;
        private string _contactsMobile;
        private string _contactsZipcode;
        private string _initDate;
        private string _remark;
        private string _stockCode;
        private string _stockName;
        private string _takeAmount;
        private string _takeApplyId;
        private string _takeExpCost;
        private string _takeFare0;
        private string _takeStatus;
        private string _takeWay;

        /// <summary>
        /// Starts true, so a newly built row shows its operation column until a caller sets
        /// OperationVisible to false; the other fields start null.
        /// </summary>
        private bool _operationVisible=true;

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                // The literal name passed here must match the property name exactly, or bindings
                // on Index will not refresh; the same holds for every setter below.
                this.RaisePropertyChanged("Index");
            }
        }

        /// <summary>
        /// 取出单id
        /// </summary>
        public string TakeApplyId
        {
            set
            {
                // Any string, including null or empty, is stored as given; the id is not checked
                // for format or uniqueness.
                _takeApplyId = value;
                this.RaisePropertyChanged("TakeApplyId");
            }
            get
            {
                return _takeApplyId;
            }
        }

        /// <summary>
        /// 申请日期
        /// </summary>
        public string InitDate
        {
            set
            {
                // The date text is stored exactly as received, so the view shows whatever date
                // format the source supplies.
                _initDate = value;
                this.RaisePropertyChanged("InitDate");
            }
            get
            {
                return _initDate;
            }
            
        }

        /// <summary>
        /// 股票代码
        /// </summary>
        public string StockCode
        {
            get
            {
                return _stockCode;
            }
            set
            {
                _stockCode = value;
                this.RaisePropertyChanged("StockCode");
            }
        }

        /// <summary>
        /// 股票名称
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
        /// 资金账号
        /// </summary>
        public string ClientId
        {
            set
            {
                // The account value is stored per row, so each row of one query result carries its
                // own copy.
                _clientId = value;
                this.RaisePropertyChanged("ClientId");
            }
            get
            {
                return _clientId;
            }
        }

        /// <summary>
        /// 取款方式
        /// </summary>
        public string TakeWay
        {
            get
            {
                return _takeWay;
            }
            set
            {
                _takeWay = value;
                this.RaisePropertyChanged("TakeWay");
            }
        }


        /// <summary>
        /// 取款联系人
        /// </summary>
        public string Contacts
        {
            get
            {
                return _contacts;
            }
            set
            {
                _contacts = value;
                this.RaisePropertyChanged("Contacts");
            }
        }

        /// <summary>
        /// 联系人电话
        /// </summary>
        public string ContactsMobile
        {
            get
            {
                return _contactsMobile;
            }
            set
            {
                _contactsMobile = value;
                this.RaisePropertyChanged("ContactsMobile");
            }
        }

        /// <summary>
        /// 联系人地址
        /// </summary>
        public string ContactsAddress
        {
            get
            {
                return _contactsAddress;
            }
            set
            {
                _contactsAddress = value;
                this.RaisePropertyChanged("ContactsAddress");
            }
        }

        /// <summary>
        /// 联系人邮编
        /// </summary>
        public string ContactsZipcode
        {
            get
            {
                return _contactsZipcode;
            }
            set
            {
                _contactsZipcode = value;
                this.RaisePropertyChanged("ContactsZipcode");
            }
        }

        /// <summary>
        /// 取款金额
        /// </summary>
        public string TakeAmount
        {
            get
            {
                return _takeAmount;
            }
            set
            {
                // The amount stays a string, so any arithmetic on it needs the caller to parse it
                // first; a null or non-numeric value is stored without error.
                _takeAmount = value;
                this.RaisePropertyChanged("TakeAmount");
            }
        }

        /// <summary>
        /// 取款原始划土费用
        /// </summary>
        public string TakeFare0
        {
            get
            {
                return _takeFare0;
            }
            set
            {
                // Cost values such as TakeFare0 and TakeExpCost are strings with no link to
                // TakeAmount; none is recomputed when another changes.
                _takeFare0 = value;
                this.RaisePropertyChanged("TakeFare0");
            }
        }

        /// <summary>
        /// 取款所需成本
        /// </summary>
        public string TakeExpCost
        {
            get
            {
                return _takeExpCost;
            }
            set
            {
                _takeExpCost = value;
                this.RaisePropertyChanged("TakeExpCost");
            }
            
        }

        /// <summary>
        /// The status is held as a raw string and passed to the view unchanged; this class does no
        /// mapping to a display label.
        /// </summary>
        public string TakeStatus
        {
            get
            {
                return _takeStatus;
            }
            set
            {
                _takeStatus = value;
                this.RaisePropertyChanged("TakeStatus");
            }
        }

        /// <summary>
        /// 申请日期时间
        /// </summary>
        public string ApplyDttm
        {
            get
            {
                return _applyDttm;
            }
            set
            {
                // Kept separately from InitDate; setting one never updates the other.
                _applyDttm = value;
                this.RaisePropertyChanged("ApplyDttm");
            }
        }

        /// <summary>
        /// 备注说明
        /// </summary>
        public string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                _remark = value;
                this.RaisePropertyChanged("Remark");
            }
        }

        /// <summary>
        /// 是否显示操作列
        /// </summary>
        public bool OperationVisible
        {
            get
            {
                return _operationVisible;
            }
            set
            {
                // Changing this after the row is shown raises PropertyChanged, so a bound
                // operation column can hide or reappear row by row.
                _operationVisible = value;
                this.RaisePropertyChanged("OperationVisible");
            }
        }
    }
}
