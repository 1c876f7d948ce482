/*
 * Builds a trade request from the caller's field map and sends it over the session named
 * "TradeSession". The map is filled with account and environment fields, packed into a TradeData
 * table inside a single message unit, and then written to the session if it is connected.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ralrorio.Comm;
using Ralrorio.Comm.Protocol.Wfatc;
using Ralrorio.Comm.Message;
using Ralrorio.Client.ViewModel;
using Ralrorio.Base.Core;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using System.Net.Sockets;
using Ralrorio.Comm.Connection;
using Ralrorio.Base;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm : AbstractComm
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendTradeRequest(Dictionary<String, Object> map, String funcNo, String senderId = "")
        {
            WfMessage msg = new WfMessage();
            msg.SystemNo = 100;
            // The token carries senderId as the control token and the current account as the user
            // token, and is serialized as JSON into the unit's SenderId.
            WfToken token = new WfToken();
            token.CtrlToken = senderId;
            token.UserToken = CurrentAccount;

            WfMessageUnit unit = new WfMessageUnit();
            unit.FuncNo = funcNo;
            unit.SenderId = token.ToJson();
            TradeData data = new TradeData();
            // AccountCode is added only when funcNo is not "400" and the cached user info holds an
            // Account.
            if (funcNo != "400" && CoreCache.Instance().CurrentUserInfo.ContainsKey("Account"))
            {
                map["AccountCode"] = CoreCache.Instance().CurrentUserInfo["Account"];
            }
            // These writes change the caller's dictionary in place and overwrite any existing
            // values under these keys.
            map["ManageCode"] = EnvironmentUtil.ManageCode;
            map["FingerInfo"] = Ralrorio.Base.Util.FingerInfo.Value();            
            // BuildTable runs after every map entry is set, so the added fields are included in
            // the table.
            data.BuildTable(map);
            // The credit level goes into OtherInfos rather than the built table.
            if (funcNo == NetworkInfoTable.CREDIT_QUERY && CoreCache.Instance().CurrentUserInfo.ContainsKey(CreditData.CREDIT_LEVEL))
            {
                data.OtherInfos[CreditData.CREDIT_LEVEL] = CoreCache.Instance().CurrentUserInfo[CreditData.CREDIT_LEVEL];
            }
            unit.Data = data;
            msg.MessageUnits.Add(unit);
            Ralrorio.Comm.ISession session = Ralrorio.Comm.Connection.ConnectionManager.Instance().GetSession("TradeSession", "", false);
            // If no session is returned, the method ends without sending anything.
            if (session != null)
            {
                if (session.IsConnected)
                {
                    session.Write(msg);
                }
                else
                {
                    session.Connect();
                }
            }
        }
    }
}
