/*
 * Two view models for preset orders. FloatPresetViewModel only builds a title string from the
 * cached user info. QueryPresetViewModel keeps the list of preset instructions. It asks CoreComm
 * for the list, deletion, sending or order insertion, and it handles the answers in overridden
 * Res* callbacks that receive a WfDataSet. Successful delete and send answers, and a RefreshPreset
 * message, each ask for the list again, and every list answer replaces the collection's contents.
 * The commands act on the PresetModel items whose IsChecked is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.ViewModel.Preset
{
    public class FloatPresetViewModel : ViewModelBase
    {
        /// <summary>
        /// The setter raises no change notification, so only the value set in the constructor
        /// reaches a view bound before it.
        /// </summary>
        private string _userName;
        public FloatPresetViewModel()
        {
            // The title is the fixed label, then " - " and RealName if that key exists, then "
            // [code]" from SimInClientCode if that key exists. With both keys, "label - name
            // [code]"; with neither, only the label.
            UserName = "浮动预下单";
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("RealName"))
            {
                UserName += " - " + CoreCache.Instance().CurrentUserInfo["RealName"];
            }
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("SimInClientCode"))
            {
                UserName += " ["
                    + CoreCache.Instance().CurrentUserInfo["SimInClientCode"]
                    + "]";
            }
        }

        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }
    }

    /// <summary>
    /// Holds the preset list and its commands. Each server answer arrives through a CommonViewModel
    /// override and is shown on the UI thread.
    /// </summary>
    public class QueryPresetViewModel : CommonViewModel
    {
        private bool _canOrderInsert;
        /// <summary>
        /// Prefix that ResSpOrderInsert matches against each answer's CtrlToken. It is also the
        /// Messenger token for dialogs and the "Enable" notification.
        /// </summary>
        private string _uniqueId;
        private ObservableCollection<PresetModel> _presetCollection;
        /// <summary>
        /// Count of order-insert answers still expected. Each matching answer lowers it by one.
        /// </summary>
        private int _batchCount;

        public QueryPresetViewModel()
        {
            _presetCollection = new ObservableCollection<PresetModel>();
            // Any RefreshPreset message re-requests the whole list, with an empty string as the
            // second argument.
            Messenger.Default.Register<MessageType>(
                this, (message) =>
                {
                    if (message == MessageType.RefreshPreset)
                    {
                        CoreComm.Instance().ReqEntrustPresetList("");
                    }
                });
            // The initial value is true. OrderSend sets it to false, and ResEntrustPresetSend sets
            // it back to true.
            CanOrderInsert = true;
        }

        public string UniqueId
        {
            get
            {
                return _uniqueId;
            }
            set
            {
                _uniqueId = value;
            }
        }

        public ObservableCollection<PresetModel> PresetCollection
        {
            get
            {
                return _presetCollection;
            }
            set
            {
                _presetCollection = value;
            }
        }

        public int BatchCount
        {
            get
            {
                return _batchCount;
            }
            set
            {
                _batchCount = value;
            }
        }

        /// <summary>
        /// Of the properties here, only this one raises PropertyChanged, so it is the only one
        /// whose new values reach bound views.
        /// </summary>
        public bool CanOrderInsert
        {
            get
            {
                return _canOrderInsert;
            }
            set
            {
                _canOrderInsert = value;
                RaisePropertyChanged("CanOrderInsert");
            }
        }

        /// <summary>
        /// Turns a status string into display text, operation button visibility and text, and
        /// colours. The failure branch leaves OperationVisible as it was. A status matching no
        /// branch changes only Status.
        /// </summary>
        private void SetStatus(string status, DeliveryNsModel model)
        {
            model.Status = status;
            if (model.Status == "等状态")
            {
                model.State = "未处理";
                model.OperationVisible = Visibility.Visible;
                model.OperationText = "报单";
                model.StateTextColor = "Blue";
                model.OperationColor = "Blue";
            }
            else if (model.Status == "已生成状态")
            {
                model.State = "已生成报单";
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = "Blue";
                model.OperationColor = "Blue";
            }
            else if (model.Status == "部分报单波色")
            {
                model.State = "部分生成报单";
                model.OperationVisible = Visibility.Visible;
                model.OperationText = "报单";
                model.StateTextColor = "Blue";
                model.OperationColor = "Blue";
            }
            else if (model.Status == "失败")
            {
                model.State = "报单失败";
                model.OperationText = "重新报单";
                model.StateTextColor = "Red";
                model.OperationColor = "Red";
            }
            else if (model.Status == "取消状态")
            {
                model.State = "委派取消";
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = "Blue";
                model.OperationColor = "Blue";
            }
            else if (model.Status == "宣告状态")
            {
                model.State = "委派指令取消";
                model.OperationVisible = Visibility.Collapsed;
                model.StateTextColor = "Blue";
                model.OperationColor = "Blue";
            }
        }

        /// <summary>
        /// CheckBeginInvokeOnUI runs the work at once on the UI thread, or queues it there from any
        /// other thread. ObservableCollection changes seen by WPF bindings must happen on that
        /// thread.
        /// </summary>
        public override void ResEntrustPresetList(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Clearing before adding makes the list show only the rows of this answer.
                        // Each dictionary in Value becomes one PresetModel.
                        PresetCollection.Clear();
                        dataset.Value.ForEach(
                            dictionary =>
                            {
                                PresetModel model = new PresetModel(dictionary);
                                PresetCollection.Add(model);
                            });
                    });
            }
            else
            {
                // On a non-zero ReturnCode the current list is left as it was and only ErrorInfo
                // is shown.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(
                        dataset.ErrorInfo,
                        CoreResource.GetString("Error"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                });
            }
        }

        /// <summary>
        /// On success, a notice is shown and the list is requested again so the deleted
        /// instructions drop out of the view.
        /// </summary>
        public override void ResEntrustPresetDel(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show(
                            "指令删除成功！",
                            "信息提示",
                            MessageBoxButton.OK,
                            MessageBoxImage.Information);
                        CoreComm.Instance().ReqEntrustPresetList("");
                    });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(
                        dataset.ErrorInfo,
                        CoreResource.GetString("Error"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                });
            }
        }

        public override void ResSpOrderInsert(WfDataSet dataset)
        {
            // Answers whose token lacks this view model's UniqueId prefix are ignored, so only
            // this view model's own inserts are handled.
            if (dataset.Token == null || !dataset.Token.CtrlToken.StartsWith(UniqueId)) return;
            // The preset id is the token with the prefix removed. For example, UniqueId "ab" and
            // CtrlToken "ab17" give the id "17".
            string id = dataset.Token?.CtrlToken.Remove(0, UniqueId.Length);
            // The count drops for failed answers as well. The success notice appears only when the
            // answer that brings the count to zero is itself a success.
            BatchCount--;
            if (dataset.ReturnCode == 0)
            {
                // A preset whose order was inserted is then deleted on the server. Its delete
                // answer refreshes the list.
                CoreComm.Instance().ReqEntrustPresetDel(id, "");
                if (BatchCount == 0)
                {
                    FXMessageManager.Instance().Show("报单生成成功！");
                }
            }
            else
            {
                // The error dialog goes to receivers registered with the UniqueId token. Its
                // callback sends an "Enable" notification on the same token.
                DialogMessage dialog = new DialogMessage(
                    dataset.ErrorInfo,
                    result => Messenger.Default.Send(
                    new NotificationMessage("Enable"), UniqueId))
                {
                    Caption = CoreResource.GetString("Error"),
                    Button = MessageBoxButton.OK,
                    Icon = MessageBoxImage.Error
                };
                Messenger.Default.Send(dialog, UniqueId);
            }
        }

        public override void ResEntrustPresetSend(WfDataSet dataset)
        {
            // Runs before the ReturnCode check, so OrderSend becomes usable again on success and
            // on failure alike.
            CanOrderInsert = true;
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(
                        "预发布指令！",
                        "信息提示",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    // After a successful send, the list is requested again to show the new states.
                    CoreComm.Instance().ReqEntrustPresetList("");
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(
                        dataset.ErrorInfo,
                        CoreResource.GetString("Error"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                });
            }
        }

        /// <summary>
        /// Each get returns a new RelayCommand that marks every item in the current collection.
        /// </summary>
        public ICommand AllSelect
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        foreach (PresetModel model in _presetCollection)
                        {
                            model.IsChecked = true;
                        }
                    });
            }
        }
        public ICommand AllUnSelect
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        foreach (PresetModel model in _presetCollection)
                        {
                            model.IsChecked = false;
                        }
                    });
            }
        }

        public ICommand OrderSend
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Nothing is sent unless the user answers Yes.
                        if (FXMessageManager.Instance().Show(
                            "预发布的指令会生成报单，请确认可以全部生成报单",
                            "警告信息",
                            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            // Checked PresetIds are joined with a comma after each one. For
                            // example, checked ids 3 and 7 give "3,7,", and no checked item gives
                            // an empty string.
                            StringBuilder builder = new StringBuilder();
                            foreach (PresetModel model in _presetCollection)
                            {
                                if (model.IsChecked)
                                {
                                    builder.Append(model.PresetId).Append(',');
                                }
                            }

                            CoreComm.Instance().ReqEntrustPresetSend(builder.ToString(), "");
                            // Set after the request is made and cleared again in
                            // ResEntrustPresetSend, so OrderSend stays unavailable until the
                            // answer arrives.
                            CanOrderInsert = false;
                        }
                    });
            }
        }

        public ICommand Cancel
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Deletion goes ahead only after a Yes answer. The id string is built the
                        // same way as in OrderSend.
                        if (FXMessageManager.Instance().Show(
                            "删除的预下单指令无法恢复，确认要删除？",
                            "删除警告",
                            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            StringBuilder builder = new StringBuilder();
                            foreach (PresetModel model in _presetCollection)
                            {
                                if (model.IsChecked)
                                {
                                    builder.Append(model.PresetId).Append(',');
                                }
                            }

                            // Unlike OrderSend, deletion leaves CanOrderInsert unchanged.
                            // ResEntrustPresetDel reports the result and refreshes the list.
                            CoreComm.Instance().ReqEntrustPresetDel(builder.ToString(), "");
                        }
                    });
            }
        }
    }
}
