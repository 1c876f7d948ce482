/*
 * Base class that raises PropertyChanged for a named property, for data-bound objects.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ralrorio.Client.Core
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so that an unsubscribe between the null check and the call cannot
            // leave it null.
            var handler = PropertyChanged;
            if (null == handler)
                return;

            var e = new PropertyChangedEventArgs(propertyName);
            handler(this, e);
        }
    }
}
