/*
 * Keeps four crowd-funding query tables (cancel orders, orders, positions and subscriptions) for
 * the view to bind to. It sends the matching requests through CoreComm and rebuilds a table when
 * its response arrives. Every request carries this view model's Identifier as its token, sometimes
 * with a suffix, and each handler drops datasets whose CtrlToken names another request, though a
 * null Token is not filtered. Tables are rebuilt through DispatcherHelper so the bound collections
 * change on the UI thread. A successful cancel reloads the cancel table, and a successful
 * holding-method change reloads positions.
 */
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression.Controls;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Overrides the Res* response callbacks of CommonViewModel to fill the tables below.
    /// </summary>
    public class CfQueryViewModel : CommonViewModel
    {
        /// <summary>
        /// The cancel-order and order tables share CrowdFundingQuoteModel rows and are told apart
        /// only by the token suffix of their request.
        /// </summary>
        private ObservableCollection<CrowdFundingQuoteModel> _cancelOrderDataList;

        private ObservableCollection<CrowdFundingQuoteModel> _orderDataList;

        private ObservableCollection<CfQueryPositionModel> _positionDataList;

        private ObservableCollection<CfQuerySubscribeModel> _subscribeDataList;

        /// <summary>
        /// All four collections start empty, so a view that binds before any response arrives sees
        /// empty tables.
        /// </summary>
        public CfQueryViewModel()
        {
            _cancelOrderDataList = new ObservableCollection<CrowdFundingQuoteModel>();
            _orderDataList = new ObservableCollection<CrowdFundingQuoteModel>();
            _positionDataList = new ObservableCollection<CfQueryPositionModel>();
            _subscribeDataList = new ObservableCollection<CfQuerySubscribeModel>();
        }

        /// <summary>
        /// 撤单
        /// </summary>
        public ObservableCollection<CrowdFundingQuoteModel> CancelOrderDataList
        {
            get { return _cancelOrderDataList; }
            // This setter raises no change notification, so the response handlers clear and refill
            // the current instance instead of assigning a new one.
            set { _cancelOrderDataList = value; }
        }

        /// <summary>
        /// 委单
        /// </summary>
        public ObservableCollection<CrowdFundingQuoteModel> OrderDataList
        {
            get { return _orderDataList; }
            set { _orderDataList = value; }
        }

        /// <summary>
        /// 持仓集合
        /// </summary>
        public ObservableCollection<CfQueryPositionModel> PositionDataList
        {
            get { return _positionDataList; }
            set { _positionDataList = value; }
        }

        /// <summary>
        /// 申购数据列表
        /// </summary>
        public ObservableCollection<CfQuerySubscribeModel> SubscribeDataList
        {
            get { return _subscribeDataList; }
            set { _subscribeDataList = value; }
        }

        /// <summary>
        ///  获取请求令牌
        /// </summary>
        public string RequestId
        {
            // Exposes the same Identifier that tags every request this view model sends.
            get { return Identifier; }
        }

        /// <summary>
        /// 发送请求撤单表数据
        /// </summary>
        public void SendRequestCancelOrder()
        {
            // Tags the request with Identifier plus the iAGT7PZUW(4300) suffix, which is how
            // ResCfSubrogation routes the reply into CancelOrderDataList.
            CoreComm.Instance().ReqCfSubrogation(null, null, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4300), null, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4300), Identifier + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4300));
        }

        /// <summary>
        /// 发送请求委单表数据
        /// </summary>
        public void SendRequestOrder()
        {
            // Uses the same ReqCfSubrogation call as the cancel table but passes null as the third
            // argument and uses the iAGT7PZUW(4306) suffix, so the reply fills OrderDataList.
            CoreComm.Instance().ReqCfSubrogation(null, null, null, null, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4300), Identifier + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4306));
        }

        /// <summary>
        /// 发送请求持仓表数据
        /// </summary>
        public void SendRequestPosition()
        {
            // Tagged with the bare Identifier, which is the token ResCfRightsAndInterestsQuery
            // accepts.
            CoreComm.Instance().ReqCfRightsAndInterestsQuery(null, Identifier);
        }

        /// <summary>
        /// 发送请求申购查询数据
        /// </summary>
        public void SendRequestSubscribeQuery()
        {
            CoreComm.Instance().ReqCfSubscribeQuery(Identifier);
        }

        /// <summary>
        /// 发送请求撤单
        /// </summary>
        /// <param name="entrustNum"></param>
        public void SendRequestCancelOrderAction(string entrustNum)
        {
            // The outcome arrives in ResCfOrderCancelTrade, which refreshes the cancel table on
            // success.
            CoreComm.Instance().ReqCfOrderCancelTrade(entrustNum, Identifier);
        }

        #region Notification

        public override void ResCfSubrogation(WfDataSet dataset)
        {
            // Accepts only the two suffixed tokens built by SendRequestCancelOrder and
            // SendRequestOrder, so replies meant for other views are ignored.
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4300) && dataset.Token.CtrlToken != Identifier + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4306))
                return;

            // A nonzero return code leaves both tables as they were.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The suffix decides the target table: 4300 goes to cancel orders and 4306
                    // goes to orders.
                    if (dataset.Token.CtrlToken == Identifier + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4300))
                    {
                        this.CancelOrderDataList.Clear();
                        // Rows are numbered from 1 in arrival order, so three rows get Index "1",
                        // "2" and "3".
                        var index = 1;
                        dataset.Value.ForEach(dictionary =>
                        {
                            var model = new CrowdFundingQuoteModel(dictionary);
                            model.Index = index.ToString(CultureInfo.InvariantCulture);
                            this.CancelOrderDataList.Add(model);
                            index++;
                        });
                    }
                    else if (dataset.Token.CtrlToken == Identifier + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4306))
                    {
                        this.OrderDataList.Clear();
                        var index = 1;
                        dataset.Value.ForEach(dictionary =>
                        {
                            var model = new CrowdFundingQuoteModel(dictionary);
                            model.Index = index.ToString(CultureInfo.InvariantCulture);
                            this.OrderDataList.Add(model);
                            index++;
                        });
                    }
                });
            }
        }

        public override void ResCfRightsAndInterestsQuery(WfDataSet dataset)
        {
            // Positions are requested with the bare Identifier, so any suffixed token is rejected
            // here.
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
                return;

            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The table is cleared before refilling, so a reply with no rows leaves it
                    // empty.
                    this.PositionDataList.Clear();
                    var index = 1;
                    dataset.Value.ForEach(dictionary =>
                    {
                        var model = new CfQueryPositionModel(dictionary);
                        model.Index = index.ToString(CultureInfo.InvariantCulture);
                        this.PositionDataList.Add(model);
                        index++;
                    });
                });
            }
        }

        public override void ResCfSubscribeQuery(WfDataSet dataset)
        {
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
                return;

            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The table is fully replaced, so stale subscription rows do not remain after
                    // a new query.
                    this.SubscribeDataList.Clear();
                    var index = 1;
                    dataset.Value.ForEach(dictionary =>
                    {
                        var model = new CfQuerySubscribeModel(dictionary);
                        model.Index = index.ToString(CultureInfo.InvariantCulture);
                        this.SubscribeDataList.Add(model);
                        index++;
                    });
                });
            }
        }

        public override void ResCfOrderCancelTrade(WfDataSet dataset)
        {
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
                return;
            if (dataset.ReturnCode == 0)
            {
                // Reloads the cancel table so the cancelled order disappears, then sends two
                // ShowCrowdFunding messages through the MVVM Light Messenger.
                SendRequestCancelOrder();
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(CtrlMessage.CreateMessage(Ralrorio.Base.Common.MessageType.ShowCrowdFunding, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(12206)));
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(CtrlMessage.CreateMessage(Ralrorio.Base.Common.MessageType.ShowCrowdFunding, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(12158)));
            }
        }

        /// <summary>
        /// 众筹持仓方式维护返回
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResCfRightWaySet(WfDataSet dataset)
        {
            if (dataset.Token != null && dataset.Token.CtrlToken != Identifier)
                return;
            if (dataset.ReturnCode == 0)
            {
                // After a successful change the positions are requested again so the table shows
                // the new state.
                SendRequestPosition();
            }
        }

        #endregion Notification
    }
}
