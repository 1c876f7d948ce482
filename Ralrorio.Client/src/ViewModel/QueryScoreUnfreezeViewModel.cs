/*
 * Keeps the rows of a score unfreeze query for display. The ReqQuery command sends the request
 * through the shared CoreComm instance. The answer arrives later through the
 * ResQueryClientScoreUnfreeze override, which rebuilds ScoreUnfreezeCollection on the UI thread.
 * On a nonzero return code it broadcasts the error text instead. Rows whose EXCH_TYPE is "2" are
 * left out.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Ralrorio.Base.Common;
using GalaSoft.MvvmLight.Ioc;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Util;
using Ralrorio.Base.Core;
using Ralrorio.Expression.Controls;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System.Windows.Input;
using Ralrorio.Expression;
using System.Windows.Threading;
using System.Windows;
using Ralrorio.Client.Core;
using Ralrorio.Client.Common;
using System.Timers;
using System.Windows.Interop;
using Ralrorio.Client.ViewModel;

namespace Ralrorio.Client.ViewModel
{
    public class QueryScoreUnfreezeViewModel : CommonViewModel
    {
        #region 私有变量
        /// <summary>
        /// Created once in the constructor and then cleared and refilled in place, so bindings keep
        /// seeing the same instance.
        /// </summary>
        private ObservableCollection<ScoreUnfreezeModel> _scoreUnfreezeCollection;

        #endregion

        #region 公有变量

        //积分解冻查询列表
        public ObservableCollection<ScoreUnfreezeModel> ScoreUnfreezeCollection
        {
            get
            {
                return _scoreUnfreezeCollection;
            }
            set
            {
                _scoreUnfreezeCollection = value;
                this.RaisePropertyChanged("ScoreUnfreezeCollection");
            }
        }


        #endregion
        #region 构造函数

        public QueryScoreUnfreezeViewModel()
        {
            ScoreUnfreezeCollection = new ObservableCollection<ScoreUnfreezeModel>();
        }

        #endregion

        #region 公开属性

        #region 查询

        //查询请求
        public ICommand ReqQuery
        {
            get
            {
                // A new RelayCommand is built on every read of the property; it takes no
                // parameter, has no can-execute check, and its effect is seen only when the
                // response override runs.
                return new RelayCommand(() =>
                {
                    CoreComm.Instance().ReqQueryClientScoreUnfreeze("");
                });
            }
        }

        #endregion


        #endregion end of 公开属性

        #region 响应
        /// <summary>
        /// 独立查询请求响应
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResQueryClientScoreUnfreeze(WfDataSet dataset)
        {
            // The base handler runs first, whatever the return code.
            base.ResQueryClientScoreUnfreeze(dataset);
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Clearing comes first, so a successful reply whose Value is null leaves an
                    // empty list rather than stale rows.
                    ScoreUnfreezeCollection.Clear();
                    int index = 1;
                    if (dataset.Value != null)
                    {
                        dataset.Value.ForEach(dictionary =>
                        {

                            // A row without EXCH_TYPE counts as "" and is kept. Index counts kept
                            // rows only: for EXCH_TYPE values 1, 2, 1 the two kept rows get "1"
                            // and "2".
                            String exchangeType = dictionary.ContainsKey("EXCH_TYPE") ? dictionary["EXCH_TYPE"] : "";
                            if (exchangeType != "2")
                            {
                                ScoreUnfreezeModel model = new ScoreUnfreezeModel(dictionary);
                                model.Index = index.ToString();
                                ScoreUnfreezeCollection.Add(model);
                                index++;
                            }
                        });
                    }
                });
            }
            else
            {
                // Sent on the default messenger with no token, so any recipient of
                // NotificationMessage receives it; the list keeps its previous rows.
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(dataset.ErrorInfo));
            }
        }


        #endregion
    }
}
