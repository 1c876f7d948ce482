/*
 * Drives the issue and goods view models against the trade server through the shared
 * ClientHarness, logging in as one account before each test and disposing every view model it
 * created afterwards. Screens that can't be built here are replaced by the Replies receiver, whose
 * overrides queue each reply for a blocking Take that checks the function number. Tests send the
 * CoreComm requests the confirm dialogs would send, then query again and compare what the view
 * model or reply shows before and after.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Xunit;
using static Ralrorio.Base.Common.OriginalSaleProtocol;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 发售与货物的作业（申购、申购查询、发售、配售、交收、提货、托管）：视图模型的请求经替身服务器，看视图模型显示的。
    /// 确认框的“确定”与成功提示在 Mono 上不能运行：测试照确认框回调所做的直接发请求，再照成功后所做的重新查询
    /// </summary>
    [Collection("ConnectionManager")]
    public class IssueJobTests : IDisposable
    {
        /// <summary>
        /// One harness instance for the whole run; the ConnectionManager collection keeps xUnit
        /// from running the test classes that share it in parallel.
        /// </summary>
        private readonly ClientHarness _client = ClientHarness.Instance;
        /// <summary>
        /// Everything built by Create, disposed through _client.Ui in Dispose before the logout.
        /// </summary>
        private readonly List<IDisposable> _viewModels = new List<IDisposable>();

        public IssueJobTests()
        {
            // Every test starts as the same account, so the assertions compare before and after
            // values rather than absolute balances that earlier tests may have changed.
            _client.Login("10000001", "111111");
        }

        public void Dispose()
        {
            _viewModels.ForEach(vm => _client.Ui(() => vm.Dispose()));
            _client.Logout();
        }

        /// <summary>
        /// Builds the view model inside _client.Ui and records it; the IDisposable constraint lets
        /// Dispose release it without a cast.
        /// </summary>
        private T Create<T>(Func<T> create) where T : IDisposable
        {
            var vm = _client.Ui(create);
            _viewModels.Add(vm);
            return vm;
        }

        private SubscribeViewModel ShowIssue(string code)
        {
            // The UniqueId is passed along with the requests below as the target for their
            // replies.
            var vm = Create(() => new SubscribeViewModel { UniqueId = "j13-subscribe" });
            _client.Ui(() => { vm.StockCode = code; vm.SendReqSpQuerySubscribeInfo(); });
            // The issue info has arrived once MarketPrice shows 20.00, the issue price for 700001;
            // 1000 units at that price are the 20000 the subscription test expects to leave the
            // funds.
            Assert.True(_client.WaitFor(() => vm.MarketPrice == "20.00"));
            // Funds and available quantity are fetched only after the issue info, as the view
            // model itself does when that info arrives.
            RefreshAsset(vm);
            return vm;
        }

        /// <summary>
        /// 查询资金与可申购数量（ReqQueryAsset 命令所做的，发售信息到达与申购成功后都执行），等新值到达
        /// </summary>
        private void RefreshAsset(SubscribeViewModel vm)
        {
            _client.Ui(() =>
            {
                // Both fields are blanked first so the wait below can only succeed on the fresh
                // replies, not on values left from before the request.
                vm.MoneyAvailable = vm.Available = "";
                CoreComm.Instance().ReqSpQueryAsset(vm.UniqueId);
                CoreComm.Instance().ReqQuerySubscribeAvailable(vm.StockCode, vm.UniqueId);
            });
            Assert.True(_client.WaitFor(() => !string.IsNullOrEmpty(vm.MoneyAvailable) && !string.IsNullOrEmpty(vm.Available)));
        }

        /// <summary>
        /// Invariant culture, so the server's amount text parses the same under any machine locale.
        /// </summary>
        private static decimal Money(string text) => decimal.Parse(text, CultureInfo.InvariantCulture);

        [Fact]
        public void SubscribeShowsTheIssueAndASubscriptionLowersTheAvailableFunds()
        {
            var vm = ShowIssue("700001");
            Assert.Equal("红茶", vm.StockName);
            Assert.Equal("100", vm.NumIncrement);
            var funds = Money(vm.MoneyAvailable);
            var available = long.Parse(vm.Available);

            // Sent as the confirm callback would: 1000 units at 20.00 should take 20000 from the
            // funds and 1000 from the available quantity.
            _client.Ui(() => CoreComm.Instance().ReqSubscribe(vm.StockCode, vm.MarketPrice, "1000", vm.UniqueId));
            RefreshAsset(vm);

            Assert.Equal(funds - 20000m, Money(vm.MoneyAvailable));
            Assert.Equal(available - 1000, long.Parse(vm.Available));
        }

        [Fact]
        public void ASubscriptionOverTheAvailableQuantityIsRefusedAndFreezesNothing()
        {
            var vm = ShowIssue("700001");
            var funds = vm.MoneyAvailable;
            var available = vm.Available;

            // Asks for one 100-unit increment more than is available, so the server must refuse;
            // unchanged strings afterwards show nothing was frozen.
            _client.Ui(() => CoreComm.Instance().ReqSubscribe(vm.StockCode, vm.MarketPrice, (long.Parse(available) + 100).ToString(), vm.UniqueId));
            RefreshAsset(vm);

            Assert.Equal(funds, vm.MoneyAvailable);
            Assert.Equal(available, vm.Available);
        }

        [Fact]
        public void SubscriptionQueriesListTheSubscriptionItsNumbersAndLotteryAndTheIssueIsHandedToTheSubscribeScreen()
        {
            var subscribe = ShowIssue("700001");
            // 100 units at 20.00, so the new query row should show 2000.00.
            _client.Ui(() => CoreComm.Instance().ReqSubscribe("700001", "20.00", "100", subscribe.UniqueId));
            var vm = Create(() => new QuerySubscribeViewModel { UniqueId = "j13-query" });

            // The four queries go out together, and the wait below covers all four collections at
            // once.
            _client.Ui(() => { vm.SendReqSpQuerySubscribe(); vm.SendReqSpQuerySubscribeDistribution(); vm.SendReqSpQuerySubscribeSuccess(); vm.SendReqQueryLotteryDetail(); });
            Assert.True(_client.WaitFor(() => vm.SubscribeItemCollection.Any(i => i.SubscribeNum == "100") && vm.DistributionItemCollection.Count > 0
                && vm.SuccessItemCollection.Count > 0 && vm.LotteryDetailCollection.Count > 0));
            // The newest subscription is taken to be the last row, since earlier tests may have
            // left others for the same code.
            var row = _client.Ui(() => vm.SubscribeItemCollection.Last());
            Assert.Equal("700001", row.StockCode);
            Assert.Equal("2000.00", row.SubscribeMoney);
            // Compared with the resource text rather than a literal, so the check follows the
            // localized string.
            Assert.Equal(CoreResource.GetString("RMB_TXT"), row.Currency);
            Assert.Equal("1", _client.Ui(() => vm.DistributionItemCollection.Last().DistributionCount));

            // 申购查询界面双击一行发出的消息，申购界面收到
            _client.Ui(() => { subscribe.StockCode = ""; Messenger.Default.Send(new SubscribeGoodQuery { StockCode = "700001" }); });
            // No wait is needed: the MVVM Light Messenger calls its recipients inside Send, and
            // the code was cleared just before, so only the message could have set it.
            Assert.Equal("700001", subscribe.StockCode);
        }

        /// <summary>
        /// 发售与交收的视图模型在 Mono 上不能创建（列表项模型有 System.Windows.Visibility 字段）：
        /// 它们的应答由这个接收方收下，按它们读的字段检查
        /// </summary>
        private class Replies : CommonViewModel
        {
            /// <summary>
            /// Lets Take block until one of the overrides adds a reply instead of polling.
            /// </summary>
            private readonly BlockingCollection<WfDataSet> _sets = new BlockingCollection<WfDataSet>();

            /// <summary>
            /// Takes the oldest queued reply within 5000 ms and fails if none comes or it belongs
            /// to another function, so replies must be taken in the order their requests were sent.
            /// </summary>
            public WfDataSet Take(string funcNo)
            {
                Assert.True(_sets.TryTake(out var set, 5000), "没有收到应答 " + funcNo);
                Assert.Equal(funcNo, set.FuncNo);
                return set;
            }

            /// <summary>
            /// Each override only queues the dataset; all checks are made by the tests on what Take
            /// returns.
            /// </summary>
            public override void ResOriginalSaleRegistInfoQuery(WfDataSet dataset) => _sets.Add(dataset);
            public override void ResOriginalSaleSubmit(WfDataSet dataset) => _sets.Add(dataset);
            public override void ResOriginalSaleCancel(WfDataSet dataset) => _sets.Add(dataset);
            public override void ResOriginalSaleInfoQuery(WfDataSet dataset) => _sets.Add(dataset);
            public override void ResOriginalSalePay(WfDataSet dataset) => _sets.Add(dataset);
            public override void ResSpQueryPositionSingleProduct(WfDataSet dataset) => _sets.Add(dataset);
            public override void ResSpDeliveryApply(WfDataSet dataset) => _sets.Add(dataset);
            public override void ResSpCancelDeliveryApply(WfDataSet dataset) => _sets.Add(dataset);
            public override void ResSpQueryDeliveryApply(WfDataSet dataset) => _sets.Add(dataset);
        }

        /// <summary>
        /// Queries every original sale application with null filters and waits for the reply rows;
        /// callers pick rows by code or id.
        /// </summary>
        private List<Dictionary<string, string>> SaleApplies(Replies replies)
        {
            _client.Ui(() => CoreComm.Instance().ReqOriginalSaleInfoQuery(null, null, ""));
            return replies.Take(TradeProtocol.ORIGINAL_SALE_INFO_QUERY).Value;
        }

        [Fact]
        public void AnOriginalSaleApplicationCanBeCancelledAndAnAllottedOneCanBePaid()
        {
            var replies = Create(() => new Replies());
            _client.Ui(() => CoreComm.Instance().ReqOriginalSaleRegistInfoQuery(null, ""));
            // Single: the registration list must hold exactly one row for 700001.
            var issue = replies.Take(TradeProtocol.ORIGINAL_SALE_REGIST_INFO_QUERY).Value.Single(r => r[PROT_KX_WTMRZQDM] == "700001");
            Assert.Equal("100", issue[PROT_ZDGM_WT]);
            Assert.Equal("20.00", issue[PROT_KX_FXJ]);

            // 500 units at the 20.00 issue price make the 10000.00 amount.
            _client.Ui(() => CoreComm.Instance().ReqOriginalSaleSubmit("700001", "500", "10000.00", "10.00", ""));
            Assert.Equal(0, replies.Take(TradeProtocol.ORIGINAL_SALE_SUBMIT).ReturnCode);
            // 界面按 CommResources 的状态值决定撤单还是缴款：申购中的可撤
            var applied = SaleApplies(replies).Last(r => r[PROT_KX_WTMRZQDM] == "700001");
            Assert.Equal(CommResources.Global_OriginalSaleApplyStatus_Submit, applied[PROT_KX_SGZT]);
            _client.Ui(() => CoreComm.Instance().ReqOriginalSaleCancel(applied[PROT_KX_ID], ""));
            Assert.Equal(0, replies.Take(TradeProtocol.ORIGINAL_SALE_CANCEL).ReturnCode);
            // A fresh query after the cancel must no longer hold the row's id.
            Assert.DoesNotContain(SaleApplies(replies), r => r[PROT_KX_ID] == applied[PROT_KX_ID]);

            // 截止申购的品种已配售，待缴款
            var allotted = SaleApplies(replies).Single(r => r[PROT_KX_WTMRZQDM] == "700002");
            Assert.Equal(CommResources.Global_OriginalSaleApplyStatus_InitiationPriced, allotted[PROT_KX_SGZT]);
            // The row's own SGSL, SGJE and SGSXF values are passed back unchanged, so the test
            // doesn't depend on their numbers.
            _client.Ui(() => CoreComm.Instance().ReqOriginalSalePay(allotted[PROT_KX_ID], "700002", allotted[PROT_KX_SGSL], allotted[PROT_KX_SGJE], allotted[PROT_KX_SGSXF], ""));
            Assert.Equal(0, replies.Take(TradeProtocol.ORIGINAL_SALE_PAY).ReturnCode);
            // The same application, found again by id, must now carry the paid status value.
            Assert.Equal(PROT_VALUE_KX_SGZT_YIJIAOKUAN, SaleApplies(replies).Single(r => r[PROT_KX_ID] == allotted[PROT_KX_ID])[PROT_KX_SGZT]);
        }

        [Fact]
        public void ARationBuyLowersTheRemainingAmountInTheRationQuery()
        {
            var vm = Create(() => new RationViewModel { UniqueId = "j13-ration" });
            _client.Ui(() => vm.RequestRationQuery());
            Assert.True(_client.WaitFor(() => vm.RationQueryCollection.Count > 0));
            // Single: the ration query must hold exactly one row for this account.
            var row = _client.Ui(() => vm.RationQueryCollection.Single());
            var remain = long.Parse(row.RemainAmount);

            // Buying 10 must lower RemainAmount by exactly 10, e.g. from 500 to 490.
            _client.Ui(() => CoreComm.Instance().ReqRationBuy(row.TgtslNo, "10", ""));
            _client.Ui(() => vm.RequestRationQuery());
            // Reads index 0 again on each poll, since the collection is filled anew by the second
            // query.
            Assert.True(_client.WaitFor(() => vm.RationQueryCollection.Count > 0 && long.Parse(vm.RationQueryCollection[0].RemainAmount) == remain - 10));
        }

        [Fact]
        public void APickUpApplicationAppearsInTheQueryAndCanBeCancelled()
        {
            var vm = Create(() => new PickUpViewModel { UniqueId = "j13-pickup" });
            // Positions and user info are requested together; the address and contact the user
            // info fills in are reused for the pick-up application below.
            _client.Ui(() => { vm.RequestPositionDetail(); CoreComm.Instance().ReqQueryUserInfo(""); });
            Assert.True(_client.WaitFor(() => vm.PositionDetailCollection.Any(p => p.StockCode == "600001") && !string.IsNullOrEmpty(vm.Address)));
            var detail = _client.Ui(() => vm.PositionDetailCollection.First(p => p.StockCode == "600001"));
            // The position must allow fetching at least the 10 units applied for.
            Assert.True(long.Parse(detail.FetchAmount) >= 10);

            _client.Ui(() => CoreComm.Instance().ReqPickUpApply(detail.StockCode, "EXP", "10", detail.CsDtlId, vm.Address, vm.PostCode, vm.Contact, vm.Telephone, "", ""));
            _client.Ui(() => vm.RequestPickUpApplyQuery());
            // OperationVisible marks rows that still offer a cancel; after cancelling, the same id
            // must show with it cleared.
            Assert.True(_client.WaitFor(() => vm.PickUpApplyQueryCollection.Any(a => a.OperationVisible)));
            var apply = _client.Ui(() => vm.PickUpApplyQueryCollection.Last(a => a.OperationVisible));
            Assert.Equal("10", apply.TakeAmount);

            _client.Ui(() => CoreComm.Instance().ReqPickUpApplyCancel(apply.TakeApplyId, ""));
            _client.Ui(() => vm.RequestPickUpApplyQuery());
            Assert.True(_client.WaitFor(() => vm.PickUpApplyQueryCollection.Any(a => a.TakeApplyId == apply.TakeApplyId && !a.OperationVisible)));
        }

        [Fact]
        public void ATrusteeshipSubmitAppearsInTheApplicationQueryAndCanBeCancelled()
        {
            var vm = Create(() => new TrusteeshipViewModel { UniqueId = "j13-trust" });
            _client.Ui(() => vm.SendRequestTrusteeshipPlanQuery());
            // Waits until the plan query has loaded a plan for 600001 before submitting against
            // it.
            Assert.True(_client.WaitFor(() => vm.GetPlanModelByCode("600001") != null));

            _client.Ui(() => CoreComm.Instance().ReqTrusteeshipSubmit("600001", "100", ""));
            _client.Ui(() => vm.SendRequestTrusteeshipApplicationQuery());
            Assert.True(_client.WaitFor(() => vm.ApplyItemCollection.Any(a => a.OperationVisible)));
            var apply = _client.Ui(() => vm.ApplyItemCollection.Last(a => a.OperationVisible));
            // Status texts are compared literally as the server returns them.
            Assert.Equal("已提交", apply.AuditStatus);

            _client.Ui(() => CoreComm.Instance().ReqTrusteeshipCancel(apply.Id, ""));
            _client.Ui(() => vm.SendRequestTrusteeshipApplicationQuery());
            Assert.True(_client.WaitFor(() => vm.ApplyItemCollection.Any(a => a.Id == apply.Id && a.AuditStatus == "取消成功" && !a.OperationVisible)));
        }

        /// <summary>
        /// Asks for up to limit goods rows after positionStr and takes the 744C reply.
        /// </summary>
        private List<Dictionary<string, string>> Goods(Replies replies, string positionStr, int limit)
        {
            _client.Ui(() => CoreComm.Instance().ReqSpQueryPositionSingleProduct(positionStr, limit, "", "", "", ""));
            return replies.Take("744C").Value;
        }

        [Fact]
        public void ADeliveryApplicationAppearsInTheQueryAndCanBeCancelled()
        {
            var replies = Create(() => new Replies());
            var goods = Goods(replies, CommonText.DEFAULT_POSITION_STR, 100);
            // With the default position string and room for 100 rows, both goods come back in this
            // order.
            Assert.Equal(new[] { "LJ-0001", "LJ-0002" }, goods.Select(g => g[CommonCode.PRODUCT_CODE]));
            // "744C" 既是功能号又是每页行数的字段：下一页从上一页最后一行的位置串开始
            Assert.Equal("LJ-0002", Goods(replies, goods[0][CommonCode.POSITION_STR], 1).Single()[CommonCode.PRODUCT_CODE]);

            // Applies for delivery of LJ-0001; of the fixed contact data only the product code and
            // address are read back.
            _client.Ui(() => CoreComm.Instance().ReqSpDeliveryApply("600001", "LJ-0001", "北京市东城区示例路1号", "100010", "张明", "13800000001", ""));
            // 7458 is taken as the apply reply; Take fails if another function's reply comes
            // first.
            Assert.Equal(0, replies.Take("7458").ReturnCode);
            // 交收界面对状态 "10"（交割单）的行提供撤销
            Assert.Equal("10", Goods(replies, CommonText.DEFAULT_POSITION_STR, 100)[0][CommonCode.STATUS]);
            _client.Ui(() => CoreComm.Instance().ReqSpQueryDeliveryApply(""));
            // The newest application is taken to be the last row of the 747E reply.
            var apply = replies.Take("747E").Value.Last();
            Assert.Equal("LJ-0001", apply[CommonCode.PRODUCT_CODE]);
            Assert.Equal("北京市东城区示例路1号", apply[CommonCode.ADDRESS]);

            _client.Ui(() => CoreComm.Instance().ReqSpCancelDeliveryApply("600001", "LJ-0001", ""));
            // 746E is taken as the cancel reply, again checked only by return code 0.
            Assert.Equal(0, replies.Take("746E").ReturnCode);
            // 对状态 "2"（申请中-取消）的行又提供申请
            Assert.Equal("2", Goods(replies, CommonText.DEFAULT_POSITION_STR, 100)[0][CommonCode.STATUS]);
        }
    }
}
