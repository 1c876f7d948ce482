/*
 * Keeps two order lists, one filled by the cancel-order query and one by the order query, and lets
 * the user withdraw orders from either list. Commands send query and withdraw requests through the
 * CoreComm singleton. The overridden ResSp handlers take a WfDataSet and either refill the
 * matching collection on the UI thread or report its error text. A withdraw is only requested
 * after the user confirms a DialogMessage sent through the MvvmLight messenger. A successful
 * withdraw response runs both queries again, so both lists are refreshed.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using MessageBox = System.Windows.MessageBox;

namespace Ralrorio.Client.ViewModel
{
    public class OrderSpViewModel : CommonViewModel
    {
        private ObservableCollection<OrderSpModel> _cancelOrderCollection;
        private ObservableCollection<OrderSpModel> _orderCollection;
        /// <summary>
        /// These views wrap the two collections. The constructor builds them once, over the
        /// instances it creates.
        /// </summary>
        private ListCollectionView _orderCollectionView;
        private ListCollectionView _cancelOrderCollectionView;

        public ObservableCollection<OrderSpModel> CancelOrderCollection
        {
            get { return _cancelOrderCollection; }
            set
            {
                _cancelOrderCollection = value;
                RaisePropertyChanged("CancelOrderCollection");
            }
        }

        public ObservableCollection<OrderSpModel> OrderCollection
        {
            get { return _orderCollection; }
            set
            {
                _orderCollection = value;
                RaisePropertyChanged("OrderCollection");
            }
        }

        public ListCollectionView OrderCollectionView
        {
            get { return _orderCollectionView; }
            set
            {
                _orderCollectionView = value;
                RaisePropertyChanged("OrderCollectionView");
            }
        }

        public ListCollectionView CancelOrderCollectionView
        {
            get { return _cancelOrderCollectionView; }
            set
            {
                _cancelOrderCollectionView = value;
                RaisePropertyChanged("CancelOrderCollectionView");
            }
        }

        /// <summary>
        /// The collections are assigned to their fields directly, and each view is set through its
        /// property so its change notification is raised. The views wrap these exact instances, so
        /// the response handlers clear and add in place rather than assigning new collections.
        /// </summary>
        public OrderSpViewModel()
        {
            _cancelOrderCollection = new ObservableCollection<OrderSpModel>();
            _orderCollection = new ObservableCollection<OrderSpModel>();
            OrderCollectionView = new ListCollectionView(OrderCollection);
            CancelOrderCollectionView = new ListCollectionView(CancelOrderCollection);
        }

        /// <summary>
        /// Each read of this property builds a new RelayCommand. The list only changes when
        /// ResSpQueryCancelOrder receives a data set with a zero return code.
        /// </summary>
        public ICommand ReqQueryCancelOrder
        {
            get { return new RelayCommand(() => { CoreComm.Instance().ReqSpQueryCancelOrder(""); }); }
        }

        public ICommand ReqQueryOrder
        {
            get { return new RelayCommand(() => { CoreComm.Instance().ReqSpQueryOrder(""); }); }
        }

        /// <summary>
        /// The order to withdraw comes in as the command parameter, and a null parameter does
        /// nothing.
        /// </summary>
        public ICommand OrderAction
        {
            get { return new RelayCommand<OrderSpModel>(orderModel =>
                                                            {
                                                                if (orderModel != null)
                                                                {
                                                                    // The number is used both in the prompt text and
                                                                    // later in the confirmation callback.
                                                                    var entrustNo = orderModel.EntrustNo;
                                                        // Orders with status 0, 1 or 8 are ignored without
                                                        // any message. ReqOrderActionInOrder excludes the
                                                        // same three codes.
                                                        if(orderModel.EntrustStatus == "0"||orderModel.EntrustStatus == "1"||orderModel.EntrustStatus == "8")
                                                            return;
                                                        // The dialog is sent with this view model as token,
                                                        // so only a receiver registered with that token gets
                                                        // it. The callback receives the user's choice and
                                                        // sends the withdraw only on OK or Yes.
                                                        Messenger.Default.Send(new DialogMessage("确定要撤销委托流水号为" + entrustNo + "的委托吗？",
                                                                                                 result =>
                                                                 {
                                                                     if (result == MessageBoxResult.OK ||
                                                                         result == MessageBoxResult.Yes)
                                                                     {
                                                                         // Every withdraw call in this class passes an empty
                                                                         // second argument. The outcome is handled in
                                                                         // ResSpOrderWithdraw.
                                                                         CoreComm.Instance().ReqSpOrderWithdraw(entrustNo, "");
                                                                     }
                                                                 })
                                                        {
                                                            Caption = "提示",
                                                            Button = MessageBoxButton.OKCancel,
                                                            Icon = MessageBoxImage.Question
                                                        }, this);
                                                                }
                                                            }); }
        }

        public ICommand ReqOrderActionInCancelOrder
        {
            get { return new RelayCommand(() =>
                                              {
                                                 // No status filter applies here, so every ticked row
                                                 // in the cancel-order list is offered for
                                                 // withdrawal.
                                                 var selectedItems = CancelOrderCollection.Where(model => model.IsSelected).ToArray();
                                                 if (selectedItems.Length > 0)
                                                 {
                                                     // The numbers are joined with a trailing comma. For
                                                     // example, ticked numbers 101 and 205 give
                                                     // "101,205,", which is appended to the prompt.
                                                     var b = selectedItems.Aggregate(string.Empty, (s, model) => s + model.EntrustNo + ",");

                                                     Messenger.Default.Send(new DialogMessage("确定要撤销委托流水号为" + b,
                                                                                              result =>
                                                                                                  {
                                                                                                      if (result ==
                                                                                                          MessageBoxResult.
                                                                                                              OK ||
                                                                                                          result ==
                                                                                                          MessageBoxResult.
                                                                                                              Yes)
                                                                                                      {
                                                                                                          // The selection was copied to an array before the
                                                                                                          // dialog opened, so ticking or unticking rows while
                                                                                                          // it is open does not change what is withdrawn. One
                                                                                                          // request goes out per order, and each response
                                                                                                          // reaches ResSpOrderWithdraw separately.
                                                                                                          foreach (var orderSpModel in selectedItems)
                                                                                                          {
                                                                                                              CoreComm.Instance().ReqSpOrderWithdraw(orderSpModel.EntrustNo, "");
                                                                                                          }
                                                                                                      }
                                                                                                  })
                                                     {
                                                         Caption = "提示",
                                                         Button = MessageBoxButton.OKCancel,
                                                         Icon = MessageBoxImage.Question
                                                     }, this);
                                                 }
                                                 else
                                                 {
                                                    // When nothing is ticked, an error dialog with no
                                                    // callback is shown, with its caption taken from the
                                                    // resource string "error".
                                                    Messenger.Default.Send(new DialogMessage("请选择要撤销的委托", null)
                                                    {
                                                        Caption = CoreResource.GetString("error"),
                                                        Button = MessageBoxButton.OK,
                                                        Icon = MessageBoxImage.Error
                                                    }, this);
                                                 }

                                              }); }
        }

        public ICommand ReqOrderActionInOrder
        {
            get { return new RelayCommand(() =>
                                              {
                                                  // Ticked rows with status 0, 1 or 8 are dropped. If
                                                  // only such rows are ticked, the array is empty and
                                                  // the user sees the nothing-selected error instead
                                                  // of a confirmation.
                                                  var selectedItems = OrderCollection.Where(model => model.IsSelected && (model.EntrustStatus != "0" && model.EntrustStatus != "1" && model.EntrustStatus != "8")).ToArray();
                                                  if (selectedItems.Length > 0)
                                                {
                                                    // Builds the same comma-terminated list as in
                                                    // ReqOrderActionInCancelOrder. For example, ticked
                                                    // numbers 7 and 9 give "7,9,".
                                                    var b = selectedItems.Aggregate(string.Empty, (s, model) => s + model.EntrustNo + ",");

                                                    Messenger.Default.Send(new DialogMessage("确定要撤销委托流水号为" + b,
                                                                                             result =>
                                                                                                 {
                                                                                                     if (result ==
                                                                                                         MessageBoxResult.
                                                                                                             OK ||
                                                                                                         result ==
                                                                                                         MessageBoxResult.
                                                                                                             Yes)
                                                                                                     {
                                                                                                         // Only the filtered orders are withdrawn, one
                                                                                                         // request each, and only after OK or Yes.
                                                                                                         foreach (var orderSpModel in selectedItems)
                                                                                                         {
                                                                                                             CoreComm.Instance().ReqSpOrderWithdraw(orderSpModel.EntrustNo, "");
                                                                                                         }
                                                                                                     }
                                                                                                 })
                                                    {
                                                        Caption = "提示",
                                                        Button = MessageBoxButton.OKCancel,
                                                        Icon = MessageBoxImage.Question
                                                    }, this);
                                                }
                                                else {
                                                    Messenger.Default.Send(new DialogMessage("请选择要撤销的委托", null)
                                                    {
                                                        Caption = CoreResource.GetString("error"),
                                                        Button = MessageBoxButton.OK,
                                                        Icon = MessageBoxImage.Error
                                                    }, this);
                                                }
                                              }); }
        }

        /// <summary>
        /// On a zero return code, this empties the cancel-order list and adds one OrderSpModel per
        /// dictionary in dataset.Value. Otherwise, the error text is sent as a NotificationMessage.
        /// </summary>
        public override void ResSpQueryCancelOrder(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0 )
            {
                // The clear and each add are separate UI work items. CheckBeginInvokeOnUI runs
                // them at once on the UI thread, or queues them from another thread. Items queued
                // from one thread at the same priority run in the order they were posted, so the
                // clear comes before the adds.
                DispatcherHelper.CheckBeginInvokeOnUI(() => { CancelOrderCollection.Clear(); });

                dataset.Value.ForEach(dictionary =>
                {
                    // The model is built on the calling thread, and only the collection change is
                    // sent to the UI thread. This matters because WPF requires a collection bound
                    // through a view to be changed on the UI thread.
                    var orderModel = new OrderSpModel(dictionary);
                    DispatcherHelper.CheckBeginInvokeOnUI(() => 
                        {
                            CancelOrderCollection.Add(orderModel);
                        });
                });
            }
            else
            {
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
            }


        }

        /// <summary>
        /// Gives the same result as ResSpQueryCancelOrder, but for the order list. The clear, the
        /// model construction and the adds all run inside a single UI work item.
        /// </summary>
        public override void ResSpQueryOrder(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => 
                    {
                        OrderCollection.Clear();
                        // dataset.Value is read inside the posted delegate, so it is enumerated
                        // when that delegate runs, not when this handler is called.
                        dataset.Value.ForEach(dictionary =>
                        {
                            var orderModel = new OrderSpModel(dictionary);
                            OrderCollection.Add(orderModel);
                        });
                    });
            }
            else
            {
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
            }
        }

        /// <summary>
        /// On success, both queries are sent again, so both collections are refreshed after every
        /// successful withdraw. When several orders are withdrawn together, this happens once per
        /// successful response.
        /// </summary>
        public override void ResSpOrderWithdraw(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                CoreComm.Instance().ReqSpQueryCancelOrder("");
                CoreComm.Instance().ReqSpQueryOrder("");
            }
            else
            {
                // This dialog is sent without a token, so it reaches receivers registered for
                // DialogMessage without one, not those that use this view model as token.
                Messenger.Default.Send(new DialogMessage(dataset.ErrorInfo, null)
                {
                    Caption = CoreResource.GetString("error"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Error
                });
            }
        }
    }
}
