using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Preset;
using Ralrorio.TradeServer;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 行情：行情会话填好的行情缓存与登录时的市场范围，给下单与预设表单商品的名称、价格步长、交易单位与价格
    /// </summary>
    [Collection("ConnectionManager")]
    public class QuoteJobTests : IDisposable
    {
        private readonly ClientHarness _client = ClientHarness.Instance;
        private readonly List<CommonViewModel> _forms = new List<CommonViewModel>();
        private readonly Account _account;

        public QuoteJobTests()
        {
            _client.Login("10000001", "111111");
            _account = _client.State.FindAccount("10000001");
        }

        public void Dispose()
        {
            _client.Ui(() => Messenger.Default.Unregister(this));
            _client.Ui(() => _forms.ForEach(form => form.Dispose()));
            _client.Logout();
        }

        /// <summary>
        /// 建一个填了商品代码的表单，如视图在代码输满六位时那样执行 SymbolInputDone；它最后执行的查询命令列在 then 中
        /// </summary>
        private T Type<T>(Func<T> create, params (string, object)[] then) where T : CommonViewModel
        {
            var form = _client.Ui(create);
            _forms.Add(form);
            _client.Ui(() => ClientHarness.CommandThen(form, "SymbolInputDone", then));
            return form;
        }

        [Fact]
        public void TypingACodeIntoTheBuyFormShowsItsNameStepAndLotAndQueriesFundsAndTheBuyableQuantity()
        {
            var buy = Type(() => new OrderSpBuyViewModel { UniqueId = Guid.NewGuid().ToString(), Symbol = "600003" }, ("ReqQueryAsset", null), ("ReqBuyAvailable", "600003"));

            Assert.Equal("白茶", buy.SymbolName);
            Assert.Equal("0.05", buy.PriceIncrement);
            Assert.Equal("10", buy.NumIncrement);
            Assert.Equal(88, buy.UpPrice);
            Assert.Equal(80, buy.Price);
            Assert.True(_client.WaitFor(() => buy.MoneyAvailable == TradeState.Money(_account.Enable)));
            Assert.True(_client.WaitFor(() => buy.Available == TradeState.Number((long)(_account.Enable / 80) / 10 * 10)));
        }

        [Fact]
        public void ABuyPresetAtAPropertyOtherThanAFixedPriceAsksTheQuantityBuyableAtTheLimitUpPrice()
        {
            var buy = Type(() =>
            {
                var form = new PresetBuyViewModel { UniqueId = Guid.NewGuid().ToString(), Symbol = "600003" };
                form.SelectedProp = form.EntrustProps[1];
                return form;
            }, ("ReqQueryAsset", null), ("ReqBuyAvailable", "600003"));

            Assert.True(_client.WaitFor(() => buy.Available == TradeState.Number((long)(_account.Enable / 88) / 10 * 10)));
        }

        [Fact]
        public void AOneDecimalPriceOnItsStepCanBeSubmitted()
        {
            // 一位小数、价格单位 100（0.1）的商品，代码输入后表单的小数位与步长即如此
            var buy = _client.Ui(() => new OrderSpBuyViewModel { UniqueId = Guid.NewGuid().ToString(), PriceDecimals = "1", PriceIncrement = "0.1", Price = 10.3 });
            _forms.Add(buy);
            Assert.True(_client.Ui(() => buy.CanSubmit()));
        }

        [Fact]
        public void TypingAHeldCodeIntoTheSellPresetFormTakesTheSellLotAndLetsItBeSubmitted()
        {
            var sell = Type(() => new PresetSellViewModel { UniqueId = Guid.NewGuid().ToString(), Symbol = "600002" }, ("ReqSellAvailable", "600002"));

            Assert.Equal("1", sell.NumIncrement);
            Assert.Equal("0.01", sell.PriceIncrement);
            Assert.True(_client.Ui(() => sell.CanSubmit()));
        }

        [Fact]
        public void ASellPresetFormWithoutACodeTakesAnAvailableQuantity()
        {
            var sell = _client.Ui(() => new PresetSellViewModel { UniqueId = Guid.NewGuid().ToString() });
            _forms.Add(sell);
            _client.Ui(() => sell.Available = "100");
            Assert.Equal("全部", _client.Ui(() => sell.QuickNumbers.Single().Name));
        }

        [Fact]
        public void ADealOnTheServerMovesTheLastPriceAndTheFormsSeeIt()
        {
            var ticks = new List<Tick>();
            _client.Ui(() => Messenger.Default.Register<Tick>(this, ticks.Add));

            _client.State.PlaceOrder(_client.State.FindAccount("10000002"), "600001", Order.Sell, 101.3m, 2, "0");
            _client.State.PlaceOrder(_account, "600001", Order.Buy, 101.3m, 2, "0");

            Assert.True(_client.WaitFor(() => ticks.Any(tick => tick.Code == "600001" && tick.NewPrice == 101.3 && tick.MaxPrice >= 101.3)));
            var buy = Type(() => new OrderSpBuyViewModel { UniqueId = Guid.NewGuid().ToString(), Symbol = "600001" }, ("ReqQueryAsset", null), ("ReqBuyAvailable", "600001"));
            Assert.Equal(101.3, buy.QuickPrices.Single(price => price.Name == "当前价").Value);
        }
    }
}
