/*
 * These tests run the crowdfunding view models through ClientHarness. ClientHarness logs accounts
 * in, runs code on the UI thread with Ui, polls with WaitFor and exposes the server's State of
 * accounts, holdings and orders. View models are created with New, so Dispose can dispose them on
 * the UI thread before logging out. Orders are placed by calling the CoreComm request a view model
 * would send after its confirmation, with the view model's non-public Identifier as the sender
 * tag. Most checks read a balance or holding first and then wait for the expected change, and
 * several tests cancel their open intent orders and wait for the frozen amount to return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ralrorio.Base.Common;
using Ralrorio.Base.Constant;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.TradeServer;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 众筹：认购、意向交易、成交交易、查询/撤单/收益方式、众筹报表的视图模型对替身服务器。
    /// 下单方法先弹确认框（Mono 上不能建），测试在确认之后发视图模型所发的同一请求。
    /// </summary>
    [Collection("ConnectionManager")]
    public class CrowdFundingJobTests : IDisposable
    {
        /// <summary>
        /// The product code that every test here trades.
        /// </summary>
        private const string Code = "CF0001";

        /// <summary>
        /// ClientHarness is a shared singleton, so login state and server state carry over between
        /// tests in this collection.
        /// </summary>
        private readonly ClientHarness _client = ClientHarness.Instance;
        private readonly List<CommonViewModel> _viewModels = new List<CommonViewModel>();

        public void Dispose()
        {
            // View models are disposed on the UI thread, where they were created, before the
            // session logs out.
            _client.Ui(() => _viewModels.ForEach(vm => vm.Dispose()));
            _client.Logout();
        }

        private T New<T>() where T : CommonViewModel, new()
        {
            var vm = _client.Ui(() => new T());
            _viewModels.Add(vm);
            return vm;
        }

        /// <summary>
        /// Reads the non-public Identifier field by reflection. Requests built from it carry the
        /// same sender tag the view model would use.
        /// </summary>
        private static string Id(CommonViewModel vm)
        {
            return (string)typeof(CommonViewModel).GetField("Identifier", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vm);
        }

        private Account Account(string no) => _client.State.FindAccount(no);

        /// <summary>
        /// Returns null when the account holds none of Code, in which case reading Amount from it
        /// throws.
        /// </summary>
        private CfHolding Holding(string no) => Account(no).CfHoldings.SingleOrDefault(h => h.Code == Code);

        /// <summary>
        /// 意向交易界面确认后所发的意向单（买为意向认购，卖为意向赎回），返回其委托号
        /// </summary>
        private string PlaceIntent(bool buy, string amount, string price)
        {
            // The view model is created only so its identifier can tag the request; its own
            // confirmation flow is bypassed.
            var intent = New<CfIntentTradeViewModel>();
            var before = _client.State.CfOrders.Count;
            _client.Ui(() => CoreComm.Instance().ReqCfIntentTrade(Code, amount, price, buy ? CoreConfig.IntentSubscribe : CoreConfig.IntentRedeem,
                Id(intent) + (buy ? AppConstants.CfIntentTradeBuy : AppConstants.CfIntentTradeSell)));
            // The order count taken before the request lets the wait detect the new intent order,
            // and the newest order is taken to be the last one in the list.
            Assert.True(_client.WaitFor(() => _client.State.CfOrders.Count > before), "意向单没有挂出");
            return _client.State.CfOrders.Last().No;
        }

        private List<CrowdFundingQuoteModel> Board(CrowdFundingQuoteViewModel board, string side)
        {
            // Clearing DataList first makes the wait below see only rows from this query. An empty
            // side fails with the message naming it.
            _client.Ui(() => board.DataList.Clear());
            _client.Ui(() => board.SendRequestCfSubrogation(null, side, "求购", "求购", "ALL"));
            Assert.True(_client.WaitFor(() => board.DataList.Count > 0), side + "列表为空");
            // The rows are copied on the UI thread, so later UI updates do not change the list
            // under the caller.
            return _client.Ui(() => board.DataList.ToList());
        }

        [Fact]
        public void Subscribe_PaysIssuePriceAndShowsInQuery()
        {
            _client.Login("10000001", "111111");
            var subscribe = New<CfSubscribeViewModel>();
            var query = New<CfQueryViewModel>();
            var enable = Account("10000001").Enable;
            var held = Holding("10000001").Amount;

            // 代码满 6 位：查产品，再查资金并算出可认购量
            _client.Ui(() => subscribe.CfCode = Code);
            _client.Ui(() => subscribe.SendRequestItemQuery());
            Assert.True(_client.WaitFor(() => !string.IsNullOrEmpty(subscribe.Available)));
            Assert.Equal("茶园众筹一期", subscribe.CfName);
            // Two units cost 200 below, so the issue price is 100 and Available is the usable
            // funds divided by 100 and truncated; for example, 10050 gives 100.
            Assert.Equal(((int)(enable / 100)).ToString(), subscribe.Available);

            _client.Ui(() => CoreComm.Instance().ReqCfSubscribe(subscribe.CfCode, "2", "4306", subscribe.IssuePrice, Id(subscribe)));
            Assert.True(_client.WaitFor(() => Holding("10000001").Amount == held + 2));
            Assert.Equal(enable - 200, Account("10000001").Enable);

            _client.Ui(() => query.SendRequestSubscribeQuery());
            Assert.True(_client.WaitFor(() => query.SubscribeDataList.Any(s => s.CfCode == Code && s.CfSubscribeNum == "2" && s.CfSubscribeMoney == "200.00")));
            _client.Ui(() => query.SendRequestPosition());
            Assert.True(_client.WaitFor(() => query.PositionDataList.Any(p => p.CfCode == Code && p.CfRightNumber == (held + 2).ToString())));
        }

        [Fact]
        public void SubscribeAvailable_RoundsDownToMinimumMultiple()
        {
            // No login is needed here: the asset reply is handed straight to ResSpQueryAsset.
            var subscribe = New<CfSubscribeViewModel>();
            _client.Ui(() =>
            {
                subscribe.IssuePrice = "3.00";
                subscribe.MinSubscribeNum = "100";
                subscribe.ResSpQueryAsset(new WfDataSet { Value = new List<Dictionary<string, string>> { new Dictionary<string, string> { ["exchange_money"] = "10050" } } });
            });
            // 10050 / 3.00 gives 3350, which rounds down to a multiple of 100, so 3300.
            Assert.Equal("3300", subscribe.Available);
            _client.Ui(() => subscribe.ResSpQueryAsset(new WfDataSet { Value = new List<Dictionary<string, string>> { new Dictionary<string, string> { ["exchange_money"] = "250" } } }));
            // 250 / 3.00 gives 83, which is below one minimum lot of 100, so 0.
            Assert.Equal("0", subscribe.Available);
        }

        [Fact]
        public void IntentBuy_FreezesFundsAndShowsOnBoard()
        {
            _client.Login("10000001", "111111");
            var intent = New<CfIntentTradeViewModel>();
            var board = New<CrowdFundingQuoteViewModel>();
            var frozen = Account("10000001").Frozen;

            // 买入方向：查产品名称，再查可用资金
            _client.Ui(() => intent.CfCode = Code);
            _client.Ui(() => intent.SendRequestItemQuery());
            Assert.True(_client.WaitFor(() => !string.IsNullOrEmpty(intent.MoneyAvailable)));
            Assert.Equal("茶园众筹一期", intent.CfName);

            var no = PlaceIntent(true, "3", "95");
            // 3 units at 95 freeze 285.
            Assert.Equal(frozen + 285, Account("10000001").Frozen);
            var row = Board(board, "求购").Single(r => r.CfEntrustNum == no);
            // A buy intent appears on the wanted-to-buy board with direction ICOpt_Subs.
            Assert.Equal(ConstString.ICOpt_Subs, row.CfEntrustBs);
            Assert.Equal("3", row.CfRightNumber);
            // 成功后视图模型所发的关闭消息，意向交易界面以券商设置字符串比较
            Assert.Equal(CoreResource.GetStringBrokerInSetting(100063), AppConstants.COMMAND_CLOSE_CF_INTENT_BUY);
            Assert.Equal(CoreResource.GetStringBrokerInSetting(100061), AppConstants.COMMAND_CLOSE_CF_INTENT_SELL);

            _client.Ui(() => CoreComm.Instance().ReqCfOrderCancelTrade(no));
            // Cancelling the intent must release exactly the frozen 285.
            Assert.True(_client.WaitFor(() => Account("10000001").Frozen == frozen));
        }

        [Fact]
        public void IntentSell_LoadsSellableSharesInsteadOfFunds()
        {
            _client.Login("10000001", "111111");
            var intent = New<CfIntentTradeViewModel>();
            // TradeType 1 selects the sell direction, so the query loads sellable shares and not
            // funds.
            _client.Ui(() => { intent.TradeType = 1; intent.CfCode = Code; });
            _client.Ui(() => intent.SendRequestItemQuery());
            Assert.True(_client.WaitFor(() => !string.IsNullOrEmpty(intent.CfEnableNumber)));
            Assert.Equal(Holding("10000001").Enable.ToString(), intent.CfEnableNumber);
            // In the sell direction, MoneyAvailable is never filled.
            Assert.Null(intent.MoneyAvailable);
        }

        [Fact]
        public void DealSell_AgainstBuyIntent_MovesSharesAndMoney()
        {
            // Account 10000002 posts a buy intent of 2 at 110. The test then switches to 10000001
            // to sell into it.
            _client.Login("10000002", "222222");
            var no = PlaceIntent(true, "2", "110");
            _client.Login("10000001", "111111");
            var board = New<CrowdFundingQuoteViewModel>();
            var deal = New<CfDealTradeViewModel>();
            var query = New<CfQueryViewModel>();
            var balance = Account("10000001").Balance;
            var held = Holding("10000001").Amount;

            // 报表的求购行转到成交交易界面：行的值填入，求购行在此卖出，查可卖数量
            var row = Board(board, "求购").Single(r => r.CfEntrustNum == no);
            Assert.Equal(ConstString.ICOpt_Subs, row.CfEntrustBs);
            _client.Ui(() =>
            {
                deal.CfCode = row.CfCode;
                deal.CfName = row.CfName;
                deal.EntrustAmount = row.CfRightNumber;
                deal.EntrustBalance = row.CfMoney;
                deal.EntrustNum = row.CfEntrustNum;
                deal.SendRequestEnableAmount();
            });
            Assert.True(_client.WaitFor(() => deal.CfEnableNumber == held.ToString()));

            _client.Ui(() => CoreComm.Instance().ReqCfDealTrade(deal.CfCode, deal.EntrustAmount, deal.EntrustBalance,
                CfDealTradeType.CF_SELL.GetValue(), deal.EntrustNum, Id(deal) + "-一键卖出"));
            Assert.True(_client.WaitFor(() => Holding("10000001").Amount == held - 2));
            // 2 units at 110 add 220 to the seller's balance.
            Assert.Equal(balance + 220, Account("10000001").Balance);
            Assert.Equal(2, Holding("10000002").Amount);

            _client.Ui(() => query.SendRequestOrder());
            // In the seller's order list, the deal appears as ICOpt_Redem with the per-unit money
            // 110.00.
            Assert.True(_client.WaitFor(() => query.OrderDataList.Any(o => o.CfCode == Code && o.CfEntrustBs == ConstString.ICOpt_Redem && o.CfRightNumber == "2" && o.CfMoney == "110.00")));
            _client.Ui(() => query.SendRequestPosition());
            Assert.True(_client.WaitFor(() => query.PositionDataList.Any(p => p.CfCode == Code && p.CfRightNumber == (held - 2).ToString())));
        }

        [Fact]
        public void DealBuy_AgainstBuyIntent_IsRefused()
        {
            _client.Login("10000002", "222222");
            var no = PlaceIntent(true, "2", "110");
            _client.Login("10000001", "111111");
            var deal = New<CfDealTradeViewModel>();
            var balance = Account("10000001").Balance;
            var enable = Holding("10000001").Enable;

            // 求购单只能卖给它：在此买入被拒，之后查可卖数量，应答到时成交请求已处理
            _client.Ui(() => CoreComm.Instance().ReqCfDealTrade(Code, "2", "110.00", CfDealTradeType.CF_BUY.GetValue(), no, Id(deal) + "-一键下单"));
            _client.Ui(() => { deal.CfCode = Code; deal.SendRequestEnableAmount(); });
            Assert.True(_client.WaitFor(() => deal.CfEnableNumber == enable.ToString()));
            // The refused buy leaves the balance unchanged and the intent's remaining amount at 2.
            Assert.Equal(balance, Account("10000001").Balance);
            Assert.Equal(2, _client.State.CfOrders.Single(o => o.No == no).Remaining);

            // The test switches back to the intent's owner to cancel the intent.
            _client.Login("10000002", "222222");
            _client.Ui(() => CoreComm.Instance().ReqCfOrderCancelTrade(no));
            Assert.True(_client.WaitFor(() => _client.State.CfOrders.Single(o => o.No == no).Cancelled));
        }

        [Fact]
        public void Query_CancelRemovesOrder_RightsWaySetIsReadBack()
        {
            _client.Login("10000001", "111111");
            var frozen = Holding("10000001").Frozen;
            var no = PlaceIntent(false, "1", "120");
            var query = New<CfQueryViewModel>();
            // A sell intent of 1 freezes 1 share of the holding instead of funds.
            Assert.Equal(frozen + 1, Holding("10000001").Frozen);

            _client.Ui(() => query.SendRequestCancelOrder());
            // Before cancellation, the open intent is listed among cancellable orders with status
            // ICOpt_Unsub.
            Assert.True(_client.WaitFor(() => query.CancelOrderDataList.Any(o => o.CfEntrustNum == no && o.CfEntrustStatus == ConstString.ICOpt_Unsub)));
            // 撤单成功后视图模型再查可撤单
            _client.Ui(() => query.SendRequestCancelOrderAction(no));
            Assert.True(_client.WaitFor(() => Holding("10000001").Frozen == frozen));
            Assert.True(_client.WaitFor(() => query.CancelOrderDataList.All(o => o.CfEntrustNum != no)));

            // 收益方式设置窗口以查询界面的标识发送；成功后查询界面重查持有
            _client.Ui(() => CoreComm.Instance().ReqCfRightWaySet(Code, CommonHelper.FixIncome, null, query.RequestId));
            // FixIncome must come back in the position list with the label 每日收益.
            Assert.True(_client.WaitFor(() => query.PositionDataList.Any(p => p.CfCode == Code && p.CfRightsWayValue == CommonHelper.FixIncome && p.CfRightsWay == "每日收益")));
            _client.Ui(() => CoreComm.Instance().ReqCfRightWaySet(Code, CommonHelper.Divide, null, query.RequestId));
            // The second setting is checked on the server-side holding, not on the query view
            // model.
            Assert.True(_client.WaitFor(() => Holding("10000001").RightsWay == CommonHelper.Divide));
        }

        [Fact]
        public void Query_ShowsFilledAndPartlyCancelledStatus()
        {
            _client.Login("10000001", "111111");
            var frozen = Holding("10000001").Frozen;
            // The seller offers 2 at 160. The buyer then takes 1, which creates a separate order
            // for the deal.
            var no = PlaceIntent(false, "2", "160");
            _client.Login("10000002", "222222");
            var deal = New<CfDealTradeViewModel>();
            var buyer = New<CfQueryViewModel>();
            var before = _client.State.CfOrders.Count;
            _client.Ui(() => CoreComm.Instance().ReqCfDealTrade(Code, "1", "160.00", CfDealTradeType.CF_BUY.GetValue(), no, Id(deal) + "-一键下单"));
            Assert.True(_client.WaitFor(() => _client.State.CfOrders.Count > before));
            var dealNo = _client.State.CfOrders.Last().No;
            _client.Ui(() => buyer.SendRequestOrder());
            Assert.True(_client.WaitFor(() => buyer.OrderDataList.Any(o => o.CfEntrustNum == dealNo && o.CfEntrustStatus == "已成交")));

            // 成交过一部分后撤单
            _client.Login("10000001", "111111");
            var seller = New<CfQueryViewModel>();
            _client.Ui(() => CoreComm.Instance().ReqCfOrderCancelTrade(no));
            // After the cancel, the frozen count drops by 2 in total: 1 share sold and 1 released.
            Assert.True(_client.WaitFor(() => Holding("10000001").Frozen == frozen));
            _client.Ui(() => seller.SendRequestOrder());
            // An intent that was partly filled and then cancelled shows ICOpt_PartUnsub.
            Assert.True(_client.WaitFor(() => seller.OrderDataList.Any(o => o.CfEntrustNum == no && o.CfEntrustStatus == ConstString.ICOpt_PartUnsub)));
        }

        [Fact]
        public void Board_ListsItemsAndSellIntents()
        {
            // The item list is queried before any login.
            var items = New<CfItemQueryViewModel>();
            _client.Ui(() => items.SendRequestItemQuery());
            Assert.True(_client.WaitFor(() => items.DataList.Count > 0));
            var item = items.DataList.Single(i => i.CfCode == Code);
            Assert.Equal("茶园众筹一期", item.CfName);
            Assert.Equal("https://portal.example/cf/CF0001", item.CfUrl);

            _client.Login("10000001", "111111");
            var frozen = Holding("10000001").Frozen;
            var no = PlaceIntent(false, "1", "130");
            var board = New<CrowdFundingQuoteViewModel>();
            var row = Board(board, "求卖").Single(r => r.CfEntrustNum == no);
            Assert.Equal(ConstString.ICOpt_Redem, row.CfEntrustBs);
            // The sell-side board must contain only ICOpt_Redem rows.
            Assert.True(Board(board, "求卖").All(r => r.CfEntrustBs == ConstString.ICOpt_Redem));
            _client.Ui(() => CoreComm.Instance().ReqCfOrderCancelTrade(no));
            Assert.True(_client.WaitFor(() => Holding("10000001").Frozen == frozen));
        }

        [Fact]
        public void Board_AnswersAfterCloseTradeAndNewLogin()
        {
            _client.Login("10000001", "111111");
            New<CfItemQueryViewModel>();
            New<CrowdFundingQuoteViewModel>();
            // 关闭交易（主窗口的 CloseTrade）：各账户的接收者注销，用户信息清空
            _client.Ui(() =>
            {
                // Unregisters the trade receivers of every logged-in account before the user info
                // is cleared, because the loop reads its account IDs from that info.
                foreach (Dictionary<string, string> user in CoreCache.Instance().UserInfoList.Values)
                    CoreComm.Instance().UnRegisterTradeAcceptByUser(user["AccountID"]);
                CoreCache.Instance().ClearUserInfo();
                CoreComm.Instance().ResetTradeAccept();
            });

            // 再登录后的 ShowCrowdFunding 重建报表，其视图模型注册在新登录的账户下
            _client.Login("10000001", "111111");
            var frozen = Holding("10000001").Frozen;
            // After the new login, view models created from here on must still get their replies.
            var no = PlaceIntent(false, "1", "140");
            var items = New<CfItemQueryViewModel>();
            var board = New<CrowdFundingQuoteViewModel>();
            _client.Ui(() => items.SendRequestItemQuery());
            Assert.True(_client.WaitFor(() => items.DataList.Any(i => i.CfCode == Code)), "众筹列表为空");
            Assert.Contains(Board(board, "求卖"), r => r.CfEntrustNum == no);
            _client.Ui(() => CoreComm.Instance().ReqCfOrderCancelTrade(no));
            Assert.True(_client.WaitFor(() => Holding("10000001").Frozen == frozen));
        }
    }
}
