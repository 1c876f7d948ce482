/*
 * Base for the communication core: it holds the function codes and reply field names shared by the
 * server sessions, maps Chinese labels to request field names and to bank or preset-order function
 * codes, and starts the sessions. Init calls the four virtual Init methods, whose base bodies are
 * empty, so a subclass supplies the real session setup by overriding them. Function codes are
 * strings and are matched as text, as "3001" and not 3001. Connection messages go to the log
 * through PrintConnInfo, which prefixes the client's server name and site.
 */
using System.Collections.Generic;
using Ralrorio.Base.Util;
using Ralrorio.Comm;

namespace Ralrorio.Base.Core
{
    /// <summary>
    /// 通讯核心的基类：各服务器会话的初始化、功能号与字段名
    /// </summary>
    public abstract class AbstractComm
    {
        #region 功能号

        /// <summary>登录，ReqClientLogin 发 "5A5A"</summary>
        public const string F_USER_LOGIN = "5A5A";

        /// <summary>市场范围（价格单位），ReqQueryTradeCodeInfo 发 "74E2"</summary>
        public const string F_ENTRUST_CENTER_GET_MARKET_SCOPE = "74E2";

        /// <summary>下单（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_SEND_ORDER = "3001";

        /// <summary>撤单（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_DELETE_ORDER = "3002";

        /// <summary>改单（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_MODIFY_ORDER = "3003";

        /// <summary>委托推送（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_NEWS_ORDER_PUSH = "3004";

        /// <summary>成交推送（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_NEWS_REAL_TRADE_PUSH = "3005";

        /// <summary>委托查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_ORDERS = "3006";

        /// <summary>成交查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_REAL_TRADES = "3007";

        /// <summary>预埋单查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_RESERVE_ORDER = "3008";

        /// <summary>预埋单下单（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_SEND_RESERVE_ORDER = "3009";

        /// <summary>预埋单撤单（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_CANCEL_RESERVE_ORDER = "3010";

        /// <summary>持仓查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_POSITION = "3011";

        /// <summary>止盈止损查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_STOP_PROFIT_LOSS = "3012";

        /// <summary>止盈止损设置（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_SET_STOP_PROFIT_LOSS = "3013";

        /// <summary>保证金计算（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_CAL_MARGIN = "3014";

        /// <summary>修改密码（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_MODIFY_PWD = "3015";

        /// <summary>实时保证金查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_REAL_MARGIN = "3016";

        /// <summary>持仓路由（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_NEW_POSITION_ROUTE = "3017";

        /// <summary>资金统计（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_CAPITAL_STATIS = "3018";

        /// <summary>资金推送（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_NEWS_CAPITAL_PUSH = "3019";

        /// <summary>资金流水查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_ACCOUNT_FUNDS = "3020";

        /// <summary>持仓推送（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_NEWS_POSITION_PUSH = "3021";

        /// <summary>用户参数查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_USER_PARAM = "3022";

        /// <summary>心跳（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_ECHO = "3023";

        /// <summary>持仓盈亏率（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_PERIOD_HOLD_LOSS_RATE = "3024";

        /// <summary>阶段资产（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_PERIOD_ASSET = "3025";

        /// <summary>品种保证金查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_GET_CODE_MARGIN = "3026";

        /// <summary>品种保证金推送（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_NEWS_CODE_MARGIN_PUSH = "3027";

        /// <summary>出资资产查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_GET_OUTLAY_ASSET = "3028";

        /// <summary>出资资产推送（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_NEWS_OUTLAY_ASSET_PUSH = "3029";

        /// <summary>用户参数设置（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_SET_USER_PARAM = "3030";

        /// <summary>账户信息查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_GET_ACCOUNT_INFO = "3031";

        /// <summary>持仓线查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_GET_POSITION_LINE = "3032";

        /// <summary>快捷输入参数设置（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_SET_QUICK_INPUT_USER_PARAM = "3033";

        /// <summary>全局状态查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_GLOBAL_STATE = "3034";

        /// <summary>客户费用查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_CLIENT_EXPENSE = "3035";

        /// <summary>计费参数查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_BILLING_PARAM = "3036";

        /// <summary>计费参数设置（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_SET_BILLING_PARAM = "3037";

        /// <summary>用户数查询（极速交易权限）（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_USER_COUNT = "3038";

        /// <summary>承兑查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_ACCEPTANCE = "3039";

        /// <summary>承兑设置（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_SET_ACCEPTANCE = "3040";

        /// <summary>承兑推送（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_NEWS_ACCEPTANCE_PUSH = "3041";

        /// <summary>设置分类（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_REQ_SET_CATEGORY = "3042";

        /// <summary>获取分类（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_REQ_GET_CATEGORY = "3043";

        /// <summary>全部分类查询（服务器应答或推送，客户端不发此请求）</summary>
        public const string F_ENTRUST_CENTER_QUERY_ALL_CATEGORY = "3044";

        /// <summary>修改全局状态（服务器推送）</summary>
        public const string F_BILL_SET_GLOBAL_STATE = "3045";

        /// <summary>锁定用户（服务器推送）</summary>
        public const string F_USER_LOCK = "3046";

        /// <summary>解锁用户（服务器推送）</summary>
        public const string F_USER_UNLOCK = "3047";

        #endregion

        #region 当日交收的应答字段

        /// <summary>
        /// Reply field names for same-day delivery; EntrustBs, BusinessAmount, BusinessPrice,
        /// BusinessBalance and BusinessTime have the same text as the Field constants in
        /// OrderConstants, so either set reads the same key.
        /// </summary>
        public const string F_BusinessAmount = "BusinessAmount";
        public const string F_BusinessBalance = "BusinessBalance";
        public const string F_BusinessPrice = "BusinessPrice";
        public const string F_BusinessTime = "BusinessTime";
        public const string F_EntrustBs = "EntrustBs";
        public const string F_ExchangeName = "ExchangeName";
        public const string F_Fare = "Fare";
        public const string F_InitDate = "InitDate";
        public const string F_LossBalance = "LossBalance";
        /// <summary>
        /// Differs only in case from ReadBackValue.OCCUR_BALANCE ("OCCUR_BALANCE"); the two are
        /// separate strings.
        /// </summary>
        public const string F_OccurBalance = "OccurBalance";
        public const string F_PostAmount = "PostAmount";
        public const string F_PostBalance = "PostBalance";
        public const string F_ProfitBalance = "ProfitBalance";
        public const string F_ProfitDeductBalance = "ProfitDeductBalance";
        /// <summary>
        /// SecurityCode and SecurityName are different keys from Field.Symbol and Field.Name, which
        /// trade query rows use.
        /// </summary>
        public const string F_SecurityCode = "SecurityCode";
        public const string F_SecurityName = "SecurityName";

        #endregion

        /// <summary>
        /// 银行与预设报单请求的字段名
        /// </summary>
        private static readonly Dictionary<string, string> Fields = new Dictionary<string, string>
        {
            { "银行通道", "bankChannel" }, { "出入金类型", "elrabexBizType" }, { "手机号", "mobileTel" }, { "发生金额", "occurBalance" },
            { "银行代码", "bankCode" }, { "银行帐号", "bankAcctNo" }, { "姓名", "realName" }, { "短信令牌", "smsToken" },
            { "短信验证码", "smsVerifyCode" }, { "银行账号密码", "bankPayNo" }, { "币种", "moneyType" }, { "账户类型", "bankAcctType" },
            { "银行支行", "bankBranch" }, { "银行省代码", "bankProv" }, { "银行市代码", "bankCity" }, { "银行全称", "bankName" },
            { "查询条件", "searchKey" }, { "证券代码", "stockCode" }, { "委托属性", "entrustProp" }, { "买卖方向", "entrustBs" },
            { "委托价格", "entrustPrice" }, { "委托数量", "entrustAmount" }, { "预设报单号", "presetIds" }
        };

        /// <summary>
        /// 银行与预设报单请求的功能号：请求方法 -> 功能号
        /// ReqSmsSend 短信发送 32115；ReqSignBank 银行签约 7052；ReqUnSignBank 解除签约 7064；
        /// ReqModifyBankChannel(Ex) 修改客户银行 7072；ReqChangeBankAcctNo 银行签约变更 7088；ReqChangeCustomerInfo 修改客户资料 7104；
        /// ReqBankProvList 7120 / Ex 7121；ReqBankCityList 7136 / Ex 7137；ReqBankBranchList 7152 / Ex 7153；
        /// ReqSignBankCeb 7184；ReqUnSignBankCeb 7200；ReqChangeBankAcctNoCeb 7216；ReqQueryBankBranchCeb 7232；
        /// ReqEntrustPresetAdd 7300；ReqEntrustPresetDel 7301；ReqEntrustPresetList 7302；ReqEntrustPresetSend 7303
        /// </summary>
        private static readonly Dictionary<string, string> Functions = new Dictionary<string, string>
        {
            { "短信发送", "32115" }, { "银行签约", "7052" }, { "解除签约", "7064" }, { "修改客户银行", "7072" },
            { "银行签约变更", "7088" }, { "修改客户资料", "7104" }, { "查询省代码", "7120" }, { "查询省代码EX", "7121" },
            { "查询市代码", "7136" }, { "查询市代码EX", "7137" }, { "查询支行代码", "7152" }, { "查询支行代码EX", "7153" },
            { "光大银行签约", "7184" }, { "光大解除签约", "7200" }, { "光大签约变更", "7216" }, { "光大查询支行代码", "7232" },
            { "预设报单", "7300" }, { "预设报单号删除", "7301" }, { "预设报单号查询", "7302" }, { "预设报单号发送", "7303" }
        };

        /// <summary>
        /// 字段的中文名 -> 请求中的字段名
        /// </summary>
        protected static string CommMap(string name)
        {
            // Dictionary indexer lookup: CommMap("手机号") returns "mobileTel", but an unknown or
            // shortened label such as "手机" throws KeyNotFoundException instead of returning null.
            // The default comparer is used, so a label must match character for character.
            return Fields[name];
        }

        /// <summary>
        /// 功能的中文名 -> 功能号
        /// </summary>
        protected static string SpCommMap(string name)
        {
            // Same rule over the function table: SpCommMap("查询省代码EX") gives "7121", while
            // "查询省代码ex" throws KeyNotFoundException because the lookup is case-sensitive.
            return Functions[name];
        }

        /// <summary>
        /// 启动各服务器的会话
        /// </summary>
        public void Init()
        {
            // Each call passes the default null session, so an override reached through Init must
            // accept session == null. The calls run one after another on the caller's thread, and
            // an exception in one skips the ones after it.
            InitTrade();
            InitCommon();
            InitQuote();
            InitQuoteSp();
        }

        /// <summary>
        /// The base bodies do nothing, so calling a method that a subclass has not overridden has
        /// no effect.
        /// </summary>
        public virtual void InitTrade(ISession session = null)
        {
        }

        public virtual void InitCommon(ISession session = null)
        {
        }

        public virtual void InitQuote(ISession session = null)
        {
        }

        public virtual void InitQuoteSp(ISession session = null)
        {
        }

        /// <summary>
        /// 记录连接信息：服务器、站点与消息
        /// </summary>
        protected void PrintConnInfo(NetClient client, string message)
        {
            // With a null client only the message is logged. Otherwise, ServerName "TradeSession"
            // and message "交易已连接" give "TradeSession[" + the SiteItem text + "] 交易已连接".
            PrintConnInfo(client == null ? message : client.ServerName + "[" + client.SiteItem + "] " + message);
        }

        protected void PrintConnInfo(string message)
        {
            // All connection info is written to WfLogger at Info level.
            WfLogger.Info(message);
        }
    }
}
