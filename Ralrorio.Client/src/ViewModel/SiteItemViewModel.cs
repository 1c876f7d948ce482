/*
 * Extends the config SiteItem with a server name and speed-test text, so one row carries both the
 * mirrored config values and the test result.
 */
namespace Ralrorio.Client.ViewModel
{
    using Ralrorio.Comm.Config;

    public class SiteItemViewModel : SiteItem
    {
        private string _roundtripTime;

        public SiteItemViewModel() { }

        public string ServerName { get; set; }

        public string RoundtripTime
        {
            get { return _roundtripTime; }
            set
            {
                // The notification fires only on a real change, so writing the same grade again
                // stays silent.
                if (_roundtripTime != value)
                {
                    _roundtripTime = value;
                    this.NotifyPropertyChanged("RoundtripTime");
                }
            }
        }
    }
}
