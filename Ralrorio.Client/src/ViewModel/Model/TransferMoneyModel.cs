/*
 * Holds one money-transfer row for data binding as a plain set of properties. Each setter stores
 * the value and then raises a change notification through the inherited ViewModelBase, so bound
 * views refresh. No logic converts or checks values; all fields except Index are free-form strings
 * filled in by callers.
 */
using System;

namespace Ralrorio.Client.ViewModel.Model {
    public class TransferMoneyModel : GalaSoft.MvvmLight.ViewModelBase {
        #region 序号

        /// <summary>
        /// Unlike the other fields, Index is an int and stays 0 until a caller assigns it.
        /// </summary>
        private int _index;

        public int Index {
            get { return _index; }
            set {
                _index = value;
                // The name passed here must equal the property name for bindings to pick up the
                // change; the notification fires even if the value did not change.
                this.RaisePropertyChanged( "Index" );
            }
        }
        #endregion 序号

        #region 日期

        private string _date;

        public string Date {
            get { return _date; }
            set {
                _date = value;
                this.RaisePropertyChanged( "Date" );
            }
        }
        #endregion 日期

        #region 时间

        private string _time;

        public string Time {
            get { return _time; }
            set {
                _time = value;
                this.RaisePropertyChanged( "Time" );
            }
        }
        #endregion 时间

        #region 业务名称

        private string _businessName;

        public string BusinessName {
            get { return _businessName; }
            set {
                _businessName = value;
                this.RaisePropertyChanged( "BusinessName" );
            }
        }
        #endregion 业务名称

        #region 发生金额

        private string _money;

        public string Money {
            get { return _money; }
            set {
                _money = value;
                this.RaisePropertyChanged( "Money" );
            }
        }
        #endregion 发生金额

        #region 业务状态

        private string _businessState;

        public string BusinessState {
            get { return _businessState; }
            set {
                _businessState = value;
                this.RaisePropertyChanged( "BusinessState" );
            }
        }
        #endregion 业务状态

        #region 流水号

        private string _serialNumber;

        public string SerialNumber {
            get { return _serialNumber; }
            set {
                _serialNumber = value;
                this.RaisePropertyChanged( "SerialNumber" );
            }
        }
        #endregion 流水号

        #region 备注

        private string _remark;

        public string Remark {
            get { return _remark; }
            set {
                _remark = value;
                this.RaisePropertyChanged( "Remark" );
            }
        }
        #endregion 备注

        #region 颜色

        /// <summary>
        /// Stored as a string exactly as assigned and not validated here, so whatever reads it must
        /// accept the format callers provide.
        /// </summary>
        private string _colorFont;

        public string ColorFont {
            get { return _colorFont; }
            set {
                _colorFont = value;
                this.RaisePropertyChanged( "ColorFont" );
            }
        }
        #endregion 颜色
    }
}
