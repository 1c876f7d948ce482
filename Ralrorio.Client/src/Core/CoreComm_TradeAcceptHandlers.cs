/*
 * Hands a stored WfDataSet to the matching callback of a caller-supplied object.
 * TradeAcceptHandlers targets ITradeAccept and CommonAcceptHandlers targets ICommonAccept, and in
 * each class every method calls the interface member of its own name with the instance's dataset.
 * Control goes in one step from the caller, through the handler, into the accept object, and the
 * handler returns, checks and stores nothing. The only state is dataset, which is read when a
 * method runs, so it has to be set on the instance before a handler is called. Each method takes a
 * single accept argument and returns void, so it can be bound as a one-argument delegate.
 */
using Ralrorio.Base.Core;
using Ralrorio.Base.Common;
using Ralrorio.Base.API;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm:AbstractComm
    {
        private sealed partial class TradeAcceptHandlers
        {
            /// <summary>
            /// MethodImplOptions.NoInlining stops the JIT from inlining this method into its
            /// callers, so it always runs as a separate call with its own stack frame. Every
            /// handler in both classes carries the same attribute, and a new handler added here
            /// would match the others by carrying it too.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResTodayFundSerial(ITradeAccept accept)
            {
                // dataset is read from this instance at the moment of the call and passed on as it
                // is, with no null check or validation here. A null accept makes the call throw
                // NullReferenceException before any callback code runs.
                accept.ResTodayFundSerial(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResTodayPositionSerial(ITradeAccept accept)
            {
                // Any exception thrown by the accept implementation goes straight up to whoever
                // invoked this handler, because none of these methods catches anything.
                accept.ResTodayPositionSerial(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResResetPwd(ITradeAccept accept)
            {
                // Because dataset is a member and not a parameter, one instance can serve several
                // calls in a row. With dataset set to d1, ResResetPwd(a) delivers d1 to
                // a.ResResetPwd. After dataset is set to d2, ResSendSms(a) delivers d2 to
                // a.ResSendSms.
                accept.ResResetPwd(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSendSms(ITradeAccept accept)
            {
                // In this class the handler name and the interface member it calls are identical
                // in every case. When ITradeAccept gains a member, a handler of the same name and
                // shape continues this pattern.
                accept.ResSendSms(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSubscribe(ITradeAccept accept)
            {
                // Nothing here inspects what dataset contains, so delivering data to the right
                // callback depends entirely on the caller picking the right handler. A dataset
                // meant for some other callback still reaches accept.ResSubscribe if this method
                // is the one invoked.
                accept.ResSubscribe(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQuerySubscribeInfo(ITradeAccept accept)
            {
                // ResQuerySubscribeInfo and ResQuerySubscribe are separate handlers that reach
                // separate interface members. They differ only in the member they call, and
                // merging them would leave one of the two callbacks without data.
                accept.ResQuerySubscribeInfo(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQuerySubscribe(ITradeAccept accept)
            {
                accept.ResQuerySubscribe(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQuerySubscribeDistribution(ITradeAccept accept)
            {
                // The handler itself returns nothing, so the accept object is the only place where
                // the outcome of processing dataset can be kept.
                accept.ResQuerySubscribeDistribution(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQuerySubscribeSuccess(ITradeAccept accept)
            {
                // Nothing here synchronizes access to dataset. If another thread assigns it while
                // this handler runs, which value reaches the callback depends on timing.
                accept.ResQuerySubscribeSuccess(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryLotteryDetail(ITradeAccept accept)
            {
                // The accept object is a parameter and is never stored. The same handler instance
                // can therefore feed one dataset to different ITradeAccept implementations, one
                // per call.
                accept.ResQueryLotteryDetail(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQuerySubscribeAvailable(ITradeAccept accept)
            {
                accept.ResQuerySubscribeAvailable(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResModifyClientInfo(ITradeAccept accept)
            {
                // ResModifyClientInfo and the ResModifyPassword handler below it use the same
                // one-line forwarding. Neither reassigns dataset, so after the call the member
                // still refers to the value that was passed.
                accept.ResModifyClientInfo(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResModifyPassword(ITradeAccept accept)
            {
                accept.ResModifyPassword(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryMainBank(ITradeAccept accept)
            {
                accept.ResQueryMainBank(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCashInApply(ITradeAccept accept)
            {
                // The cash handlers from here on (apply, cancel, and the current and historical
                // queries) add no amount checks or formatting. Every value the callback reads
                // comes from dataset exactly as the handler found it.
                accept.ResCashInApply(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCashOutApply(ITradeAccept accept)
            {
                accept.ResCashOutApply(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCashInOutCancel(ITradeAccept accept)
            {
                // The handlers impose no order between calls. Calling ResCashInOutCancel after
                // ResCashInApply on the same instance, without reassigning dataset, hands the same
                // dataset to both callbacks.
                accept.ResCashInOutCancel(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryClientCashInOut(ITradeAccept accept)
            {
                accept.ResQueryClientCashInOut(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryClientHisCashInOut(ITradeAccept accept)
            {
                // Each handler call stands alone, with no queue, flag or counter. Invoking the
                // same handler twice calls the interface member twice, each time with whatever
                // dataset holds at that moment.
                accept.ResQueryClientHisCashInOut(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryClientBroker(ITradeAccept accept)
            {
                accept.ResQueryClientBroker(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryUserInfo(ITradeAccept accept)
            {
                accept.ResQueryUserInfo(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryClientLevel(ITradeAccept accept)
            {
                // ResQueryClientLevel, ResQueryClientIntegral and ResQueryClientScoreUnfreeze read
                // no input besides dataset and accept. Their effects can differ only through what
                // the accept implementation does with that dataset.
                accept.ResQueryClientLevel(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryClientIntegral(ITradeAccept accept)
            {
                accept.ResQueryClientIntegral(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryClientScoreUnfreeze(ITradeAccept accept)
            {
                accept.ResQueryClientScoreUnfreeze(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCfItemQuery(ITradeAccept accept)
            {
                // The Cf-prefixed handlers down through ResCfRightWaySet each reach the
                // Cf-prefixed ITradeAccept member of the same name. Their forwarding is identical
                // to every other handler here.
                accept.ResCfItemQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCfSubscribe(ITradeAccept accept)
            {
                accept.ResCfSubscribe(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCfSubscribeQuery(ITradeAccept accept)
            {
                accept.ResCfSubscribeQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCfRightsAndInterestsQuery(ITradeAccept accept)
            {
                accept.ResCfRightsAndInterestsQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCfIntentTrade(ITradeAccept accept)
            {
                // ResCfIntentTrade, ResCfDealTrade and ResCfOrderCancelTrade call three separate
                // members but pass the same dataset member. The caller therefore has to load the
                // right data before choosing one of them.
                accept.ResCfIntentTrade(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCfDealTrade(ITradeAccept accept)
            {
                accept.ResCfDealTrade(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCfOrderCancelTrade(ITradeAccept accept)
            {
                accept.ResCfOrderCancelTrade(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCfSubrogation(ITradeAccept accept)
            {
                accept.ResCfSubrogation(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCfRightWaySet(ITradeAccept accept)
            {
                accept.ResCfRightWaySet(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResClientModifyPwd(ITradeAccept accept)
            {
                // ResClientModifyPwd reaches a different interface member from ResModifyPassword
                // above, even though both forward the same way. Choosing between them is left
                // entirely to the caller.
                accept.ResClientModifyPwd(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResClientCashIn(ITradeAccept accept)
            {
                // The ResClient cash handlers here form a second set, apart from ResCashInApply,
                // ResCashOutApply and ResQueryClientCashInOut earlier. Each set calls its own
                // interface members, so changing one set leaves the other untouched.
                accept.ResClientCashIn(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResClientCashOut(ITradeAccept accept)
            {
                accept.ResClientCashOut(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResClientBankSignInfo(ITradeAccept accept)
            {
                accept.ResClientBankSignInfo(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResClientCashInOutQuery(ITradeAccept accept)
            {
                accept.ResClientCashInOutQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResClientCashInOutHisQuery(ITradeAccept accept)
            {
                accept.ResClientCashInOutHisQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResTrusteeshipPlanQuery(ITradeAccept accept)
            {
                // The trusteeship handlers (plan query, submit, cancel and application query) keep
                // no record of earlier calls. Whatever order the caller invokes them in is the
                // order the accept object sees.
                accept.ResTrusteeshipPlanQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResTrusteeshipSubmit(ITradeAccept accept)
            {
                accept.ResTrusteeshipSubmit(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResTrusteeshipCancel(ITradeAccept accept)
            {
                accept.ResTrusteeshipCancel(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResTrusteeshipApplicationQuery(ITradeAccept accept)
            {
                accept.ResTrusteeshipApplicationQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResOriginalSaleRegistInfoQuery(ITradeAccept accept)
            {
                // The OriginalSale handlers and the ProductAdd handlers after them share the
                // single dataset member. If ResOriginalSalePay runs right after
                // ResOriginalSaleSubmit without dataset being reassigned, both callbacks receive
                // the same object.
                accept.ResOriginalSaleRegistInfoQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResOriginalSaleSubmit(ITradeAccept accept)
            {
                accept.ResOriginalSaleSubmit(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResOriginalSaleCancel(ITradeAccept accept)
            {
                accept.ResOriginalSaleCancel(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResOriginalSaleInfoQuery(ITradeAccept accept)
            {
                accept.ResOriginalSaleInfoQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResOriginalSalePay(ITradeAccept accept)
            {
                accept.ResOriginalSalePay(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResProductAddRegistInfoQuery(ITradeAccept accept)
            {
                accept.ResProductAddRegistInfoQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResProductAddDetailQuery(ITradeAccept accept)
            {
                accept.ResProductAddDetailQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResProductAddPay(ITradeAccept accept)
            {
                accept.ResProductAddPay(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResPositionDetail(ITradeAccept accept)
            {
                accept.ResPositionDetail(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResPickUpApply(ITradeAccept accept)
            {
                // ResPickUpApply and ResPickUpBatchApply differ only in the member they call.
                // Whatever separates them is decided in the accept implementation from dataset,
                // not here.
                accept.ResPickUpApply(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResPickUpBatchApply(ITradeAccept accept)
            {
                accept.ResPickUpBatchApply(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResPickUpApplyQuery(ITradeAccept accept)
            {
                accept.ResPickUpApplyQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResPickUpApplyCancel(ITradeAccept accept)
            {
                accept.ResPickUpApplyCancel(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResRationQuery(ITradeAccept accept)
            {
                accept.ResRationQuery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResRationBuy(ITradeAccept accept)
            {
                accept.ResRationBuy(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCurAccountChecking(ITradeAccept accept)
            {
                // ResCurAccountChecking and ResHisAccountChecking pass the identical dataset
                // member. The split between them exists only in which interface member gets
                // called.
                accept.ResCurAccountChecking(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResHisAccountChecking(ITradeAccept accept)
            {
                accept.ResHisAccountChecking(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryGoodsInfoNoStandard(ITradeAccept accept)
            {
                // The NoStandard handlers keep the suffix exactly as the interface member spells
                // it. Because each handler name mirrors its member name, a reader can find the
                // callback a handler reaches by name alone.
                accept.ResQueryGoodsInfoNoStandard(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResDeliveryNoStandard(ITradeAccept accept)
            {
                accept.ResDeliveryNoStandard(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryDeliveryNoStandard(ITradeAccept accept)
            {
                accept.ResQueryDeliveryNoStandard(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpCancelDeliveryApplyNoStandard(ITradeAccept accept)
            {
                accept.ResSpCancelDeliveryApplyNoStandard(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResPersonalHomepageCMBC(ITradeAccept accept)
            {
                // The CMBC-suffixed handlers form one block and the Ceb-suffixed ones further down
                // form another. Each reaches only the member with its own suffix, so
                // ResSignBankCMBC, ResSignBank and ResSignBankCeb are three independent paths into
                // ITradeAccept.
                accept.ResPersonalHomepageCMBC(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResOpenAccountCMBC(ITradeAccept accept)
            {
                accept.ResOpenAccountCMBC(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSignBankCMBC(ITradeAccept accept)
            {
                accept.ResSignBankCMBC(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResUnBindBankCMBC(ITradeAccept accept)
            {
                accept.ResUnBindBankCMBC(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResBindBankCMBC(ITradeAccept accept)
            {
                accept.ResBindBankCMBC(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCancelAccountCMBC(ITradeAccept accept)
            {
                accept.ResCancelAccountCMBC(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResModifyCashInfo(ITradeAccept accept)
            {
                accept.ResModifyCashInfo(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSignBank(ITradeAccept accept)
            {
                accept.ResSignBank(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResUnSignBank(ITradeAccept accept)
            {
                accept.ResUnSignBank(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSmsSend(ITradeAccept accept)
            {
                accept.ResSmsSend(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSupportBankList(ITradeAccept accept)
            {
                accept.ResSupportBankList(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResModifyBankChannel(ITradeAccept accept)
            {
                accept.ResModifyBankChannel(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResChangeBankAcctNo(ITradeAccept accept)
            {
                accept.ResChangeBankAcctNo(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResChangeCustomerInfo(ITradeAccept accept)
            {
                accept.ResChangeCustomerInfo(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResBankProvList(ITradeAccept accept)
            {
                // ResBankProvList, ResBankCityList and ResBankBranchList have Ex counterparts
                // below that call separate members. A caller chooses plain or Ex by method name,
                // since the handlers take no argument other than accept.
                accept.ResBankProvList(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResBankCityList(ITradeAccept accept)
            {
                accept.ResBankCityList(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResBankBranchList(ITradeAccept accept)
            {
                accept.ResBankBranchList(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSignBankCeb(ITradeAccept accept)
            {
                accept.ResSignBankCeb(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResUnSignBankCeb(ITradeAccept accept)
            {
                accept.ResUnSignBankCeb(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResChangeBankAcctNoCeb(ITradeAccept accept)
            {
                accept.ResChangeBankAcctNoCeb(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryBankBranchCeb(ITradeAccept accept)
            {
                accept.ResQueryBankBranchCeb(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryBankChannelDesc(ITradeAccept accept)
            {
                accept.ResQueryBankChannelDesc(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResBankProvListEx(ITradeAccept accept)
            {
                accept.ResBankProvListEx(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResBankCityListEx(ITradeAccept accept)
            {
                accept.ResBankCityListEx(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResBankBranchListEx(ITradeAccept accept)
            {
                accept.ResBankBranchListEx(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResEntrustPresetAdd(ITradeAccept accept)
            {
                // The EntrustPreset handlers (add, delete, list and send) are stateless relays
                // like the rest. None of them keeps a record of earlier calls, so anything built
                // up across calls lives on the accept side.
                accept.ResEntrustPresetAdd(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResEntrustPresetDel(ITradeAccept accept)
            {
                accept.ResEntrustPresetDel(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResEntrustPresetList(ITradeAccept accept)
            {
                accept.ResEntrustPresetList(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResEntrustPresetSend(ITradeAccept accept)
            {
                accept.ResEntrustPresetSend(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResData(ITradeAccept accept)
            {
                // ResData is the last TradeAcceptHandlers member and forwards to
                // ITradeAccept.ResData with the same dataset. It does not select among the other
                // handlers or fall back to them.
                accept.ResData(dataset);
            }
        }

        /// <summary>
        /// Mirrors TradeAcceptHandlers for ICommonAccept. It is a sealed, non-partial class whose
        /// only state is the dataset field declared just below.
        /// </summary>
        private sealed class CommonAcceptHandlers
        {
            /// <summary>
            /// Being public, the field can be assigned directly by any code holding the instance.
            /// The handlers only read it, so it keeps whatever value was last assigned across any
            /// number of handler calls.
            /// </summary>
            public WfDataSet dataset;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResLoad(ICommonAccept accept)
            {
                // With dataset set to d3, ResLoad(c) makes exactly one call, c.ResLoad(d3), and
                // has no other effect in this class.
                accept.ResLoad(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryShareInfo(ICommonAccept accept)
            {
                accept.ResQueryShareInfo(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSuggest(ICommonAccept accept)
            {
                // ResSuggest, like every handler in this class, never touches ITradeAccept. An
                // object that implements only ICommonAccept is enough for it.
                accept.ResSuggest(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResRegister(ICommonAccept accept)
            {
                accept.ResRegister(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResMsgPush(ICommonAccept accept)
            {
                // If ResMsgPush is invoked for several accept objects in turn, each one receives
                // the current dataset. That value stays the same between calls unless something
                // reassigns the field.
                accept.ResMsgPush(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResCommonData(ICommonAccept accept)
            {
                // ResCommonData is this class's plain-named handler and, like ResData in
                // TradeAcceptHandlers, calls only its own same-named member.
                accept.ResCommonData(dataset);
            }
        }
    }
}
