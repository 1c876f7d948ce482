/*
 * Shows a version string built from the running assembly's version, and opens the Debug dialog
 * over the main window only on a triple click.
 */
namespace Ralrorio.Client.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using System.Reflection;
    using System.Windows.Input;
    using System.Windows;
    using Ralrorio.Client.Core;
    using Ralrorio.Client.View.Status;

    public class AboutViewModel : ViewModelBase
    {
        #region Constructors

        public AboutViewModel()
        {
            Version = "Copyright 2010-2018 Melmelio, Inc.  $ " + Assembly.GetExecutingAssembly().GetName().Version;
        }

        #endregion

        #region Public Properties
        public string Version { get; set; }

        public ICommand ShowDebug
        {
            get
            {
                // A new RelayCommand is built on each get. The view must pass MouseButtonEventArgs
                // as the command parameter. Single and double clicks do nothing, and ShowDialog
                // blocks until the dialog closes.
                return new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(e =>
                    {
                        if (e.ClickCount == 3)
                        {
                            new Debug{Owner = Application.Current.MainWindow}.ShowDialog();
                        }
                    }
                );
            }
        }
        #endregion
    }
}
