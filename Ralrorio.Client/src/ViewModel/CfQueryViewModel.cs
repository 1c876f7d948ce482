/*
 * Backs a crowdfunding query screen with four lists: cancellable orders, submitted orders,
 * positions and subscription records. Each SendRequest method sends a query through the CoreComm
 * singleton, tagging it with this instance's Identifier. The matching overridden Res handler drops
 * replies whose control token is not one this instance sent. On a zero ReturnCode, the handler
 * rebuilds its list on the UI thread with row numbers starting at 1. The two order lists share one
 * request and one reply handler; only the "4300" or "4306" suffix on the token decides which list
 * is filled.
 */
#region Using Directives

using System.Collections.ObjectModel;
using System.Globalization;

using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;

#endregion Using Directives

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Request and reply tokens are built from the inherited Identifier, so several instances can
    /// share the same core replies without filling each other's lists.
    /// </summary>
    public class CfQueryViewModel : CommonViewModel // 标准版-众筹认购查询ViewModel
    {
        #region 变量绑定

            /// <summary>
            /// 撤单数据
            /// </summary>
            private ObservableCollection<CrowdFundingQuoteModel> _cancelOrderDataList;
            /// <summary>
            /// Filled only from replies tagged Identifier + "4300". The setter raises no change
            /// notification, so handlers clear and refill this same instance rather than assigning
            /// a new one.
            /// </summary>
            public ObservableCollection<CrowdFundingQuoteModel> CancelOrderDataList
            {
                get
                {
                    return this._cancelOrderDataList;
                }
                set
                {
                    this._cancelOrderDataList = value;
                }
            }

            /// <summary>
            /// 委托申报数据
            /// </summary>
            private ObservableCollection<CrowdFundingQuoteModel> _orderDataList;
            /// <summary>
            /// Filled only from ResCfSubrogation replies tagged Identifier + "4306"; like the other
            /// lists it is refilled in place.
            /// </summary>
            public ObservableCollection<CrowdFundingQuoteModel> OrderDataList
            {
                get
                {
                    return this._orderDataList;
                }
                set
                {
                    this._orderDataList = value;
                }
            }

            /// <summary>
            /// 持仓金额型数据
            /// </summary>
            private ObservableCollection<CfQueryPositionModel> _positionDataList;
            /// <summary>
            /// Rebuilt by ResCfRightsAndInterestsQuery, including the re-query that
            /// ResCfRightWaySet issues after a successful reply.
            /// </summary>
            public ObservableCollection<CfQueryPositionModel> PositionDataList
            {
                get
                {
                    return this._positionDataList;
                }
                set
                {
                    this._positionDataList = value;
                }
            }

            /// <summary>
            /// 众筹认购查询数据
            /// </summary>
            private ObservableCollection<CfQuerySubscribeModel> _subscribeDataList;
            /// <summary>
            /// Rebuilt by ResCfSubscribeQuery from each successful reply.
            /// </summary>
            public ObservableCollection<CfQuerySubscribeModel> SubscribeDataList
            {
                get
                {
                    return this._subscribeDataList;
                }
                set
                {
                    this._subscribeDataList = value;
                }
            }

            /// <summary>
            /// 刷新界面标识
            /// </summary>
            public string RequestId
            {
                // Returns Identifier unchanged, which is the bare token expected by the position,
                // subscription and cancel-trade reply handlers.
                get
                {
                    return this.Identifier;
                }
            }

        #endregion


        #region core层数据请求

            /// <summary>
            /// 撤单数据查询请求
            /// </summary>
            public void SendRequestCancelOrder()
            {
                // Goes through the same ReqCfSubrogation call as SendRequestOrder, differing in
                // the third argument and in the last one: the token Identifier + "4300", which
                // ResCfSubrogation uses to route the reply into CancelOrderDataList.
                CoreComm.Instance().ReqCfSubrogation(null, null, "4300", null, "4300", this.Identifier + "4300");
            }


            /// <summary>
            /// 委托申报数据请求
            /// </summary>
            public void SendRequestOrder()
            {
                // The token suffix "4306" routes this reply into OrderDataList rather than the
                // cancel list.
                CoreComm.Instance().ReqCfSubrogation(null, null, null, null, "4300", this.Identifier + "4306");
            }

            /// <summary>
            /// 持仓金额数据请求
            /// </summary>
            public void SendRequestPosition()
            {
                // Uses the bare Identifier as token, matching the check in
                // ResCfRightsAndInterestsQuery.
                CoreComm.Instance().ReqCfRightsAndInterestsQuery(null, this.Identifier);
            }

            /// <summary>
            /// 发起众筹认购查询
            /// </summary>
            public void SendRequestSubscribeQuery()
            {
                CoreComm.Instance().ReqCfSubscribeQuery(this.Identifier);
            }

            /// <summary>
            /// 撤单操作
            /// </summary>
            /// <param name="entrustNum"></param>
            public void SendRequestCancelOrderAction(string entrustNum)
            {
                // The reply comes back through ResCfOrderCancelTrade, which on success re-sends
                // the cancel-list request.
                CoreComm.Instance().ReqCfOrderCancelTrade(entrustNum, this.Identifier);
            }

        #endregion


        #region core层数据响应

            /// <summary>
            /// 众筹代办查询
            /// </summary>
            public override void ResCfSubrogation(WfDataSet dataset)
            {
                // Replies tagged with any other token belong to another request or instance and
                // are ignored. A dataset whose Token is null is not rejected here.
                if (dataset.Token != null && dataset.Token.CtrlToken != this.Identifier + "4300"
                    && dataset.Token.CtrlToken != this.Identifier + "4306")
                {
                    return;
                }

                // A nonzero ReturnCode leaves both lists as they were and shows nothing to the
                // user.
                if (dataset.ReturnCode == 0)
                {
                    // List changes are marshalled to the UI thread because a WPF-bound
                    // ObservableCollection has to be changed on its dispatcher thread.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (dataset.Token.CtrlToken == this.Identifier + "4300")
                        {
                            this.CancelOrderDataList.Clear();
                            // Row numbers start at 1 in reply order; three rows get "1", "2" and
                            // "3", formatted with the invariant culture.
                            int index = 1;
                            dataset.Value.ForEach((dictionary) =>
                            {
                                CrowdFundingQuoteModel model = new CrowdFundingQuoteModel(dictionary);
                                model.Index = index.ToString(CultureInfo.InvariantCulture);
                                this.CancelOrderDataList.Add(model);
                                index++;
                            });
                        }
                        else if (dataset.Token.CtrlToken == this.Identifier + "4306")
                        {
                            this.OrderDataList.Clear();
                            int index = 1;
                            dataset.Value.ForEach((dictionary) =>
                            {
                                CrowdFundingQuoteModel model = new CrowdFundingQuoteModel(dictionary);
                                model.Index = index.ToString(CultureInfo.InvariantCulture);
                                this.OrderDataList.Add(model);
                                index++;
                            });
                        }
                    });
                }
            }

            /// <summary>
            /// 持仓金额
            /// </summary>
            public override void ResCfRightsAndInterestsQuery(WfDataSet dataset)
            {
                // Only the bare Identifier is accepted, as sent by SendRequestPosition.
                if (dataset.Token != null && dataset.Token.CtrlToken != this.Identifier)
                {
                    return;
                }

                if (dataset.ReturnCode == 0)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Clearing first makes each reply replace the previous result fully; an
                        // empty Value leaves the list empty.
                        this.PositionDataList.Clear();
                        int index = 1;
                        dataset.Value.ForEach((dictionary) =>
                        {
                            CfQueryPositionModel model = new CfQueryPositionModel(dictionary);
                            model.Index = index.ToString(CultureInfo.InvariantCulture);
                            this.PositionDataList.Add(model);
                            index++;
                        });
                    });
                }
            }

            /// <summary>
            /// 众筹认购查询
            /// </summary>
            public override void ResCfSubscribeQuery(WfDataSet dataset)
            {
                // Accepts only replies tagged with the bare Identifier, as sent by
                // SendRequestSubscribeQuery.
                if (dataset.Token != null && dataset.Token.CtrlToken != this.Identifier)
                {
                    return;
                }

                if (dataset.ReturnCode == 0)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Cleared and rebuilt in place on the UI thread, numbered from 1 like the
                        // other lists.
                        this.SubscribeDataList.Clear();
                        int index = 1;
                        dataset.Value.ForEach((dictionary) =>
                        {
                            CfQuerySubscribeModel model = new CfQuerySubscribeModel(dictionary);
                            model.Index = index.ToString(CultureInfo.InvariantCulture);
                            this.SubscribeDataList.Add(model);
                            index++;
                        });
                    });
                }
            }

            /// <summary>
            /// 众筹撤单
            /// </summary>
            public override void ResCfOrderCancelTrade(WfDataSet dataset)
            {
                // Only the bare Identifier is accepted, as sent by SendRequestCancelOrderAction.
                if (dataset.Token != null && dataset.Token.CtrlToken != this.Identifier)
                {
                    return;
                }

                if (dataset.ReturnCode == 0)
                {
                    // After a successful cancel, the cancel list is queried again so it is rebuilt
                    // from a fresh reply. The two messages ask the listening views to refresh
                    // their own data.
                    this.SendRequestCancelOrder();
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding, "DW_CrowdFunding_RecallBillMntDataShow")); // 刷新撤单
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding, "DW_CrowdFunding_SubscriptionQueryDataShow")); // 刷新众筹查询界面列表
                }
            }

            public override void ResCfRightWaySet(WfDataSet dataset)
            {
                if (dataset.Token != null && dataset.Token.CtrlToken != this.Identifier)
                {
                    return;
                }

                // On success, positions are queried again, and PositionDataList is rebuilt through
                // ResCfRightsAndInterestsQuery.
                if (dataset.ReturnCode == 0)
                {
                    this.SendRequestPosition();
                }
            }

        #endregion

        #region 构造函数

            /// <summary>
            /// 构造函数
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "从XAML引用")]
            public CfQueryViewModel()
            {
                // The lists are created once here and are never replaced afterwards. Bindings
                // therefore track these instances, and the reply handlers may call Clear on them
                // without a null check.
                this.CancelOrderDataList = new ObservableCollection<CrowdFundingQuoteModel>();
                this.OrderDataList = new ObservableCollection<CrowdFundingQuoteModel>();
                this.PositionDataList = new ObservableCollection<CfQueryPositionModel>();
                this.SubscribeDataList = new ObservableCollection<CfQuerySubscribeModel>();
            }

        #endregion
    }
}
