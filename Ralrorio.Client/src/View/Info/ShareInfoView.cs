/*
 * Passes each dataset reaching ResQueryShareInfo, after the base handling, to the delegate given
 * at construction, and exposes UnRegister as DoUnRegister for the window that owns it.
 */
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Client.Common;

namespace Ralrorio.Client.View.Info
{
    internal class ShareInfoView : CommonQuoteView
    {
        readonly ObjectDelegate _responseHandler;

        public ShareInfoView(ObjectDelegate responseHandler)
        {
            _responseHandler = responseHandler;
        }

        public override void ResQueryShareInfo(WfDataSet dataset)
        {
            base.ResQueryShareInfo(dataset);
            if (_responseHandler != null)
            {
                _responseHandler(dataset); 
            }
        }
        public void DoUnRegister()
        {
            this.UnRegister();
        }
    }
}
