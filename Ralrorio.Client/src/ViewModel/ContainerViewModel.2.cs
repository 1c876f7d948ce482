/*
 * Holds one bindable flag, ShowDetails, whose every assignment raises a change notification
 * through the base class.
 */
using Ralrorio.Client.Core;
namespace Ralrorio.Client.ViewModel
{   
    public class ContainerViewModel : NotifyPropertyChanged
    {
        #region Fields
        private bool _showDetails;
        #endregion Fields

        #region Properties
        public bool ShowDetails
        {
            get
            {
                return _showDetails;
            }
            set
            {
                // The notification is raised on every set, even when the new value equals the old
                // one.
                _showDetails = value;
                OnPropertyChanged("ShowDetails");
            }
        }
        #endregion Properties

        #region Constructors
        public ContainerViewModel()
        {
        }
        #endregion Constructors
    }
}
