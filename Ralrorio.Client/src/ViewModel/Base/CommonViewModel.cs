/*
 * Serves as a base view model that hooks each instance into CoreComm's response routing. The
 * constructor gives the instance a fresh GUID string and registers it under that key as both an
 * ITradeAccept and an ICommonAccept receiver. Dispose runs the MvvmLight Cleanup and then removes
 * both registrations using the same key. Every response method below is an empty virtual hook, so
 * a subclass overrides only the responses it needs and ignores the rest. The three public
 * ProcessCallbackDelegate fields are plain delegate fields that are null until assigned, so
 * invoking one unassigned throws NullReferenceException.
 */
using System;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.ViewModel.Base
{
    // CommonViewModel 是基础的VM类，支持简易的交易接口回调和消息机制
    // 所涉及到的复杂VM类都会需要继承这个类
    public class CommonViewModel : ViewModelBase, ITradeAccept, ICommonAccept, IDisposable
    {
        #region 类全局定义
        /// <summary>
        /// Key under which this instance is registered and later unregistered. It is set once in
        /// the constructor and is readonly, so UnRegister removes exactly the entries Register
        /// added. Two instances of the same subclass get different GUID strings and therefore
        /// separate registrations.
        /// </summary>
        protected readonly string Identifier;
        // 定义委托传值类
        public delegate void ProcessCallbackDelegate(params string[] values);
        // 成功回调事件
        public ProcessCallbackDelegate OnProcessFinish;
        // 信息回调事件
        public ProcessCallbackDelegate OnProcessInfo;
        // 失败回调事件
        public ProcessCallbackDelegate OnProcessError;
        #endregion
        // 构造时自动注册接口的回调
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected CommonViewModel()
        {
            // The GUID must be assigned before Register runs, because both registrations use it as
            // their key; reversing these two lines would register under a null Identifier.
            Identifier = Guid.NewGuid().ToString();
            // This call runs in the base constructor, so the instance is handed to CoreComm before
            // any derived constructor body executes. Derived overrides of the Res methods cannot
            // rely on fields that the derived constructor sets.
            Register();
        }
        /// <summary>
        /// NoInlining, which every method in this class carries, stops the JIT from inlining the
        /// method, so it keeps its own stack frame. Register is private and non-virtual, so a
        /// subclass cannot change what the constructor registers; it can only add its own
        /// registrations.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Register()
        {
            // Registers this instance as the trade-response receiver under Identifier. The next
            // line registers the same object again as the common-response receiver, so one
            // instance answers through both interfaces.
            CoreComm.Instance().RegisterTradeAccept(Identifier, this);
            CoreComm.Instance().RegisterCommonAccept(Identifier, this);
        }
        /// <summary>
        /// Protected virtual, so a subclass that registers more handlers can extend teardown. An
        /// override should call this base version, otherwise both CoreComm entries for Identifier
        /// remain after Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void UnRegister()
        {
            // Removal is keyed only by Identifier, which is why the field must never change after
            // Register has used it.
            CoreComm.Instance().UnRegisterTradeAccept(Identifier);
            CoreComm.Instance().UnRegisterCommonAccept(Identifier);
        }
        // 释放时自动反注册
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Cleanup is MvvmLight ViewModelBase's teardown hook, which by default unregisters
            // this view model from its Messenger; a derived override of Cleanup also runs here. It
            // runs before the CoreComm entries are removed.
            Cleanup();
            // Dispose keeps no disposed flag, so a second call runs Cleanup again and repeats both
            // unregister calls with the same Identifier. There is no finalizer either, so an
            // instance that is never disposed stays registered with CoreComm.
            UnRegister();
        }

        #region 基础接口

        /// <summary>
        /// Empty hook for returning the view model to a starting state. A subclass overrides it to
        /// clear its own data; calling it on this base class does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Reset()
        {

        }
        /// <summary>
        /// Generic dataset receiver with no behavior here. The named Res methods below do not
        /// forward to it, so overriding ResData alone does not catch their datasets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResData(WfDataSet dataset) { }

        #endregion

        #region 内回报接口实现

        /// <summary>
        /// Each Res method from here down takes one WfDataSet and does nothing by default.
        /// Overriding one is all a subclass needs to react to that response. None of them checks
        /// the dataset for null, so an override that reads it must handle that case itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResUserLogin(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResBuyAvailable(WfDataSet dataset)
        {

        }
        /// <summary>
        /// ResOrderInsert and ResOrderAction are separate override points. A subclass that handles
        /// an order insert gets no effect on the action path unless it overrides both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResOrderInsert(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResOrderAction(WfDataSet dataset)
        {

        }
        /// <summary>
        /// The query hooks from here through ResQueryHisLuckyinfo each get their own dataset. There
        /// is no shared query handler, so a view showing several result lists overrides each
        /// relevant method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryPosition(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryCancelOrder(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryOrder(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryTrade(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryAsset(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryBank(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCashInOutInsert(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryCashInOut(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryHisCashInOut(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCashInOutAction(WfDataSet dataset)
        {

        }
        /// <summary>
        /// Historical hooks are separate from their current counterparts, for example ResQueryTrade
        /// and ResQueryHisTrade. A view that shows both current and historical trades must override
        /// both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryHisTrade(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryHisDelivery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryHisMatchinfo(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryHisLuckyinfo(WfDataSet dataset)
        {

        }
        /// <summary>
        /// ResPasswordAction, ResModifyPassword and ResClientModifyPwd further down are three
        /// distinct hooks. Overriding one leaves the other two as no-ops.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResPasswordAction(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryClientInfo(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResClientInfoAction(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryClientLevel(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryClientIntegral(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryClientScoreUnfreeze(WfDataSet dataset)
        {

        }
        /// <summary>
        /// The Sp-prefixed hooks form a set parallel to the unprefixed ones. For example,
        /// ResSpQueryOrder is a different override point from ResQueryOrder, so handling one does
        /// not cover the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpBuyAvailable(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpSellAvailable(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpFundsIn(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpFundsOut(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpOrderInsert(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpOrderWithdraw(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryCancelOrder(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryOrder(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryTrade(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryHisTrade(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryHisEntrust(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryHisDelivery(WfDataSet dataset)
        {

        }
        /// <summary>
        /// ResSpQueryAsset and ResSpQueryPosition sit beside ResQueryAsset and ResQueryPosition
        /// above. Each of the four needs its own override.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryAsset(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryPosition(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryHisAssetTransfer(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryAssetTransfer(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpOpenSearch(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryPositionSingleProduct(WfDataSet dataset)
        {

        }
        /// <summary>
        /// Apply, cancel and query for Sp delivery are split into three hooks here. An override of
        /// one sees only the datasets passed to that method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpDeliveryApply(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpCancelDeliveryApply(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpQueryDeliveryApply(WfDataSet dataset)
        {

        }
        /// <summary>
        /// The subscription hooks through ResQuerySubscribeAvailable are independent, including
        /// ResQueryLotteryDetail placed among them. None of them forwards to another.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSubscribe(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQuerySubscribe(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQuerySubscribeInfo(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQuerySubscribeDistribution(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQuerySubscribeSuccess(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryLotteryDetail(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQuerySubscribeAvailable(WfDataSet dataset)
        {

        }
        /// <summary>
        /// ResClientLogin is a different hook from ResUserLogin above. Login handling written in
        /// one override does not run for datasets passed to the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResClientLogin(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResModifyClientInfo(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResModifyPassword(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryMainBank(WfDataSet dataset)
        {

        }
        /// <summary>
        /// Cash-in apply, cash-out apply and cancel each have their own hook here. They are
        /// separate from ResCashInOutInsert and ResCashInOutAction above and from ResClientCashIn
        /// and ResClientCashOut below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCashInApply(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCashOutApply(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCashInOutCancel(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryClientCashInOut(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryClientHisCashInOut(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryClientBroker(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryUserInfo(WfDataSet dataset)
        {

        }
        /// <summary>
        /// The Today hooks cover settlement, fund serial and position serial as three separate
        /// datasets. A view combining them overrides all three.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResTodaySettle(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResTodayFundSerial(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResTodayPositionSerial(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResResetPwd(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSendSms(WfDataSet dataset)
        {

        }
        /// <summary>
        /// The Cf-prefixed hooks are another independent set. As with Sp, each request kind (query,
        /// subscribe, trade, cancel, setting) has its own method with no default handling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCfItemQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCfSubscribe(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCfSubscribeQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCfRightsAndInterestsQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCfIntentTrade(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCfDealTrade(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCfOrderCancelTrade(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCfSubrogation(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCfRightWaySet(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResClientModifyPwd(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResClientCashIn(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResClientCashOut(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResClientBankSignInfo(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResClientCashInOutQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResClientCashInOutHisQuery(WfDataSet dataset)
        {

        }
        /// <summary>
        /// The Trusteeship, OriginalSale and ProductAdd groups each split submit, cancel, query and
        /// pay into separate hooks where they exist. A dataset reaching an unoverridden one is
        /// dropped silently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResTrusteeshipPlanQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResTrusteeshipSubmit(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResTrusteeshipCancel(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResTrusteeshipApplicationQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResOriginalSaleRegistInfoQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResOriginalSaleSubmit(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResOriginalSaleCancel(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResOriginalSaleInfoQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResOriginalSalePay(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResProductAddRegistInfoQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResProductAddDetailQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResProductAddPay(WfDataSet dataset)
        {

        }
        /// <summary>
        /// ResCurAccountChecking and ResHisAccountChecking follow the same
        /// current-versus-historical split as the His query hooks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCurAccountChecking(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResHisAccountChecking(WfDataSet dataset)
        {

        }
        /// <summary>
        /// The NoStandard hooks are separate from the Sp delivery hooks. For example,
        /// ResSpCancelDeliveryApplyNoStandard and ResSpCancelDeliveryApply must be overridden
        /// individually.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryGoodsInfoNoStandard(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResDeliveryNoStandard(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryDeliveryNoStandard(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSpCancelDeliveryApplyNoStandard(WfDataSet dataset)
        {

        }
        /// <summary>
        /// The CMBC-suffixed hooks are distinct from the unsuffixed bank hooks further down.
        /// ResSignBankCMBC, ResSignBank and ResSignBankCeb are three separate override points for
        /// signing a bank.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResPersonalHomepageCMBC(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResOpenAccountCMBC(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSignBankCMBC(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResUnBindBankCMBC(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResBindBankCMBC(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCancelAccountCMBC(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResModifyCashInfo(WfDataSet dataset)
        {

        }
        /// <summary>
        /// ResRationQuery and ResRationBuy are separate, so a view that reloads after a buy does so
        /// from its ResRationBuy override.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResRationQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResRationBuy(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResPositionDetail(WfDataSet dataset)
        {

        }
        /// <summary>
        /// Single and batch pick-up applications have different hooks. Overriding ResPickUpApply
        /// does not handle datasets passed to ResPickUpBatchApply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResPickUpApply(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResPickUpBatchApply(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResPickUpApplyQuery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResPickUpApplyCancel(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryDelivery(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSignBank(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResUnSignBank(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSmsSend(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSupportBankList(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResModifyBankChannel(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResChangeBankAcctNo(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResChangeCustomerInfo(WfDataSet dataset)
        {

        }
        /// <summary>
        /// Each list hook has an Ex twin below, for example ResBankProvList and ResBankProvListEx.
        /// These are distinct methods, so a view must override whichever variant it receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResBankProvList(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResBankCityList(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResBankBranchList(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResBankProvListEx(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResBankCityListEx(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResBankBranchListEx(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryBankChannelDesc(WfDataSet dataset)
        {

        }
        /// <summary>
        /// The Ceb-suffixed hooks form one more bank-specific set, parallel to the plain and
        /// CMBC-suffixed ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryBankBranchCeb(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSignBankCeb(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResUnSignBankCeb(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResChangeBankAcctNoCeb(WfDataSet dataset)
        {

        }
        /// <summary>
        /// Entrust preset add, delete, list and send each have their own hook. A view that keeps a
        /// preset list current handles each response in its matching override.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResEntrustPresetAdd(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResEntrustPresetDel(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResEntrustPresetList(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResEntrustPresetSend(WfDataSet dataset)
        {

        }
        /// <summary>
        /// ResCommonData and ResLoad have no default behavior either. Despite the general-sounding
        /// names, they do not receive the datasets of the other hooks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResCommonData(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResLoad(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResQueryShareInfo(WfDataSet dataset)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSuggest(WfDataSet dataset)
        {

        }
        /// <summary>
        /// From here the parameter is spelled dataSet instead of dataset. An override can use
        /// either name, but a named argument at a call site must use the spelling declared on the
        /// static type it is called through.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResRegister(WfDataSet dataSet)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResRegisterFastChannel(WfDataSet dataSet)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResMsgPush(WfDataSet dataSet)
        {

        }
        /// <summary>
        /// If ITradeAccept or ICommonAccept gains a member, this class must implement it for the
        /// project to compile. An empty virtual body like the others leaves existing subclasses
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResSend2FastChannel(WfDataSet dataSet)
        {

        }

        #endregion
    }
}
