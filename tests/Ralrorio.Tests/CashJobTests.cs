using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.TradeServer;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 出入金与银行：交易面板“出入金”页的入金、出金与浙商通道的短信确认，“出入金查询”页的记录、签约信息、解约与民生银行页面，
    /// 及由它打开的签约、修改银行账号、修改银行通道、修改信息对话框，对替身服务器
    /// </summary>
    [Collection("ConnectionManager")]
    public class CashJobTests : IDisposable
    {
        /// <summary>
        /// 收下由代码隐藏处理的应答（入金、出金、签约信息、出入金查询与民生银行页面在 WPF 控件里，Mono 上建不了）
        /// </summary>
        private class Replies : CommonViewModel
        {
            public readonly BlockingCollection<WfDataSet> CashIn = new BlockingCollection<WfDataSet>();
            public readonly BlockingCollection<WfDataSet> CashOut = new BlockingCollection<WfDataSet>();
            public readonly BlockingCollection<WfDataSet> SignInfo = new BlockingCollection<WfDataSet>();
            public readonly BlockingCollection<WfDataSet> Records = new BlockingCollection<WfDataSet>();
            public readonly BlockingCollection<WfDataSet> UnSign = new BlockingCollection<WfDataSet>();
            public readonly BlockingCollection<WfDataSet> BankPage = new BlockingCollection<WfDataSet>();

            public override void ResClientCashIn(WfDataSet dataset) => CashIn.Add(dataset);

            public override void ResClientCashOut(WfDataSet dataset) => CashOut.Add(dataset);

            public override void ResClientBankSignInfo(WfDataSet dataset) => SignInfo.Add(dataset);

            public override void ResClientCashInOutQuery(WfDataSet dataset) => Records.Add(dataset);

            public override void ResUnSignBank(WfDataSet dataset) => UnSign.Add(dataset);

            public override void ResUnSignBankCeb(WfDataSet dataset) => UnSign.Add(dataset);

            public override void ResOpenAccountCMBC(WfDataSet dataset) => BankPage.Add(dataset);

            public override void ResSignBankCMBC(WfDataSet dataset) => BankPage.Add(dataset);

            public override void ResBindBankCMBC(WfDataSet dataset) => BankPage.Add(dataset);

            public override void ResModifyCashInfo(WfDataSet dataset) => BankPage.Add(dataset);
        }

        private readonly ClientHarness _client = ClientHarness.Instance;
        private readonly Replies _replies;
        private readonly List<CommonViewModel> _viewModels = new List<CommonViewModel>();
        private readonly Dictionary<string, Tuple<decimal, Dictionary<string, string>>> _saved;

        public CashJobTests()
        {
            _client.Logout();
            _replies = _client.Ui(() => new Replies());
            _saved = new[] { "10000001", "10000002" }.Select(_client.State.FindAccount)
                .ToDictionary(a => a.AccountNo, a => Tuple.Create(a.Balance, new Dictionary<string, string>(a.BankSign)));
        }

        public void Dispose()
        {
            _client.Ui(() => _viewModels.Concat(new[] { _replies }).ToList().ForEach(vm => vm.Dispose()));
            _client.Logout();
            foreach (var saved in _saved)
            {
                var account = _client.State.FindAccount(saved.Key);
                account.Balance = saved.Value.Item1;
                account.BankSign = saved.Value.Item2;
            }
        }

        /// <summary>
        /// 在界面线程上发请求，取其应答（先清掉之前收到的）
        /// </summary>
        private WfDataSet Reply(BlockingCollection<WfDataSet> replies, Action request)
        {
            while (replies.TryTake(out _)) { }
            _client.Ui(request);
            Assert.True(replies.TryTake(out var reply, 5000), "没有收到应答");
            return reply;
        }

        /// <summary>
        /// 签约信息的第一行，如签约信息页所读
        /// </summary>
        private Dictionary<string, string> SignInfo()
        {
            return Reply(_replies.SignInfo, () => CoreComm.Instance().ReqClientBankSignInfo(null, null, "")).Value[0];
        }

        private List<Dictionary<string, string>> Records()
        {
            return Reply(_replies.Records, () => CoreComm.Instance().ReqClientCashInOutQuery(null, "")).Value;
        }

        private void UnSign(string channel)
        {
            var reply = Reply(_replies.UnSign, () =>
            {
                if (channel == EnumBank.CEB.GetValue())
                    CoreComm.Instance().ReqUnSignBankCeb(channel, "");
                else
                    CoreComm.Instance().ReqUnSignBank(channel, "");
            });
            Assert.Equal(0, reply.ReturnCode);
        }

        /// <summary>
        /// 如对话框的 XAML 建视图模型。这些视图模型的构造函数最后经 GetSupportBankList 命令请求支持的银行，
        /// 而 RelayCommand 需要 PresentationCore（Mono 没有）：构造函数照常运行到那一步，再如命令一样发请求；
        /// init 如对话框的 Init，在应答到达之前
        /// </summary>
        private T Dialog<T>(Action<T> init = null) where T : CommonViewModel
        {
            return _client.Ui(() =>
            {
                var vm = (T)FormatterServices.GetUninitializedObject(typeof(T));
                try
                {
                    typeof(T).GetConstructor(Type.EmptyTypes).Invoke(vm, null);
                }
                catch (TargetInvocationException e) when (e.InnerException is TypeLoadException || e.InnerException is System.IO.FileNotFoundException)
                {
                }
                _viewModels.Add(vm);
                init?.Invoke(vm);
                CoreComm.Instance().ReqSupportBankList("", "");
                return vm;
            });
        }

        private T Track<T>(T vm) where T : CommonViewModel
        {
            _viewModels.Add(vm);
            return vm;
        }

        /// <summary>
        /// 运行按钮命令所调的私有方法
        /// </summary>
        private static void Call(object vm, string method)
        {
            vm.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(vm, null);
        }

        private static string Field(object vm, string field)
        {
            return (string)vm.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vm);
        }

        /// <summary>
        /// 视图模型的三个回调：完成、提示、错误（对话框据此关窗或显示消息）
        /// </summary>
        private static List<string> Watch(CommonViewModel vm, out Func<bool> finished)
        {
            var errors = new List<string>();
            var done = false;
            vm.OnProcessFinish += values => done = true;
            vm.OnProcessError += values => errors.Add(values[0]);
            finished = () => done;
            return errors;
        }

        [Fact]
        public void CashInRaisesTheFundsAndIsListedInTheRecords()
        {
            _client.Login("10000002", "222222");
            var account = _client.State.FindAccount("10000002");
            var before = account.Balance;
            // 入金页的银行列表：签约信息中已绑定的账户
            var bank = SignInfo();
            Assert.Equal(EnumBankAcctStatus.Binded.GetValue(), bank["BankAcctStatus"]);
            Assert.Equal(EnumBank.CEB.GetValue(), bank["BankChannel"]);
            Assert.Equal("S10000002", bank["custAcctId"]);

            // 非浙商通道由入金页直接提交：PC 终端、网银
            var reply = Reply(_replies.CashIn, () => CoreComm.Instance().ReqClientCashIn("1000.00", "222222", "", "", EnumTerminalType.PC.GetValue(), EnumThirdPayMode.WB.GetValue(), "CashInView"));

            Assert.Equal(0, reply.ReturnCode);
            Assert.False(reply.Value[0].ContainsKey("Url") || reply.Value[0].ContainsKey("Html"));
            Assert.Equal(before + 1000m, account.Balance);
            var record = Records().Single(r => r["EntrustNo"] == reply.Value[0]["EntrustNo"]);
            Assert.Equal("入金", record["BrokerageType"]);
            Assert.Equal("1000.00", record["CashAmount"]);
            Assert.Equal(TradeState.Money(before + 1000m), record["CashBalance"]);

            var wrong = Reply(_replies.CashIn, () => CoreComm.Instance().ReqClientCashIn("1000.00", "654321", "", "", EnumTerminalType.PC.GetValue(), EnumThirdPayMode.WB.GetValue(), "CashInView"));
            Assert.Equal("资金密码错误", wrong.ErrorInfo);
            Assert.Equal(before + 1000m, account.Balance);
        }

        [Fact]
        public void CashOutLowersTheFundsAndAnAmountOverTheFundsIsRefused()
        {
            _client.Login("10000002", "222222");
            var account = _client.State.FindAccount("10000002");
            var before = account.Balance;
            var over = TradeState.Money(account.Enable + 0.01m);
            // 出金页按另一组字段名读同一应答
            var bank = SignInfo();
            Assert.Equal("光大银行", bank[ResponseDataName.BankChannelName]);
            Assert.Equal("6226000000000002", bank[ResponseDataName.BankCardNo]);

            var refused = Reply(_replies.CashOut, () => CoreComm.Instance().ReqClientCashOut(over, "222222", "", "", "", "CashOutView"));
            Assert.Equal("可取资金不足", refused.ErrorInfo);
            Assert.Equal(before, account.Balance);

            var reply = Reply(_replies.CashOut, () => CoreComm.Instance().ReqClientCashOut("500.00", "222222", "", "", "", "CashOutView"));
            Assert.Equal(0, reply.ReturnCode);
            Assert.Equal(before - 500m, account.Balance);
            var record = Records().Single(r => r["EntrustNo"] == reply.Value[0]["EntrustNo"]);
            Assert.Equal("出金", record["BrokerageType"]);
            Assert.Equal("500.00", record["CashAmount"]);
        }

        [Fact]
        public void ElrabexCashInAndOutAreConfirmedWithTheSmsCode()
        {
            _client.Login("10000001", "111111");
            var account = _client.State.FindAccount("10000001");
            var before = account.Balance;
            var confirm = Track(_client.Ui(() => new CashConfirmViewModel()));
            var errors = Watch(confirm, out var finished);
            // 如 CashConfirmView.Init，由入金页传入
            _client.Ui(() =>
            {
                confirm.BizCash = EnumCashInOut.In;
                confirm.BankChannel = EnumBank.ELRABEX.GetValue();
                confirm.OccurBalance = "2000.00";
                confirm.Password = "111111";
                confirm.MobileTel = "13800000001";
                confirm.SmsVerifyCode = "000000";
                ClientHarness.Command(confirm, "OnSubmit");
            });
            Assert.Equal(new[] { "请先获取短信验证码" }, errors);

            _client.Ui(() => ClientHarness.Command(confirm, "GetSmsCode"));
            Assert.True(_client.WaitFor(() => confirm.SmsEnabled && Field(confirm, "_smsToken") != null), "没有收到短信令牌");
            _client.Ui(() =>
            {
                confirm.SmsVerifyCode = _client.State.SmsCodes[Field(confirm, "_smsToken")];
                ClientHarness.Command(confirm, "OnSubmit");
            });
            Assert.True(_client.WaitFor(finished), "入金没有完成");
            Assert.Equal(before + 2000m, account.Balance);
            Assert.Contains(Records(), r => r["BrokerageType"] == "入金" && r["CashAmount"] == "2000.00" && r["BankName"] == "浙商银行");

            // 出金超过可取资金：短信验证通过，服务器仍拒绝
            var used = Field(confirm, "_smsToken");
            _client.Ui(() =>
            {
                confirm.BizCash = EnumCashInOut.Out;
                confirm.OccurBalance = TradeState.Money(account.Enable + 1m);
                ClientHarness.Command(confirm, "GetSmsCode");
            });
            Assert.True(_client.WaitFor(() => confirm.SmsEnabled && Field(confirm, "_smsToken") != used), "没有收到短信令牌");
            _client.Ui(() =>
            {
                confirm.SmsVerifyCode = _client.State.SmsCodes[Field(confirm, "_smsToken")];
                ClientHarness.Command(confirm, "OnSubmit");
            });
            Assert.True(_client.WaitFor(() => errors.Count == 2 && confirm.SubmitEnabled));
            Assert.Equal("可取资金不足", errors[1]);
            Assert.Equal(before + 2000m, account.Balance);
        }

        [Fact]
        public void AClosedConfirmDialogsModelNoLongerAnswersTheSmsReply()
        {
            _client.Login("10000001", "111111");
            // 确认框关闭时释放其视图模型（FXWindow.OnClosed）
            var closed = _client.Ui(() => new CashConfirmViewModel());
            _client.Ui(() => closed.Dispose());
            var confirm = Track(_client.Ui(() => new CashConfirmViewModel { BankChannel = EnumBank.ELRABEX.GetValue(), OccurBalance = "100.00", MobileTel = "13800000001" }));

            _client.Ui(() => ClientHarness.Command(confirm, "GetSmsCode"));
            Assert.True(_client.WaitFor(() => Field(confirm, "_smsToken") != null), "没有收到短信令牌");
            Assert.Null(_client.Ui(() => Field(closed, "_smsToken")));
        }

        [Fact]
        public void UnsigningChangesTheSignStatusAndStopsCash()
        {
            _client.Login("10000001", "111111");
            Assert.Equal(EnumBankAcctStatus.Binded.GetValue(), SignInfo()["BankAcctStatus"]);

            // 签约信息页的“协议解约”：浙商通道用通用的解约请求
            UnSign(EnumBank.ELRABEX.GetValue());

            Assert.Equal(EnumBankAcctStatus.UnBind.GetValue(), SignInfo()["BankAcctStatus"]);
            var refused = Reply(_replies.CashIn, () => CoreComm.Instance().ReqClientCashIn("100.00", "111111", "", "", "", "", "CashConfirm"));
            Assert.Equal("尚未签约银行", refused.ErrorInfo);
            Assert.NotEqual(0, Reply(_replies.UnSign, () => CoreComm.Instance().ReqUnSignBank(EnumBank.ELRABEX.GetValue(), "")).ReturnCode);
        }

        [Fact]
        public void ElrabexSigningWalksBankProvinceCityAndBranchAndSignsWithTheSmsCode()
        {
            _client.Login("10000001", "111111");
            UnSign(EnumBank.ELRABEX.GetValue());
            var sign = Dialog<BankSignViewModel>();
            var errors = Watch(sign, out var finished);

            // 支持的银行到达后默认选浙商通道，并取通道说明
            Assert.True(_client.WaitFor(() => sign.BankChannel != null && sign.BankChannelDesc != null), "没有选中通道");
            Assert.Equal(EnumBank.ELRABEX.GetValue(), sign.BankChannel.Value);
            _client.Ui(() => sign.BankCode = sign.BankCodeCollection.Single(b => b.Value == "ICBC"));
            Assert.True(_client.WaitFor(() => sign.ProvCollection != null));
            _client.Ui(() => sign.ProvSelected = sign.ProvCollection.Single(p => p.Name == "浙江省"));
            Assert.True(_client.WaitFor(() => sign.CityCollection != null));
            _client.Ui(() => sign.CitySelected = sign.CityCollection.Single());
            Assert.True(_client.WaitFor(() => sign.BranchCollection != null));
            _client.Ui(() =>
            {
                sign.BranchSelected = sign.BranchCollection.Single();
                sign.BankAcctNo = "6212000000000009";
                sign.MobileTel = "13800000001";
                sign.RealName = "张明";
                Call(sign, "QryGetSmsCode");
            });
            Assert.True(_client.WaitFor(() => sign.SmsEnabled && Field(sign, "_smsToken") != null), "没有收到短信令牌");
            _client.Ui(() =>
            {
                sign.SmsVerifyCode = _client.State.SmsCodes[Field(sign, "_smsToken")];
                Call(sign, "QrySubmit");
            });

            Assert.True(_client.WaitFor(finished), "签约没有完成：" + string.Join("；", errors));
            var signed = SignInfo();
            Assert.Equal(EnumBankAcctStatus.Binded.GetValue(), signed["BankAcctStatus"]);
            Assert.Equal("ICBC", signed["BankCode"]);
            Assert.Equal("6212000000000009", signed["BankCardNo"]);
            // 所选网点的联行号
            Assert.Equal("102331000011", signed["BankPayNo"]);
        }

        [Fact]
        public void AnotherBankDropsTheBranchChosenUnderTheFirst()
        {
            _client.Login("10000001", "111111");
            var sign = Dialog<BankSignViewModel>();
            Assert.True(_client.WaitFor(() => sign.BankChannel != null));
            _client.Ui(() => sign.BankCode = sign.BankCodeCollection.Single(b => b.Value == "ICBC"));
            Assert.True(_client.WaitFor(() => sign.ProvCollection != null));
            _client.Ui(() => sign.ProvSelected = sign.ProvCollection.Single(p => p.Name == "浙江省"));
            Assert.True(_client.WaitFor(() => sign.CityCollection != null));
            _client.Ui(() => sign.CitySelected = sign.CityCollection.Single());
            Assert.True(_client.WaitFor(() => sign.BranchCollection != null));
            _client.Ui(() => sign.BranchSelected = sign.BranchCollection.Single());

            _client.Ui(() => sign.BankCode = sign.BankCodeCollection.First(b => b.Value != "ICBC"));
            Assert.Null(_client.Ui(() => sign.BranchSelected));
        }

        [Fact]
        public void CebSigningFindsTheBranchAndSigns()
        {
            _client.Login("10000002", "222222");
            UnSign(EnumBank.CEB.GetValue());
            var sign = Dialog<BankSignCebViewModel>();
            var errors = Watch(sign, out var finished);

            Assert.True(_client.WaitFor(() => sign.BankChannel != null), "没有选中通道");
            Assert.Equal(EnumBank.CEB.GetValue(), sign.BankChannel.Value);
            _client.Ui(() =>
            {
                sign.BankCode = sign.BankCodeCollection.Single();
                sign.SearchText = "上海";
                ClientHarness.Command(sign, "SeacrhBankBranch");
            });
            Assert.True(_client.WaitFor(() => sign.BranchCollection != null));
            _client.Ui(() =>
            {
                sign.BranchSelected = sign.BranchCollection.Single();
                sign.BankAcctNo = "6226000000000099";
                ClientHarness.Command(sign, "OnSubmit");
            });

            Assert.True(_client.WaitFor(finished), "签约没有完成：" + string.Join("；", errors));
            var signed = SignInfo();
            Assert.Equal(EnumBankAcctStatus.Binded.GetValue(), signed["BankAcctStatus"]);
            Assert.Equal("6226000000000099", signed["BankCardNo"]);
            Assert.Equal("303290000011", signed["BankPayNo"]);
        }

        [Fact]
        public void CmbcActionsFollowTheSignStatusAndAnswerTheBankPage()
        {
            _client.Login("10000001", "111111");
            var account = _client.State.FindAccount("10000001");
            account.BankSign = new Dictionary<string, string>(account.BankSign) { ["BankChannel"] = "cmbc", ["BankCode"] = "CMBC", ["BankAcctStatus"] = "1" };
            var sub = SignInfo()["BankSubAcct"];

            // 签约信息页民生通道的按钮：状态 1 可开户，2 可签约，5 可绑定；应答的银行页面在浏览器中打开
            var open = Reply(_replies.BankPage, () => CoreComm.Instance().ReqOpenAccountCMBC(""));
            Assert.StartsWith("https://", open.Value[0]["BankUrl"]);
            Assert.Equal("2", SignInfo()["BankAcctStatus"]);
            Assert.Equal(0, Reply(_replies.BankPage, () => CoreComm.Instance().ReqSignBankCMBC(sub, "")).ReturnCode);
            Assert.Equal("5", SignInfo()["BankAcctStatus"]);
            var bind = Reply(_replies.BankPage, () => CoreComm.Instance().ReqBindBankCMBC(sub, ""));
            Assert.Contains("custAcctId=" + sub, bind.Value[0]["BankUrl"]);
            Assert.Equal("4", SignInfo()["BankAcctStatus"]);

            Assert.NotEqual(0, Reply(_replies.BankPage, () => CoreComm.Instance().ReqSignBankCMBC(sub, "")).ReturnCode);
            Assert.Equal("4", SignInfo()["BankAcctStatus"]);
        }

        [Fact]
        public void ElrabexAccountChangeUsesTheBranchListsAndTheSmsCode()
        {
            _client.Login("10000001", "111111");
            var modify = Dialog<ModifyBankAcctNoViewModel>(vm =>
            {
                vm.BankChannel = EnumBank.ELRABEX.GetValue();
                vm.MobileTel = "13800000001";
            });
            var errors = Watch(modify, out var finished);

            Assert.True(_client.WaitFor(() => modify.BankCodeCollection != null));
            _client.Ui(() => modify.BankCode = modify.BankCodeCollection.Single(b => b.Value == "ICBC"));
            Assert.True(_client.WaitFor(() => modify.ProvCollection != null));
            _client.Ui(() => modify.ProvSelected = modify.ProvCollection.Single(p => p.Name == "北京市"));
            Assert.True(_client.WaitFor(() => modify.CityCollection != null));
            _client.Ui(() => modify.CitySelected = modify.CityCollection.Single());
            Assert.True(_client.WaitFor(() => modify.BranchCollection != null));
            _client.Ui(() =>
            {
                modify.BranchSelected = modify.BranchCollection.Single();
                modify.BankAcctNo = "6212000000000077";
                Call(modify, "OnGetSmsCode");
            });
            Assert.True(_client.WaitFor(() => modify.SmsEnabled && Field(modify, "_smsToken") != null), "没有收到短信令牌");
            _client.Ui(() =>
            {
                modify.SmsVerifyCode = _client.State.SmsCodes[Field(modify, "_smsToken")];
                Call(modify, "OnSend");
            });

            Assert.True(_client.WaitFor(finished), "修改没有完成：" + string.Join("；", errors));
            var changed = SignInfo();
            Assert.Equal("ICBC", changed["BankCode"]);
            Assert.Equal("6212000000000077", changed["BankCardNo"]);
            Assert.Equal("102100000016", changed["BankPayNo"]);
        }

        [Fact]
        public void CebAccountChangeFindsTheBranch()
        {
            _client.Login("10000002", "222222");
            var modify = Dialog<ModifyBankAcctNoCebViewModel>(vm => vm.BankChannel = EnumBank.CEB.GetValue());
            var errors = Watch(modify, out var finished);

            Assert.True(_client.WaitFor(() => modify.BankCodeCollection != null));
            _client.Ui(() =>
            {
                modify.BankCode = modify.BankCodeCollection.Single();
                modify.SearchText = "光大";
                ClientHarness.Command(modify, "SeacrhBankBranch");
            });
            Assert.True(_client.WaitFor(() => modify.BranchCollection != null));
            _client.Ui(() =>
            {
                modify.BranchSelected = modify.BranchCollection.Single();
                modify.BankAcctNo = "6226000000000088";
                ClientHarness.Command(modify, "OnSubmit");
            });

            Assert.True(_client.WaitFor(finished), "修改没有完成：" + string.Join("；", errors));
            Assert.Equal("6226000000000088", SignInfo()["BankCardNo"]);
        }

        [Fact]
        public void BankChannelChangeOffersTheOtherChannelsAndIsRefusedWhileBound()
        {
            _client.Login("10000001", "111111");
            var modify = Dialog<ModifyBankChannelViewModel>(vm => vm.BankChannel = EnumBank.ELRABEX.GetValue());
            var errors = Watch(modify, out var finished);

            Assert.True(_client.WaitFor(() => modify.BankChannelCollection.Count > 0));
            Assert.DoesNotContain(modify.BankChannelCollection, c => c.Value == EnumBank.ELRABEX.GetValue());
            _client.Ui(() =>
            {
                modify.SelectBankChannel = modify.BankChannelCollection.Single(c => c.Value == EnumBank.CEB.GetValue());
                modify.SelectBankCode = modify.BankCodeCollection.Single();
                modify.BankAcctNo = "6226000000000066";
                ClientHarness.Command(modify, "OnSubmit");
            });
            Assert.True(_client.WaitFor(() => errors.Count == 1 && modify.SubmitEnabled));
            Assert.Equal("已绑定银行，请先解除签约", errors[0]);

            // 签约信息页只在未绑定时可点“修改银行通道”
            UnSign(EnumBank.ELRABEX.GetValue());
            _client.Ui(() => ClientHarness.Command(modify, "OnSubmit"));

            Assert.True(_client.WaitFor(finished), "修改没有完成：" + string.Join("；", errors));
            var changed = SignInfo();
            Assert.Equal(EnumBank.CEB.GetValue(), changed["BankChannel"]);
            Assert.Equal("6226000000000066", changed["BankCardNo"]);
            Assert.Equal(EnumBankAcctStatus.UnBind.GetValue(), changed["BankAcctStatus"]);
        }

        [Fact]
        public void HxAccountChangeTakesTheBankAsChannelAndMovesToHxPay()
        {
            _client.Login("10000001", "111111");
            var account = _client.State.FindAccount("10000001");
            // 签约信息页民生通道不设“修改银行账号”按钮的状态，按钮照常可点，打开环迅的对话框
            account.BankSign = new Dictionary<string, string>(account.BankSign) { ["BankChannel"] = "cmbc", ["BankAcctStatus"] = "2" };
            var modify = Dialog<ModifyBankAcctNoHxViewModel>(vm =>
            {
                vm.BankChannel = EnumBank.HXPAY.GetValue();
                vm.MobileTel = "13800000001";
            });
            var errors = Watch(modify, out var finished);

            Assert.True(_client.WaitFor(() => modify.BankCodeCollection != null));
            Assert.Equal("浙商银行", modify.BankChannel);
            // 换银行组，所属银行随之换成该组的
            _client.Ui(() => modify.SelectedBankChannel = modify.BankChannelCollection[1]);
            Assert.Equal("ICBC", _client.Ui(() => modify.BankCodeCollection.Single().Value));
            _client.Ui(() => modify.SelectedBankChannel = modify.BankChannelCollection[0]);
            _client.Ui(() => modify.BankCode = modify.BankCodeCollection.Single());
            Assert.True(_client.WaitFor(() => modify.ProvCollection != null));
            _client.Ui(() => modify.ProvSelected = modify.ProvCollection.Single());
            Assert.True(_client.WaitFor(() => modify.CityCollection != null));
            _client.Ui(() => modify.CitySelected = modify.CityCollection.Single());
            Assert.True(_client.WaitFor(() => modify.BranchCollection != null));
            _client.Ui(() =>
            {
                modify.BranchSelected = modify.BranchCollection.Single();
                modify.BankAcctNo = "6222000000000055";
                Call(modify, "OnSubmitEx");
            });

            Assert.True(_client.WaitFor(finished), "修改没有完成：" + string.Join("；", errors));
            var changed = SignInfo();
            Assert.Equal(EnumBank.HXPAY.GetValue(), changed["BankChannel"]);
            Assert.Equal("6222000000000055", changed["BankCardNo"]);
            Assert.Equal("浙商银行杭州分行", changed["BankPayNo"]);
        }

        [Fact]
        public void CustomerInfoChangeSetsTheNewMobileVerifiedBySms()
        {
            _client.Login("10000001", "111111");
            var info = Track(_client.Ui(() => new ModifyCustomerInfoViewModel()));
            var errors = Watch(info, out var finished);
            // 如 ModifyCustomerInfo.Init：个人户不显示原手机号
            _client.Ui(() =>
            {
                info.BankChannel = EnumBank.ELRABEX.GetValue();
                info.BankAcctNo = "6222000000000001";
                info.MobileTel = "13800000001";
                info.ShowOldMobile = false;
                info.MobileTelNew = "13800000009";
                ClientHarness.Command(info, "GetSmsCodeNew");
            });
            Assert.True(_client.WaitFor(() => info.SmsNewEnabled && Field(info, "_smsTokenNew") != null), "没有收到短信令牌");
            _client.Ui(() =>
            {
                info.SmsVerifyCodeNew = _client.State.SmsCodes[Field(info, "_smsTokenNew")];
                ClientHarness.Command(info, "OnSubmit");
            });

            Assert.True(_client.WaitFor(finished), "修改没有完成：" + string.Join("；", errors));
            Assert.Null(Field(info, "_smsToken"));
            Assert.Equal("13800000009", SignInfo()["MobileTel"]);
        }

        [Fact]
        public void CashInfoChangeChecksTheOldMobileAndAnswersTheBankPage()
        {
            _client.Login("10000001", "111111");
            var account = _client.State.FindAccount("10000001");
            account.BankSign = new Dictionary<string, string>(account.BankSign) { ["BankChannel"] = "cmbc", ["BankAcctStatus"] = "2" };

            // 修改信息对话框（非浙商通道）：原手机号须相符
            var wrong = Reply(_replies.BankPage, () => CoreComm.Instance().ReqModifyCashInfo("S10000001", "MOBILETEL", null, "13800000002", "13800000008", ""));
            Assert.Equal("原手机号不符", wrong.ErrorInfo);
            var reply = Reply(_replies.BankPage, () => CoreComm.Instance().ReqModifyCashInfo("S10000001", "MOBILETEL", null, "13800000001", "13800000008", ""));

            Assert.Contains("custAcctId=S10000001", reply.Value[0]["BankUrl"]);
            Assert.Equal("13800000008", SignInfo()["MobileTel"]);
        }
    }
}
