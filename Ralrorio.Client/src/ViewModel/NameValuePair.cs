/*
 * Observable name/value item used for the selection lists of the bank signing view model: Name is
 * the text shown, and Value is the key sent in requests. Both setters raise change notification,
 * and Equals defers to the base class comparison.
 */
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel
{
    public class NameValuePair : ObservableObject
    {
        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        private string _value;
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
            }
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
    }
}
