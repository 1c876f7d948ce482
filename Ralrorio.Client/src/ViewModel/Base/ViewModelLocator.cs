/*
 * Keeps one status bar view model in a static field that every locator instance shares. The
 * constructor or the static getter creates it on first need, and ClearStatusBar drops it so the
 * next access builds a fresh one.
 */
namespace Ralrorio.Client.ViewModel.Base
{
    public class ViewModelLocator
    {
        private static StatusBarViewModel _stausBarViewModel;
        public ViewModelLocator()
        {
            CreateStatusBar();
        }
        
        public static StatusBarViewModel StatusBarStatic
        {
            get
            {
                if (_stausBarViewModel == null)
                {
                    CreateStatusBar();
                }
                return _stausBarViewModel;
            }
        }
        

        /// <summary>
        /// Instance form of StatusBarStatic, so every locator hands out the same shared object.
        /// </summary>
        public StatusBarViewModel StatusBar
        {
            get
            {
                return StatusBarStatic;
            }
        }

		public static void ClearStatusBar()
        {
            _stausBarViewModel = null;
        }
		
        private static void CreateStatusBar()
        {
            if (_stausBarViewModel == null)
            {
                _stausBarViewModel = new StatusBarViewModel();
            }
        }
    }
}
