/*
 * Builds the About screen's data: a version label made from a localized prefix and the running
 * assembly's version, and a command that opens a modal debug window after a triple click.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Client.View.Status;

namespace Ralrorio.Client.ViewModel
{   
    public class AboutViewModel : ViewModelBase
    {
        #region Fields
        #endregion Fields

        #region Properties
        public string Version { get; set; }
        #endregion Properties

        #region Constructors
        public AboutViewModel()
        {
            // The assembly version is appended directly after the resource text with no separator,
            // so any spacing must come from the resource string itself.
            Version = Ralrorio.Base.Core.CoreResource.GetString("Resource_About_Version") + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        }
        #endregion Constructors

        #region Commands
        public ICommand ShowDebug
        {
            get
            {
                // The command's parameter is the mouse event arguments, so it must be bound to a
                // mouse event that passes them through.
                return new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(e => 
                {
                    // Only a click count of exactly three opens the window; single and double
                    // clicks do nothing.
                    if (e.ClickCount == 3)
                    {
                        Debug debugWin = new Debug();
                        // Setting the main window as owner before ShowDialog keeps the modal debug
                        // window tied to the application's main window while it is open.
                        debugWin.Owner = System.Windows.Application.Current.MainWindow;
                        debugWin.ShowDialog();
                    }
                });
            }
        }
        #endregion Commands

        #region Commands Handler
        #endregion Commands Handler
    }
}
