/*
 * Builds outgoing trade requests. Each public method puts its arguments into a string-keyed
 * dictionary under fixed keys, then passes that dictionary, a request code and the caller's
 * senderId to SendTradeRequest. Most methods build a new dictionary; ReqModifyClientInfo passes on
 * the caller's own dictionary. The class keeps no state of its own here, and its only shared input
 * is the current-user map read from the CoreCache singleton, from which several methods copy the
 * value at key 3E8. Methods that check that key first send nothing when it is absent, so the user
 * map must be filled before they are called. Optional arguments are either sent as given, even
 * when empty, or left out when null or empty, depending on the method.
 */
namespace Ralrorio.Client.Core
{
    using System.Collections.Generic;
    using System.Globalization;
    using Ralrorio.Base.Core;
    using System.Runtime.CompilerServices;

    public partial class CoreComm : AbstractComm
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSpOrderInsert(string stockCode, double entrustPrice, int entrustAmount, string entrustBs, string entrustProp = "0", string senderId = "")
        {
            // The key is checked before it is read, so a missing entry means the order is silently
            // skipped rather than raising a lookup error, and the caller gets no sign that nothing
            // was sent.
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("3E8"))
            {
                // Price and amount are sent as invariant-culture text, so 12.5 and 300 become
                // "12.5" and "300" on every locale, where a culture with a comma separator would
                // otherwise give "12,5". The 6F32 entry is the fixed string "all", the same
                // constant that several methods below add.
                Dictionary<string, object> map = new Dictionary<string, object>
                {
                    { "3E8", CoreCache.Instance().CurrentUserInfo["3E8"] },
                    { "6F32", "all" },
                    { "5374", stockCode },
                    { "5F98", entrustPrice.ToString(CultureInfo.InvariantCulture) },
                    { "603A", entrustAmount.ToString(CultureInfo.InvariantCulture) },
                    { "5FAE", entrustBs },
                    { "5F5E", entrustProp }
                };
                // senderId is passed through unchanged; with its default it is the empty string.
                this.SendTradeRequest(map, "740A", senderId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryDelivery(string senderId = "")
        {
            // An empty map is still passed rather than null, so the request code alone selects the
            // query.
            Dictionary<string, object> map = new Dictionary<string, object>();
            this.SendTradeRequest(map, "7416", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSpQueryHisDelivery(string startDate, string endDate, string senderId = "")
        {
            // Start and end dates are forwarded as given, with no parsing or ordering check; the
            // same keys 702C and 7046 carry the date range in the cash-in/out history queries
            // further down.
            Dictionary<string, object> map = new Dictionary<string, object>
            {
                { "702C", startDate },
                { "7046", endDate }
            };
            this.SendTradeRequest(map, "7432", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSpOpenSearch(string senderId = "")
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            this.SendTradeRequest(map, "743E", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSpQueryPositionSingleProduct(string positionStr, int limit, string stockCode = "", string productCode = "", string productName = "", string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            // positionStr is only checked for null, so an empty string is still sent under 7426,
            // while the three optional codes below are dropped when null or empty. For example,
            // positionStr "" with stockCode "" gives a map holding 7426, 744C and 6F32 but no
            // 5374.
            if (positionStr != null)
            {
                requestMap["7426"] = positionStr;
            }
            if (!string.IsNullOrEmpty(stockCode))
            {
                requestMap["5374"] = stockCode;
            }
            if (!string.IsNullOrEmpty(productCode))
            {
                requestMap["743A"] = productCode;
            }
            if (!string.IsNullOrEmpty(productName))
            {
                requestMap["7446"] = productName;
            }
            // limit is added on every call as invariant-culture text, so 20 becomes "20". The same
            // text 744C names both this field and the request code passed below.
            requestMap["744C"] = limit.ToString(CultureInfo.InvariantCulture);
            requestMap["6F32"] = "all";
            this.SendTradeRequest(requestMap, "744C", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSpDeliveryApply(string stockCode = "", string productCode = "", string address = "", string postCode = "", string contact = "", string telephone = "", string senderId = "")
        {
            // Unlike the position query, every field here is sent even when left at its
            // empty-string default, so each call carries all seven keys.
            Dictionary<string, object> requestMap = new Dictionary<string, object> {
                { "6F32", "all" },
                { "5374", stockCode },
                { "743A", productCode },
                { "164C", address },
                { "7452", postCode },
                { "745E", contact },
                { "7464", telephone }
            };
            this.SendTradeRequest(requestMap, "7458", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSpCancelDeliveryApply(string stockCode = "", string productCode = "", string senderId = "")
        {
            // Uses the same stock and product keys as the delivery application above, and sends
            // them even when empty.
            Dictionary<string, object> requestMap = new Dictionary<string, object>
            {
                { "6F32", "all" },
                { "5374", stockCode },
                { "743A", productCode }
            };
            this.SendTradeRequest(requestMap, "746E", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSpQueryDeliveryApply(string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object>
            {
                { "6F32", "all" }
            };
            this.SendTradeRequest(requestMap, "747E", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSubscribe(string stockCode = "", string stockPrice = "", string applyAmount = "", string senderId = "")
        {
            // Price and amount arrive as strings and are forwarded without conversion, unlike the
            // order insert, which formats its numeric arguments itself.
            Dictionary<string, object> requestMap = new Dictionary<string, object>
            {
                { "5374", stockCode },
                { "7390", stockPrice },
                { "6700", applyAmount }
            };
            this.SendTradeRequest(requestMap, "748E", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQuerySubscribe(string stockCode = "", string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object> {
                { "5374", stockCode }
            };
            this.SendTradeRequest(requestMap, "749A", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQuerySubscribeInfo(string stockCode = "", string senderId = "")
        {
            // This and the next three stock-code queries build the same one-entry map and differ
            // only in the request code; an empty stockCode is still sent under 5374.
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            requestMap["5374"] = stockCode;
            this.SendTradeRequest(requestMap, "74A6", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQuerySubscribeDistribution(string stockCode = "", string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            requestMap["5374"] = stockCode;
            this.SendTradeRequest(requestMap, "74B2", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQuerySubscribeSuccess(string stockCode = "", string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            requestMap["5374"] = stockCode;
            this.SendTradeRequest(requestMap, "74BE", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryLotteryDetail(string stockCode = "", string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            requestMap["5374"] = stockCode;
            this.SendTradeRequest(requestMap, "74CA", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQuerySubscribeAvailable(string stockCode, string senderId = "")
        {
            // stockCode has no default here, so callers must pass one explicitly, though a null
            // value would still be placed in the map.
            Dictionary<string, object> requestMap = new Dictionary<string, object> {
                { "5374", stockCode }
            };
            this.SendTradeRequest(requestMap, "74D6", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryTradeCodeInfo(string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            this.SendTradeRequest(requestMap, "74E2", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqClientLogin(string account, string password, string senderId = "")
        {
            // Unlike the cash requests, login reads nothing from CoreCache; the map holds only the
            // two arguments.
            Dictionary<string, object> map = new Dictionary<string, object>();
            map["74EE"] = password;
            map["4404"] = account;
            this.SendTradeRequest(map, "5A5A", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqModifyClientInfo(Dictionary<string, object> map, string senderId = "")
        {
            // A null map is replaced with an empty one, so SendTradeRequest never gets null from
            // here. A non-null map is the caller's own instance, passed on by reference, so later
            // changes by the caller act on the same object.
            if (map == null)
            {
                map = new Dictionary<string, object>();
            }
            this.SendTradeRequest(map, "74FA", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqModifyPassword(string oldPassword, string newPassword, string newAgainPassword, string senderId = "")
        {
            // The three password fields share keys 750E, 4400 and 4418 with ReqClientModifyPwd,
            // which adds an action field and uses a different request code.
            Dictionary<string, object> map = new Dictionary<string, object>();
            map["750E"] = oldPassword;
            map["4400"] = newPassword;
            map["4418"] = newAgainPassword;
            this.SendTradeRequest(map, "7506", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryMainBank(string senderId = "")
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            this.SendTradeRequest(map, "751E", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCashInApply(string bankAccount, string occurBalance, string moneyType, string senderId = "")
        {
            // Same check as the order insert: without key 3E8 in the cached user map, the
            // application is not sent.
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("3E8"))
            {
                Dictionary<string, object> map = new Dictionary<string, object>();
                map["3E8"] = CoreCache.Instance().CurrentUserInfo["3E8"];
                map["7532"] = bankAccount;
                map["6782"] = moneyType;
                map["7234"] = occurBalance;
                this.SendTradeRequest(map, "751A", senderId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCashOutApply(string bankAccount, string occurBalance, string moneyType, string senderId = "")
        {
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("3E8"))
            {
                // Builds the same content as ReqCashInApply; only the request code 752A tells a
                // withdrawal application from a deposit one.
                Dictionary<string, object> map = new Dictionary<string, object>();
                map["3E8"] = CoreCache.Instance().CurrentUserInfo["3E8"];
                map["7532"] = bankAccount;
                map["6782"] = moneyType;
                map["7234"] = occurBalance;
                this.SendTradeRequest(map, "752A", senderId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCashInOutCancel(string applyId, string senderId = "")
        {
            // The application id is the only field, and no value from the cache is added.
            Dictionary<string, object> map = new Dictionary<string, object>();
            map["7538"] = applyId;
            this.SendTradeRequest(map, "7536", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryClientCashInOut(string startDate, string endDate, string senderId = "")
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            map["702C"] = startDate;
            map["7046"] = endDate;
            this.SendTradeRequest(map, "7542", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryClientHisCashInOut(string startDate, string endDate, string senderId = "")
        {
            // Builds the same map as ReqQueryClientCashInOut; only the request code differs.
            Dictionary<string, object> map = new Dictionary<string, object>();
            map["702C"] = startDate;
            map["7046"] = endDate;
            this.SendTradeRequest(map, "754E", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryClientBroker(string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            this.SendTradeRequest(requestMap, "755E", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqClientModifyPwd(string oldPwd, string newPwd, string newPwdAgain, string action, string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            requestMap["750E"] = oldPwd;
            requestMap["4400"] = newPwd;
            requestMap["4418"] = newPwdAgain;
            // action is sent as given, even when null or empty.
            requestMap["7572"] = action;
            this.SendTradeRequest(requestMap, "756C", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqClientCashIn(string amount, string pwd, string smsToken = "", string smsVerifyCode = "", string terminalType = "", string thirdPayMode = "", string senderId = "")
        {
            // Unlike the checked cash applications, this reads the 3E8 value from the user map
            // directly and stores it under a different key, 7580. The optional SMS, terminal and
            // payment-mode fields are sent even when empty.
            Dictionary<string, object> requestMap = new Dictionary<string, object> {
                { "7580", CoreCache.Instance().CurrentUserInfo["3E8"] },
                { "758C", amount },
                { "74EE", pwd },
                { "4454", smsToken },
                { "4472", smsVerifyCode },
                { "7596", terminalType },
                { "75AC", thirdPayMode }
            };
            this.SendTradeRequest(requestMap, "75B8", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqClientCashOut(string amount, string pwd, string needPasswd = "", string smsToken = "", string smsVerifyCode = "", string senderId = "")
        {
            // Builds the same account, amount and password entries as the cash-in request, and the
            // trailing optional fields are sent even when empty.
            Dictionary<string, object> requestMap = new Dictionary<string, object> {
                { "7580", CoreCache.Instance().CurrentUserInfo["3E8"] },
                { "758C", amount },
                { "74EE", pwd },
                { "75AC", needPasswd },
                { "4454", smsToken },
                { "4472", smsVerifyCode }
            };
            this.SendTradeRequest(requestMap, "75BA", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqClientBankSignInfo(string bankCode, string signFlag, string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            // Null arguments are left out of the map but empty strings are kept, so bankCode ""
            // with signFlag null sends only 3F96, holding an empty value.
            if (bankCode != null)
            {
                requestMap["3F96"] = bankCode;
            }
            if (signFlag != null)
            {
                requestMap["75AE"] = signFlag;
            }
            this.SendTradeRequest(requestMap, "75BC", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqClientCashInOutQuery(string transType, string senderId = "")
        {
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            // A null transType leaves the map empty, so the request code alone describes the
            // query.
            if (transType != null)
            {
                requestMap["75CC"] = transType;
            }
            this.SendTradeRequest(requestMap, "75D4", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqClientCashInOutHisQuery(string transType, string startDate, string endDate, string senderId = "")
        {
            // Only transType is optional; the dates are added even when null.
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            if (transType != null)
            {
                requestMap["75CC"] = transType;
            }
            requestMap["702C"] = startDate;
            requestMap["7046"] = endDate;
            this.SendTradeRequest(requestMap, "75DC", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqTrusteeshipPlanQuery(string stockCode = null, string planName = null, string planCode = null, string senderId = "")
        {
            // The parameters default to null, so a call with no arguments sends an empty map;
            // passing "" instead of null adds the key with an empty value.
            Dictionary<string, object> requestMap = new Dictionary<string, object>();
            if (stockCode != null)
            {
                requestMap["5374"] = stockCode;
            }
            if (planName != null)
            {
                requestMap["75E4"] = planName;
            }
            if (planCode != null)
            {
                requestMap["75F2"] = planCode;
            }
            this.SendTradeRequest(requestMap, "7600", senderId);
        }

    }
}
