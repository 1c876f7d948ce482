/*
 * Routes each trade-server reply, a WfDataSet, to whatever consumes it. Login replies (Ufx3) and
 * Ufx3176 replies are handled first. A successful login fills CoreCache, issues a request and
 * waits on myLoginEvent, which the Ufx3176 branch sets after refilling PriceUnitList; only then is
 * the login dataset posted to the UI through Messenger. Every other reply updates the entrust
 * token and is dropped unless its user token equals CurrentAccount. It is then handed to each
 * ITradeAccept in one dictionary, chosen by the control token. The option-permission reply Ufx3100
 * is the only function number with its own logic: it records PERMISSION in CurrentUserInfo and
 * broadcasts only when that value is "1".
 */
using System;
using System.Linq;
using Ralrorio.Base.Util;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Client.ViewModel;
using Ralrorio.Communication.Struct;
using Ralrorio.Communication.BusinessObject;
using Ralrorio.Client.ViewModel.Base;
using System.Collections.Concurrent;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Client.Comm;
using System.Runtime.CompilerServices;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm : AbstractComm
    {
        /// <summary>
        /// NoInlining stops the JIT from folding this method into its callers, so it keeps its own
        /// frame and shows up by name in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DispatchTradeResponse(WfDataSet dataset)
        {
            // Only replies whose text dump is 4000 characters or fewer are logged. A
            // 5000-character dump is skipped entirely, not cut short, while a 4000-character one
            // is written in full.
            if (dataset.ToString().Length <= 4000)
            {
                WfLogger.Info(dataset.ToString());
            }
            // Login replies are fully handled inside this branch and never reach the account
            // filter or the dispatch switch below, whatever their return code.
            if (dataset.FuncNo == MTrader4Constant.Ufx3)//登录返回
            {
                if (dataset.ReturnCode == 0)//登录成功
                {
                    // When trading is locked, a successful login asks the status bar to reload
                    // with true. CheckBeginInvokeOnUI runs the call directly if already on the UI
                    // thread and posts it to the dispatcher otherwise.
                    if (CoreCache.Instance().IsTradeLocked)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() => { ViewModelLocator.StatusBarStatic.ReloadStatusBar(true); });
                    }
                    // A successful login reply with a null Value skips all cache updates and the
                    // UI message and leaves through the return after the else branch. Nothing is
                    // sent in that case.
                    if (dataset.Value != null)
                    {
                        // Only the first row is read. The token from it is registered first,
                        // before the same row is stored as user info, so AddUserInfo runs after
                        // the user already exists in the cache.
                        var UserToken = dataset.Value[0][MTrader4Constant.Token];
                        CoreCache.Instance().AddNewUser(UserToken);
                        CoreCache.Instance().AddUserInfo(dataset.Value[0], true);
                        // The entrust token is taken from the whole dataset here, because login
                        // replies return before the general SetEntrustToken call further down.
                        CoreCache.Instance().SetEntrustToken(dataset);
                        // The status text is the row's login_status followed by the token in
                        // parentheses. For example, a status "Online" with token "T1" shows as
                        // "Online(T1)".
                        ViewModelLocator.StatusBarStatic.UserCurrentStatus = dataset.Value[0]["login_status"] +
                                "(" + dataset.Value[0][MTrader4Constant.Token] + ")";
                        
                        // The request goes out before the wait below, so its reply can arrive and
                        // release myLoginEvent. Moving it after WaitOne would leave nothing to set
                        // the event.
                        ReqQueryTradeCodeInfo(string.Empty);
                        // This blocks the receiving thread until the Ufx3176 branch calls
                        // myLoginEvent.Set(), so the login success is not sent to the UI before
                        // the price-unit request has been answered. A Ufx3176 reply with a nonzero
                        // return code also calls Set(), so this wait ends on that reply too.
                        myLoginEvent.WaitOne();
                        // The login dataset is sent with no token and no target type, so every
                        // WfDataSet recipient registered with the default messenger gets it, on
                        // the UI thread.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            Messenger.Default.Send(dataset);
                        });
                        return;
                    }
                }
                else//登录失败
                {
                    // A failed login goes only to recipients of type ITradeAccept. It is sent
                    // synchronously on the current thread rather than marshalled to the UI, and
                    // the status bar and cache stay untouched.
                    Messenger.Default.Send<WfDataSet, ITradeAccept>(dataset);
                    return;
                }
                // Reached only by a successful login whose Value is null.
                return;
            }//30176配置表变更
            else if (dataset.FuncNo == Ralrorio.Communication.Struct.MTrader4Constant.Ufx3176)
            {
                // Only a zero return code replaces PriceUnitList. Any other code leaves the
                // previous list as it was.
                if (dataset.ReturnCode == 0)
                {
                    // The event is set after the list is refilled, so the waiting login thread
                    // goes on only once PriceUnitList is complete.
                    try
                    {
                        // Between Clear and the last Add the list holds only part of the new rows.
                        // Each row of Value is added in order, with duplicates kept as they come.
                        CoreCache.Instance().PriceUnitList.Clear();
                        dataset.Value.ForEach((dicInfo) =>
                        {
                            CoreCache.Instance().PriceUnitList.Add(dicInfo);
                        });
                    }
                    finally
                    {
                        // Because Set is in finally, an exception while refilling, for example a
                        // null Value, still releases the waiting login thread before the exception
                        // propagates.
                        myLoginEvent.Set();
                    }
                    return;
                }
                // A failed reply also releases the login wait, so login goes on with the old
                // PriceUnitList.
                myLoginEvent.Set();
                return;
            }

            // The entrust token is updated for every non-login reply, including ones the account
            // check just below then drops.
            CoreCache.Instance().SetEntrustToken(dataset);
            // Replies whose user token is not the current account are discarded after the entrust
            // token update. Nothing is logged and no consumer sees them.
            if (dataset.Token.UserToken != CurrentAccount)//退出程序之后仍然有消息过来
            {
                return;
            }
            //根据ctrltoken的不同返回对象.
            ConcurrentDictionary<string, ITradeAccept> dictionary = null;
            // A control token that contains either callback constant is routed to the shared
            // dictionary stored under TradeCallBack. Any other reply goes to the dictionary keyed
            // by the current account name.
            if (dataset.Token.CtrlToken.Contains(SytemConst.TradeCallBack) ||
                dataset.Token.CtrlToken.Contains(SytemConst.Ba4950CallBack))
            {
                //行情推送时.
                dictionary = GetDictionary(SytemConst.TradeCallBack, false);
            }
            else
            {
                dictionary = GetDictionary(CurrentAccount, false);
            }
            // A missing dictionary is logged with the account and function number, and the reply
            // is dropped.
            if(dictionary == null)
            {
                WfLogger.Error("消息分发错乱:" + CurrentAccount + "不在字典表：" + dataset.FuncNo);
                return;
            }
            // Every case except Ufx3100 does exactly what default does, so adding or removing one
            // of those cases does not change behaviour. Each broadcast iterates over a List copy
            // of the handlers, so handlers added or removed while Accept runs do not change who
            // receives this reply.
            switch (dataset.FuncNo)
            {
                // Each Accept call runs on the current receiving thread in list order. An
                // exception in one handler stops the remaining handlers from seeing the reply.
                case MTrader4Constant.Ufx4006://成交委托单 批量单
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4008://撤单查询
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4009://今委托
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4012://委托查询
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4018://条件单停止
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4022://条件单触发时间暂停
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4023://条件单未触发时暂停
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4024://停掉带止损行为的条件单
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4110://查询所有历史成交
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4120://批量成交list
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4200://账户资金
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4300://银证转账流水
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4400://银行列表
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4402://客户账户
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4500://查询持仓
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4610://持仓cancel
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4704://客户设置参数
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx1664://修改密码回报
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                // The extra inner braces only make a nested block; this case behaves like the
                // others.
                case MTrader4Constant.Ufx1610://查询账号跟密码对应的角色
                    {
                        {
                            dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        }
                        break;
                    }
                case MTrader4Constant.Ufx1678://账号角色绑定
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx1636://获取角色列表 
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx3550://查询可撤订单
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx3100://期权判权
                    {                        
                        // A failed permission reply breaks out at once. It leaves CurrentUserInfo
                        // unchanged, broadcasts nothing and sends no message.
                        if (dataset.ReturnCode == 0)
                        {
                            if (dataset.Value != null && dataset.Value.Count > 0)
                            {
                                // The value from the first row is stored before being checked, so
                                // a "1" stays cached and any other value is overwritten with "0"
                                // just below.
                                string PERMISSION = dataset.Value[0]["PERMISSION"];
                                CoreCache.Instance().CurrentUserInfo["PERMISSION"] = PERMISSION;
                                if (PERMISSION == "1")
                                {
                                    // Only the exact string "1" grants permission. Here the reply
                                    // is broadcast and this break leaves the switch, skipping the
                                    // no-permission path.
                                    dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                                    break;
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                        //没有权限时
                        CoreCache.Instance().CurrentUserInfo["PERMISSION"] = "0";
                        // This message is sent synchronously on the receiving thread, not
                        // marshalled to the UI like the login dataset.
                        Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.NoPermissionForSp));
                        break;
                    }
                case MTrader4Constant.Ufx7354://读取客户配置信息
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx7356://设置客户指定投资者代码的参数设置
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx7362://设置投资者信息
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx1062://期权操作日志
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx1060://操作日志
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx5100://期权持仓
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx5130://期权资金
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx5153://期权操作风控单资金转移
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx6000://经纪商管理
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx6052://修改经纪商密码
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx6062://经纪商权限设置
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx6070://经纪商功能权限设置
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx6080://经纪商权限接收信息设置
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx7052://修改投资者密码
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4612://期权持仓转移
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx1616://设置角色组
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx3524://日志保护单独使用的查询接口
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx5128://期权行权证券转让撤单
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx5126://期权行权证券转让
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx1632://经纪商同步数据
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4000://委托单
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4008L://条件单（新）
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4004://成交回报
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4022L://条件单触发时间暂停
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4023L://条件单未触发时暂停
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4024L://停掉带止损行为的条件单
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4016L://条件单处于分拆过程中
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4210://客户当日入金
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4212://客户当日出金
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }

                case MTrader4Constant.Ufx4504://查询支持的产品名单
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx1708://客户帐户查询
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx3000://意向单
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx3102://期权判权撤单
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                // Push replies arrive through the same path as query answers. Whether they reach
                // the shared TradeCallBack dictionary or the account's dictionary depends only on
                // the control token, not on this case.
                case MTrader4Constant.Ufx2008://主推，成交回报。
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx2006://主推，成交委托报
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx2012://主推，委托流水
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx2012L://条件单（老） 
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx2010://主推，报价回报
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                // This case broadcasts like every other case.
                case MTrader4Constant.Ufx2012_test://主推，委托流水 ？测试
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx2016://银证转账通知。
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.NDfb1eeb://查询客户账户
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.NDfb1f98://查询客户账户
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4704R://设置客户参数应答
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                case MTrader4Constant.Ufx4120R://请求批量成交list
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
                // Any function number not listed above still reaches every handler in the chosen
                // dictionary, so each ITradeAccept must ignore replies it does not handle.
                default:
                    {
                        dictionary.Values.ToList().ForEach((t) => t.Accept(dataset));
                        break;
                    }
            }
          }
    }
}
