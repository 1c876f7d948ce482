/*
 * Sends five subscription queries through the CoreComm singleton, each tagged with UniqueId, and
 * receives their replies through overridden Res* callbacks. When a reply has ReturnCode 0, its
 * callback moves to the UI thread, empties the matching collection and refills it. Each row is a
 * model built from one dictionary in the reply, and rows are numbered from 1. Any other return
 * code shows an error box and leaves the collection as it was. Only the reply to the market-info
 * query is filtered, both by token against UniqueId and by stock status, so UniqueId should be set
 * before any request is sent.
 */
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using System;
using System.Collections.ObjectModel;
using System.Text;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// Holds one observable collection per query kind and overrides the matching response hooks of
    /// CommonViewModel, so the request methods and the reply handlers are paired one to one.
    /// </summary>
    public class QuerySubscribeViewModel : CommonViewModel
    {
        /// <summary>
        /// Backing fields for the bound lists. The constructor creates each list once, and the
        /// handlers clear and refill that same instance in place. The setters only store the value
        /// and raise no change notification, so a view already bound keeps showing the old instance
        /// if one is replaced.
        /// </summary>
        private ObservableCollection<SubscribeGoodQuery> _SubscribeGoodQueryCollection;
        private ObservableCollection<HisSubscribeModel> _SubscribeItemCollection;
        private ObservableCollection<HisSubscribeDistributionModel> _DistributionItemCollection;
        private ObservableCollection<HisSubscribeSuccessModel> _SuccessItemCollection;
        private ObservableCollection<LotteryDetailModel> _LotteryDetailCollection;
        /// <summary>
        /// Passed as the second argument of every request and compared with the reply's CtrlToken
        /// in ResQuerySubscribeInfo.
        /// </summary>
        private string _UniqueId;

        /// <summary>
        /// Creates every collection up front, so the handlers can call Clear and Add without null
        /// checks.
        /// </summary>
        public QuerySubscribeViewModel()
        {
            SubscribeGoodQueryCollection = new ObservableCollection<SubscribeGoodQuery>();
            SubscribeItemCollection = new ObservableCollection<HisSubscribeModel>();
            DistributionItemCollection = new ObservableCollection<HisSubscribeDistributionModel>();
            SuccessItemCollection = new ObservableCollection<HisSubscribeSuccessModel>();
            LotteryDetailCollection = new ObservableCollection<LotteryDetailModel>();
        }

        public ObservableCollection<SubscribeGoodQuery> SubscribeGoodQueryCollection
        {
            get { return _SubscribeGoodQueryCollection; }
            set { _SubscribeGoodQueryCollection = value; }
        }
        public ObservableCollection<HisSubscribeModel> SubscribeItemCollection
        {
            get { return _SubscribeItemCollection; }
            set { _SubscribeItemCollection = value; }
        }
        public ObservableCollection<HisSubscribeDistributionModel> DistributionItemCollection
        {
            get { return _DistributionItemCollection; }
            set { _DistributionItemCollection = value; }
        }
        public ObservableCollection<HisSubscribeSuccessModel> SuccessItemCollection
        {
            get { return _SuccessItemCollection; }
            set { _SuccessItemCollection = value; }
        }
        public ObservableCollection<LotteryDetailModel> LotteryDetailCollection
        {
            get { return _LotteryDetailCollection; }
            set { _LotteryDetailCollection = value; }
        }

        public string UniqueId
        {
            get { return _UniqueId; }
            set { _UniqueId = value; }
        }

        /// <summary>
        /// 申购行情查询
        /// </summary>
        public void SendReqQuerySubscribeInfo()
        {
            // Every request passes an empty string as its first argument and UniqueId as its
            // second. The reply arrives later through the matching Res* override, not as a return
            // value.
            CoreComm.Instance().ReqQuerySubscribeInfo("", UniqueId);
        }

        /// <summary>
        /// 申购信息查询
        /// </summary>
        public void SendReqSpQuerySubscribe()
        {
            CoreComm.Instance().ReqQuerySubscribe("", UniqueId);
        }

        /// <summary>
        /// 发行数据查询
        /// </summary>
        public void SendReqSpQuerySubscribeDistribution()
        {
            CoreComm.Instance().ReqQuerySubscribeDistribution("", UniqueId);
        }

        /// <summary>
        /// 申购成功数据查询
        /// </summary>
        public void SendReqSpQuerySubscribeSuccess()
        {
            CoreComm.Instance().ReqQuerySubscribeSuccess("", UniqueId);
        }

        /// <summary>
        /// 摇号数据查询
        /// </summary>
        public void SendReqQueryLotteryDetail()
        {
           CoreComm.Instance().ReqQueryLotteryDetail("", UniqueId);
        }

        /// <summary>
        /// 申购行情数据返回
        /// </summary>
        public override void ResQuerySubscribeInfo(WfDataSet dataset)
        {
            // Drops a reply whose token belongs to another caller. A reply with no Token at all is
            // accepted. If UniqueId is still null, any reply that carries a non-null CtrlToken is
            // dropped.
            if (dataset.Token != null && !dataset.Token.CtrlToken.Equals(UniqueId))
            {
                return;
            }
            // The token check runs on the calling thread. The collection work is run on the UI
            // thread, directly if the call is already there and queued otherwise, because the
            // bound ObservableCollection must be changed on the thread that owns the view.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (dataset.ReturnCode == 0)
                {
                    // Clearing first makes each reply replace the previous list rather than append
                    // to it.
                    SubscribeGoodQueryCollection.Clear();
                    // The index only advances for rows that pass the status filter. For example,
                    // three rows with statuses Preodr, other, Preodr become items numbered 1 and 2
                    // with no gap.
                    int index = 1;
                    dataset.Value.ForEach(dict =>
                    {
                        // Compares the string from the Preodr enum's GetValue with the row's
                        // StockStatus field. Rows in any other status are skipped.
                        if (EnumStockStatus.Preodr.GetValue().Equals(CommonUtil.GetValue(dict, "StockStatus")))
                        {
                            // Both LotteryUnit and NumIncrement are read from the same BuyUnit
                            // field, so they always hold the same value.
                            SubscribeGoodQuery item = new SubscribeGoodQuery()
                            {
                                Index = index++,
                                StockCode = CommonUtil.GetValue(dict, "StockCode"),
                                StockName = CommonUtil.GetValue(dict, "StockName"),
                                MinSubscribeNum = CommonUtil.GetValue(dict, "MinBuyNum"),
                                MaxSubscribeNum = CommonUtil.GetValue(dict, "MaxBuyNum"),
                                UserMaxSubscribeNum = CommonUtil.GetValue(dict, "MaxUserBuyNum"),
                                TotalShares = CommonUtil.GetValue(dict, "TotalNum"),
                                SubscribeFeeRate = CommonUtil.GetValue(dict, "BuyRate"),
                                SubscribDate = CommonUtil.GetValue(dict, "SubscribeDate"),
                                SubscribEndDate = CommonUtil.GetValue(dict, "SubscribeEndDate"),
                                YaoHaoDate = CommonUtil.GetValue(dict, "YhDate"),
                                AllocateDate = CommonUtil.GetValue(dict, "DbDate"),
                                LotteryUnit = CommonUtil.GetValue(dict, "BuyUnit"),
                                MarketDate = CommonUtil.GetValue(dict, "MarketDate"),
                                MarketPrice = CommonUtil.GetValue(dict, "Price"),
                                NumIncrement = CommonUtil.GetValue(dict, "BuyUnit"),
                            };
                            SubscribeGoodQueryCollection.Add(item);
                        }
                    });
                }
                else
                {
                    // Failure branch: shows the reply's ErrorInfo in a modal error box titled with
                    // the ERROR resource string, and leaves the current list untouched.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, MsgDirection.None);
                }
            });
        }

        /// <summary>
        /// 申购信息查询返回
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResQuerySubscribe(WfDataSet dataset)
        {
            // Unlike the market-info handler, this one has no token check, so any reply delivered
            // here refills the list. ReturnCode is tested before dispatching, so only the chosen
            // branch is queued to the UI thread.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    SubscribeItemCollection.Clear();
                    int index = 1;
                    dataset.Value.ForEach(dict =>
                    {
                        // Field keys are read exactly as written, mixed casing included, since
                        // each must match its key in the reply dictionary. Currency is turned into
                        // display text by GetMoneyType rather than stored as the raw code.
                        HisSubscribeModel model = new HisSubscribeModel()
                        {
                            Index = index++,
                            StockCode = CommonUtil.GetValue(dict, "StockCode"),
                            StockName = CommonUtil.GetValue(dict, "StockName"),
                            SubscribeNum = CommonUtil.GetValue(dict, "ApplyQty"),
                            SubscribeMoney = CommonUtil.GetValue(dict, "ApplyAmt"),
                            SubscribeTime = CommonUtil.GetValue(dict, "applytime"),
                            OccurDate = CommonUtil.GetValue(dict, "excDate"),
                            FrozenMoney = CommonUtil.GetValue(dict, "frozenMny"),
                            SubscribePrice = CommonUtil.GetValue(dict, "excPrice"),
                            Currency = GetMoneyType(CommonUtil.GetValue(dict, "MoneyType"))//币种类型：0-人民币，1-港币，2-美元
                        };
                        SubscribeItemCollection.Add(model);
                    });
                });
            }
            else
            {
                // Error path: the dialog is shown on the UI thread, and SubscribeItemCollection
                // keeps its earlier contents.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, MsgDirection.None);
                });
            }
        }

        /// <summary>
        /// 发行数据查询返回
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResQuerySubscribeDistribution(WfDataSet dataset)
        {
            // Fills the distribution list with one row per issued number range, running from
            // StartNo to EndNo, together with its count and date. There is no token check here
            // either.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    DistributionItemCollection.Clear();
                    int index = 1;
                    dataset.Value.ForEach(dict =>
                    {
                        // DistributionCount comes from the lower-case totalqty key, not from a
                        // value computed from StartNo and EndNo.
                        HisSubscribeDistributionModel model = new HisSubscribeDistributionModel()
                        {
                            Index = index++,
                            StockCode = CommonUtil.GetValue(dict, "StockCode"),
                            StockName = CommonUtil.GetValue(dict, "StockName"),
                            DistributionStartNum = CommonUtil.GetValue(dict, "StartNo"),
                            DistributionEndNum = CommonUtil.GetValue(dict, "EndNo"),
                            DistributionCount = CommonUtil.GetValue(dict, "totalqty"),
                            DistributionDate = CommonUtil.GetValue(dict, "DbDate")
                        };
                        DistributionItemCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, MsgDirection.None);
                });
            }
        }

        /// <summary>
        /// 申购成功数据查询返回
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResQuerySubscribeSuccess(WfDataSet dataset)
        {
            // Refills the success list. Each row joins the amounts applied for, frozen, won,
            // charged and unfrozen for one stock.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    SuccessItemCollection.Clear();
                    int index = 1;
                    dataset.Value.ForEach(dict =>
                    {
                        // SuccessNum and SuccessMoney come from LpQty and LpAmt, and
                        // SuccessNumCount comes from PasAppQty. These are separate fields of the
                        // reply, and nothing is summed here.
                        HisSubscribeSuccessModel model = new HisSubscribeSuccessModel()
                        {
                            Index = index++,
                            StockCode = CommonUtil.GetValue(dict, "StockCode"),
                            StockName = CommonUtil.GetValue(dict, "StockName"),
                            SubscribeNum = CommonUtil.GetValue(dict, "ApplyQty"),
                            SubscribeMoney = CommonUtil.GetValue(dict, "ApplyAmt"),
                            FreezeMoney = CommonUtil.GetValue(dict, "frozenMny"),
                            SuccessNum = CommonUtil.GetValue(dict, "LpQty"),
                            SuccessMoney = CommonUtil.GetValue(dict, "LpAmt"),
                            SuccessFare = CommonUtil.GetValue(dict, "Charges"),
                            UnfreezeMoney = CommonUtil.GetValue(dict, "unfroMny"),
                            SuccessNumCount = CommonUtil.GetValue(dict, "PasAppQty"),
                            SubscribePrice = CommonUtil.GetValue(dict, "excPrice"),
                            Currency = GetMoneyType(CommonUtil.GetValue(dict, "MoneyType")),//币种类型：0-人民币，1-港币，2-美元
                            YaohaoDate = CommonUtil.GetValue(dict, "YhDate")
                        };
                        SuccessItemCollection.Add(model);
                    });
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, MsgDirection.None);
                });
            }
        }

        /// <summary>
        /// 摇号数据查询返回
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResQueryLotteryDetail(WfDataSet dataset)
        {
            // Refills the lottery-detail list. Each row carries a ticket code, a start code and a
            // step code as strings taken straight from the reply.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    LotteryDetailCollection.Clear();
                    int index = 1;
                    dataset.Value.ForEach(dict =>
                    {
                        LotteryDetailModel model = new LotteryDetailModel()
                        {
                            Index = index++,
                            StockCode = CommonUtil.GetValue(dict, "StockCode"),
                            StockName = CommonUtil.GetValue(dict, "StockName"),
                            SignNum = CommonUtil.GetValue(dict, "TicketCode"),
                            LotteryStartNum = CommonUtil.GetValue(dict, "StartNoCode"),
                            LotteryStepNum = CommonUtil.GetValue(dict, "StepCode")
                        };
                        LotteryDetailCollection.Add(model);
                    });
                });
            }
            else
            {
                // Same error handling as the other handlers: a modal dialog on the UI thread, and
                // the existing lottery rows stay in place.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, MsgDirection.None);
                });
            }
        }

        /// <summary>
        /// Maps the reply's MoneyType code to a localized label. "0" gives RMB_TXT and "1" gives
        /// HK_TXT. Every other value, including "2", null, an empty string or an unknown code such
        /// as "5", falls through to USD_TXT.
        /// </summary>
        private string GetMoneyType(string type)
        {
            if (type == "0")
            {
                return CoreResource.GetString("RMB_TXT");
            }
            else if (type == "1")
            {
                return CoreResource.GetString("HK_TXT");
            }
            else
            {
                return CoreResource.GetString("USD_TXT");
            }
        }
    }
}
