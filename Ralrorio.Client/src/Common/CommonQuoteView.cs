/*
 * A base WPF user control for quote screens. It turns user actions into outgoing request events
 * and takes in pushed market data and trading replies through overridable methods. When
 * constructed, it makes a GUID key and registers itself with the CoreComm singleton under that
 * key, as both a trade acceptor and a common acceptor. It undoes that registration when its host
 * window closes. Derived views call the protected On* methods to raise trend, candle, tick,
 * portfolio and key events, and override the empty Got* and Res* methods to use the data that
 * comes back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.Common
{
    /// <summary>
    /// Derived views create instances through the protected constructor. Passing this to CoreComm
    /// as both an ITradeAccept and an ICommonAccept means one object takes replies from both
    /// channels. The empty virtual bodies let a subclass override only the callbacks it needs.
    /// </summary>
    public class CommonQuoteView : UserControl, IQuoteView, ITradeAccept, ICommonAccept, IDisposable
    {
        /// <summary>
        /// A new GUID string for each instance. It is the only key used when registering with and
        /// unregistering from CoreComm, so each view gets its own entry, and UnRegister removes
        /// only this instance's registrations.
        /// </summary>
        protected readonly string UniqueId;

        // 同步上下文
        protected System.Threading.SynchronizationContext SynContext;

        #region 成员变量

        protected string FundAccount { get; set; }


        /// <summary>
        /// Stored only through the ParentPanel property. It is a Windows Forms panel, not a WPF
        /// element.
        /// </summary>
        private System.Windows.Forms.Panel _parentPanel = null;

        #endregion

        /// <summary>
        /// The handlers are attached before Register runs, and Register runs inside this base
        /// constructor. So CoreComm holds a reference to the instance before any derived
        /// constructor body has executed.
        /// </summary>
        protected CommonQuoteView()
        {
            UniqueId = Guid.NewGuid().ToString();
            // Current is read when Initialized fires, not when the constructor runs. This ties
            // SynContext to the thread that finishes initializing the element.
            Initialized += (sender, e) => { SynContext = System.Threading.SynchronizationContext.Current; };
            KeyDown += (sender, e) =>
            {
                // Arrow keys are marked handled first, so the routed KeyDown stops bubbling to
                // parent elements. OnUserKeyDown still runs for every key, arrows included.
                FilterKeyEvent(e);
                OnUserKeyDown(e);
            };
            // Cleanup order is view model first, then registrations. The as-cast yields null when
            // DataContext does not implement IDisposable, and ?. then skips the Dispose call.
            // After that, UnRegister removes the CoreComm and Messenger registrations.
            Action dispose = () =>
            {
                (DataContext as IDisposable)?.Dispose();
                UnRegister();
            };
            // Declared outside the Loaded lambda so that later Loaded events can reach the
            // delegate created the first time.
            EventHandler closedHandler = null;
            Loaded += (sender, args) =>
            {
                // Loaded is used because the host window can only be found once the control sits
                // in a visual tree. If GetWindow returns null (no WPF Window ancestor), no Closed
                // hook is attached, and whoever owns the view must call UnRegister itself.
                var window = Window.GetWindow(this);
                if (window != null)
                {
                    // The ?? creates and stores closedHandler on first use. Later Loaded events
                    // attach that same stored delegate to whichever window is found at that
                    // moment.
                    window.Closed += closedHandler ?? (closedHandler = (o, eventArgs) => dispose());
                }
            };
            Register();
        }

        #region 当用户点击某只股票后, 本界面需要发出请求事件申请数据

        /// <summary>
        /// Each event here uses explicit add/remove on a private delegate field, so the matching
        /// protected On* method can invoke the field directly. The field stays null while no one
        /// subscribes.
        /// </summary>
        private SymDelegate _requestTrend;
        /// <summary>
        /// 请求 Trend, 参数一个股票名
        /// </summary>
        public event SymDelegate RequestTrend
        {
            add { _requestTrend += value; }
            remove { _requestTrend -= value; }
        }

        private SymBarIntervalDelegate _requestCandle;
        /// <summary>
        /// 请求 Candle, 参数品种名以及间隔
        /// </summary>
        public event SymBarIntervalDelegate RequestCandle
        {
            add { _requestCandle += value; }
            remove { _requestCandle -= value; }
        }


        private SymDelegate _requestRealTime;
        /// <summary>
        /// 请求某个实时行情(现价走势)
        /// </summary>
        public event SymDelegate RequestRealTime
        {
            add { _requestRealTime += value; }
            remove { _requestRealTime -= value; }
        }

        private SymDelegate _requestLimitTick;
        /// <summary>
        /// 请求某个限价明细(卖买十档)
        /// </summary>
        public event SymDelegate RequestLimitTick
        {
            add { _requestLimitTick += value; }
            remove { _requestLimitTick -= value; }
        }

        private SymDelegate _requestStockTick;
        /// <summary>
        /// 请求某个成交明细 (每笔报价)
        /// </summary>
        public event SymDelegate RequestStockTick
        {
            add { _requestStockTick += value; }
            remove { _requestStockTick -= value; }
        }
        #endregion


        #region 当其它界面切换到本界面需要加以后,本界面接受切换后发来的请求事件申请数据
        /// <summary>
        /// Forward* events are raised when another screen switches into this view. Request* events
        /// are raised by clicks inside the view. Subscribers can therefore tell navigation apart
        /// from in-view selection.
        /// </summary>
        private SymDelegate _forwardTrend;
        /// <summary>
        /// 当走势界面切到本界面,申请 Trend.
        /// </summary>
        public event SymDelegate ForwardTrend
        {
            add { _forwardTrend += value; }
            remove { _forwardTrend -= value; }
        }

        /// <summary>
        /// A subscriber always receives an interval. When a derived view calls OnForwardCandle
        /// without one, the default of 16 is passed.
        /// </summary>
        private SymBarIntervalDelegate _forwardCandle;
        /// <summary>
        /// 当 K 线界面切到本界面,申请 Candle. Interval 是必须要填参数，这个意思是一切换过来就显示这个
        /// </summary>
        public event SymBarIntervalDelegate ForwardCandle
        {
            add { _forwardCandle += value; }
            remove { _forwardCandle -= value; }
        }
        private VoidDelegate _forwardQuoteList;
        /// <summary>
        /// 当去其它列表界面，申请行情列表
        /// </summary>
        public event VoidDelegate ForwardQuoteList
        {
            add { _forwardQuoteList += value; }
            remove { _forwardQuoteList -= value; }
        }
        #endregion

        private SymDelegate _addPortfolio;
        /// <summary>
        /// 要求加自选
        /// </summary>
        public event SymDelegate AddPortfolio
        {
            add { _addPortfolio += value; }
            remove { _addPortfolio -= value; }
        }

        private SymDelegate _removePortfolio;
        /// <summary>
        /// 要求去自选
        /// </summary>
        public event SymDelegate RemovePortfolio
        {
            add { _removePortfolio += value; }
            remove { _removePortfolio -= value; }
        }

        /// <summary>
        /// Unlike the other events, this delegate returns a value. It is read through IsInPortfolio
        /// as a query rather than raised as a notification.
        /// </summary>
        private PortfolioDelegate _checkPortfolio;
        /// <summary>
        /// 查询自选
        /// </summary>
        public event PortfolioDelegate CheckPortfolio
        {
            add { _checkPortfolio += value; }
            remove { _checkPortfolio -= value; }
        }
         
        /// <summary>
        /// Receives the WPF Key of every KeyDown that reaches this control, including arrow keys
        /// that FilterKeyEvent has already marked handled.
        /// </summary>
        private ObjectDelegate _userKeyDown;
        /// <summary>
        /// 键盘上操作事件
        /// </summary>
        public event ObjectDelegate UserKeyDown
        {
            add { _userKeyDown += value; }
            remove { _userKeyDown -= value; }
        }

        public System.Windows.Forms.Panel ParentPanel
        {
            get { return _parentPanel; }
            set { _parentPanel = value; }
        }

        /// <summary>
        /// WPF Focus succeeds only when the control is focusable and visible. Its bool result is
        /// discarded here, so callers cannot tell whether focus actually moved.
        /// </summary>
        public void SetFocus()
        {
            Focus();
        }

        #region IQuoteView members
        /// <summary>
        /// 有引擎推送过来的当前行情数据（只静静的保存)
        /// </summary>
        /// <param name="tick"></param>
        public virtual void GotTick(Tick tick, bool isAutoPush)
        {
            // 空
        }

        /// <summary>
        /// 简单推 Tick
        /// </summary>
        /// <param name="list"></param>
        public virtual void GotSimpleTick(List<SimpleTick> list)
        {
            // 空
        }
        
        /// <summary>
        /// 得到了的分时数据
        /// </summary>
        /// <param name="list"></param>
        public virtual void GotTrend(TrendList list)
        {
        }

        /// <summary>
        /// 得到了 K线数据
        /// </summary>
        /// <param name="list"></param>
        public virtual void GotCandle(AnsDayData list)
        {
        }

        /// <summary>
        ///  用户点击刷新蜡烛图
        /// </summary>
        public void RefreshPage()
        {
        }

        #endregion

        #region 输出事件
        /// <summary>
        /// 请求分时
        /// </summary>
        /// <param name="symbol">股票名</param>
        protected virtual void OnRequestTrend(string symbol)
        {
            // The ?. makes the call a no-op when nothing is subscribed. With several subscribers,
            // each receives the symbol in the order it subscribed.
            _requestTrend?.Invoke(symbol);
        }

        /// <summary>
        /// 请求蜡烛图
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="interval"></param>
        protected virtual void OnRequestCandle(string symbol, int interval)
        {
            // Symbol and interval reach subscribers unchanged. This class does no range check on
            // interval.
            _requestCandle?.Invoke(symbol, interval);
        }

        /// <summary>
        /// 请求实时行情
        /// </summary>
        /// <param name="symbol"></param>
        protected virtual void OnRequestRealTime(string symbol)
        {
            // Same pattern as the other request raisers: the symbol is passed straight through,
            // and nothing happens without subscribers.
            _requestRealTime?.Invoke(symbol);
        }

        /// <summary>
        /// 请求限价明细
        /// </summary>
        /// <param name="symbol"></param>
        protected virtual void OnRequestLimitTick(string symbol)
        {
            // Asks subscribers for the limit-price detail of one symbol. The data itself arrives
            // later through an overridden receive method, not as a return value.
            _requestLimitTick?.Invoke(symbol);
        }

        /// <summary>
        /// 进入时向引擎要分时数据
        /// 当其它页面转入本页面，本界面向引擎要求当前数据
        /// </summary>
        protected virtual void OnForwardTrend(string symbol)
        {
            // Raised by a derived view when it is entered from another page, so subscribers can
            // supply that symbol's current trend data.
            _forwardTrend?.Invoke(symbol);
        }

        /// <summary>
        /// 进入时向引擎要 K线
        /// </summary>
        protected virtual void OnForwardCandle(string symbol, int interval = 16)
        {
            // Calling OnForwardCandle(symbol) delivers interval 16 to every subscriber. A view
            // that needs a different bar interval must pass it explicitly.
            _forwardCandle?.Invoke(symbol, interval);
        }

        /// <summary>
        /// 获取行情列表
        /// </summary>
        protected virtual void OnForwardQuoteList()
        {
            // Carries no symbol. Subscribers decide which list to supply.
            _forwardQuoteList?.Invoke();
        }


        /// <summary>
        /// 加自选，symbol是Symbol.ToString()
        /// </summary>
        protected virtual void OnAddPortfolio(string symbol)
        {
            // Per its doc comment, the symbol string is a Symbol's ToString form. Subscribers
            // receive it exactly as the derived view passes it.
            _addPortfolio?.Invoke(symbol);
        }

        /// <summary>
        /// 去自选，symbol是Symbol.ToString()
        /// </summary>
        protected virtual void OnRemovePortfolio(string symbol)
        {
            // Mirrors OnAddPortfolio. Nothing here checks IsInPortfolio before raising.
            _removePortfolio?.Invoke(symbol);
        }

        protected virtual bool IsInPortfolio(string symbol)
        {
            // Returns false when no handler is attached, so the symbol reads as not in the
            // portfolio instead of throwing. With several handlers, the multicast call returns
            // only the last handler's result.
            return _checkPortfolio != null && _checkPortfolio(symbol);
        }

        protected virtual void OnUserKeyDown(KeyEventArgs e)
        {
            // Only e.Key is forwarded. Subscribers do not see the Handled flag that FilterKeyEvent
            // may have set.
            _userKeyDown?.Invoke(e.Key);
        }

        #endregion

        private void FilterKeyEvent(KeyEventArgs e)
        {
            // Only the four arrow keys are consumed. Every other key keeps its Handled value and
            // keeps routing normally.
            switch (e.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// 注册当前界面到Core中去，
        /// </summary>
        private void Register()
        {
            // Both registrations use the same UniqueId, so UnRegister can remove them both with
            // that one key.
            CoreComm.Instance().RegisterTradeAccept(UniqueId, this);
            CoreComm.Instance().RegisterCommonAccept(UniqueId, this);
        }

        /// <summary>
        /// Runs from the window-closed cleanup. It is public so hosts without a WPF Window can call
        /// it directly. An override should call base so the CoreComm entries and Messenger
        /// subscriptions are still removed.
        /// </summary>
        public virtual void UnRegister()
        {
            CoreComm.Instance().UnRegisterTradeAccept(UniqueId);
            CoreComm.Instance().UnRegisterCommonAccept(UniqueId);
            // Removes every MvvmLight Messenger registration whose recipient is this instance,
            // across all message types, including any that derived views added.
            Messenger.Default.Unregister(this);
        }



        #region Implement IResAccept
        /// <summary>
        /// Every response handler in this region is an empty virtual method that takes one
        /// WfDataSet. A derived view overrides the replies it uses, and any reply it does not
        /// override is ignored.
        /// </summary>
        public virtual void ResData(WfDataSet dataset)
        {
        }

        public virtual void ResUserLogin(WfDataSet dataset)
        {
        }

        public virtual void ResBuyAvailable(WfDataSet dataset)
        {
        }

        public virtual void ResOrderInsert(WfDataSet dataset)
        {
        }

        public virtual void ResOrderAction(WfDataSet dataset)
        {
        }

        /// <summary>
        /// Position, order, trade and asset query replies follow the same pattern. A view that
        /// shows one of these overrides that single handler.
        /// </summary>
        public virtual void ResQueryPosition(WfDataSet dataset)
        {
        }

        public virtual void ResQueryCancelOrder(WfDataSet dataset)
        {
        }

        public virtual void ResQueryOrder(WfDataSet dataset)
        {
        }

        public virtual void ResQueryTrade(WfDataSet dataset)
        {
        }

        public virtual void ResQueryAsset(WfDataSet dataset)
        {
        }

        public virtual void ResQueryBank(WfDataSet dataset)
        {
        }

        public virtual void ResCashInOutInsert(WfDataSet dataset)
        {
        }

        public virtual void ResCashInOutAction(WfDataSet dataset)
        {
        }

        public virtual void ResQueryCashInOut(WfDataSet dataset)
        {
        }

        public virtual void ResQueryHisCashInOut(WfDataSet dataset)
        {
        }

        public virtual void ResQueryHisTrade(WfDataSet dataset)
        {
        }

        public virtual void ResQueryHisDelivery(WfDataSet dataset)
        {
        }

        public virtual void ResQueryHisMatchinfo(WfDataSet dataset)
        {
        }

        public virtual void ResQueryHisLuckyinfo(WfDataSet dataset)
        {
        }

        public virtual void ResPasswordAction(WfDataSet dataset)
        {
        }

        public virtual void ResClientInfoAction(WfDataSet dataset)
        {
        }

        public virtual void ResQueryClientInfo(WfDataSet dataset)
        {
        }

        public virtual void ResQueryClientLevel(WfDataSet dataset)
        {
        }

        public virtual void ResQueryClientIntegral(WfDataSet dataset)
        {
        }

        public virtual void ResQueryClientScoreUnfreeze(WfDataSet dataset)
        {
        }

        /// <summary>
        /// Unlike its neighbours, Reset takes no dataset. It is empty here, so any state a derived
        /// view keeps must be cleared in its own override.
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// From here through ResSpQueryDeliveryApply, the Sp-prefixed handlers keep the same empty
        /// virtual shape.
        /// </summary>
        public virtual void ResSpBuyAvailable(WfDataSet dataset)
        {
        }

        public virtual void ResSpSellAvailable(WfDataSet dataset)
        {
        }

        public virtual void ResSpFundsIn(WfDataSet dataset)
        {
        }

        public virtual void ResSpFundsOut(WfDataSet dataset)
        {
        }

        public virtual void ResSpOrderInsert(WfDataSet dataset)
        {
        }

        public virtual void ResSpOrderWithdraw(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryCancelOrder(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryOrder(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryTrade(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryHisTrade(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryHisEntrust(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryHisDelivery(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryAsset(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryPosition(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryHisAssetTransfer(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryAssetTransfer(WfDataSet dataset)
        {
        }

        public virtual void ResSpOpenSearch(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryPositionSingleProduct(WfDataSet dataset)
        {
        }

        public virtual void ResSpDeliveryApply(WfDataSet dataset)
        {
        }

        public virtual void ResSpCancelDeliveryApply(WfDataSet dataset)
        {
        }

        public virtual void ResSpQueryDeliveryApply(WfDataSet dataset)
        {
        }

        /// <summary>
        /// The subscription and lottery reply handlers that follow are empty here as well.
        /// </summary>
        public virtual void ResSubscribe(WfDataSet dataset)
        {
        }

        public virtual void ResQuerySubscribe(WfDataSet dataset)
        {
        }

        public virtual void ResQuerySubscribeInfo(WfDataSet dataset)
        {
        }

        public virtual void ResQuerySubscribeDistribution(WfDataSet dataset)
        {
        }

        public virtual void ResQuerySubscribeSuccess(WfDataSet dataset)
        {
        }

        public virtual void ResQueryLotteryDetail(WfDataSet dataset)
        {
        }

        public virtual void ResQuerySubscribeAvailable(WfDataSet dataset)
        {
        }

        /// <summary>
        /// Client login, profile, password and cash-in/out replies. All are empty virtual methods.
        /// </summary>
        public virtual void ResClientLogin(WfDataSet dataset)
        {
        }

        public virtual void ResModifyClientInfo(WfDataSet dataset)
        {
        }

        public virtual void ResModifyPassword(WfDataSet dataset)
        {
        }

        public virtual void ResQueryMainBank(WfDataSet dataset)
        {
        }

        public virtual void ResCashInApply(WfDataSet dataset)
        {
        }

        public virtual void ResCashOutApply(WfDataSet dataset)
        {
        }

        public virtual void ResCashInOutCancel(WfDataSet dataset)
        {
        }

        public virtual void ResQueryClientCashInOut(WfDataSet dataset)
        {
        }

        public virtual void ResQueryClientHisCashInOut(WfDataSet dataset)
        {
        }

        public virtual void ResQueryClientBroker(WfDataSet dataset)
        {
        }

        public virtual void ResQueryUserInfo(WfDataSet dataset)
        {
        }

        public virtual void ResTodaySettle(WfDataSet dataset)
        {
        }

        public virtual void ResTodayFundSerial(WfDataSet dataset)
        {
        }

        public virtual void ResTodayPositionSerial(WfDataSet dataset)
        {
        }

        public virtual void ResResetPwd(WfDataSet dataset)
        {
        }

        public virtual void ResSendSms(WfDataSet dataset)
        {
        }

        /// <summary>
        /// The Cf-prefixed handlers through ResCfRightWaySet follow the same empty pattern.
        /// </summary>
        public virtual void ResCfItemQuery(WfDataSet dataset)
        {
        }

        public virtual void ResCfSubscribe(WfDataSet dataset)
        {
        }

        public virtual void ResCfSubscribeQuery(WfDataSet dataset)
        {
        }

        public virtual void ResCfRightsAndInterestsQuery(WfDataSet dataset)
        {
        }

        public virtual void ResCfIntentTrade(WfDataSet dataset)
        {
        }

        public virtual void ResCfDealTrade(WfDataSet dataset)
        {
        }

        public virtual void ResCfOrderCancelTrade(WfDataSet dataset)
        {
        }

        public virtual void ResCfSubrogation(WfDataSet dataset)
        {
        }

        public virtual void ResCfRightWaySet(WfDataSet dataset)
        {
        }

        public virtual void ResClientModifyPwd(WfDataSet dataset)
        {
        }

        public virtual void ResClientCashIn(WfDataSet dataset)
        {
        }

        public virtual void ResClientCashOut(WfDataSet dataset)
        {
        }

        public virtual void ResClientBankSignInfo(WfDataSet dataset)
        {
        }

        public virtual void ResClientCashInOutQuery(WfDataSet dataset)
        {
        }

        public virtual void ResClientCashInOutHisQuery(WfDataSet dataset)
        {
        }

        /// <summary>
        /// Trusteeship plan, submit, cancel and application query replies. None of them has a body
        /// here.
        /// </summary>
        public virtual void ResTrusteeshipPlanQuery(WfDataSet dataset)
        {
        }

        public virtual void ResTrusteeshipSubmit(WfDataSet dataset)
        {
        }

        public virtual void ResTrusteeshipCancel(WfDataSet dataset)
        {
        }

        public virtual void ResTrusteeshipApplicationQuery(WfDataSet dataset)
        {
        }

        /// <summary>
        /// The original-sale and product-add handlers likewise do nothing unless overridden.
        /// </summary>
        public virtual void ResOriginalSaleRegistInfoQuery(WfDataSet dataset)
        {
        }

        public virtual void ResOriginalSaleSubmit(WfDataSet dataset)
        {
        }

        public virtual void ResOriginalSaleCancel(WfDataSet dataset)
        {
        }

        public virtual void ResOriginalSaleInfoQuery(WfDataSet dataset)
        {
        }

        public virtual void ResOriginalSalePay(WfDataSet dataset)
        {
        }

        public virtual void ResProductAddRegistInfoQuery(WfDataSet dataset)
        {
        }

        public virtual void ResProductAddDetailQuery(WfDataSet dataset)
        {
        }

        public virtual void ResProductAddPay(WfDataSet dataset)
        {
        }

        public virtual void ResCurAccountChecking(WfDataSet dataset)
        {
        }

        public virtual void ResHisAccountChecking(WfDataSet dataset)
        {
        }

        public virtual void ResQueryGoodsInfoNoStandard(WfDataSet dataset)
        {
        }

        public virtual void ResDeliveryNoStandard(WfDataSet dataset)
        {
        }

        public virtual void ResQueryDeliveryNoStandard(WfDataSet dataset)
        {
        }

        public virtual void ResSpCancelDeliveryApplyNoStandard(WfDataSet dataset)
        {
        }

        /// <summary>
        /// The next six handlers share the CMBC suffix. Each is empty and virtual, like the rest.
        /// </summary>
        public virtual void ResPersonalHomepageCMBC(WfDataSet dataset)
        {
        }

        public virtual void ResOpenAccountCMBC(WfDataSet dataset)
        {
        }

        public virtual void ResSignBankCMBC(WfDataSet dataset)
        {
        }

        public virtual void ResUnBindBankCMBC(WfDataSet dataset)
        {
        }

        public virtual void ResBindBankCMBC(WfDataSet dataset)
        {
        }

        public virtual void ResCancelAccountCMBC(WfDataSet dataset)
        {
        }

        public virtual void ResModifyCashInfo(WfDataSet dataset)
        {
        }

        public virtual void ResRationQuery(WfDataSet dataset)
        {
        }

        public virtual void ResRationBuy(WfDataSet dataset)
        {
        }

        /// <summary>
        /// This handler is not virtual, so a derived view cannot override it. A derived method with
        /// the same name only hides it and is not reached through a CommonQuoteView reference.
        /// </summary>
        public void ResPositionDetail(WfDataSet dataset)
        {
        }

        public virtual void ResPickUpApply(WfDataSet dataset)
        {
        }

        public virtual void ResPickUpBatchApply(WfDataSet dataset)
        {
        }

        public virtual void ResPickUpApplyQuery(WfDataSet dataset)
        {
        }

        public virtual void ResPickUpApplyCancel(WfDataSet dataset)
        {
        }
        /// <summary>
        /// Delivery query and bank sign/unsign replies. All empty virtual.
        /// </summary>
        public virtual void ResQueryDelivery(WfDataSet dataset)
        {
        }

        public virtual void ResSignBank(WfDataSet dataset)
        {
        }
        public virtual void ResUnSignBank(WfDataSet dataset)
        {
        }
        
        public virtual void ResSmsSend(WfDataSet dataset)
        {
        }

        public virtual void ResSupportBankList(WfDataSet dataset)
        {
        }

        public virtual void ResModifyBankChannel(WfDataSet dataset)
        {
        }

        public virtual void ResChangeBankAcctNo(WfDataSet dataset)
        {
        }

        public virtual void ResChangeCustomerInfo(WfDataSet dataset)
        {
        }

        /// <summary>
        /// Province, city and branch list handlers, each with an Ex variant. Every one of them is
        /// empty here.
        /// </summary>
        public virtual void ResBankProvList(WfDataSet dataset)
        {
        }

        public virtual void ResBankCityList(WfDataSet dataset)
        {
        }

        public virtual void ResBankBranchList(WfDataSet dataset)
        {
        }

        public virtual void ResBankProvListEx(WfDataSet dataset)
        {
        }

        public virtual void ResBankCityListEx(WfDataSet dataset)
        {
        }

        public virtual void ResBankBranchListEx(WfDataSet dataset)
        {
        }

        public virtual void ResQueryBankChannelDesc(WfDataSet dataset)
        {
        }

        /// <summary>
        /// The Ceb-suffixed handlers keep the same empty virtual shape.
        /// </summary>
        public virtual void ResQueryBankBranchCeb(WfDataSet dataset)
        {
        }
        public virtual void ResSignBankCeb(WfDataSet dataset)
        {
        }
        public virtual void ResUnSignBankCeb(WfDataSet dataset)
        {
        }
        public virtual void ResChangeBankAcctNoCeb(WfDataSet dataset)
        {
        }

        /// <summary>
        /// Entrust preset add, delete, list and send replies. All empty virtual.
        /// </summary>
        public virtual void ResEntrustPresetAdd(WfDataSet dataset)
        {
        }

        public virtual void ResEntrustPresetDel(WfDataSet dataset)
        {
        }

        public virtual void ResEntrustPresetList(WfDataSet dataset)
        {
        }

        public virtual void ResEntrustPresetSend(WfDataSet dataset)
        {
        }
        #endregion
        /// <summary>
        /// Empty and not virtual. The actual cleanup (disposing DataContext and calling UnRegister)
        /// runs only from the window Closed handler attached in the constructor, so calling Dispose
        /// alone leaves the CoreComm registrations in place.
        /// </summary>
        public void Dispose()
        {
        }
        #region Implement IReqAccept
        /// <summary>
        /// Replies for the common channel registered through RegisterCommonAccept. Like the trade
        /// replies, each is an empty virtual method for derived views to override.
        /// </summary>
        public virtual void ResCommonData(WfDataSet dataset)
        {
        }

        public virtual void ResLoad(WfDataSet dataset)
        {
        }

        public virtual void ResQueryShareInfo(WfDataSet dataset)
        {
        }

        public virtual void ResSuggest(WfDataSet dataset)
        {
        }

        public virtual void ResRegister(WfDataSet dataSet)
        {
        }

        public virtual void ResRegisterFastChannel(WfDataSet dataSet)
        {
        }

        public virtual void ResMsgPush(WfDataSet dataSet)
        {
        }
        public virtual void ResSend2FastChannel(WfDataSet dataSet)
        {
        }

        #endregion
    }
}
