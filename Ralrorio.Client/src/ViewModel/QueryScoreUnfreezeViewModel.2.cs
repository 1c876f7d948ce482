/*
 * Queries score unfreeze records and shows them as a numbered list. The ReqQuery command sends the
 * request through CoreComm with an empty string argument. The answer arrives later through the
 * ResQueryClientScoreUnfreeze override. On success, that override rebuilds ScoreUnfreezeCollection
 * on the UI thread; on failure, it sends the error text as a NotificationMessage. The constructor
 * creates the collection, and this class afterwards only clears and refills it.
 */
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using System.Collections.ObjectModel;
using Ralrorio.Client.Core;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.ViewModel.Message;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 积分解冻查询视图模型
    /// </summary>
    public class QueryScoreUnfreezeViewModel : CommonViewModel
    {

        private ObservableCollection<ScoreUnfreezeModel> _scoreUnfreezeCollection;

        public ObservableCollection<ScoreUnfreezeModel> ScoreUnfreezeCollection
        {
            get { return _scoreUnfreezeCollection; }
            set 
            { 
                _scoreUnfreezeCollection = value;
                RaisePropertyChanged("ScoreUnfreezeCollection");
            }
        }
        

        public ICommand ReqQuery
        {
            get
            {
                // Each read of the property builds a new RelayCommand, which has no can-execute
                // condition.
                return new RelayCommand(() =>
                                        {
                                            CoreComm.Instance().ReqQueryClientScoreUnfreeze("");
                                        });
            }
        }


        public QueryScoreUnfreezeViewModel()
        {
            ScoreUnfreezeCollection = new ObservableCollection<ScoreUnfreezeModel>();
        }

        public override void ResQueryClientScoreUnfreeze(WfDataSet dataset)
        {
            // The base handler runs first, before any rows are touched here.
            base.ResQueryClientScoreUnfreeze(dataset);
            if (dataset.ReturnCode == 0)
            {
                // The rebuild goes through the dispatcher so that the bound collection is only
                // changed on the UI thread, whatever thread delivers the response.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                      {
                                                          ScoreUnfreezeCollection.Clear();
                                                          // The index counts only kept rows, starting at 1: if
                                                          // the second of three rows is dropped, the shown
                                                          // indexes are 1 and 2.
                                                          int index = 1;
                                                          // A null Value leaves the collection empty after the
                                                          // clear.
                                                          if(dataset.Value!=null)
                                                          dataset.Value.ForEach(dictionary =>
                                                                                    {
                                                                                        // Rows whose ERROR_CODE equals
                                                                                        // EN_BANK_SECU_CANT_CANCEL are dropped; a row
                                                                                        // without an ERROR_CODE key compares as an empty
                                                                                        // string and is kept.
                                                                                        if ((dictionary.ContainsKey("ERROR_CODE")? dictionary["ERROR_CODE"]:"") != "EN_BANK_SECU_CANT_CANCEL")
                                                                                        {
                                                                                            ScoreUnfreezeModel model = new ScoreUnfreezeModel(dictionary);
                                                                                            model.Index = index.ToString();
                                                                                            ScoreUnfreezeCollection.Add(model);
                                                                                            index += 1;
                                                                                        }
                                                                                    });
                                                      });
            }
            else
            {
                // On failure the rows already shown stay unchanged, and the error text goes to
                // whichever recipient handles NotificationMessage.
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
            }
        }


    }
}
