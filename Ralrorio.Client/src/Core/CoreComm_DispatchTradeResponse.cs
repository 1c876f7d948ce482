/*
 * Routes each trade reply dataset by its function number. A login reply caches the user, token and
 * status-bar text, parks the dataset in loginDataSet and asks for the market scope; a failed login
 * is published at once. The market scope reply rebuilds the price unit table, then takes any
 * parked login and, on the UI thread, resets the trade windows before publishing it, so the login
 * reply must come before its scope reply. Every other reply is dropped unless it belongs to the
 * current account. Otherwise it goes to the receivers chosen by its control token, through
 * ForwardTradeResponse or through ResData on each receiver.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using System.Windows;
using GalaSoft.MvvmLight.Threading;

namespace Ralrorio.Client.Core {
    public partial class CoreComm : AbstractComm {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method into its callers, so it stays a
        /// separate frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DispatchTradeResponse(WfDataSet dataset) {
            // Only datasets whose text is at most 4000 characters are logged; a 4001-character one
            // is skipped whole, not cut short.
            if (dataset.ToString().Length <= 4000) {
                WfLogger.Info(dataset.ToString());
            }
            // Login replies never reach the account filter below, because no account is current
            // until the login completes.
            if (dataset.FuncNo == F_USER_LOGIN) {
                if (dataset.ReturnCode == 0) {
                    // This check runs before the Value check, so the locked notice is posted even
                    // when a successful reply carries no rows. CheckBeginInvokeOnUI runs the send
                    // at once on the UI thread and queues it from any other thread.
                    if (CoreCache.Instance().IsTradeLocked) {
                        DispatcherHelper.CheckBeginInvokeOnUI(() => Messenger.Default.Send<String>(AppConstants.LOGIN_LOCKED, AppConstants.TOKEN_LOGIN_LOCKED));
                    }
                    // For a successful reply with a null Value, no branch below runs: nothing is
                    // cached and no login is published.
                    if (dataset.Value != null) {
                        // Only row 0 is read, so a successful reply must carry at least one row.
                        var user = dataset.Value[0][CoreProtocol.USER_FLD__USER_CODE];
                        CoreCache.Instance().AddNewUser(user);
                        CoreCache.Instance().AddUserInfo(dataset.Value[0], true);
                        CoreCache.Instance().SetEntrustToken(dataset);
                        // The status text is the user name followed by the user code between
                        // SYMBOLE_KUO and SYMBOLE_KUO_R.
                        ViewModelLocator.StatusBarStatic.UserCurrentStatus = dataset.Value[0][CoreProtocol.USER_FLD__USER_NAME]
                        + Language.SYMBOLE_KUO + dataset.Value[0][CoreProtocol.USER_FLD__USER_CODE] + Language.SYMBOLE_KUO_R;
                        // The rest of the login is finished by the market scope reply below, so
                        // the thread that delivers replies is never blocked waiting for it.
                        this.loginDataSet = dataset;
                        // The empty argument leaves the request without a code; its reply is
                        // handled by the market scope branch below.
                        ReqQueryTradeCodeInfo("");
                        return;
                    }
                } else {
                    // A failed login is published straight away, with no scope request, and
                    // loginDataSet is left as it was.
                    Messenger.Default.Send<WfDataSet, Ralrorio.Base.API.ITradeAccept>(dataset);
                    return;
                }
            } else if (dataset.FuncNo == F_ENTRUST_CENTER_GET_MARKET_SCOPE) {
                if (dataset.ReturnCode == 0) {
                    // Clearing first drops codes that the new reply no longer lists. If a code
                    // appears twice, the indexer assignment lets the later row win.
                    CoreCache.Instance().PriceUnitList.Clear();
                    // Keyed by code, as the order screens look the units up. The price unit is in
                    // thousandths of a price; the one trading unit serves the buy and sell forms.
                    dataset.Value.ForEach(code => CoreCache.Instance().PriceUnitList[code[CoreProtocol.MARKET_SCOPE_FLD__MARKET_CODE]] =
                        new PriceUnitModel() {
                            PriceStep = code[CoreProtocol.MARKET_SCOPE_FLD__PRICE_UNIT],
                            BuyUnit = code[CoreProtocol.MARKET_SCOPE_FLD__SYMBOL_LEVEL],
                            SellUnit = code[CoreProtocol.MARKET_SCOPE_FLD__SYMBOL_LEVEL]
                        }
                    );
                }
                // A login waiting for the scope creates or resets the trade windows on the UI
                // thread and is then published, so its receivers see the fresh windows. A failed
                // scope reply keeps the old price units and still finishes the login.
                var login = System.Threading.Interlocked.Exchange(ref this.loginDataSet, null);
                // Interlocked.Exchange reads and clears the parked login in one step, so a login
                // is finished at most once even if two scope replies arrive. A scope reply with no
                // parked login only refreshes the price units.
                if (login != null) {
                    // Both steps share one UI delegate, so the windows are reset before the login
                    // message is sent.
                    DispatcherHelper.CheckBeginInvokeOnUI(delegate () {
                        CoreCache.Instance().CreatOrResetTradeWindows();
                        Messenger.Default.Send<WfDataSet, Ralrorio.Base.API.ITradeAccept>(login);
                    });
                }
                // Returning here keeps scope replies out of the account dispatch below.
                return;
            } else {
                // The token is stored before the account filter, so this also runs for replies
                // that are then dropped.
                CoreCache.Instance().SetEntrustToken(dataset);
                // A reply for another user token is dropped without a log entry.
                if (dataset.Token.UserToken != this.CurrentAccount) {
                    return;
                }

                ConcurrentDictionary<string, ITradeAccept> dictionary;
                // A control token containing the lock-user key or the SP user code selects the
                // receivers registered under LOCK_USER_KEY. Every other reply goes to the
                // receivers registered under the current account.
                if (dataset.Token.CtrlToken.Contains(AppConstants.LOCK_USER_KEY) || dataset.Token.CtrlToken.Contains(AppConstants.SP_USER_CODE))
                {
                    dictionary = this.GetDictionary(AppConstants.LOCK_USER_KEY, false);
                }
                else
                {
                    dictionary = this.GetDictionary(this.CurrentAccount, false);
                }

                // A reply of a function with a Res* handler goes to that handler of every receiver.
                if (ForwardTradeResponse(dataset, dictionary)) {
                    // ForwardTradeResponse receives the dictionary before the null check below,
                    // and a true result ends the dispatch.
                    return;
                }
                if (dictionary == null) {
                    // The log line names the account and the function number of the discarded
                    // reply.
                    WfLogger.Error("获取acceptKey出错，丢弃返回包" + this.CurrentAccount + "." + dataset.FuncNo);
                    return;
                }
                
                // Each listed case hands the same dataset to every receiver through ResData,
                // walking a list copied from the dictionary's values. A function with no case
                // falls out of the switch and the reply is discarded silently.
                switch (dataset.FuncNo) {
                    case F_USER_LOCK:
                    // Lock and unlock replies are broadcast like any other reply here; the
                    // login-time lock notice is sent only from the login branch.
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_USER_UNLOCK:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_SEND_ORDER:
                    // Order sends, deletes and changes are delivered together with the order push
                    // replies, so every receiver handles both request replies and pushes.
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_DELETE_ORDER:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_MODIFY_ORDER:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_NEWS_ORDER_PUSH:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_NEWS_REAL_TRADE_PUSH:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_ORDERS:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_REAL_TRADES:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_RESERVE_ORDER:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_SEND_RESERVE_ORDER:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_CANCEL_RESERVE_ORDER:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_POSITION:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_STOP_PROFIT_LOSS:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_SET_STOP_PROFIT_LOSS:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_CAL_MARGIN:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_MODIFY_PWD:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_REAL_MARGIN:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_NEW_POSITION_ROUTE:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_CAPITAL_STATIS:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_NEWS_CAPITAL_PUSH:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_ACCOUNT_FUNDS:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_NEWS_POSITION_PUSH:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_USER_PARAM:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_ECHO:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_PERIOD_HOLD_LOSS_RATE:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_PERIOD_ASSET:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_GET_CODE_MARGIN:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_NEWS_CODE_MARGIN_PUSH:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_GET_OUTLAY_ASSET:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_NEWS_OUTLAY_ASSET_PUSH:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_SET_USER_PARAM:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_GET_ACCOUNT_INFO:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_GET_POSITION_LINE:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_SET_QUICK_INPUT_USER_PARAM:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_GLOBAL_STATE:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_CLIENT_EXPENSE:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_BILL_SET_GLOBAL_STATE:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_BILLING_PARAM:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_SET_BILLING_PARAM:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_QUERY_USER_COUNT:
                    // A failed user-count reply breaks out of the switch. The stored status stays
                    // as it was, and no message is sent.
                    if (!(dataset.ReturnCode == 0)) {
                        break;
                    }
                    if (dataset.Value != null && dataset.Value.Count > 0) {
                        // The IS_SP_USER field is copied into the cached user's status field, so
                        // later readers of that status see this flag.
                        var result = dataset.Value[0][CoreProtocol.USERINFO_FLD__IS_SP_USER];
                        CoreCache.Instance().CurrentUserInfo[CoreProtocol.USERINFO_FLD__STATUS] = result;
                        // Only the exact string "1" passes. For example, "0" or " 1" falls through
                        // and is overwritten with BASE_ZERO below.
                        if (result == "1") {
                            dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                            return;
                        }
                    }
                    // This step is also reached when Value is null or empty, so a successful reply
                    // with no rows counts as no permission.
                    CoreCache.Instance().CurrentUserInfo[CoreProtocol.USERINFO_FLD__STATUS] = CoreProtocol.BASE_ZERO;
                    // Unlike the login-locked notice, this message is sent on the current thread,
                    // not through the UI dispatcher.
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.NoPermissionForSp, null));
                    return;
                    case F_ENTRUST_CENTER_QUERY_ACCEPTANCE:
                    // The acceptance query, set and push replies are broadcast to every receiver,
                    // the same as the order functions above.
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_SET_ACCEPTANCE:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_NEWS_ACCEPTANCE_PUSH:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_REQ_SET_CATEGORY:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    case F_ENTRUST_CENTER_REQ_GET_CATEGORY:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                    // This category case is the last one; any function number after it in the
                    // protocol has no case and is discarded.
                    case F_ENTRUST_CENTER_QUERY_ALL_CATEGORY:
                    dictionary.Values.ToList().ForEach(client => client.ResData(dataset));
                    return;
                }
            }
        }
    }
}
