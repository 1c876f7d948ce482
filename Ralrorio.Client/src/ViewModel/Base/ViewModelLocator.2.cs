/*
 * Keeps one StatusBarViewModel in a static field shared by every locator instance, and creates it
 * lazily. The constructor and the static property both run the same null-checked creation, so all
 * readers get the same object until ClearStatusBar drops it. After that, the next read builds a
 * fresh instance.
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
        #region ==默认状态栏属性==
        //------------------------------------------------------默认状态栏属性-------------------------------------------------------
        /// <summary>
        /// 通过静态方法获取同一状态栏属性
        /// </summary>
        public static StatusBarViewModel StatusBarStatic
        {
            get
            {
                if (_stausBarViewModel == null)
                {
                    CreateStatusBar();
                }
                return ViewModelLocator._stausBarViewModel;
            }
        }

        /// <summary>
        /// 获取状态栏同一属性（通过绑定方式获取请使用此属性，并且为不会被垃圾回收的静态属性）
        /// </summary>
        public StatusBarViewModel StatusBar
        {
            get
            {
                // Delegates to the static property, so bindings on any locator instance resolve to
                // the one shared object.
                return StatusBarStatic;
            }
        }

        /// <summary>
        /// 手动进行状态栏垃圾回收的静态方法，确认无引用关系后再进行调用
        /// </summary>
        public static void ClearStatusBar()
        {
            // Anything still holding the old instance and anything reading after this call will
            // refer to different objects.
            _stausBarViewModel = null;
        }
        /// <summary>
        /// 创建默认状态栏属性
        /// </summary>
        private static void CreateStatusBar()
        {
            if (_stausBarViewModel == null)
            {
                _stausBarViewModel = new StatusBarViewModel();
            }
        }
        #endregion
    }

}
