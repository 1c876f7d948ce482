using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ralrorio.Base.API;
using Ralrorio.Base.Api;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm : AbstractComm
    {
        /// <summary>
        /// 交易应答的功能号 -> 转交该功能 Res* 处理的转发方法。功能号与请求所发的相同。
        /// </summary>
        private static readonly Dictionary<string, Func<TradeAcceptHandlers, Action<ITradeAccept>>> TradeForwarders =
            new Dictionary<string, Func<TradeAcceptHandlers, Action<ITradeAccept>>>
        {
            { FuncType.FUNC_QUERY_USER_LEVEL, h => h.ResQueryClientLevel },
            { FuncType.FUNC_QUERY_USER_SCORE, h => h.ResQueryClientIntegral },
            { FuncType.FUNC_QUERY_USER_SCORE_UNLOCK, h => h.ResQueryClientScoreUnfreeze },
            { FuncType.FUNC_GET_USER_INFO, h => h.ResQueryUserInfo },
            { FuncType.FUNC_SP_QUERY_ASSET, h => h.ResSpQueryAsset },
            { FuncType.FUNC_SP_QUERY_POSITION, h => h.ResSpQueryPosition },
            { FuncType.FUNC_SP_FUNDS_TRANSFER, h => h.ResSpFundsIn },
            { FuncType.FUNC_SP_FUNDS_TRANSFER_OUT, h => h.ResSpFundsOut },
            { FuncType.FUNC_SP_QUERY_ASSET_TRANSFER, h => h.ResSpQueryAssetTransfer },
            { FuncType.FUNC_SP_QUERY_HIS_ASSET_TRANSFER, h => h.ResSpQueryHisAssetTransfer },
            { FuncType.FUNC_SP_BUY_AVAILABLE, h => h.ResSpBuyAvailable },
            { FuncType.FUNC_SP_SELL_AVAILABLE, h => h.ResSpSellAvailable },
            { FuncType.FUNC_SP_QUERY_ORDER, h => h.ResSpQueryOrder },
            { FuncType.FUNC_SP_QUERY_TRADE, h => h.ResSpQueryTrade },
            { FuncType.FUNC_SP_QUERY_HIS_TRADE, h => h.ResSpQueryHisTrade },
            { FuncType.FUNC_SP_QUERY_HIS_ENTRUST, h => h.ResSpQueryHisEntrust },
            { FuncType.FUNC_SP_QUERY_CANCEL_ORDER, h => h.ResSpQueryCancelOrder },
            { FuncType.FUNC_SP_ORDER_WITHDRAW, h => h.ResSpOrderWithdraw },
            { "740A", h => h.ResSpOrderInsert },
            { "7416", h => h.ResQueryDelivery },
            { "7432", h => h.ResSpQueryHisDelivery },
            { "743E", h => h.ResSpOpenSearch },
            { "744C", h => h.ResSpQueryPositionSingleProduct },
            { "7458", h => h.ResSpDeliveryApply },
            { "746E", h => h.ResSpCancelDeliveryApply },
            { "747E", h => h.ResSpQueryDeliveryApply },
            { "748E", h => h.ResSubscribe },
            { "749A", h => h.ResQuerySubscribe },
            { "74A6", h => h.ResQuerySubscribeInfo },
            { "74B2", h => h.ResQuerySubscribeDistribution },
            { "74BE", h => h.ResQuerySubscribeSuccess },
            { "74CA", h => h.ResQueryLotteryDetail },
            { "74D6", h => h.ResQuerySubscribeAvailable },
            { "74FA", h => h.ResModifyClientInfo },
            { "7506", h => h.ResModifyPassword },
            { "751E", h => h.ResQueryMainBank },
            { "751A", h => h.ResCashInApply },
            { "752A", h => h.ResCashOutApply },
            { "7536", h => h.ResCashInOutCancel },
            { "7542", h => h.ResQueryClientCashInOut },
            { "754E", h => h.ResQueryClientHisCashInOut },
            { "755E", h => h.ResQueryClientBroker },
            { "756C", h => h.ResClientModifyPwd },
            { "75B8", h => h.ResClientCashIn },
            { "75BA", h => h.ResClientCashOut },
            { "75BC", h => h.ResClientBankSignInfo },
            { "75D4", h => h.ResClientCashInOutQuery },
            { "75DC", h => h.ResClientCashInOutHisQuery },
            { "7600", h => h.ResTrusteeshipPlanQuery },
            { TradeFuncNo.CfItemQuery, h => h.ResCfItemQuery },
            { TradeFuncNo.CfSubscribe, h => h.ResCfSubscribe },
            { TradeFuncNo.CfSubscribeQuery, h => h.ResCfSubscribeQuery },
            { TradeFuncNo.CfRightsAndInterestsQuery, h => h.ResCfRightsAndInterestsQuery },
            { TradeFuncNo.CfIntentTrade, h => h.ResCfIntentTrade },
            { TradeFuncNo.CfDealTrade, h => h.ResCfDealTrade },
            { TradeFuncNo.CfOrderCancelTrade, h => h.ResCfOrderCancelTrade },
            { TradeFuncNo.CfSubrogation, h => h.ResCfSubrogation },
            { TradeFuncNo.CfRightWaySet, h => h.ResCfRightWaySet },
            { TradeFuncNo.PersonalHomepageCMBC, h => h.ResPersonalHomepageCMBC },
            { TradeFuncNo.OpenAccountCMBC, h => h.ResOpenAccountCMBC },
            { TradeFuncNo.SignBankCMBC, h => h.ResSignBankCMBC },
            { TradeFuncNo.UnBindBankCMBC, h => h.ResUnBindBankCMBC },
            { TradeFuncNo.BindBankCMBC, h => h.ResBindBankCMBC },
            { TradeFuncNo.CancelAccountCMBC, h => h.ResCancelAccountCMBC },
            { TradeFuncNo.ModifyCashInfo, h => h.ResModifyCashInfo },
            { TradeFuncNo.SupportBankList, h => h.ResSupportBankList },
            { SpCommMap("短信发送"), h => h.ResSmsSend },
            { SpCommMap("银行签约"), h => h.ResSignBank },
            { SpCommMap("解除签约"), h => h.ResUnSignBank },
            { SpCommMap("修改客户银行"), h => h.ResModifyBankChannel },
            { SpCommMap("银行签约变更"), h => h.ResChangeBankAcctNo },
            { SpCommMap("修改客户资料"), h => h.ResChangeCustomerInfo },
            { SpCommMap("查询省代码"), h => h.ResBankProvList },
            { SpCommMap("查询省代码EX"), h => h.ResBankProvListEx },
            { SpCommMap("查询市代码"), h => h.ResBankCityList },
            { SpCommMap("查询市代码EX"), h => h.ResBankCityListEx },
            { SpCommMap("查询支行代码"), h => h.ResBankBranchList },
            { SpCommMap("查询支行代码EX"), h => h.ResBankBranchListEx },
            { SpCommMap("光大银行签约"), h => h.ResSignBankCeb },
            { SpCommMap("光大解除签约"), h => h.ResUnSignBankCeb },
            { SpCommMap("光大签约变更"), h => h.ResChangeBankAcctNoCeb },
            { SpCommMap("光大查询支行代码"), h => h.ResQueryBankBranchCeb },
            { SpCommMap("预设报单"), h => h.ResEntrustPresetAdd },
            { SpCommMap("预设报单号删除"), h => h.ResEntrustPresetDel },
            { SpCommMap("预设报单号查询"), h => h.ResEntrustPresetList },
            { SpCommMap("预设报单号发送"), h => h.ResEntrustPresetSend },
            { TradeProtocol.TRUSTEESHIP_SUBMIT, h => h.ResTrusteeshipSubmit },
            { TradeProtocol.TRUSTEESHIP_CANCEL, h => h.ResTrusteeshipCancel },
            { TradeProtocol.TRUSTEESHIP_APPLICATIONQUERY, h => h.ResTrusteeshipApplicationQuery },
            { TradeProtocol.TODAY_SETTLE, h => h.ResTodaySettle },
            { TradeProtocol.TODAY_FUND_SERIAL, h => h.ResTodayFundSerial },
            { TradeProtocol.TODAY_POSITION_SERIAL, h => h.ResTodayPositionSerial },
            { TradeProtocol.ORIGINAL_SALE_REGIST_INFO_QUERY, h => h.ResOriginalSaleRegistInfoQuery },
            { TradeProtocol.ORIGINAL_SALE_SUBMIT, h => h.ResOriginalSaleSubmit },
            { TradeProtocol.ORIGINAL_SALE_CANCEL, h => h.ResOriginalSaleCancel },
            { TradeProtocol.ORIGINAL_SALE_INFO_QUERY, h => h.ResOriginalSaleInfoQuery },
            { TradeProtocol.ORIGINAL_SALE_PAY, h => h.ResOriginalSalePay },
            { TradeProtocol.PRODUCT_ADD_REGIST_INFO_QUERY, h => h.ResProductAddRegistInfoQuery },
            { TradeProtocol.PRODUCT_ADD_DETAIL_QUERY, h => h.ResProductAddDetailQuery },
            { TradeProtocol.PRODUCT_ADD_DIRECTLY_PAY, h => h.ResProductAddPay },
            { TradeProtocol.RESET_PWD, h => h.ResResetPwd },
            { TradeProtocol.SMS_SENDSMS, h => h.ResSendSms },
            { TradeProtocol.POSITION_DETAIL, h => h.ResPositionDetail },
            { TradeProtocol.SPE_CUST_TAKE_NOSTANDARD, h => h.ResPickUpApply },
            { TradeProtocol.SPE_CUST_TAKE_BATCH_NOSTANDARD, h => h.ResPickUpBatchApply },
            { TradeProtocol.SPE_QUERY_TAKE_APPLY_NOSTANDARD, h => h.ResPickUpApplyQuery },
            { TradeProtocol.SPE_CANCEL_TAKE_APPLY_NOSTANDARD, h => h.ResPickUpApplyCancel },
            { TradeProtocol.RATION_QUERY, h => h.ResRationQuery },
            { TradeProtocol.RATION_BUY, h => h.ResRationBuy },
            { TradeProtocol.CUR_ACCOUNT_CHECKING, h => h.ResCurAccountChecking },
            { TradeProtocol.HIS_ACCOUNT_CHECKING, h => h.ResHisAccountChecking },
            { TradeProtocol.QUERY_GOODS_INFO_NOSTANDARD, h => h.ResQueryGoodsInfoNoStandard },
            { TradeProtocol.DELIVERY_NO_STANDARD, h => h.ResDeliveryNoStandard },
            { TradeProtocol.QUERY_DELIVERY_NO_STANDARD, h => h.ResQueryDeliveryNoStandard },
            { TradeProtocol.SP_CANCEL_DELIVERY_APPLY_NOSTANDARD, h => h.ResSpCancelDeliveryApplyNoStandard },
            { TradeProtocol.QUERY_BANK_CHANNEL_DESC, h => h.ResQueryBankChannelDesc },
        };

        /// <summary>
        /// 有 Res* 处理的功能，把应答交给每个接收方的这个处理，返回 true；其余返回 false。
        /// 登录前建的接收方登记在空账户下，登录后也同样收到应答。
        /// </summary>
        private bool ForwardTradeResponse(WfDataSet dataset, ConcurrentDictionary<string, ITradeAccept> dictionary)
        {
            Func<TradeAcceptHandlers, Action<ITradeAccept>> forwarder;
            if (!TradeForwarders.TryGetValue(dataset.FuncNo, out forwarder))
            {
                return false;
            }
            var accepts = (dictionary?.Values ?? Enumerable.Empty<ITradeAccept>()).Union(GetDictionary("", false)?.Values ?? Enumerable.Empty<ITradeAccept>());
            accepts.ToList().ForEach(forwarder(new TradeAcceptHandlers { dataset = dataset }));
            return true;
        }

        private sealed partial class TradeAcceptHandlers
        {
            /// <summary>
            /// 要转交的应答，与 CommonAcceptHandlers.dataset 相同
            /// </summary>
            public WfDataSet dataset;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryAsset(ITradeAccept accept)
            {
                accept.ResSpQueryAsset(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryPosition(ITradeAccept accept)
            {
                accept.ResSpQueryPosition(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpFundsIn(ITradeAccept accept)
            {
                accept.ResSpFundsIn(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpFundsOut(ITradeAccept accept)
            {
                accept.ResSpFundsOut(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryAssetTransfer(ITradeAccept accept)
            {
                accept.ResSpQueryAssetTransfer(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryHisAssetTransfer(ITradeAccept accept)
            {
                accept.ResSpQueryHisAssetTransfer(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpBuyAvailable(ITradeAccept accept)
            {
                accept.ResSpBuyAvailable(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpSellAvailable(ITradeAccept accept)
            {
                accept.ResSpSellAvailable(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryOrder(ITradeAccept accept)
            {
                accept.ResSpQueryOrder(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryTrade(ITradeAccept accept)
            {
                accept.ResSpQueryTrade(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryHisTrade(ITradeAccept accept)
            {
                accept.ResSpQueryHisTrade(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryHisEntrust(ITradeAccept accept)
            {
                accept.ResSpQueryHisEntrust(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryCancelOrder(ITradeAccept accept)
            {
                accept.ResSpQueryCancelOrder(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpOrderWithdraw(ITradeAccept accept)
            {
                accept.ResSpOrderWithdraw(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpOrderInsert(ITradeAccept accept)
            {
                accept.ResSpOrderInsert(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResQueryDelivery(ITradeAccept accept)
            {
                accept.ResQueryDelivery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryHisDelivery(ITradeAccept accept)
            {
                accept.ResSpQueryHisDelivery(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpOpenSearch(ITradeAccept accept)
            {
                accept.ResSpOpenSearch(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryPositionSingleProduct(ITradeAccept accept)
            {
                accept.ResSpQueryPositionSingleProduct(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpDeliveryApply(ITradeAccept accept)
            {
                accept.ResSpDeliveryApply(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpCancelDeliveryApply(ITradeAccept accept)
            {
                accept.ResSpCancelDeliveryApply(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResSpQueryDeliveryApply(ITradeAccept accept)
            {
                accept.ResSpQueryDeliveryApply(dataset);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ResTodaySettle(ITradeAccept accept)
            {
                accept.ResTodaySettle(dataset);
            }
        }
    }
}
