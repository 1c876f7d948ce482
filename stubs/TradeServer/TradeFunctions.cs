// 替身服务器（stubs/TradeServer）的一部分：代替交易服务器的功能号（登录、委托、资产持仓、流水、积分、资料与密码、出入金）。
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrorio.Base.Common;
using Ralrorio.Base.Config;
using Ralrorio.Base.Core;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 交易服务器的功能号 -> 处理。功能号与字段名与客户端 CoreComm 所发相同：
    /// CoreComm_TradeRequests.cs 用字面值的，这里用同样的字面值；用常量的，这里引用同一常量。
    /// 本文件：登录、下单撤单、委托成交、资产持仓、流水与结算、积分、个人资料与密码、出入金。
    /// </summary>
    public static partial class TradeFunctions
    {
        private static readonly string[] ClientInfoKeys = { "ClientPhone", "ClientMobile", "ClientZipcode", "ClientEmail", "ClientAddress" };

        public static Dictionary<string, Action<Call>> Create()
        {
            var functions = new Dictionary<string, Action<Call>>
            {
                ["5A5A"] = Login,
                ["74E2"] = MarketScope,
                ["740A"] = OrderInsert,
                [FuncType.FUNC_SP_ORDER_WITHDRAW] = OrderWithdraw,
                [FuncType.FUNC_SP_QUERY_ORDER] = call => QueryOrders(call, call.State.Today, call.State.Today, false),
                [FuncType.FUNC_SP_QUERY_CANCEL_ORDER] = call => QueryOrders(call, call.State.Today, call.State.Today, true),
                [FuncType.FUNC_SP_QUERY_HIS_ENTRUST] = call => QueryOrders(call, call["START_DATE"], call["END_DATE"], false),
                [FuncType.FUNC_SP_QUERY_TRADE] = QueryTrade,
                [FuncType.FUNC_SP_QUERY_HIS_TRADE] = QueryHisTrade,
                [FuncType.FUNC_SP_BUY_AVAILABLE] = BuyAvailable,
                [FuncType.FUNC_SP_SELL_AVAILABLE] = SellAvailable,
                [FuncType.FUNC_SP_QUERY_ASSET] = QueryAsset,
                [FuncType.FUNC_SP_QUERY_POSITION] = QueryPosition,
                ["743E"] = QueryPosition,
                ["7416"] = call => DeliveryRows(call, FundJournals(call, call.State.Today, call.State.Today)),
                ["7432"] = call => DeliveryRows(call, FundJournals(call, call["702C"], call["7046"])),
                [TradeProtocol.TODAY_SETTLE] = TodaySettle,
                [TradeProtocol.TODAY_FUND_SERIAL] = call => FundSerial(call, call.State.Today, call.State.Today),
                [TradeProtocol.CUR_ACCOUNT_CHECKING] = call => FundSerial(call, call.State.Today, call.State.Today),
                [TradeProtocol.HIS_ACCOUNT_CHECKING] = call => FundSerial(call, call["HIS_DATE_BEGIN"], call["HIS_DATE_END"]),
                [TradeProtocol.TODAY_POSITION_SERIAL] = PositionSerial,
                [FuncType.FUNC_QUERY_USER_LEVEL] = QueryLevel,
                [FuncType.FUNC_QUERY_USER_SCORE] = QueryScore,
                [FuncType.FUNC_QUERY_USER_SCORE_UNLOCK] = call => call.Reply.Table.AddRange(call.Login.ScoreUnfreeze.Select(row => new Dictionary<string, string>(row))),
                [FuncType.FUNC_GET_USER_INFO] = QueryUserInfo,
                ["74FA"] = ModifyClientInfo,
                ["7506"] = ModifyPassword,
                ["756C"] = ModifyPassword,
                ["755E"] = QueryBroker,
                [FuncType.FUNC_SP_FUNDS_TRANSFER] = call => call.State.Cash(call.Login, true, call.Decimal("LEDGER_BALANCE"), call["REMARK"]),
                [FuncType.FUNC_SP_FUNDS_TRANSFER_OUT] = call => call.State.Cash(call.Login, false, call.Decimal("LEDGER_BALANCE"), call["REMARK"]),
                [FuncType.FUNC_SP_QUERY_ASSET_TRANSFER] = call => CashRows(call, FundJournals(call, call.State.Today, call.State.Today)),
                [FuncType.FUNC_SP_QUERY_HIS_ASSET_TRANSFER] = call => CashRows(call, FundJournals(call, call["START_DATE"], call["END_DATE"])),
                ["75B8"] = call => SimpleCash(call, true),
                ["75BA"] = call => SimpleCash(call, false),
                ["75D4"] = call => CashRows(call, FundJournals(call, null, null)),
                ["75DC"] = call => CashRows(call, FundJournals(call, call["702C"], call["7046"])),
                ["751A"] = call => CashApply(call, true),
                ["752A"] = call => CashApply(call, false),
                ["7536"] = CashApplyCancel,
                ["7542"] = QueryCashApply,
                ["754E"] = QueryCashApply,
            };
            AddIssueFunctions(functions);
            AddBankFunctions(functions);
            AddCfFunctions(functions);
            AddGoodsFunctions(functions);
            AddSaleFunctions(functions);
            return functions;
        }

        /// <summary>
        /// 登录：核对密码，应答一行用户字段与交易令牌；连接记住此账户
        /// </summary>
        private static void Login(Call call)
        {
            var account = call.State.FindAccount(call["4404"]);
            if (account == null || account.Password != call["74EE"])
                throw new TradeException("账户或密码错误");
            call.Connection.Account = account;
            var row = call.Row();
            foreach (var field in account.User)
                row[field.Key] = field.Value;
            row[CoreProtocol.USER_FLD__USER_CODE] = row[FieldConstant.Account] = account.AccountNo;
            row[CoreProtocol.USER_FLD__USER_NAME] = account.Name;
            call.Reply.OtherInfos[FieldConstant.Entrust_Token] = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// 市场范围：每个商品一行，代码、最小变动价位（以千分之一价格为单位，0.10 为 "100"）与交易单位（客户端以代码为键存价格单位）
        /// </summary>
        private static void MarketScope(Call call)
        {
            foreach (var product in call.State.Products)
            {
                var row = call.Row();
                row[CoreProtocol.MARKET_SCOPE_FLD__MARKET_CODE] = product.Code;
                row[CoreProtocol.MARKET_SCOPE_FLD__PRICE_UNIT] = TradeState.Number((long)(product.PriceUnit * 1000));
                row[CoreProtocol.MARKET_SCOPE_FLD__SYMBOL_LEVEL] = TradeState.Number(product.BuyUnit);
            }
        }

        /// <summary>
        /// 下单（买 1、卖 2）；应答同时带买入界面读的 errs_code/errs_msg 与卖出界面读的 ENTRUST_LI/RESULT_MSG
        /// </summary>
        private static void OrderInsert(Call call)
        {
            var order = call.State.PlaceOrder(call.Login, call["5374"], call["5FAE"], call.Decimal("5F98"), call.Long("603A"), call["5F5E"]);
            var message = "委托编号 " + order.No + "，已成交 " + TradeState.Number(order.BusinessAmount);
            var row = call.Row();
            row["errs_code"] = "1";
            row["errs_msg"] = message;
            row["ENTRUST_LI"] = "0";
            row["RESULT_MSG"] = message;
            row[ReadBackValue.ENTRUST_NO] = order.No;
        }

        private static void OrderWithdraw(Call call)
        {
            call.Row()[ReadBackValue.ENTRUST_NO] = call.State.CancelOrder(call.Login, call["WITHDRAW_ENTRUST_NO"]).No;
        }

        /// <summary>
        /// 委托：所给日期内账户的委托，onlyOpen 时只列可撤的
        /// </summary>
        private static void QueryOrders(Call call, string start, string end, bool onlyOpen)
        {
            foreach (var order in call.State.Orders.Where(o => o.Account == call.Login.AccountNo && InDates(o.Date, start, end) && (!onlyOpen || o.Open)))
            {
                var row = call.Row();
                row[EsNormalDataKey.WT_ZQDM] = order.Code;
                row[EsNormalDataKey.WT_ZQMC] = call.State.NameOf(order.Code);
                row[EsNormalDataKey.WT_MMCD] = order.Bs;
                row[EsNormalDataKey.WT_WTSL] = TradeState.Number(order.Amount);
                row[EsNormalDataKey.WT_WTJG] = TradeState.Money(order.Price);
                row[EsNormalDataKey.WT_CJSL] = TradeState.Number(order.BusinessAmount);
                row[EsNormalDataKey.WT_CJJJ] = TradeState.Money(order.BusinessAmount == 0 ? 0 : order.BusinessBalance / order.BusinessAmount);
                row[EsNormalDataKey.WT_WTZT] = order.Status;
                row[EsNormalDataKey.WT_WTFS] = order.Prop;
                row[EsNormalDataKey.WT_WTSJ] = order.Date + " " + order.Time;
                row[EsNormalDataKey.WT_WTBH] = order.No;
                row[EsNormalDataKey.WT_BTLSH] = order.No;
            }
        }

        /// <summary>
        /// 当日成交：账户今天的每笔成交
        /// </summary>
        private static void QueryTrade(Call call)
        {
            foreach (var journal in FundJournals(call, call.State.Today, call.State.Today).Where(j => j.Bs != null))
            {
                var row = call.Row();
                row[Field.Symbol] = journal.Code;
                row[Field.Name] = journal.Name;
                row[Field.EntrustBs] = journal.Bs;
                row[Field.BusinessAmount] = TradeState.Number(journal.Amount);
                row[Field.BusinessPrice] = TradeState.Money(journal.Price);
                row[Field.BusinessBalance] = TradeState.Money(journal.Balance);
                // 委托属性栏按客户端 TradeSpModel 的取值给成交的方向：0 买入、2 卖出
                row[Field.EntrustProp] = journal.Bs == Order.Buy ? "0" : "2";
                row[Field.BusinessTime] = journal.Time;
                row[Field.BusinessNo] = journal.No;
            }
        }

        /// <summary>
        /// 历史成交：所给日期内的每笔成交
        /// </summary>
        private static void QueryHisTrade(Call call)
        {
            foreach (var journal in FundJournals(call, call["START_DATE"], call["END_DATE"]).Where(j => j.Bs != null))
            {
                var row = call.Row();
                row[KeyString.StockCode] = journal.Code;
                row[KeyString.StockName] = journal.Name;
                row[KeyString.EntrustBs] = journal.Bs;
                row[KeyString.BusinessAmount] = TradeState.Number(journal.Amount);
                row[KeyString.BusinessPrice] = TradeState.Money(journal.Price);
                row[KeyString.BusinessBalance] = TradeState.Money(journal.Balance);
                row[KeyString.OccurBalance] = TradeState.Money(journal.Occur);
                row[KeyString.BusinessTime] = journal.Time;
                row[KeyString.InitDate] = journal.Date;
            }
        }

        /// <summary>
        /// 可买：可用资金按委托价能买的数量，按交易单位取整；两种界面的字段名都带上
        /// </summary>
        private static void BuyAvailable(Call call)
        {
            var product = call.State.FindProduct(call["STOCK_CODE"]) ?? throw new TradeException("商品代码不存在：" + call["STOCK_CODE"]);
            var price = call.Decimal("ENTRUST_PRICE");
            var quantity = price <= 0 ? 0 : (long)(call.Login.Enable / price) / product.BuyUnit * product.BuyUnit;
            var row = call.Row();
            row["quantity_available"] = row["qty"] = TradeState.Number(quantity);
        }

        /// <summary>
        /// 可卖：每个持仓一行（给了代码时只那一个），两种界面的字段名都带上
        /// </summary>
        private static void SellAvailable(Call call)
        {
            foreach (var position in call.Login.Positions.Where(p => call.Matches("STOCK_CODE", p.Code)))
            {
                var row = call.Row();
                row["TRD_CODE"] = row["SecurityID"] = position.Code;
                row["USABLE_QTY"] = row["AvailableVolume"] = TradeState.Number(position.Enable);
            }
        }

        /// <summary>
        /// 资产：余额、冻结、可用、可取、市值与总资产；各界面读可用资金的字段名都带上
        /// </summary>
        private static void QueryAsset(Call call)
        {
            var account = call.Login;
            var marketValue = MarketValue(call, account);
            var enable = TradeState.Money(account.Enable);
            var row = call.Row();
            row["money_available"] = row["available"] = row["D60"] = row["exchange_money"] = row["CAN_USE"] = row[AppConstants.MoneyAvailable] = enable;
            row["enablebalance"] = row["fetchbalance"] = enable;
            row["currentbalance"] = TradeState.Money(account.Balance);
            row["frozenbalance"] = TradeState.Money(account.Frozen);
            row["sumvalue"] = TradeState.Money(marketValue);
            row["assetbalance"] = TradeState.Money(account.Balance + marketValue);
        }

        private static decimal MarketValue(Call call, Account account)
        {
            return account.Positions.Sum(p => p.Amount * (call.State.FindProduct(p.Code)?.Price ?? p.Cost));
        }

        /// <summary>
        /// 持仓：代码、名称、数量、可用、冻结、可提、成本、最新价、市值、盈亏
        /// </summary>
        private static void QueryPosition(Call call)
        {
            foreach (var position in call.Login.Positions.Where(p => p.Amount > 0))
            {
                var price = call.State.FindProduct(position.Code)?.Price ?? position.Cost;
                var row = call.Row();
                row["C1"] = position.Code;
                row["C2"] = call.State.NameOf(position.Code);
                row["C3"] = TradeState.Number(position.Amount);
                row["C4"] = TradeState.Number(position.Enable);
                row["C5"] = TradeState.Number(position.Frozen);
                row["C6"] = TradeState.Number(position.Enable);
                row["D8"] = TradeState.Money(position.Cost);
                row["F19"] = TradeState.Money(price);
                row["B0"] = TradeState.Money(price * position.Amount);
                row["P1"] = TradeState.Money((price - position.Cost) * position.Amount);
            }
        }

        private static bool InDates(string date, string start, string end)
        {
            return (string.IsNullOrEmpty(start) || string.CompareOrdinal(date, start) >= 0) && (string.IsNullOrEmpty(end) || string.CompareOrdinal(date, end) <= 0);
        }

        /// <summary>
        /// 账户的资金流水，日期（yyyyMMdd）为空时不限
        /// </summary>
        private static IEnumerable<Journal> FundJournals(Call call, string start, string end)
        {
            return call.State.Journals.Where(j => j.Account == call.Login.AccountNo && j.OccurAmount == 0 && InDates(j.Date, start, end));
        }

        /// <summary>
        /// 交割（资金流水）：当日交收界面读 AbstractComm.F_* 字段，历史交割界面读同名字段与 BusinessName、StockCode、StockName
        /// </summary>
        private static void DeliveryRows(Call call, IEnumerable<Journal> journals)
        {
            foreach (var journal in journals)
            {
                var row = call.Row();
                row["BusinessName"] = journal.FlagName;
                row["StockCode"] = row[AbstractComm.F_SecurityCode] = journal.Code;
                row["StockName"] = row[AbstractComm.F_SecurityName] = journal.Name;
                row[AbstractComm.F_ExchangeName] = journal.Code == "" ? "" : "现货市场";
                row[AbstractComm.F_EntrustBs] = journal.Bs ?? "";
                row[AbstractComm.F_BusinessAmount] = TradeState.Number(journal.Amount);
                row[AbstractComm.F_BusinessPrice] = TradeState.Money(journal.Price);
                row[AbstractComm.F_BusinessBalance] = TradeState.Money(journal.Balance);
                row[AbstractComm.F_OccurBalance] = TradeState.Money(journal.Occur);
                row[AbstractComm.F_PostAmount] = TradeState.Number(journal.PostAmount);
                row[AbstractComm.F_PostBalance] = TradeState.Money(journal.PostBalance);
                row[AbstractComm.F_Fare] = TradeState.Money(0);
                row[AbstractComm.F_BusinessTime] = journal.Time;
                row[AbstractComm.F_InitDate] = journal.Date;
                row[AbstractComm.F_ProfitBalance] = TradeState.Money(Math.Max(journal.Profit, 0));
                row[AbstractComm.F_LossBalance] = TradeState.Money(Math.Max(-journal.Profit, 0));
                row[AbstractComm.F_ProfitDeductBalance] = TradeState.Money(journal.Profit);
            }
        }

        /// <summary>
        /// 当日结转：今天的出入金、买卖次数与金额、申购冻结
        /// </summary>
        private static void TodaySettle(Call call)
        {
            var account = call.Login;
            var today = FundJournals(call, call.State.Today, call.State.Today).ToList();
            var buys = today.Where(j => j.Bs == Order.Buy).ToList();
            var sells = today.Where(j => j.Bs == Order.Sell).ToList();
            var row = call.Row();
            row["InitDate"] = call.State.Today;
            row["MoneyType"] = call["MONEY_TYPE"];
            row["ClientId"] = account.AccountNo;
            row["ClientName"] = account.Name;
            row["BranchNo"] = Info(account, "BranchNo");
            row["BranchName"] = Info(account, "BranchName");
            row["CurrentBalance"] = TradeState.Money(account.Balance);
            row["PositionBalance"] = TradeState.Money(MarketValue(call, account));
            row["InBalance"] = TradeState.Money(today.Where(j => j.IsCash && j.Occur > 0).Sum(j => j.Occur));
            row["OutBalance"] = TradeState.Money(-today.Where(j => j.IsCash && j.Occur < 0).Sum(j => j.Occur));
            row["BuyInTimes"] = TradeState.Number(buys.Count);
            row["BuyInBalance"] = TradeState.Money(buys.Sum(j => j.Balance));
            row["BuyOutTimes"] = TradeState.Number(sells.Count);
            row["BuyOutBalance"] = TradeState.Money(sells.Sum(j => j.Balance));
            row["BuyInFee"] = row["BuyOutFee"] = row["PreorderFee"] = row["SaleFee"] = TradeState.Money(0);
            row["PreorderBalance"] = TradeState.Money(call.State.Applies.Where(a => a.Kind == "Subscribe" && a.Account == account.AccountNo && a.Date == call.State.Today).Sum(a => a.Balance));
            row["SaleBalance"] = TradeState.Money(sells.Sum(j => j.Balance));
        }

        /// <summary>
        /// 资金流水（当日流水、对账）：每笔资金变动一行
        /// </summary>
        private static void FundSerial(Call call, string start, string end)
        {
            foreach (var journal in FundJournals(call, start, end))
            {
                var row = SerialRow(call, journal);
                row["MoneyType"] = call["MONEY_TYPE"] ?? "RMB";
                row["OccurBalance"] = TradeState.Money(journal.Occur);
                row["PostBalance"] = TradeState.Money(journal.PostBalance);
                row["EnableBalance"] = row["FetchBalance"] = TradeState.Money(call.Login.Enable);
            }
        }

        private static void PositionSerial(Call call)
        {
            foreach (var journal in call.State.Journals.Where(j => j.Account == call.Login.AccountNo && j.OccurAmount != 0 && j.Date == call.State.Today))
            {
                var row = SerialRow(call, journal);
                row["StockCode"] = journal.Code;
                row["StockName"] = journal.Name;
                row["OccurAmount"] = TradeState.Number(journal.OccurAmount);
                row["PostAmount"] = TradeState.Number(journal.PostAmount);
                row["EnableAmount"] = row["FetchAmount"] = TradeState.Number(call.Login.Position(journal.Code, false)?.Enable ?? 0);
            }
        }

        private static Dictionary<string, string> SerialRow(Call call, Journal journal)
        {
            var row = call.Row();
            row["InitDate"] = row["CurrDate"] = journal.Date;
            row["CurrTime"] = journal.Time;
            row["SerialNo"] = row["BusinessDetailNo"] = row["BizUniqueId"] = journal.No;
            row["ClientId"] = journal.Account;
            row["BusinessFlag"] = row["BusinessFlagName"] = journal.FlagName;
            row["Remark"] = journal.Remark ?? "";
            row["EntrustNo"] = row["JoinSerialNo"] = journal.EntrustNo;
            return row;
        }

        /// <summary>
        /// 客户等级：评级取自资料，本月成交额、总资产、累计出入金由流水算出
        /// </summary>
        private static void QueryLevel(Call call)
        {
            var account = call.Login;
            var journals = FundJournals(call, null, null).ToList();
            var row = call.Row();
            row["assetlevel"] = Info(account, "assetlevel");
            row["monavgbizbalance"] = TradeState.Money(journals.Where(j => j.Date.StartsWith(call.State.Today.Substring(0, 6), StringComparison.Ordinal)).Sum(j => j.Balance));
            row["allavgasset"] = TradeState.Money(account.Balance + MarketValue(call, account));
            row["allinbalance"] = TradeState.Money(journals.Where(j => j.IsCash && j.Occur > 0).Sum(j => j.Occur));
            row["alloutbalance"] = TradeState.Money(-journals.Where(j => j.IsCash && j.Occur < 0).Sum(j => j.Occur));
        }

        private static void QueryScore(Call call)
        {
            var row = call.Row();
            row["enableintegral"] = TradeState.Money(call.Login.EnableScore);
            row["frozenintegral"] = TradeState.Money(call.Login.FrozenScore);
            row["overdueintegral"] = TradeState.Money(call.Login.OverdueScore);
        }

        private static string Info(Account account, string key)
        {
            return account.Info.TryGetValue(key, out var value) ? value : "";
        }

        /// <summary>
        /// 个人资料：资料界面读 Client* 字段，提货界面读联系人字段
        /// </summary>
        private static void QueryUserInfo(Call call)
        {
            var account = call.Login;
            var row = call.Row();
            foreach (var key in new[] { "ClientName" }.Concat(ClientInfoKeys))
                row[key] = Info(account, key);
            row[ClientDataCode.CONTACTS] = Info(account, "ClientName");
            row[ClientDataCode.CONTACTSTEL] = Info(account, "ClientMobile");
            row[ClientDataCode.CONTACTSZIPCODE] = Info(account, "ClientZipcode");
            row[ClientDataCode.CONTACTSADDRESS] = Info(account, "ClientAddress");
        }

        private static void ModifyClientInfo(Call call)
        {
            foreach (var key in ClientInfoKeys.Where(key => call[key] != null))
                call.Login.Info[key] = call[key];
        }

        /// <summary>
        /// 改密码：原密码须对，两次新密码须相同；类型 4 为穿透（资金）密码，其余为交易密码
        /// </summary>
        private static void ModifyPassword(Call call)
        {
            var account = call.Login;
            var fund = call["7572"] == "4";
            if ((fund ? account.FundPassword : account.Password) != call["750E"])
                throw new TradeException("原密码错误");
            if (string.IsNullOrEmpty(call["4400"]) || call["4400"] != call["4418"])
                throw new TradeException("两次输入的新密码不一致");
            if (fund)
                account.FundPassword = call["4400"];
            else
                account.Password = call["4400"];
        }

        private static void QueryBroker(Call call)
        {
            var row = call.Row();
            foreach (var key in new[] { "broker_name", "broker_phone", "branch_name" })
                row[key] = Info(call.Login, key);
        }

        /// <summary>
        /// 快捷出入金：须已签约（BankAcctStatus 1）且资金密码正确；带短信令牌时核对验证码
        /// </summary>
        private static void SimpleCash(Call call, bool cashIn)
        {
            var account = call.Login;
            if (!account.BankSign.TryGetValue("BankAcctStatus", out var status) || status != "1")
                throw new TradeException("尚未签约银行");
            if (call["74EE"] != account.FundPassword)
                throw new TradeException("资金密码错误");
            if (!string.IsNullOrEmpty(call["4454"]))
                call.State.CheckSms(call["4454"], call["4472"]);
            var journal = call.State.Cash(account, cashIn, call.Decimal("758C"), account.BankSign["BankName"]);
            call.Row()["EntrustNo"] = journal.No;
        }

        /// <summary>
        /// 出入金记录：类型 in/out 筛选
        /// </summary>
        private static void CashRows(Call call, IEnumerable<Journal> journals)
        {
            foreach (var journal in journals.Where(j => j.IsCash && call.Matches("75CC", j.Occur > 0 ? "in" : "out")))
            {
                var row = call.Row();
                row["SiteNo"] = Info(call.Login, "BranchNo");
                row["CurrCode"] = "RMB";
                row["BrokerageType"] = journal.FlagName;
                row["CashAmount"] = TradeState.Money(Math.Abs(journal.Occur));
                row["CashBalance"] = TradeState.Money(journal.PostBalance);
                row["CashTime"] = journal.Date + " " + journal.Time;
                row["EntrustNo"] = row["CashWaterNo"] = journal.No;
                row["BankName"] = journal.Remark ?? "";
            }
        }

        /// <summary>
        /// 出入金申请：记为待处理（0），出金申请冻结资金
        /// </summary>
        private static void CashApply(Call call, bool cashIn)
        {
            var account = call.Login;
            var amount = call.Decimal("7234");
            if (amount <= 0)
                throw new TradeException("金额须大于零");
            if (!cashIn)
            {
                if (account.Enable < amount)
                    throw new TradeException("可取资金不足");
                account.Frozen += amount;
            }
            var apply = NewApply(call, cashIn ? "CashIn" : "CashOut", "");
            apply.Balance = amount;
            apply.Status = "0";
            apply.Info["BankAccount"] = call["7532"];
            apply.Info["MoneyType"] = call["6782"];
            call.Row()["7538"] = apply.No;
        }

        /// <summary>
        /// 撤销出入金申请：只撤待处理的，出金释放冻结
        /// </summary>
        private static void CashApplyCancel(Call call)
        {
            var apply = FindApply(call, a => (a.Kind == "CashIn" || a.Kind == "CashOut") && a.No == call["7538"]);
            if (apply.Status != "0")
                throw new TradeException("申请已不可撤销");
            if (apply.Kind == "CashOut")
                call.Login.Frozen -= apply.Balance;
            apply.Status = "2";
        }

        private static void QueryCashApply(Call call)
        {
            foreach (var apply in call.State.Applies.Where(a => (a.Kind == "CashIn" || a.Kind == "CashOut") && a.Account == call.Login.AccountNo
                && InDates(a.Date, call["702C"], call["7046"])))
            {
                var row = call.Row();
                row["7538"] = apply.No;
                row["BrokerageType"] = apply.Kind == "CashIn" ? "入金" : "出金";
                row["CashAmount"] = TradeState.Money(apply.Balance);
                row["BankAccount"] = apply.Info["BankAccount"];
                row["MoneyType"] = apply.Info["MoneyType"];
                row["Status"] = apply.Status;
                row["CashTime"] = apply.Date + " " + apply.Time;
            }
        }

        private static Apply NewApply(Call call, string kind, string code)
        {
            var now = DateTime.Now;
            var apply = new Apply
            {
                Kind = kind, No = call.State.NextNo(), Account = call.Login.AccountNo, Code = code,
                Date = now.ToString("yyyyMMdd"), Time = now.ToString("HH:mm:ss")
            };
            call.State.Applies.Add(apply);
            return apply;
        }

        private static Apply FindApply(Call call, Func<Apply, bool> match)
        {
            return call.State.Applies.FirstOrDefault(a => a.Account == call.Login.AccountNo && match(a))
                ?? throw new TradeException("申请不存在");
        }
    }
}
