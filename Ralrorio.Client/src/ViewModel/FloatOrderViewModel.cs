/*
 * Builds a display name once, at construction, from a fixed prefix plus optional entries from the
 * current user's cached info.
 */
namespace Ralrorio.Client.ViewModel
{
    using GalaSoft.MvvmLight;
    using Ralrorio.Client.Core;

    public class FloatOrderViewModel : ViewModelBase
    {

        public FloatOrderViewModel()
        {
            // If both keys exist, with firstname X and LoginName y, the result is the prefix
            // followed by " X ( y )". UserName raises no change notification, so later sets do not
            // reach bound views.
            UserName = "I can sleep";
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("firstname"))
            {
                UserName += (" " + CoreCache.Instance().CurrentUserInfo["firstname"]);
            }
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("LoginName"))
            {
                UserName += (" ( " + CoreCache.Instance().CurrentUserInfo["LoginName"] + " )");
            }
        }

        public string UserName { get; set; }
    }
}
