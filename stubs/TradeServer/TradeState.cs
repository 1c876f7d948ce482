// 替身服务器（stubs/TradeServer）的一部分：代替交易服务器的数据库，存账户、商品、委托与各业务的状态（见 Program.cs）。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Ralrorio.Base.Core;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 替身服务器的全部状态：启动时读自数据文件（TradeServerData.json），运行中由各功能号读写，不写回文件
    /// </summary>
    public class TradeState
    {
        public const string DataFileName = "TradeServerData.json";

        private int _no = 1000;

        public List<Account> Accounts { get; set; } = new List<Account>();

        /// <summary>
        /// 可交易的商品
        /// </summary>
        public List<Product> Products { get; set; } = new List<Product>();

        /// <summary>
        /// 发售的品种（申购、原有份额挂牌、新增）
        /// </summary>
        public List<Issue> Issues { get; set; } = new List<Issue>();

        /// <summary>
        /// 配售计划，每行属于一个账户
        /// </summary>
        public List<Ration> Rations { get; set; } = new List<Ration>();

        /// <summary>
        /// 托管计划
        /// </summary>
        public List<TrustPlan> TrustPlans { get; set; } = new List<TrustPlan>();

        /// <summary>
        /// 交收与提货的手续费率：费用为申请时的货值（最新价乘件数或提货数量）乘以费率
        /// </summary>
        public decimal GoodsFeeRate { get; set; }

        /// <summary>
        /// 众筹（分级）产品
        /// </summary>
        public List<CfItem> CfItems { get; set; } = new List<CfItem>();

        /// <summary>
        /// 支持的银行与支行：BankChannel、BankCode、BankName、Province、City、BranchNo、BranchName
        /// </summary>
        public List<Dictionary<string, string>> Banks { get; set; } = new List<Dictionary<string, string>>();

        /// <summary>
        /// 银行通道说明：通道 -> 说明
        /// </summary>
        public Dictionary<string, string> ChannelDescs { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 银行页面地址（民生银行的开户、签约等在银行页面完成）
        /// </summary>
        public string BankPageUrl { get; set; }

        public Notice Notice { get; set; }

        /// <summary>
        /// 股本信息：证券代码 -> 各页（key 为页名，value 为内容）
        /// </summary>
        public Dictionary<string, List<Dictionary<string, string>>> ShareInfo { get; set; } = new Dictionary<string, List<Dictionary<string, string>>>();

        /// <summary>
        /// 申请类记录：申购、挂牌、托管、交收、提货、众筹认购、出入金申请、预埋单
        /// </summary>
        public List<Apply> Applies { get; set; } = new List<Apply>();

        [JsonIgnore] public List<Order> Orders { get; } = new List<Order>();

        [JsonIgnore] public List<Journal> Journals { get; } = new List<Journal>();

        [JsonIgnore] public List<CfOrder> CfOrders { get; } = new List<CfOrder>();

        /// <summary>
        /// 已发出的短信：令牌 -> 验证码
        /// </summary>
        [JsonIgnore] public Dictionary<string, string> SmsCodes { get; } = new Dictionary<string, string>();

        /// <summary>
        /// 收到的意见反馈
        /// </summary>
        [JsonIgnore] public List<string> Suggestions { get; } = new List<string>();

        /// <summary>
        /// 商品的成交或委托簿有变（下单、撤单之后），参数为商品代码
        /// </summary>
        public event Action<string> ProductChanged;

        public static TradeState Load(string path)
        {
            return JsonConvert.DeserializeObject<TradeState>(File.ReadAllText(path));
        }

        /// <summary>
        /// 今天（yyyyMMdd）
        /// </summary>
        [JsonIgnore] public string Today => DateTime.Now.ToString("yyyyMMdd");

        public string NextNo()
        {
            return (++_no).ToString(CultureInfo.InvariantCulture);
        }

        public Account FindAccount(string accountNo)
        {
            return string.IsNullOrEmpty(accountNo) ? null : Accounts.FirstOrDefault(a => a.AccountNo == accountNo);
        }

        public Product FindProduct(string code)
        {
            return Products.FirstOrDefault(p => p.Code == code);
        }

        public string NameOf(string code)
        {
            return FindProduct(code)?.Name ?? Issues.FirstOrDefault(i => i.Code == code)?.Name ?? "";
        }

        /// <summary>
        /// 资金变动：改余额并记一笔流水
        /// </summary>
        public Journal MoveFunds(Account account, decimal occur, string flagName, string code = "", string entrustNo = "")
        {
            account.Balance += occur;
            var journal = NewJournal(account, flagName, code, entrustNo);
            journal.Occur = occur;
            journal.PostAmount = code == "" ? 0 : account.AmountOf(code);
            Journals.Add(journal);
            return journal;
        }

        /// <summary>
        /// 持仓变动：改数量（买入时按成交价摊入成本）并记一笔流水
        /// </summary>
        public Journal MovePosition(Account account, string code, long amount, decimal price, string flagName, string entrustNo = "")
        {
            var position = account.Position(code, true);
            if (amount > 0)
                position.Cost = (position.Cost * position.Amount + price * amount) / (position.Amount + amount);
            position.Amount += amount;
            var journal = NewJournal(account, flagName, code, entrustNo);
            journal.OccurAmount = amount;
            journal.PostAmount = position.Amount;
            Journals.Add(journal);
            return journal;
        }

        private Journal NewJournal(Account account, string flagName, string code, string entrustNo)
        {
            var now = DateTime.Now;
            return new Journal
            {
                No = NextNo(), Account = account.AccountNo, Date = now.ToString("yyyyMMdd"), Time = now.ToString("HH:mm:ss"),
                FlagName = flagName, Code = code, Name = NameOf(code), EntrustNo = entrustNo, PostBalance = account.Balance
            };
        }

        /// <summary>
        /// 下单：买入冻结资金，卖出冻结持仓，再与对手盘撮合，余量挂在委托簿上。
        /// 价格为 0 的是市价委托：以对手盘最差一档为价，与对手盘撮合（最优价先成交），余量撤销；对手盘为空时拒绝
        /// </summary>
        public Order PlaceOrder(Account account, string code, string bs, decimal price, long amount, string prop)
        {
            var product = FindProduct(code);
            if (product == null)
                throw new TradeException("商品代码不存在：" + code);
            if (bs != Order.Buy && bs != Order.Sell)
                throw new TradeException("买卖方向错误：" + bs);
            if (price < 0 || amount <= 0)
                throw new TradeException("委托价格不能为负，数量须大于零");
            var market = price == 0;
            if (market)
            {
                var book = Orders.Where(o => o.Code == code && o.Bs != bs && o.Open).Select(o => o.Price).ToList();
                if (book.Count == 0)
                    throw new TradeException("没有对手盘，市价委托不能成交");
                price = bs == Order.Buy ? book.Max() : book.Min();
            }
            if (price % product.PriceUnit != 0)
                throw new TradeException("委托价格须为最小变动价位 " + Money(product.PriceUnit) + " 的整数倍");
            if (amount % product.BuyUnit != 0)
                throw new TradeException("委托数量须为交易单位 " + product.BuyUnit + " 的整数倍");
            if (bs == Order.Buy)
            {
                if (account.Enable < price * amount)
                    throw new TradeException("可用资金不足");
                account.Frozen += price * amount;
            }
            else
            {
                var position = account.Position(code, false);
                if (position == null || position.Enable < amount)
                    throw new TradeException("可卖数量不足");
                position.Frozen += amount;
            }
            var now = DateTime.Now;
            var order = new Order
            {
                No = NextNo(), Account = account.AccountNo, Code = code, Bs = bs, Price = price, Amount = amount, Prop = prop,
                Date = now.ToString("yyyyMMdd"), Time = now.ToString("HH:mm:ss")
            };
            Orders.Add(order);
            Match(order);
            if (market && order.Open)
                CancelOrder(account, order.No);
            ProductChanged?.Invoke(code);
            return order;
        }

        private void Match(Order order)
        {
            while (order.Remaining > 0)
            {
                var book = Orders.Where(o => o.Code == order.Code && o.Bs != order.Bs && o.Open
                    && (order.Bs == Order.Buy ? o.Price <= order.Price : o.Price >= order.Price));
                var resting = (order.Bs == Order.Buy ? book.OrderBy(o => o.Price) : book.OrderByDescending(o => o.Price)).FirstOrDefault();
                if (resting == null)
                    return;
                var amount = Math.Min(order.Remaining, resting.Remaining);
                if (order.Bs == Order.Buy)
                    Deal(order, resting, resting.Price, amount);
                else
                    Deal(resting, order, resting.Price, amount);
            }
        }

        /// <summary>
        /// 成交：买方按委托价解冻、按成交价付款并得持仓；卖方解冻并交出持仓、收款
        /// </summary>
        private void Deal(Order buy, Order sell, decimal price, long amount)
        {
            var buyer = FindAccount(buy.Account);
            var seller = FindAccount(sell.Account);
            var balance = price * amount;
            buyer.Frozen -= buy.Price * amount;
            seller.Position(sell.Code, false).Frozen -= amount;
            foreach (var order in new[] { buy, sell })
            {
                order.BusinessBalance += balance;
                order.BusinessAmount += amount;
                var account = order == buy ? buyer : seller;
                var flag = order == buy ? "买入" : "卖出";
                var profit = order == buy ? 0 : (price - account.Position(order.Code, false).Cost) * amount;
                MovePosition(account, order.Code, order == buy ? amount : -amount, price, flag, order.No);
                var journal = MoveFunds(account, order == buy ? -balance : balance, flag, order.Code, order.No);
                journal.Bs = order.Bs;
                journal.Price = price;
                journal.Amount = amount;
                journal.Balance = balance;
                journal.Profit = profit;
            }
            FindProduct(buy.Code).Trade(price, balance);
        }

        /// <summary>
        /// 撤单：释放未成交部分冻结的资金或持仓
        /// </summary>
        public Order CancelOrder(Account account, string entrustNo)
        {
            var order = Orders.FirstOrDefault(o => o.No == entrustNo && o.Account == account.AccountNo);
            if (order == null)
                throw new TradeException("委托不存在：" + entrustNo);
            if (!order.Open)
                throw new TradeException("委托已不可撤：" + entrustNo);
            if (order.Bs == Order.Buy)
                account.Frozen -= order.Price * order.Remaining;
            else
                account.Position(order.Code, false).Frozen -= order.Remaining;
            order.CancelAmount = order.Remaining;
            ProductChanged?.Invoke(order.Code);
            return order;
        }

        /// <summary>
        /// 出入金：入金加余额，出金须可取资金足够
        /// </summary>
        public Journal Cash(Account account, bool cashIn, decimal amount, string remark)
        {
            if (amount <= 0)
                throw new TradeException("金额须大于零");
            if (!cashIn && account.Enable < amount)
                throw new TradeException("可取资金不足");
            var journal = MoveFunds(account, cashIn ? amount : -amount, cashIn ? "入金" : "出金");
            journal.Remark = remark;
            journal.IsCash = true;
            return journal;
        }

        /// <summary>
        /// 发短信验证码：替身不发短信，验证码打在控制台上
        /// </summary>
        public string SendSms(string mobile)
        {
            var token = Guid.NewGuid().ToString("N");
            var code = new Random().Next(100000, 1000000).ToString(CultureInfo.InvariantCulture);
            SmsCodes[token] = code;
            Console.WriteLine("短信验证码 " + code + " 发往 " + mobile);
            return token;
        }

        public void CheckSms(string token, string code)
        {
            if (string.IsNullOrEmpty(token) || !SmsCodes.TryGetValue(token, out var expected) || expected != code)
                throw new TradeException("短信验证码错误");
            SmsCodes.Remove(token);
        }

        public static string Money(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string Number(long value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// 业务上拒绝一个请求：应答的 ReturnCode 非零，ErrorInfo 为此消息
    /// </summary>
    public class TradeException : Exception
    {
        public TradeException(string message) : base(message)
        {
        }
    }

    public class Account
    {
        [JsonProperty("Account")] public string AccountNo { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// 穿透（资金）密码
        /// </summary>
        public string FundPassword { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 资金余额，其中 Frozen 为冻结
        /// </summary>
        public decimal Balance { get; set; }

        public decimal Frozen { get; set; }

        /// <summary>
        /// 登录应答的用户字段
        /// </summary>
        public Dictionary<string, string> User { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 个人资料、证件、经纪人与资产评级
        /// </summary>
        public Dictionary<string, string> Info { get; set; } = new Dictionary<string, string>();

        public List<Position> Positions { get; set; } = new List<Position>();

        /// <summary>
        /// 积分：可用、冻结、失效扣减
        /// </summary>
        public decimal EnableScore { get; set; }

        public decimal FrozenScore { get; set; }

        public decimal OverdueScore { get; set; }

        /// <summary>
        /// 积分解冻记录
        /// </summary>
        public List<Dictionary<string, string>> ScoreUnfreeze { get; set; } = new List<Dictionary<string, string>>();

        /// <summary>
        /// 银行签约记录（BankPayNo 为签约时所给的联行号）
        /// </summary>
        public Dictionary<string, string> BankSign { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 可交收的货物
        /// </summary>
        public List<Goods> Goods { get; set; } = new List<Goods>();

        /// <summary>
        /// 众筹份额
        /// </summary>
        public List<CfHolding> CfHoldings { get; set; } = new List<CfHolding>();

        [JsonIgnore] public decimal Enable => Balance - Frozen;

        public Position Position(string code, bool create)
        {
            var position = Positions.FirstOrDefault(p => p.Code == code);
            if (position == null && create)
                Positions.Add(position = new Position { Code = code });
            return position;
        }

        public long AmountOf(string code)
        {
            return Position(code, false)?.Amount ?? 0;
        }
    }

    public class Position
    {
        public string Code { get; set; }

        public long Amount { get; set; }

        public long Frozen { get; set; }

        /// <summary>
        /// 成本价
        /// </summary>
        public decimal Cost { get; set; }

        [JsonIgnore] public long Enable => Amount - Frozen;
    }

    public partial class Product
    {
        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 最新价，成交后更新
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 最小变动价位
        /// </summary>
        public decimal PriceUnit { get; set; }

        /// <summary>
        /// 交易单位：委托数量须为其整数倍
        /// </summary>
        public long BuyUnit { get; set; }
    }

    /// <summary>
    /// 发售的品种：申购期、价格、数量限制与手续费率
    /// </summary>
    public class Issue
    {
        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 状态：PREODR 为可申购
        /// </summary>
        public string Status { get; set; }

        public decimal Price { get; set; }

        public long Total { get; set; }

        public long Min { get; set; }

        public long Max { get; set; }

        public long UserMax { get; set; }

        /// <summary>
        /// 每个配号代表的数量
        /// </summary>
        public long LotteryUnit { get; set; }

        public decimal FeeRate { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public string LotteryDate { get; set; }

        public string AllocateDate { get; set; }

        public string MarketDate { get; set; }
    }

    /// <summary>
    /// 配售：账户可按配售价买入的数量
    /// </summary>
    public class Ration
    {
        public string No { get; set; }

        public string Account { get; set; }

        public string Code { get; set; }

        public long BuyUnit { get; set; }

        public long Amount { get; set; }

        public long DealAmount { get; set; }

        public decimal Price { get; set; }

        public string Source { get; set; }

        public string Status { get; set; }

        public string Date { get; set; }

        public string EndDate { get; set; }

        public string FrozenDays { get; set; }

        public string DaysType { get; set; }
    }

    /// <summary>
    /// 托管计划
    /// </summary>
    public class TrustPlan
    {
        public string PlanNo { get; set; }

        public string PlanName { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// 计划可托管的总数量，托管申请占用
        /// </summary>
        public long TrustInAmount { get; set; }

        public string WhName { get; set; }

        public decimal TrustFee { get; set; }

        public decimal HangFee { get; set; }

        public decimal HangGuidePrice { get; set; }

        public string OnlineOfferRatio { get; set; }

        public string IpoOfferRatio { get; set; }

        public string TrustBegin { get; set; }

        public string TrustEnd { get; set; }

        public string ReceiveBegin { get; set; }

        public string ReceiveEnd { get; set; }
    }

    /// <summary>
    /// 众筹产品
    /// </summary>
    public class CfItem
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string Status { get; set; }

        public decimal Price { get; set; }

        /// <summary>
        /// 认购份数的上下限
        /// </summary>
        public long MinNum { get; set; }

        public long MaxNum { get; set; }

        public long PlanTotal { get; set; }

        public long Raised { get; set; }

        public string Yield { get; set; }

        public string Period { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public string Url { get; set; }
    }

    public class CfHolding
    {
        public string Code { get; set; }

        public long Amount { get; set; }

        public long Frozen { get; set; }

        public string RightsWay { get; set; }

        [JsonIgnore] public long Enable => Amount - Frozen;
    }

    /// <summary>
    /// 众筹意向单：买单冻结资金，卖单冻结份额，由对手以成交交易成交
    /// </summary>
    public class CfOrder
    {
        public string No { get; set; }

        public string Account { get; set; }

        public string Code { get; set; }

        public bool IsBuy { get; set; }

        public decimal Price { get; set; }

        public long Amount { get; set; }

        public long Remaining { get; set; }

        public bool Cancelled { get; set; }

        public string Date { get; set; }

        public bool Open => Remaining > 0 && !Cancelled;
    }

    /// <summary>
    /// 可交收的货物：某商品下的一件货，Status 为交收状态
    /// </summary>
    public class Goods
    {
        public string Code { get; set; }

        public string ProductCode { get; set; }

        public string ProductName { get; set; }

        public string Status { get; set; }
    }

    public class Notice
    {
        public long Id { get; set; }

        public string Html { get; set; }
    }

    /// <summary>
    /// 一条申请：Kind 区分种类，Status 为该种类的状态值，Info 存地址、联系人等随申请提交的字段
    /// </summary>
    public class Apply
    {
        public string Kind { get; set; }

        public string No { get; set; }

        public string Account { get; set; }

        public string Code { get; set; }

        public string ProductCode { get; set; }

        public long Amount { get; set; }

        public decimal Price { get; set; }

        /// <summary>
        /// 冻结或支付的金额、费用
        /// </summary>
        public decimal Balance { get; set; }

        public decimal Fee { get; set; }

        public string Status { get; set; }

        public string Date { get; set; }

        public string Time { get; set; }

        public Dictionary<string, string> Info { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// 委托：方向买 1、卖 2（EsEntrustBs），按委托价成交（限价）；未成交部分挂在委托簿上直到成交或撤单
    /// </summary>
    public class Order
    {
        public const string Buy = EsEntrustBs.Buy;
        public const string Sell = EsEntrustBs.Sale;

        public string No { get; set; }

        public string Account { get; set; }

        public string Code { get; set; }

        public string Bs { get; set; }

        public decimal Price { get; set; }

        public long Amount { get; set; }

        public string Prop { get; set; }

        public long BusinessAmount { get; set; }

        public decimal BusinessBalance { get; set; }

        public long CancelAmount { get; set; }

        public string Date { get; set; }

        public string Time { get; set; }

        public long Remaining => Amount - BusinessAmount - CancelAmount;

        public bool Open => Remaining > 0;

        /// <summary>
        /// 委托状态（EdEntrustStatus）：已报、部分成交、全部成交、部分撤单、已撤
        /// </summary>
        public string Status => CancelAmount > 0 ? (BusinessAmount > 0 ? EdEntrustStatus.CannelPart : EdEntrustStatus.CannelAll)
            : BusinessAmount == Amount ? EdEntrustStatus.DealAll : BusinessAmount > 0 ? EdEntrustStatus.DealPart : EdEntrustStatus.Report;
    }

    /// <summary>
    /// 流水：一笔资金或持仓变动；成交的资金流水带成交价量
    /// </summary>
    public class Journal
    {
        public string No { get; set; }

        public string Account { get; set; }

        public string Date { get; set; }

        public string Time { get; set; }

        public string FlagName { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Bs { get; set; }

        public decimal Price { get; set; }

        public long Amount { get; set; }

        public decimal Balance { get; set; }

        public decimal Occur { get; set; }

        public decimal PostBalance { get; set; }

        public long OccurAmount { get; set; }

        public long PostAmount { get; set; }

        /// <summary>
        /// 卖出成交的盈亏（按卖出前的成本价）
        /// </summary>
        public decimal Profit { get; set; }

        public string EntrustNo { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// 出入金的流水
        /// </summary>
        public bool IsCash { get; set; }
    }
}
