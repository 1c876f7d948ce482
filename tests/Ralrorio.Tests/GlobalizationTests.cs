/*
 * Guards the localized text lookup: the generated Strings class must read the embedded resource
 * under the expected base name, and every key the client looks up must resolve to a text.
 */
using System.Resources;
using Ralrorio.Base.Core;
using Xunit;

namespace Ralrorio.Tests
{
    public class GlobalizationTests
    {
        [Fact]
        public void StringsUseTheEmbeddedResourceOfTheGlobalizationAssembly()
        {
            // ResourceManager finds the embedded .resources file by its manifest name, so if
            // BaseName stops matching that name, no resource set is found and every lookup fails
            // at run time.
            ResourceManager manager = Ralrorio.Globalization.Strings.ResourceManager;
            Assert.Equal("Ralrorio.Globalization.Strings", manager.BaseName);
        }

        /// <summary>
        /// 客户端交给 GetString、GetStringBrokerInSetting 或 FXMessageManager.Show 的键都有文本（100061/100063 是众筹意向交易的关闭消息，不显示，不在其中）
        /// </summary>
        [Fact]
        public void EveryKeyTheClientLooksUpHasAText()
        {
            // The keys are one string split on single spaces, so each added key needs exactly one
            // space on either side to stay a separate entry.
            var keys = ("100152 100153 100154 100158 100159 200000 ALL_TRANSACTION_OR_CANCEL AmountCannotBeNull CancelOrder CancelOrderMsg " +
                "CannelAllText CannelPartText CannelPending CannelReport CAPTION_CONFIRM CashAmountWrong CashErrorPwd CashNoBindYet CashOutConfirm " +
                "CashOutSuc CashSelBank CashSignSuc CodeCannotBeNull COM_MANAGESUCCESS COM_PROMPT Common_Message_Title CONDITION_DOWN CONDITION_PRICE " +
                "CONDITION_UP CONFIRM_ORDER CoreResource_Warning DealAllText DealPartText Err_Msg error Error ERROR HINT HK_TXT " +
                "IMMEDIATE_TRANSACTION_OR_CANCEL InvalidText Lable_Error LIMIT_ORDER MessageBoxCaption msg_order_price_exceed_limit_tip " +
                "msg_order_price_zero_tip msg_order_quantity_zero_tip msg_trading_date_not_right MsgBoxTitle ORDER_INSERT_SUCCESS PendingText " +
                "pre_fixedprice pre_secprior pre_takesellbuy Prompt pub_error pub_pleaseconfirm pub_tip ReportPending ReportText " +
                "ResAppName_Title_Warning RizheError RMB_TXT RSPINFO_TIP1 RSPINFO_TIP2_1 RSPINFO_TIP3 Sell_Value1 Sell_Value2 Sell_Value3 ShiJiaZJ " +
                "SRV_CONFIRM_QUERY StrInformation STRING_BUY STRING_EXPANSION STRING_ORDER_TYPE_BUY STRING_ORDER_TYPE_CANCEL STRING_ORDER_TYPE_SELL " +
                "StrSelectTradeType StrShiJiaJD StrXianJia SYS_WARN T_Warnning Title_Warn_Format TxtBuy TxtSale UCXceedMessageBoxCaptionWarning " +
                "UI_BiS UI_MaiC USD_TXT WF_TFE1183 ZQSell_Submit ZQSell_Title").Split(' ');
            // A result equal to the key itself is treated as a key with no text, so a key whose
            // text happened to equal the key would also fail here.
            Assert.DoesNotContain(keys, key => CoreResource.GetString(key) == key);
        }
    }
}
