/*
 * Backs a subscription-query screen. Five Send methods pass UniqueId to the shared CoreComm
 * instance, and five Res overrides receive the WfDataSet replies. On success, each reply handler
 * moves to the UI thread, clears one bound ObservableCollection and refills it from the string
 * dictionaries in dataset.Value, numbering rows from 1. A nonzero ReturnCode shows
 * dataset.ErrorInfo in an error box instead and leaves that collection's rows as they were. Only
 * the subscription-info handler checks the reply's token against UniqueId before doing anything.
 */
namespace Ralrorio.Client.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Ralrorio.Base.Common;
    using Ralrorio.Base.Core;
    using Ralrorio.Base.Util;
    using Ralrorio.Client.Common;
    using Ralrorio.Client.ViewModel.Base;
    using Ralrorio.Client.ViewModel.Model;
    using Ralrorio.Expression.Controls;

    /// <summary>
    /// Holds one collection per reply kind. The handlers refill each collection in place and never
    /// reassign it, so a view bound to a collection once keeps seeing the same instance.
    /// </summary>
    public class QuerySubscribeViewModel : CommonViewModel
    {
        /// <summary>
        /// Backing fields for the bound collections. The constructor creates them non-null, so the
        /// handlers can call Clear and Add without checking for null first.
        /// </summary>
        private ObservableCollection<SubscribeGoodQuery> subscribeGoodQueryCollection;
        private ObservableCollection<HisSubscribeModel> subscribeItemCollection;
        private ObservableCollection<HisSubscribeDistributionModel> distributionItemCollection;
        private ObservableCollection<HisSubscribeSuccessModel> successItemCollection;
        private ObservableCollection<LotteryDetailModel> lotteryDetailCollection;
        /// <summary>
        /// Correlation value passed with every request. ResQuerySubscribeInfo compares it with the
        /// reply's CtrlToken. It stays null until a caller assigns UniqueId.
        /// </summary>
        private string uniqueId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public QuerySubscribeViewModel()
        {
            // All five collections are created before any request can be sent. A handler's Clear
            // therefore only meets null if a caller later stores null through one of the public
            // setters.
            this.SubscribeGoodQueryCollection = new ObservableCollection<SubscribeGoodQuery>();
            this.SubscribeItemCollection = new ObservableCollection<HisSubscribeModel>();
            this.DistributionItemCollection = new ObservableCollection<HisSubscribeDistributionModel>();
            this.SuccessItemCollection = new ObservableCollection<HisSubscribeSuccessModel>();
            this.LotteryDetailCollection = new ObservableCollection<LotteryDetailModel>();
        }

        /// <summary>
        /// These setters only store the reference and raise no change notification themselves.
        /// Bound views learn about row changes through the collection's own change events, not
        /// through this property.
        /// </summary>
        public ObservableCollection<SubscribeGoodQuery> SubscribeGoodQueryCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.subscribeGoodQueryCollection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.subscribeGoodQueryCollection = value;
            }
        }

        public ObservableCollection<HisSubscribeModel> SubscribeItemCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.subscribeItemCollection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.subscribeItemCollection = value;
            }
        }

        public ObservableCollection<HisSubscribeDistributionModel> DistributionItemCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.distributionItemCollection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.distributionItemCollection = value;
            }
        }

        public ObservableCollection<HisSubscribeSuccessModel> SuccessItemCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.successItemCollection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.successItemCollection = value;
            }
        }

        public ObservableCollection<LotteryDetailModel> LotteryDetailCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.lotteryDetailCollection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.lotteryDetailCollection = value;
            }
        }

        /// <summary>
        /// Read afresh by each Send method at call time. Changing it affects later requests and the
        /// token check in later subscription-info replies, not requests already sent.
        /// </summary>
        public string UniqueId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.uniqueId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.uniqueId = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendReqQuerySubscribeInfo()
        {
            // Nothing is read back from this call. The rows for it arrive later through
            // ResQuerySubscribeInfo, which accepts a tagged reply only when its token equals this
            // same UniqueId.
            Ralrorio.Client.Core.CoreComm.Instance().ReqQuerySubscribeInfo("", this.UniqueId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendReqSpQuerySubscribe()
        {
            // The reply for this request fills SubscribeItemCollection through ResQuerySubscribe.
            Ralrorio.Client.Core.CoreComm.Instance().ReqQuerySubscribe("", this.UniqueId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendReqSpQuerySubscribeDistribution()
        {
            // The reply for this request fills DistributionItemCollection through
            // ResQuerySubscribeDistribution.
            Ralrorio.Client.Core.CoreComm.Instance().ReqQuerySubscribeDistribution("", this.UniqueId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendReqSpQuerySubscribeSuccess()
        {
            // The reply for this request fills SuccessItemCollection through
            // ResQuerySubscribeSuccess.
            Ralrorio.Client.Core.CoreComm.Instance().ReqQuerySubscribeSuccess("", this.UniqueId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendReqQueryLotteryDetail()
        {
            // The reply for this request fills LotteryDetailCollection through
            // ResQueryLotteryDetail.
            Ralrorio.Client.Core.CoreComm.Instance().ReqQueryLotteryDetail("", this.UniqueId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResQuerySubscribeInfo(WfDataSet dataset)
        {
            // Replies tagged for another control are dropped before any UI work is queued. A reply
            // whose Token is null passes this check and is processed. If UniqueId is null, any
            // reply carrying a token fails the Equals test and is dropped.
            if ((dataset.Token != null) && !dataset.Token.CtrlToken.Equals(this.UniqueId))
            {
                return;
            }
            // CheckBeginInvokeOnUI runs the delegate at once when already on the UI thread and
            // otherwise queues it on the dispatcher. Either way, the bound collection and the
            // message box are touched only on the UI thread.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                if (dataset.ReturnCode == 0)
                {
                    // num is declared inside the UI delegate, so numbering restarts at 1 for every
                    // reply. The per-row delegate captures num and increments it once for each row
                    // it adds.
                    int num = 1;
                    // Clearing first makes the list show exactly this reply's accepted rows. A
                    // reply with an empty Value therefore leaves the list empty.
                    this.SubscribeGoodQueryCollection.Clear();
                    dataset.Value.ForEach(delegate (Dictionary<string, string> dict) {
                        // A row whose status field does not equal the string value of
                        // EnumStockStatus.Preodr is skipped. Returning from the per-row delegate
                        // works like continue. Because num++ runs only for added rows, the indices
                        // stay consecutive: with three rows where only the first and third match,
                        // they get Index 1 and 2.
                        if (!EnumExtensions.GetValue(EnumStockStatus.Preodr).Equals(CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36352))))
                        {
                            return;
                        }
                        // Every field is copied as a string straight from the row dictionary
                        // through CommonUtil.GetValue. Nothing is parsed, converted or
                        // range-checked here. Display formatting is left to the model or the view.
                        this.SubscribeGoodQueryCollection.Add(new SubscribeGoodQuery { 
                            Index = num++,
                            StockCode = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(21004)),
                            StockName = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22148)),
                            MinSubscribeNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22172)),
                            MaxSubscribeNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22216)),
                            UserMaxSubscribeNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22258)),
                            TotalShares = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22306)),
                            SubscribeFeeRate = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36380)),
                            SubscribDate = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22346)),
                            SubscribEndDate = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22390)),
                            YaoHaoDate = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22430)),
                            AllocateDate = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22458)),
                            LotteryUnit = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22488)),
                            MarketDate = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22516)),
                            MarketPrice = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(18638)),
                            NumIncrement = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22488))
                        });
                    });
                }
                else
                {
                    // On a nonzero ReturnCode the previous rows stay in place. The server's
                    // ErrorInfo is shown with an OK button and MessageBoxImage.Hand, the error
                    // icon, under a resource-provided caption shared by all five handlers.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(6000)), MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResQuerySubscribe(WfDataSet dataset)
        {
            // Unlike ResQuerySubscribeInfo, this handler checks no token. Any successful reply
            // replaces the rows, whichever UniqueId its request carried. The ReturnCode test runs
            // on the calling thread, and only the chosen branch is sent to the dispatcher.
            if (dataset.ReturnCode == 0)
            {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                    // No row is filtered out here, so Index is simply the row's position in
                    // dataset.Value plus one. A fresh num per reply keeps a second reply from
                    // continuing the first one's numbering.
                    int num = 1;
                    this.SubscribeItemCollection.Clear();
                    dataset.Value.ForEach(delegate (Dictionary<string, string> dict) {
                        // Currency is the only field that is transformed, by going through
                        // GetMoneyType. All other fields are copied as raw strings under the same
                        // keys that ResQuerySubscribeSuccess uses for the matching properties.
                        this.SubscribeItemCollection.Add(new HisSubscribeModel { 
                            Index = num++,
                            StockCode = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(21004)),
                            StockName = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22148)),
                            SubscribeNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(26472)),
                            SubscribeMoney = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(26500)),
                            SubscribeTime = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(26530)),
                            OccurDate = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(26554)),
                            FrozenMoney = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36420)),
                            SubscribePrice = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(29464)),
                            Currency = this.GetMoneyType(CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(26578)))
                        });
                    });
                });
            }
            else
            {
                // The error path also goes through the dispatcher, because the message box must be
                // shown on the UI thread just like the collection updates.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(6000)), MessageBoxButton.OK, MessageBoxImage.Hand);
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResQuerySubscribeDistribution(WfDataSet dataset)
        {
            // Same pattern as ResQuerySubscribe: no token check and no row filter. Each row
            // becomes one distribution model. DistributionDate is read with the same key that
            // ResQuerySubscribeInfo uses for AllocateDate.
            if (dataset.ReturnCode == 0)
            {
                // Clear and refill happen inside one dispatcher call, so the view never sees the
                // old and new rows mixed.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                    int num = 1;
                    this.DistributionItemCollection.Clear();
                    dataset.Value.ForEach(delegate (Dictionary<string, string> dict) {
                        this.DistributionItemCollection.Add(new HisSubscribeDistributionModel { 
                            Index = num++,
                            StockCode = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(21004)),
                            StockName = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22148)),
                            DistributionStartNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36452)),
                            DistributionEndNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36490)),
                            DistributionCount = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36524)),
                            DistributionDate = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22458))
                        });
                    });
                });
            }
            else
            {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(6000)), MessageBoxButton.OK, MessageBoxImage.Hand);
                });
            }
        }

        /// <summary>
        /// Builds the widest row model in this class from one dictionary per row. FreezeMoney uses
        /// the key that ResQuerySubscribe uses for FrozenMoney, and YaohaoDate uses the key that
        /// ResQuerySubscribeInfo uses for YaoHaoDate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResQuerySubscribeSuccess(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                    // Numbering again starts at 1 for each reply and counts every row, since no
                    // row is skipped.
                    int num = 1;
                    this.SuccessItemCollection.Clear();
                    dataset.Value.ForEach(delegate (Dictionary<string, string> dict) {
                        this.SuccessItemCollection.Add(new HisSubscribeSuccessModel { 
                            Index = num++,
                            StockCode = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(21004)),
                            StockName = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22148)),
                            SubscribeNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(26472)),
                            SubscribeMoney = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(26500)),
                            FreezeMoney = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36420)),
                            SuccessNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36550)),
                            SuccessMoney = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36578)),
                            SuccessFare = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36608)),
                            UnfreezeMoney = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36632)),
                            SuccessNumCount = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36668)),
                            SubscribePrice = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(29464)),
                            Currency = this.GetMoneyType(CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(26578))),
                            YaohaoDate = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22430))
                        });
                    });
                });
            }
            else
            {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(6000)), MessageBoxButton.OK, MessageBoxImage.Hand);
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResQueryLotteryDetail(WfDataSet dataset)
        {
            // Same clear-and-refill pattern for lottery rows, with no token check and no filter.
            // Only stock code, name and three number fields are copied into each
            // LotteryDetailModel.
            if (dataset.ReturnCode == 0)
            {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                    int num = 1;
                    this.LotteryDetailCollection.Clear();
                    // An empty Value leaves LotteryDetailCollection empty after the Clear above,
                    // rather than keeping the earlier rows.
                    dataset.Value.ForEach(delegate (Dictionary<string, string> dict) {
                        this.LotteryDetailCollection.Add(new LotteryDetailModel { 
                            Index = num++,
                            StockCode = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(21004)),
                            StockName = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(22148)),
                            SignNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36694)),
                            LotteryStartNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36714)),
                            LotteryStepNum = CommonUtil.GetValue(dict, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(36752))
                        });
                    });
                });
            }
            else
            {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(6000)), MessageBoxButton.OK, MessageBoxImage.Hand);
                });
            }
        }

        /// <summary>
        /// Maps the raw currency field to one of two display strings. A value equal to a single
        /// code gives the first string, and every other value falls through to the second, so there
        /// is no error case. ResQuerySubscribe and ResQuerySubscribeSuccess both use it for
        /// Currency.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetMoneyType(string type)
        {
            // String == compares contents exactly and case-sensitively. A value that differs only
            // in letter case or surrounding spaces therefore falls through to the default result.
            if (type == e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2318))
            {
                return e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(21898);
            }
            return e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(21908);
        }
    }
}
