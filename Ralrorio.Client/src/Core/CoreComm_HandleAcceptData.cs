/*
 * Takes pointers to unmanaged response records and copies each into a managed WfDataSet. It logs
 * the record's DataTitle and routes it by its WParam command code to the matching response method
 * on the accept objects reached through TradeAcceptCallback or CommonAcceptCallback. Two
 * AbstractComm overrides split the work between trade codes and common codes. Both skip a zero
 * pointer and return true whether or not a handler ran. Unlisted trade codes still reach the
 * generic ResData method, while unlisted common codes are dropped without any callback.
 */
using System;
using Ralrorio.Base.Core;
using Ralrorio.Base.Common;
using System.Windows;
using Ralrorio.Base.Log;
using System.Runtime.InteropServices;
using Ralrorio.Base.API;
using Ralrorio.Base.Define;
using System.Net.NetworkInformation;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm : AbstractComm
    {
        /// <summary>
        /// Dispatches one trade-side response. The return value carries no status, because every
        /// path that does not throw ends at the same return true.
        /// </summary>
        public override bool HandleAcceptTradeData(IntPtr lParam)
        {
            // A zero pointer is skipped rather than dereferenced, so PtrToStructure is never
            // called on it. The method then returns true with nothing logged and no callback run.
            if (lParam != IntPtr.Zero)
            {
                // Marshal.PtrToStructure reads the memory at lParam using WfDataSet's marshalling
                // layout and builds a new managed instance from it. The pointer must address a
                // block laid out as WfDataSet, or the fields read back will be meaningless or the
                // call will fault. Every lambda below captures this one dataset variable.
                WfDataSet dataset = (WfDataSet)Marshal.PtrToStructure(lParam, typeof(WfDataSet));
                
                // Logs before any dispatch, so a record is logged even if its handler later
                // throws.
                Log4NetHelper.WriteInfo("End HandleAcceptTradeData : " + dataset.DataTitle);

                // WParam holds the command code. Each case compares it with a CMD member cast to
                // int, so the numeric values in CMD must match the codes the sender puts in
                // WParam. Each case hands TradeAcceptCallback a lambda that calls exactly one Res
                // method on whatever accept object it is given.
                switch (dataset.WParam)
                {
                    case (int)CMD.CMD_TRADE_TRUSTEESHIP_PLAN_QUERY_ACK:
                        // The explicit this prefix here has the same effect as the bare calls in
                        // the other cases.
                        this.TradeAcceptCallback(accept => accept.ResTrusteeshipPlanQuery(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_TRUSTEESHIP_SUBMIT_ACK:
                        TradeAcceptCallback(accept => accept.ResTrusteeshipSubmit(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_TRUSTEESHIP_CANCEL_ACK:
                        TradeAcceptCallback(accept => accept.ResTrusteeshipCancel(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_TRUSTEESHIP_APPLICATION_QUERY_ACK:
                        TradeAcceptCallback(accept => accept.ResTrusteeshipApplicationQuery(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_ORIGINAL_SALE_REGIST_INFO_QUERY_ACK:
                        TradeAcceptCallback(accept => accept.ResOriginalSaleRegistInfoQuery(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_ORIGINAL_SALE_SUBMIT_ACK:
                        TradeAcceptCallback(accept => accept.ResOriginalSaleSubmit(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_ORIGINAL_SALE_CANCEL_ACK:
                        TradeAcceptCallback(accept => accept.ResOriginalSaleCancel(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_ORIGINAL_SALE_INFO_QUERY_ACK:
                        TradeAcceptCallback(accept => accept.ResOriginalSaleInfoQuery(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_ORIGINAL_SALE_PAY_ACK:
                        TradeAcceptCallback(accept => accept.ResOriginalSalePay(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_PRODUCT_ADD_REGIST_INFO_QUERY_ACK:
                        TradeAcceptCallback(accept => accept.ResProductAddRegistInfoQuery(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_PRODUCT_ADD_DETAIL_QUERY_ACK:
                        TradeAcceptCallback(accept => accept.ResProductAddDetailQuery(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_PRODUCT_ADD_PAY_ACK:
                        TradeAcceptCallback(accept => accept.ResProductAddPay(dataset));
                        break;
                    // Each of the cases from here to ResCurAccountChecking and
                    // ResHisAccountChecking maps one acknowledgement code to the Res method of the
                    // same stem. Adding a new code means adding both the CMD member and a case
                    // here. Otherwise the record falls to ResData at the default branch.
                    case (int)CMD.CMD_TRADE_POSITION_DETAIL_ACK:
                        TradeAcceptCallback(accept => accept.ResPositionDetail(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_PICK_UP_APPLY_ACK:
                        TradeAcceptCallback(accept => accept.ResPickUpApply(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_PICK_UP_APPLY_QUERY_ACK:
                        TradeAcceptCallback(accept => accept.ResPickUpApplyQuery(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_PICK_UP_APPLY_CANCEL_ACK:
                        TradeAcceptCallback(accept => accept.ResPickUpApplyCancel(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_RATION_QUERY_ACK:
                        TradeAcceptCallback(accept => accept.ResRationQuery(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_RATION_BUY_ACK:
                        TradeAcceptCallback(accept => accept.ResRationBuy(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_CUR_ACCOUNT_CHECKING_ACK:
                        TradeAcceptCallback(accept => accept.ResCurAccountChecking(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_HIS_ACCOUNT_CHECKING_ACK:
                        TradeAcceptCallback(accept => accept.ResHisAccountChecking(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_QUERY_GOODS_INFO_NOSTANDARD_ACK:
                        TradeAcceptCallback(accept => accept.ResQueryGoodsInfoNoStandard(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_DELIVERY_NOSTANDARD_ACK:
                        TradeAcceptCallback(accept => accept.ResDeliveryNoStandard(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_QUERY_DELIVERY_NOSTANDARD_ACK:
                        TradeAcceptCallback(accept => accept.ResQueryDeliveryNoStandard(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_SPCANCEL_DELIVERYAPPLY_NOSTANDARD_ACK:
                        TradeAcceptCallback(accept => accept.ResSpCancelDeliveryApplyNoStandard(dataset));
                        break;
                    // The CMBC-suffixed codes map one-to-one to the CMBC-suffixed Res methods.
                    // They are kept apart from the unsuffixed ResSignBank and ResUnSignBank cases
                    // further down, which are separate codes with their own handlers.
                    case (int)CMD.CMD_TRADE_PERSONAL_HOMEPAGE_CMBC_ACK:
                        TradeAcceptCallback(accept => accept.ResPersonalHomepageCMBC(dataset));
                        break; 
                    case (int)CMD.CMD_TRADE_OPEN_ACCOUNT_CMBC_ACK:
                        TradeAcceptCallback(accept => accept.ResOpenAccountCMBC(dataset));
                        break; 
                    case (int)CMD.CMD_TRADE_SIGN_BANK_CMBC_ACK:
                        TradeAcceptCallback(accept => accept.ResSignBankCMBC(dataset));
                        break; 
                    case (int)CMD.CMD_TRADE_UNBIND_BANK_CMBC_ACK:
                        TradeAcceptCallback(accept => accept.ResUnBindBankCMBC(dataset));
                        break; 
                    case (int)CMD.CMD_TRADE_BIND_BANK_CMBC_ACK:
                        TradeAcceptCallback(accept => accept.ResBindBankCMBC(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_CANCEL_ACCOUNT_CMBC_ACK:
                        TradeAcceptCallback(accept => accept.ResCancelAccountCMBC(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_MODIFY_CASH_INFO_ACK:
                        TradeAcceptCallback(accept => accept.ResModifyCashInfo(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_SIGN_BANK_ACK:
                        TradeAcceptCallback(accept => accept.ResSignBank(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_UNSIGN_BANK_ACK:
                        TradeAcceptCallback(accept => accept.ResUnSignBank(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_SMS_SEND_ACK:
                        TradeAcceptCallback(accept => accept.ResSmsSend(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_SUPPORT_BANK_LIST_ACK:
                        TradeAcceptCallback(accept => accept.ResSupportBankList(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_MODIFY_BANK_CHANNEL_ACK:
                        TradeAcceptCallback(accept => accept.ResModifyBankChannel(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_CHANGE_BANK_ACCT_NO_ACK:
                        TradeAcceptCallback(accept => accept.ResChangeBankAcctNo(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_CHANGE_CUSTOMER_INFO_ACK:
                        TradeAcceptCallback(accept => accept.ResChangeCustomerInfo(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_BANK_PROV_LIST_ACK:
                        TradeAcceptCallback(accept => accept.ResBankProvList(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_BANK_CITY_LIST_ACK:
                        TradeAcceptCallback(accept => accept.ResBankCityList(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_BANK_BRANCH_LIST_ACK:
                        TradeAcceptCallback(accept => accept.ResBankBranchList(dataset));
                        break;
                    // As with the CMBC group, the Ceb-suffixed codes have their own handlers,
                    // distinct from ResSignBank, ResUnSignBank and ResChangeBankAcctNo above.
                    case (int)CMD.CMD_TRADE_SIGN_BANK_CEB_ACK:
                        TradeAcceptCallback(accept => accept.ResSignBankCeb(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_UNSIGN_BANK_CEB_ACK:
                        TradeAcceptCallback(accept => accept.ResUnSignBankCeb(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_CHANGE_BANK_ACCT_NO_CEB_ACK:
                        TradeAcceptCallback(accept => accept.ResChangeBankAcctNoCeb(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_QUERY_BANK_BRANCH_CEB_ACK:
                        TradeAcceptCallback(accept => accept.ResQueryBankBranchCeb(dataset));
                        break;
                    case (int)CMD.CMD_TRADE_QUERY_BANK_CHANNEL_DESC_ACK:
                        TradeAcceptCallback(accept => accept.ResQueryBankChannelDesc(dataset));
                        break;
                    // Any trade code with no case of its own is still delivered, through the
                    // catch-all ResData. Listeners therefore see every trade record, whether or
                    // not its code is listed here.
                    default:
                        TradeAcceptCallback(accept => accept.ResData(dataset));
                        break;
                }
            }

            // Returns true even when lParam was zero. Callers cannot use the result to tell
            // whether a record was handled.
            return true;
        }

        /// <summary>
        /// Dispatches one common-side response the same way as HandleAcceptTradeData, but through
        /// CommonAcceptCallback and a much shorter code list.
        /// </summary>
        public override bool HandleAcceptCommonData(IntPtr lParam)
        {
            // The zero-pointer guard matches the trade path: nothing is read, logged or
            // dispatched, and true is still returned.
            if (lParam != IntPtr.Zero)
            {
                // The same unmanaged-to-managed copy as the trade path. lParam must point at
                // memory laid out as WfDataSet.
                WfDataSet dataset = (WfDataSet)Marshal.PtrToStructure(lParam, typeof(WfDataSet));

                Log4NetHelper.WriteInfo("End HandleAcceptCommonData : " + dataset.DataTitle);

                // Six codes are routed here, each to a single common-side Res method.
                switch (dataset.WParam)
                {
                    case (int)CMD.CMD_COMM_LOAD_VERIFY_ACK:
                        CommonAcceptCallback(accept => accept.ResLoad(dataset));
                        break;
                    case (int)CMD.CMD_COMM_SHAREINFO_QUERY_ACK:
                        CommonAcceptCallback(accept => accept.ResQueryShareInfo(dataset));
                        break;
                    case (int)CMD.CMD_COMM_SUGGESTINFO_ACK:
                        CommonAcceptCallback(accept => accept.ResSuggest(dataset));
                        break;
                    case (int)CMD.CMD_COMM_ACCOUNT_REGIST_ACK:
                        CommonAcceptCallback(accept => accept.ResRegister(dataset));
                        break;
                    // The message-push acknowledgement goes to ResMsgPush, while the data-push
                    // acknowledgement on the next case goes to ResCommonData, not to a method
                    // named after the code.
                    case (int)CMD.CMD_COMM_MSG_PUSH_ACK:
                        CommonAcceptCallback(accept => accept.ResMsgPush(dataset));
                        break;
                    case (int)CMD.CMD_COMM_DATA_PUSH_ACK:
                        CommonAcceptCallback(accept => accept.ResCommonData(dataset));
                        break;
                    // Unlike the trade path, unrecognised common codes reach no callback at all.
                    // The only trace such a record leaves is the log line written above.
                    default:
                        break;
                }
            }

            // Always true, for the same reason as the trade path: the result does not reflect
            // whether a case matched.
            return true;
        }
    }
}
