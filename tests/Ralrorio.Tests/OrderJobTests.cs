using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Config;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Client.ViewModel.Preset;
using Ralrorio.TradeServer;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 交易面板的下单与查询：买入、卖出、撤单、资产持仓成交流水结算、历史查询、预设报单。
    /// 下单表单的视图模型自己查资金与可买可卖；确认框（DialogMessage）之后的请求照它的回调所发送出。
    /// 查询列表的视图模型带 ListCollectionView 字段，Mono 下建不出：应答由一个接收方收下，
    /// 再用那些视图模型所用的模型类（OrderSpModel、AssetSpModel……）读出。
    /// </summary>
    [Collection("ConnectionManager")]
    public class OrderJobTests : IDisposable
    {
        /// <summary>
        /// 收下查询列表所需的应答，如同当前委托、当日成交等列表的视图模型
        /// </summary>
        private class Receiver : CommonViewModel
        {
            public readonly List<WfDataSet> Replies = new List<WfDataSet>();

            public string Id => Identifier;

            public override void ResSpOrderInsert(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResSpOrderWithdraw(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResSpQueryOrder(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResSpQueryCancelOrder(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResSpQueryAsset(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResSpQueryPosition(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResSpQueryTrade(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResQueryDelivery(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResTodaySettle(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResTodayFundSerial(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResTodayPositionSerial(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResSpQueryHisEntrust(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResSpQueryHisTrade(WfDataSet dataset) => Replies.Add(dataset);
            public override void ResSpQueryHisDelivery(WfDataSet dataset) => Replies.Add(dataset);
        }

        private readonly ClientHarness _client = ClientHarness.Instance;
        private readonly Receiver _receiver;
        private readonly List<IDisposable> _forms = new List<IDisposable>();
        private readonly List<string> _notifications = new List<string>();
        private readonly TradeState _state;
        private readonly Account _account;

        public OrderJobTests()
        {
            _client.Login("10000001", "111111");
            _receiver = _client.Ui(() => new Receiver());
            _state = _client.State;
            _account = _state.FindAccount("10000001");
        }

        public void Dispose()
        {
            _client.Ui(() => Messenger.Default.Unregister(this));
            _client.Ui(() => _forms.Concat(new[] { _receiver }).ToList().ForEach(form => form.Dispose()));
            _client.Logout();
        }

        /// <summary>
        /// 建一个表单的视图模型，令牌如其视图所给；视图以这个令牌收它的通知
        /// </summary>
        private T Form<T>(Func<T> create, Action<T, string> setUniqueId) where T : CommonViewModel
        {
            var uniqueId = Guid.NewGuid().ToString();
            var form = _client.Ui(create);
            _forms.Add(form);
            _client.Ui(() =>
            {
                setUniqueId(form, uniqueId);
                Messenger.Default.Register<NotificationMessage>(this, uniqueId, message => _notifications.Add(message.Notification));
            });
            return form;
        }

        /// <summary>
        /// 关掉表单：它的下单应答要弹 DialogMessage，Mono 下建不出，下单前先关
        /// </summary>
        private void Close(CommonViewModel form)
        {
            _forms.Remove(form);
            _client.Ui(form.Dispose);
        }

        /// <summary>
        /// 在界面线程上执行命令属性所包的方法体
        /// </summary>
        private void Command(object viewModel, string property, params object[] args)
        {
            _client.Ui(() => ClientHarness.Command(viewModel, property, args));
        }

        /// <summary>
        /// 发出请求，等接收方收到这个功能的应答
        /// </summary>
        private WfDataSet Ask(string funcNo, Action request)
        {
            _client.Ui(() =>
            {
                _receiver.Replies.Clear();
                request();
            });
            WfDataSet reply = null;
            Assert.True(_client.WaitFor(() => (reply = _receiver.Replies.FirstOrDefault(r => r.FuncNo == funcNo)) != null), "没有收到 " + funcNo + " 的应答");
            return reply;
        }

        /// <summary>
        /// 如买入、卖出表单的确认回调：CoreComm.ReqSpOrderInsert，方向买 1、卖 2，委托属性为表单所选；返回委托编号
        /// </summary>
        private string Order(string code, double price, int quantity, string direction, string prop = "0")
        {
            var reply = Ask("740A", () => CoreComm.Instance().ReqSpOrderInsert(code, price, quantity, direction, prop, _receiver.Id));
            Assert.True(reply.ReturnCode == 0, reply.ErrorInfo);
            return reply.Value[0][ReadBackValue.ENTRUST_NO];
        }

        private List<OrderSpModel> Orders(string funcNo, Action request)
        {
            return Ask(funcNo, request).Value.Select(row => new OrderSpModel(row)).ToList();
        }

        private AssetSpModel Asset()
        {
            return new AssetSpModel(Ask(FuncType.FUNC_SP_QUERY_ASSET, () => CoreComm.Instance().ReqSpQueryAsset("")).Value[0]);
        }

        /// <summary>
        /// 账户 10000002 挂一笔卖单，本账户按同价买入即成交；返回买单的委托编号
        /// </summary>
        private string Deal(string code, decimal price, int quantity)
        {
            _state.PlaceOrder(_state.FindAccount("10000002"), code, EsEntrustBs.Sale, price, quantity, "0");
            return Order(code, (double)price, quantity, "1");
        }

        [Fact]
        public void BuyFormShowsFundsAndBuyableQuantityAndItsOrderAppearsInTodaysOrdersWithTheFundsFrozen()
        {
            var buy = Form(() => new OrderSpBuyViewModel(), (form, id) => form.UniqueId = id);
            _client.Ui(() =>
            {
                buy.Symbol = "600003";
                buy.Price = 60;
            });
            var enable = _account.Enable;
            Command(buy, "ReqQueryAsset");
            Assert.True(_client.WaitFor(() => buy.MoneyAvailable == TradeState.Money(enable)));
            Command(buy, "ReqBuyAvailable", "600003");
            Assert.True(_client.WaitFor(() => buy.Available == TradeState.Number((long)(enable / 60) / 10 * 10)));
            // 可买数量到了，视图据此填默认数量
            Assert.Contains("SetFixCount", _notifications);
            Close(buy);

            // 新表单的委托属性是报价方式框的第一项（限价）
            var entrustNo = Order("600003", 60, 10, "1", buy.SelectedProp.Value);

            var order = Orders(FuncType.FUNC_SP_QUERY_ORDER, () => CoreComm.Instance().ReqSpQueryOrder("")).Single(o => o.EntrustNo == entrustNo);
            Assert.Equal("600003", order.Symbol);
            Assert.Equal("10", order.EntrustAmount);
            Assert.Equal("限价", order.EntrustProp);
            var again = Form(() => new OrderSpBuyViewModel(), (form, id) => form.UniqueId = id);
            Command(again, "ReqQueryAsset");
            Assert.True(_client.WaitFor(() => again.MoneyAvailable == TradeState.Money(enable - 600)));
        }

        [Fact]
        public void SellFormShowsTheHoldingItsSellAppearsInTodaysOrdersAndASellBeyondItIsRefused()
        {
            var sell = Form(() => new OrderSpSellViewModel(), (form, id) => form.UniqueId = id);
            // 代码、价格、数量如视图所绑定；代码输满后视图执行 SymbolInputDone，它查可卖数量
            _client.Ui(() =>
            {
                sell.Symbol = "600002";
                sell.Price = 250.5;
                sell.Quantity = 10;
                ClientHarness.CommandThen(sell, "SymbolInputDone", ("ReqSellAvailable", "600002"));
            });
            var holding = _account.Position("600002", false).Enable;
            Assert.True(_client.WaitFor(() => sell.Available == TradeState.Number(holding)));
            Assert.Contains("OrderReenter", _notifications);
            Close(sell);

            // 卖出按钮经 OrderInsert 确认后所发：表单的代码、价格、数量与所选委托属性
            var entrustNo = Order(sell.Symbol, sell.Price.Value, (int)sell.Quantity.Value, "2", sell.SelectedProp.Value);

            var order = Orders(FuncType.FUNC_SP_QUERY_ORDER, () => CoreComm.Instance().ReqSpQueryOrder("")).Single(o => o.EntrustNo == entrustNo);
            Assert.Equal("600002", order.Symbol);
            Assert.Equal("250.50", order.EntrustPrice);
            Assert.Equal("限价", order.EntrustProp);
            var reply = Ask("740A", () => CoreComm.Instance().ReqSpOrderInsert("600002", 250, (int)holding, "2", "0", _receiver.Id));
            Assert.NotEqual(0, reply.ReturnCode);
            Assert.Equal("可卖数量不足", reply.ErrorInfo);
            Assert.Equal(holding - 10, _account.Position("600002", false).Enable);
        }

        [Fact]
        public void CancellingAnOpenOrderRemovesItFromTheCancellableOrdersAndReleasesTheFunds()
        {
            var enable = Asset().EnableBalance;
            var entrustNo = Order("600003", 55, 10, "1");
            Assert.Contains(Orders(FuncType.FUNC_SP_QUERY_CANCEL_ORDER, () => CoreComm.Instance().ReqSpQueryCancelOrder("")), o => o.EntrustNo == entrustNo);

            // 撤单确认后发出的请求
            var reply = Ask(FuncType.FUNC_SP_ORDER_WITHDRAW, () => CoreComm.Instance().ReqSpOrderWithdraw(entrustNo, ""));

            Assert.Equal(0, reply.ReturnCode);
            Assert.DoesNotContain(Orders(FuncType.FUNC_SP_QUERY_CANCEL_ORDER, () => CoreComm.Instance().ReqSpQueryCancelOrder("")), o => o.EntrustNo == entrustNo);
            Assert.Equal(enable, Asset().EnableBalance);
        }

        [Fact]
        public void ADealShowsInTodaysTradesPositionsAssetsFundFlowSettlementAndSerials()
        {
            var before = Asset();
            var entrustNo = Deal("600001", 99.5m, 5);

            Assert.Contains(Ask(FuncType.FUNC_SP_QUERY_TRADE, () => CoreComm.Instance().ReqSpQueryTrade("")).Value.Select(row => new TradeSpModel(row)),
                t => t.Symbol == "600001" && t.BusinessAmount == "5" && t.BusinessPrice == "99.50");
            var position = new PositionSpModel(Ask(FuncType.FUNC_SP_QUERY_POSITION, () => CoreComm.Instance().ReqSpQueryPosition("", _receiver.Id)).Value.Single(row => row["C1"] == "600001"));
            Assert.Equal(TradeState.Number(_account.Position("600001", false).Amount), position.CurrentAmount);
            Assert.Equal(TradeState.Money(decimal.Parse(before.CurrentBalance) - 497.5m), Asset().CurrentBalance);
            Assert.Contains(Ask("7416", () => CoreComm.Instance().ReqQueryDelivery("")).Value,
                row => row[CoreComm.F_SecurityCode] == "600001" && row[CoreComm.F_OccurBalance] == "-497.50");
            // 结算列表的视图模型 Mono 下建不出；它的刷新命令体不用 this
            var settlement = Ask(TradeProtocol.TODAY_SETTLE, () => ClientHarness.Command<TodaySettleViewModel>("ReqTodaySettle")).Value[0];
            Assert.NotEqual("0", settlement["BuyInTimes"]);
            Assert.Equal("0", settlement["MoneyType"]);
            Assert.Contains(Ask(TradeProtocol.TODAY_FUND_SERIAL, () => CoreComm.Instance().ReqTodayFundSerial("CNY", "")).Value,
                row => row["EntrustNo"] == entrustNo && row["OccurBalance"] == "-497.50");
            Assert.Contains(Ask(TradeProtocol.TODAY_POSITION_SERIAL, () => CoreComm.Instance().ReqTodayPositionSerial("")).Value,
                row => row["EntrustNo"] == entrustNo && row["StockCode"] == "600001" && row["OccurAmount"] == "5");
        }

        [Fact]
        public void HistoryOfEntrustsTradesAndDeliveryListsWhatFallsInTheDateRange()
        {
            var entrustNo = Deal("600001", 99.6m, 3);
            var today = DateTime.Now.ToString("yyyyMMdd");

            Assert.Contains(Orders(FuncType.FUNC_SP_QUERY_HIS_ENTRUST, () => CoreComm.Instance().ReqSpQueryHisEntrust(today, today, "")), o => o.EntrustNo == entrustNo);
            Assert.Empty(Ask(FuncType.FUNC_SP_QUERY_HIS_ENTRUST, () => CoreComm.Instance().ReqSpQueryHisEntrust("20200101", "20200131", "")).Value);
            Assert.Contains(Ask(FuncType.FUNC_SP_QUERY_HIS_TRADE, () => CoreComm.Instance().ReqSpQueryHisTrade(today, today, "")).Value,
                row => row[KeyString.StockCode] == "600001" && row[KeyString.BusinessPrice] == "99.60" && row[KeyString.InitDate] == today);
            Assert.Empty(Ask(FuncType.FUNC_SP_QUERY_HIS_TRADE, () => CoreComm.Instance().ReqSpQueryHisTrade("20200101", "20200131", "")).Value);
            Assert.Contains(Ask("7432", () => CoreComm.Instance().ReqSpQueryHisDelivery(today, today, "")).Value,
                row => row["StockCode"] == "600001" && row[CoreComm.F_BusinessAmount] == "3");
            Assert.Empty(Ask("7432", () => CoreComm.Instance().ReqSpQueryHisDelivery("20200101", "20200131", "")).Value);
        }

        [Fact]
        public void PresetsAreAddedListedSentAsOrdersAndDeleted()
        {
            var buy = Form(() => new PresetBuyViewModel(), (form, id) => form.UniqueId = id);
            _client.Ui(() =>
            {
                buy.Symbol = "600003";
                buy.Price = 50;
            });
            Command(buy, "ReqQueryAsset");
            Assert.True(_client.WaitFor(() => buy.MoneyAvailable == TradeState.Money(_account.Enable)));
            Command(buy, "ReqBuyAvailable", "600003");
            Assert.True(_client.WaitFor(() => !string.IsNullOrEmpty(buy.Available)));
            Assert.Contains("ResetFixCount", _notifications);
            Close(buy);
            var presets = Form(() => new QueryPresetViewModel(), (form, id) => form.UniqueId = id);

            // 买入、卖出表单确认后发出的请求（方向买 1、卖 0），再如预设列表的刷新
            _client.Ui(() =>
            {
                CoreComm.Instance().ReqEntrustPresetAdd("600003", "0", "1", 50, 10, "");
                CoreComm.Instance().ReqEntrustPresetAdd("600002", "0", "0", 300, 10, "");
                CoreComm.Instance().ReqEntrustPresetList("");
            });
            Assert.True(_client.WaitFor(() => presets.PresetCollection.Count(p => p.StockCode == "600003" || p.StockCode == "600002") == 2));
            var buyPreset = _client.Ui(() => presets.PresetCollection.Single(p => p.StockCode == "600003"));
            var sellPreset = _client.Ui(() => presets.PresetCollection.Single(p => p.StockCode == "600002"));
            Assert.Equal("10", buyPreset.EntrustAmount);

            // 报单、删除：勾选行的编号以逗号连接
            _client.Ui(() =>
            {
                CoreComm.Instance().ReqEntrustPresetSend(buyPreset.PresetId + ",", "");
                CoreComm.Instance().ReqEntrustPresetDel(sellPreset.PresetId + ",", "");
                CoreComm.Instance().ReqEntrustPresetList("");
            });

            Assert.True(_client.WaitFor(() => presets.PresetCollection.All(p => p.PresetId != buyPreset.PresetId && p.PresetId != sellPreset.PresetId)));
            Assert.Contains(Orders(FuncType.FUNC_SP_QUERY_ORDER, () => CoreComm.Instance().ReqSpQueryOrder("")), o => o.Symbol == "600003" && o.EntrustPrice == "50.00");
        }
    }
}
