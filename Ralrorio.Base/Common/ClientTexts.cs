/*
 * Small static classes of UI texts, colors and protocol values used across the client. Some
 * constants alias CoreResource or OriginalSaleProtocol values, so their text follows those
 * sources. Const values are compiled into callers, so changing one needs the callers rebuilt.
 * GU.AppType and CU.AppType are instead static readonly fields set during type initialization.
 */
using Ralrorio.Base.Api;
using Ralrorio.Base.Core;

namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 应用类型：现货版
    /// </summary>
    public static class GU
    {
        /// <summary>
        /// Filled from OptionUtil at run time, so it cannot serve as a switch case label or another
        /// const's initializer.
        /// </summary>
        public static readonly string AppType = OptionUtil.AppTypeLegend.BusinessLogicBase();

        public const string AppTitle = "Qkt客户端";
    }

    /// <summary>
    /// 应用类型：资金版
    /// </summary>
    public static class CU
    {
        public static readonly string AppType = OptionUtil.AppTypeLegend.Option1();
    }

    /// <summary>
    /// 交收、提货等界面的标题（键即文本）
    /// </summary>
    public static class StringResKey
    {
        /// <summary>
        /// Hint and ParaError copy CoreResource.Tip and CoreResource.ERROR_INFO, so editing those
        /// definitions changes these too.
        /// </summary>
        public const string Hint = CoreResource.Tip;
        public const string ParaError = CoreResource.ERROR_INFO;
    }

    /// <summary>
    /// 提货界面的标题（键即文本）
    /// </summary>
    public static class ResID
    {
        public const string E_ERROR = CoreResource.ERROR_INFO;
        /// <summary>
        /// I_SUCCESSFUL is a literal, while E_ERROR aliases CoreResource.ERROR_INFO.
        /// </summary>
        public const string I_SUCCESSFUL = "成功";
    }

    /// <summary>
    /// 委托属性的显示名（键即文本）
    /// </summary>
    public static class CommonLanguageKeys
    {
        public const string LIMITED = "限价委托";
        public const string MARKETINSTANT = "市价即时成交剩余撤销";
        public const string MARKETREVOKE = "市价全额成交或撤销";
    }

    /// <summary>
    /// 委托的方向
    /// </summary>
    public static class RalrorioMessageResource
    {
        /// <summary>
        /// A const of the BuyOrSell enum rather than a string; it equals BuyOrSell.Buy, so
        /// comparing a direction with it works like comparing with Buy.
        /// </summary>
        public const BuyOrSell 买入委托 = BuyOrSell.Buy;
    }

    /// <summary>
    /// 下单确认框的标题（键即文本）
    /// </summary>
    public static class CoreMessageName
    {
        public const string ORDER_CONFIRM = "委托确认";
    }

    /// <summary>
    /// 预埋卖出的委托属性：限价
    /// </summary>
    public static class DataUtils
    {
        /// <summary>
        /// The limit order property, encoded as the string "0".
        /// </summary>
        public const string SELECT_LIMIT = "0";
    }

    /// <summary>
    /// 预埋卖出视图模型发给视图的通知：取到可卖数量后 Focus，委托结束后 Close
    /// </summary>
    public static class MessageHelper
    {
        /// <summary>
        /// Constant names differ from their values: MsgInsertOrder carries "Focus" and MsgClear
        /// carries "Close", so the value is what actually travels with a message.
        /// </summary>
        public const string MsgInsertOrder = "Focus";
        public const string MsgClear = "Close";
        public const string MsgRefreshParams = "RefreshParams";
    }

    /// <summary>
    /// 发售申请中可缴款与可撤单的状态，与应答中申购状态的取值相同
    /// </summary>
    public static class CommResources
    {
        /// <summary>已配号，待缴款</summary>
        public const string Global_OriginalSaleApplyStatus_InitiationPriced = OriginalSaleProtocol.PROT_VALUE_KX_SGZT_DAIJIAOKUAN;

        /// <summary>已申报，待申购</summary>
        public const string Global_OriginalSaleApplyStatus_Submit = OriginalSaleProtocol.PROT_VALUE_KX_SGZT_DAISHENGOU;
    }

    /// <summary>
    /// 分级基金意向交易的提示文字
    /// </summary>
    public static class Lang
    {
        /// <summary>
        /// CfWarning1 and CfWarning7 open the buy and sell intent-trade questions, each ending in a
        /// space.
        /// </summary>
        public const string CfWarning1 = "您确定要意向买入 ";
        public const string CfWarning7 = "您确定要意向卖出 ";
        public const string SpWarning2 = " ";
        /// <summary>
        /// Several pairs hold identical text: CfWarning3 and SpWarning4, CfWarning4 and SpWarning5,
        /// and CfWarning6 and CfWarning8. The quantity, price and closing pieces each start with a
        /// newline.
        /// </summary>
        public const string CfWarning3 = "\n委托数量 ";
        public const string SpWarning4 = "\n委托数量 ";
        public const string CfWarning4 = "\n委托价格 ";
        public const string SpWarning5 = "\n委托价格 ";
        public const string CfWarning5 = "\n吗？";
        public const string CfWarning6 = "委托交易";
        public const string CfWarning8 = "委托交易";
        public const string SpMsg17 = "意向交易成功";
        public const string Modify = "温馨提示";
    }

    /// <summary>
    /// 提货申请的状态文字与颜色
    /// </summary>
    public static class ClientResource
    {
        public const string UnConfirmResource = "未确认";
        public const string SubWaitAuditResource = "待审核";
        public const string SubAuditPassResource = "审核通过";
        public const string ConfirmPendingResource = "待确认";
        public const string ApplyCancelResource = "已撤销";
        public const string PaymentPendResource = "待付款";
        public const string ConfirmResource = "确认";
        public const string PaymentResource = "付款";
        /// <summary>
        /// Colors are #AARRGGBB strings, both with fully opaque alpha FF.
        /// </summary>
        public const string CancelOperationColor = "#FF313131";
        public const string AcptOperationColor = "#FF0C6CDC";
    }

    /// <summary>
    /// 交收界面的文字与颜色
    /// </summary>
    public static class CommonText
    {
        /// <summary>分页从头查询时的位置串</summary>
        public const string DEFAULT_POSITION_STR = "0";
        /// <summary>
        /// These are the More button's labels: the plain text, and the text that says a query is
        /// running.
        /// </summary>
        public const string MORE_BTN_NORMAL_TEXT = "更多";
        public const string MORE_BTN_ENABLE_TEXT = "正在查询...";
        /// <summary>
        /// State colors in #AARRGGBB form, all fully opaque.
        /// </summary>
        public const string COMMON_STATE_GRID_TEXT = "#FF4CB050";
        public const string NONE_STATE_GRID_TEXT = "#FF999999";
        public const string FROZEN_STATE_GRID_TEXT = "#FFFF0000";
        public const string COMMON_MODE_DELIVERY_OFFLINE_STATE_TEXT = "已收市";
        public const string COMMON_MODE_APPLYING_MODE_STATE_TEXT = "申请中";
        public const string COMMON_MODE_APPLYING_CANCEL_MODE_STATE_TEXT = "申请已取消";
        public const string COMMON_DELIVERY_ORDER_TEXT = "申请成功";
        public const string COMMON_MODE_CANCELED_MODE_STATE_TEXT = "已取消";
        public const string COMMON_DELIVERY_PROCESSING_MODE_STATE_TEXT = "交割处理中";
        /// <summary>
        /// The VALID_ constants alias the COMMON_ ones, so editing a COMMON_ text changes both.
        /// </summary>
        public const string VALID_DELIVERY_OFFLINE_STATE_TEXT = COMMON_MODE_DELIVERY_OFFLINE_STATE_TEXT;
        public const string VALID_APPLYING_STATE_TEXT = COMMON_MODE_APPLYING_MODE_STATE_TEXT;
        public const string VALID_APPLYING_CANCEL_STATE_TEXT = COMMON_MODE_APPLYING_CANCEL_MODE_STATE_TEXT;
        public const string VALID_DELIVERY_ORDER_TEXT = COMMON_DELIVERY_ORDER_TEXT;
        public const string VALID_DELIVERY_PROCESSING_STATE_TEXT = COMMON_DELIVERY_PROCESSING_MODE_STATE_TEXT;
    }

    /// <summary>
    /// 交收界面的操作文字
    /// </summary>
    public static class ApplyDeliveryText
    {
        public const string APPLY_TEXT = "申请交割";
        public const string CANCEL_APPLY_TEXT = "撤销申请";
    }

    /// <summary>
    /// 交收确认框的标题
    /// </summary>
    public static class ValidateCaptionText
    {
        /// <summary>
        /// Both captions hold the same text, so the delivery and cancel confirmations share one
        /// title.
        /// </summary>
        public const string DELIVERY_CAPTION_TEXT = "确认操作";
        public const string CANCEL_CAPTION_TEXT = "确认操作";
    }

    /// <summary>
    /// 交收确认框与结果的文字
    /// </summary>
    public static class ValidateContentText
    {
        public const string CONFIRM_DELIVERY_APPLY_TEXT = "确认交割申请?";
        public const string CANCEL_DELIVERY_APPLY_TEXT = "确认撤销交割申请?";
        public const string APPLY_DELIVERY_SUCCESS_TEXT = "交割申请已成功提交!";
        public const string CANCEL_DELIVERY_APPLY_SUCCESS_TEXT = "交割申请已成功撤销!";
    }
}
