/*
 * Holds one row of money-transfer data as bindable properties, an int position plus eight text
 * fields, each of which notifies listeners through the MVVM Light base class whenever it is
 * assigned.
 */
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// Deriving from ViewModelBase supplies RaisePropertyChanged, which every setter below calls
    /// after storing the new value, so the event fires even when the same value is assigned again.
    /// </summary>
    public class TransferMoneyModel:ViewModelBase
    {
        private int _index;
        public int Index
        {
            get { return _index; }
            // The property name is passed as a literal string; renaming the property without
            // changing this string leaves bindings on the new name with no notification.
            set { _index = value; RaisePropertyChanged("Index"); }
        }

        private string _date;
        public string Date
        {
            get { return _date; }
            set { _date = value; RaisePropertyChanged("Date"); }
        }

        private string _time;
        public string Time
        {
            get { return _time; }
            set { _time = value; RaisePropertyChanged("Time"); }
        }

        private string _businessName;
        public string BusinessName
        {
            get { return _businessName; }
            set { _businessName = value; RaisePropertyChanged("BusinessName"); }
        }

        private string _money;
        public string Money
        {
            get { return _money; }
            set { _money = value; RaisePropertyChanged("Money"); }
        }

        private string _businessState;
        public string BusinessState
        {
            get { return _businessState; }
            set { _businessState = value; RaisePropertyChanged("BusinessState"); }
        }
        private string _serialNumber;
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; RaisePropertyChanged("SerialNumber"); }
        }
        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; RaisePropertyChanged("Remark"); }
        }
        private string _colorFont;
        public string ColorFont
        {
            get { return _colorFont; }
            // Like the other fields, ColorFont is kept as plain text; nothing here parses or
            // checks it.
            set { _colorFont = value; RaisePropertyChanged("ColorFont"); }
        }
    }
}
