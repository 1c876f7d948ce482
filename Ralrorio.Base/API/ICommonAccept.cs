/*
 * Six callbacks, one per kind of common-server reply, each handed the reply as a WfDataSet; an
 * implementer must define all six.
 */
using Ralrorio.Base.Common;

namespace Ralrorio.Base.API
{
    /// <summary>
    /// 公共服务器应答的接收方
    /// </summary>
    public interface ICommonAccept
    {
        void ResLoad(WfDataSet dataset);
        void ResQueryShareInfo(WfDataSet dataset);
        void ResSuggest(WfDataSet dataset);
        void ResRegister(WfDataSet dataset);
        void ResMsgPush(WfDataSet dataset);
        void ResCommonData(WfDataSet dataset);
    }
}
