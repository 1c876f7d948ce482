/*
 * Builds a bracketed user label from the cached current user info, read once when the view model
 * is created.
 */
using GalaSoft.MvvmLight;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.ViewModel
{   
    public class FloatOrderViewModel : ViewModelBase
    {
        #region Fields
        #endregion Fields

        #region Properties
        public string UserName { get; set; }
        #endregion Properties

        #region Constructors
        public FloatOrderViewModel()
        {
            // With both keys present the label becomes "[ Uid=X UserId=Y ]"; with only UserIdent
            // it is "[ Uid=X]", and with neither it is "[]". Later changes to the cache do not
            // update it.
            UserName = "[";
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("UserIdent"))
            {
                UserName += " Uid=" + CoreCache.Instance().CurrentUserInfo["UserIdent"];
            }
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("UserId"))
            {
                UserName += " UserId=" + CoreCache.Instance().CurrentUserInfo["UserId"] + " ";
            }
            UserName += "]";
        }
        #endregion Constructors
    }
}
