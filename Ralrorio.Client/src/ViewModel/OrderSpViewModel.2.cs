/*
 * Backs an order screen with two lists, open orders and cancelable orders, each an
 * ObservableCollection wrapped by a ListCollectionView for binding. The query commands only send
 * requests through CoreComm; the lists are rebuilt in the ResSp override methods, which clear and
 * refill the collections on the UI thread when ReturnCode is 0. The withdraw commands collect the
 * chosen entrust numbers and send a confirmation DialogMessage through the MvvmLight Messenger.
 * They call ReqSpOrderWithdraw, once per order, only from that dialog's callback. A successful
 * withdraw response re-issues both queries so that both lists can be rebuilt from fresh data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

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

namespace Ralrorio.Client.ViewModel
{
    public class OrderSpViewModel : CommonViewModel
    {
        private ObservableCollection<OrderSpModel> _cancelOrderCollection;
        public ObservableCollection<OrderSpModel> CancelOrderCollection
        {
            get { return _cancelOrderCollection; }
            set
            {
                _cancelOrderCollection = value;
                this.RaisePropertyChanged("CancelOrderCollection");
            }
        }

        private ObservableCollection<OrderSpModel> _orderCollection;
        public ObservableCollection<OrderSpModel> OrderCollection
        {
            get { return _orderCollection; }
            set
            {
                _orderCollection = value;
                this.RaisePropertyChanged("OrderCollection");
            }
        }
        /// <summary>
        /// Sorting, filtering or grouping view over OrderCollection, created in the constructor
        /// over the collection instance present at that time.
        /// </summary>
        private ListCollectionView _orderCollectionView;
        public ListCollectionView OrderCollectionView
        {
            get { return _orderCollectionView; }
            set
            {
                _orderCollectionView = value;
                this.RaisePropertyChanged("OrderCollectionView");
            }
        }

        private ListCollectionView _cancelOrderCollectionView;
        public ListCollectionView CancelOrderCollectionView
        {
            get { return _cancelOrderCollectionView; }
            set
            {
                _cancelOrderCollectionView = value;
                this.RaisePropertyChanged("CancelOrderCollectionView");
            }
        }

        public OrderSpViewModel()
        {
            // The backing fields are set directly, so no change notification fires here. The two
            // views below then wrap these same instances, so items added to the collections later
            // show up through the views.
            _cancelOrderCollection = new ObservableCollection<OrderSpModel>();
            _orderCollection = new ObservableCollection<OrderSpModel>();
            OrderCollectionView = new ListCollectionView(OrderCollection);
            CancelOrderCollectionView = new ListCollectionView(CancelOrderCollection);
        }

        /// <summary>
        /// 请求查询撤单
        /// </summary>
        public ICommand ReqQueryCancelOrder
        {
            get
            {
                // A new RelayCommand is returned on each read of the property. Executing it only
                // sends the query; CancelOrderCollection is rebuilt in ResSpQueryCancelOrder, not
                // here.
                return new RelayCommand(() =>
                {
                    CoreComm.Instance().ReqSpQueryCancelOrder("");
                });
            }
        }
        /// <summary>
        /// 请求查询委托
        /// </summary>
        public ICommand ReqQueryOrder
        {
            get
            {
                return new RelayCommand(() =>
                {
                    CoreComm.Instance().ReqSpQueryOrder("");
                });
            }
        }

        /// <summary>
        /// 客户端动作
        /// </summary>
        public ICommand OrderAction
        {
            get
            {
                // The command parameter is the row's OrderSpModel; a null parameter does nothing.
                return new RelayCommand<OrderSpModel>(orderModel =>
                {
                    if (orderModel != null)
                    {
                        var entrustNo = orderModel.EntrustNo;
                        // Orders whose EntrustStatus is "8", "9" or "e" are ignored with no
                        // prompt. ReqOrderActionInOrder excludes the same three codes.
                        if (orderModel.EntrustStatus == "8"
                        || orderModel.EntrustStatus == "9"
                        || orderModel.EntrustStatus == "e")
                        {
                            return;
                        }

                        // The withdrawal is sent only from this callback, when the result is OK or
                        // Yes; Cancel sends nothing. Whatever receives the DialogMessage has to
                        // invoke its callback with the user's choice.
                        DialogMessage message = new DialogMessage("确认要撤单吗?委托序号:" + entrustNo + ",委卖请注意合约代码!", result =>
                        {
                            if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                            {
                                CoreComm.Instance().ReqSpOrderWithdraw(entrustNo, "");
                            }
                        })
                        {
                            Caption = "撤单提示",
                            Button = MessageBoxButton.OKCancel,
                            Icon = MessageBoxImage.Question,
                        };

                        // This view model is passed as the token, so only recipients registered
                        // with that token receive the dialog.
                        Messenger.Default.Send(message, this);
                    }

                });
            }
        }

        /// <summary>
        /// 请求撤销一个或多个指令列表中报价
        /// </summary>
        public ICommand ReqOrderActionInCancelOrder
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // All checked rows are taken whatever their EntrustStatus, unlike in
                    // ReqOrderActionInOrder.
                    var selectedItems = CancelOrderCollection.Where(model => model.IsSelected).ToArray();

                    if (selectedItems.Length > 0)
                    {
                        // Builds the number list shown in the prompt. For example, orders 101 and
                        // 102 give "101,102,", with a trailing comma.
                        var entrustNo = selectedItems.Aggregate(string.Empty, (s, model) => s + model.EntrustNo + ",");

                        DialogMessage message = new DialogMessage("确认要撤单吗?委托序号:" + entrustNo, result =>
                        {
                            if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                            {
                                // Sends one withdraw request per order. selectedItems is the array
                                // captured before the dialog, so changes to IsSelected made while
                                // it is open don't change which orders are withdrawn.
                                foreach (OrderSpModel orderSpModel in selectedItems)
                                {
                                    CoreComm.Instance().ReqSpOrderWithdraw(orderSpModel.EntrustNo, "");
                                }
                            }
                        })
                        {
                            Caption = "撤单提示",
                            Button = MessageBoxButton.OKCancel,
                            Icon = MessageBoxImage.Question,
                        };

                        Messenger.Default.Send(message, this);
                    }
                    else
                    {
                        // With nothing selected, an error-style dialog with no callback is shown
                        // and no request is sent.
                        var message = new DialogMessage("请选择需要撤单的项", null)
                        {
                            Caption = CoreResource.GetString("CAPTION_WARNING"),
                            Button = MessageBoxButton.OK,
                            Icon = MessageBoxImage.Error
                        };

                        Messenger.Default.Send(message, this);
                    }
                });
            }
        }

        /// <summary>
        /// 请求撤销一个或多个指令列表中报价
        /// </summary>
        public ICommand ReqOrderActionInOrder
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Checked rows in the three excluded statuses are dropped here. If only such
                    // rows are checked, the "select an item" warning appears instead of the
                    // confirmation.
                    var selectedItems = OrderCollection.Where(model => model.IsSelected
                                                                       && model.EntrustStatus != "8"
                                                                       && model.EntrustStatus != "9"
                                                                       && model.EntrustStatus != "e").ToArray();
                    if (selectedItems.Length > 0)
                    {
                        var entrustNo = selectedItems.Aggregate(string.Empty, (s, model) => s + model.EntrustNo + ",");

                        DialogMessage message = new DialogMessage("确认要撤单吗?委托序号:" + entrustNo, result =>
                        {
                            if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                            {
                                foreach (OrderSpModel orderSpModel in selectedItems)
                                {
                                    CoreComm.Instance().ReqSpOrderWithdraw(orderSpModel.EntrustNo, "");
                                }
                            }
                        })
                        {
                            Caption = "撤单提示",
                            Button = MessageBoxButton.OKCancel,
                            Icon = MessageBoxImage.Question,
                        };

                        Messenger.Default.Send(message, this);
                    }
                    else
                    {
                        var message = new DialogMessage("请选择需要撤单的项", null)
                        {
                            Caption = CoreResource.GetString("CAPTION_WARNING"),
                            Button = MessageBoxButton.OK,
                            Icon = MessageBoxImage.Error
                        };

                        Messenger.Default.Send(message, this);
                    }
                });
            }
        }

        #region ------------客户端动作响应------------
        /// <summary>
        /// 响应查询撤单
        /// </summary>
        public override void ResSpQueryCancelOrder(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                // Clear and each Add are handed to the UI thread as separate actions. They are
                // dispatched in call order, so Clear runs before the adds.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    CancelOrderCollection.Clear();
                });
                dataset.Value.ForEach(dictionary =>
                {
                    // Each model is built on the calling thread; only the change to the bound
                    // collection goes to the UI thread.
                    var orderModel = new OrderSpModel(dictionary);
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        CancelOrderCollection.Add(orderModel);
                    });
                });
            }
            else
            {
                // On a nonzero ReturnCode the list keeps its old rows, and ErrorInfo is broadcast
                // as a NotificationMessage with no token.
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
            }
        }

        /// <summary>
        /// 响应查询委托单
        /// </summary>
        public override void ResSpQueryOrder(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                // Unlike the cancel-order response, clearing and refilling happen in one UI-thread
                // action, so AddOrderDataToList also runs on the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    OrderCollection.Clear();
                    dataset.Value.ForEach(AddOrderDataToList);
                });
            }
            else
            {
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
            }
        }

        /// <summary>
        /// 响应撤单
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpOrderWithdraw(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                // After a successful withdrawal, both lists are queried again because the
                // withdrawn order's state has changed in each.
                CoreComm.Instance().ReqSpQueryCancelOrder("");
                CoreComm.Instance().ReqSpQueryOrder("");
            }
            else
            {
                var message = new DialogMessage(dataset.ErrorInfo, null)
                {
                    Caption = CoreResource.GetString("CAPTION_WARNING"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Error,
                };

                // Sent without a token, unlike the command dialogs, so it reaches recipients
                // registered without one.
                Messenger.Default.Send(message);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Adds one row to OrderCollection, which is wrapped by OrderCollectionView. Its only
        /// caller here runs it inside CheckBeginInvokeOnUI, which keeps collection changes on the
        /// UI thread as the view requires.
        /// </summary>
        private void AddOrderDataToList(Dictionary<string, string> dictionary)
        {
            var orderModel = new OrderSpModel(dictionary);

            OrderCollection.Add(orderModel);
        }
        #endregion
    }
}
