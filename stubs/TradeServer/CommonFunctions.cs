// 替身服务器（stubs/TradeServer）的一部分：代替公共服务器的功能号（加载资料、股本信息、意见反馈）。
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrorio.Base.Api;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 公共服务器的功能号 -> 处理：加载资料（带公告）、股本信息、意见反馈
    /// </summary>
    public static class CommonFunctions
    {
        public static Dictionary<string, Action<Call>> Create()
        {
            return new Dictionary<string, Action<Call>>
            {
                [CommonFuncNo.Load] = Load,
                [CommonFuncNo.QueryShareInfo] = QueryShareInfo,
                [CommonFuncNo.Suggest] = Suggest,
            };
        }

        /// <summary>
        /// 加载资料：服务器时间（毫秒）与当前公告，放在 OtherInfos（客户端把无表行的公共应答的 OtherInfos 作为 Data）
        /// </summary>
        private static void Load(Call call)
        {
            var row = call.Reply.OtherInfos;
            row["ms_time"] = TradeState.Number((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds);
            row["noticeId"] = TradeState.Number(call.State.Notice.Id);
            row["notice"] = call.State.Notice.Html;
        }

        /// <summary>
        /// 股本信息：该证券的各页，每页一行 key/value
        /// </summary>
        private static void QueryShareInfo(Call call)
        {
            if (!call.State.ShareInfo.TryGetValue(call["SecurityCode"] ?? "", out var pages))
                throw new TradeException("没有该证券的股本信息：" + call["SecurityCode"]);
            call.Reply.Table.AddRange(pages.Select(page => new Dictionary<string, string>(page)));
        }

        private static void Suggest(Call call)
        {
            if (string.IsNullOrWhiteSpace(call["Suggest"]))
                throw new TradeException("反馈内容为空");
            call.State.Suggestions.Add(call["Suggest"]);
            Console.WriteLine("意见反馈：" + call["Suggest"]);
        }
    }
}
