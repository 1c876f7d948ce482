/*
 * Holds the client's asset rating and points figures for binding, each as a string raising
 * PropertyChanged on every assignment. ReqQuery sends two requests through CoreComm, a level query
 * and an integral query. The ResQueryClientLevel override copies five asset fields and the
 * ResQueryClientIntegral override copies three points fields, each from the first row of a
 * successful WfDataSet. ResetValue blanks all eight, and CloseTrade and MinimizeTrade only post
 * control messages to MessageCenter for other code to act on.
 */
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using System;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel
{
    public class QueryScoreViewModel : CommonViewModel
    {
        #region Fields
        /// <summary>
        /// Backing strings hold the values exactly as read from the dataset, with no parsing or
        /// formatting, and stay null until a response or ResetValue sets them.
        /// </summary>
        private string _allAvgAsset;
        private string _allInBalance;
        private string _allOutBalance;
        private string _assetLevel;
        private string _enableIntegral;
        private string _frozenIntegral;
        private string _monAvgBizBalance;
        private string _overdueIntegral;
        #endregion

        #region Properties
        /// <summary>
        /// 近一月日均资金
        /// </summary>
        public string AllAvgAsset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allAvgAsset; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Every property setter here raises PropertyChanged even when the new value equals
                // the old one, so a repeated response still refreshes bindings.
                _allAvgAsset = value;
                RaisePropertyChanged("AllAvgAsset");
            }
        }

        /// <summary>
        /// 近一月累计转入
        /// </summary>
        public string AllInBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allInBalance; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _allInBalance = value;
                RaisePropertyChanged("AllInBalance");
            }
        }

        /// <summary>
        /// 近一月累计转出
        /// </summary>
        public string AllOutBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allOutBalance; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _allOutBalance = value;
                RaisePropertyChanged("AllOutBalance");
            }
        }

        /// <summary>
        /// 资产评级
        /// </summary>
        public string AssetLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _assetLevel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _assetLevel = value;
                RaisePropertyChanged("AssetLevel");
            }
        }

        /// <summary>
        /// 可用积分
        /// </summary>
        public string EnableIntegral
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _enableIntegral; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _enableIntegral = value;
                RaisePropertyChanged("EnableIntegral");
            }
        }

        /// <summary>
        /// 冻结积分
        /// </summary>
        public string FrozenIntegral
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _frozenIntegral; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _frozenIntegral = value;
                RaisePropertyChanged("FrozenIntegral");
            }
        }

        /// <summary>
        /// 本月业务日均资产
        /// </summary>
        public string MonAvgBizBalance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _monAvgBizBalance; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _monAvgBizBalance = value;
                RaisePropertyChanged("MonAvgBizBalance");
            }
        }

        /// <summary>
        /// 失效扣减积分
        /// </summary>
        public string OverdueIntegral
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _overdueIntegral; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _overdueIntegral = value;
                RaisePropertyChanged("OverdueIntegral");
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand. Running it sets all eight properties to
        /// String.Empty rather than null and sends no request, so the screen stays blank until
        /// ReqQuery is run again.
        /// </summary>
        public ICommand ResetValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new RelayCommand(() =>
                                            {
                                                AssetLevel = String.Empty;
                                                MonAvgBizBalance = String.Empty;
                                                AllAvgAsset = String.Empty;
                                                AllInBalance = String.Empty;
                                                AllOutBalance = String.Empty;

                                                EnableIntegral = String.Empty;
                                                FrozenIntegral = String.Empty;
                                                OverdueIntegral = String.Empty;
                                            });
            }
        }

        #region Command
        /// <summary>
        /// Sends the level and integral queries back to back without waiting for either reply; the
        /// properties change later, when the matching Res override runs.
        /// </summary>
        public ICommand ReqQuery
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(() =>
            {
                // Each reply fills only its own group of properties (five for level, three for
                // integral), so the order in which the two arrive does not change the end result.
                CoreComm.Instance().ReqQueryClientLevel("");
                CoreComm.Instance().ReqQueryClientIntegral("");
            });
        }

        /// <summary>
        /// Posts a CloseTrade message with a null payload; this view model closes nothing itself.
        /// </summary>
        public ICommand CloseTrade
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(() =>
            {
                MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CloseTrade, null));
            });
        }

        /// <summary>
        /// Uses the CollapseTrade message type, the same one TopButtonViewModel.NavigateToTrade
        /// sends.
        /// </summary>
        public ICommand MinimizeTrade
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(() =>
            {
                MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CollapseTrade, null));
            });
        }
        #endregion   
        #endregion

       
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QueryScoreViewModel()
        {
        }
        #endregion

        #region 重载父类的方法，用于接收数据
        /// <summary>
        /// The base handler runs first, then the five asset properties are copied from row 0. For
        /// example, ReturnCode 0 with two rows updates from the first row only and ignores the
        /// second; ReturnCode -1, or 0 with an empty Value, leaves the earlier figures on screen
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResQueryClientLevel(WfDataSet dataset)
        {
            base.ResQueryClientLevel(dataset);
            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                AssetLevel = dataset.Value[0]["assetlevel"];//资产评级
                MonAvgBizBalance = dataset.Value[0]["monavgbizbalance"];//本月业务日均资产
                AllAvgAsset = dataset.Value[0]["allavgasset"];//近一月日均资产
                AllInBalance = dataset.Value[0]["allinbalance"];//近一月累计转入
                AllOutBalance = dataset.Value[0]["alloutbalance"];//近一月累计转出
            }
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResQueryClientIntegral(WfDataSet dataset)
        {
            base.ResQueryClientIntegral(dataset);
            // Same guard as the level reply: only a zero ReturnCode with at least one row updates
            // the three points values, and only row 0 is read.
            if (dataset.ReturnCode == 0 && dataset.Value.Count > 0)
            {
                EnableIntegral = dataset.Value[0]["enableintegral"];//可用积分
                FrozenIntegral = dataset.Value[0]["frozenintegral"];//冻结积分
                OverdueIntegral = dataset.Value[0]["overdueintegral"];//失效扣减积分
            }
           
        }
        #endregion
    }
}
