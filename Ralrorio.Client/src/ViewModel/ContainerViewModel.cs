/*
 * Holds a ShowDetails flag that raises a change notification on every set, even when the value is
 * unchanged.
 */
namespace Ralrorio.Client.ViewModel
{
    using Ralrorio.Client.Core;

    public class ContainerViewModel : NotifyPropertyChanged
    {
        private bool _showDetails;

        public ContainerViewModel()
        {
        }

        public bool ShowDetails
        {
            get { return _showDetails; }
            set 
            { 
                _showDetails = value;
                OnPropertyChanged("ShowDetails");
            }
        }
    }
}
