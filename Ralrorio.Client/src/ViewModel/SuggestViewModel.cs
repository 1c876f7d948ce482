/*
 * Collects feedback text and submits it. SuggestContent is bound to the input, and OnSubmit passes
 * that text to CoreComm.ReqSuggest. The constructor creates a SuggestView whose ResSuggest
 * override forwards each reply dataset to ResMessageHandler. That handler moves onto the UI
 * thread, shows a success or error box and clears the text on success. OnClosed unregisters the
 * SuggestView and drops the reference.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.API;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 意见反馈ViewModel
    /// </summary>
    public class SuggestViewModel : ViewModelBase
    {
        #region Fields
        private string _suggestContent;
        private SuggestView _suggestView;
        #endregion

        #region Properties

        /// <summary>
        /// 意见内容
        /// </summary>
        public string SuggestContent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _suggestContent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Returning early on an equal value avoids raising PropertyChanged when the
                // binding writes back unchanged text.
                if (_suggestContent == value)
                {
                    return;
                }
                _suggestContent = value;
                RaisePropertyChanged("SuggestContent");
            }
        }
        #endregion
        #region Commands
        public ICommand OnClosed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(() =>
            {
                // The field is set to null after unregistering, so a second OnClosed finds null
                // and does nothing.
                if (_suggestView != null)
                {
                    _suggestView.DoUnRegister();
                    _suggestView = null;
                }
            });
        }

        /// <summary>
        ///     提交反馈
        /// </summary>
        public ICommand OnSubmit
        {
            // Sends SuggestContent as it stands, with no check for null or empty; the text is
            // cleared only when a success reply arrives, not here.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(() =>
            {
                //接口面板发送意见反馈请求
                CoreComm.Instance().ReqSuggest(SuggestContent);

            });
        }

        #endregion
        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SuggestViewModel()
        {
            // Passes ResMessageHandler as the callback, linking replies received by SuggestView
            // back to this view model.
            _suggestView =new SuggestView(ResMessageHandler);
        }
        #endregion

        #region 响应消息处理
        /// <summary>
        /// 处理响应消息
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResMessageHandler(object obj)
        {
            //业务数据集合
            WfDataSet dataset = obj as WfDataSet;
            // A non-WfDataSet object makes the as-cast yield null, and then nothing is shown.
            // CheckBeginInvokeOnUI runs the lambda at once on the UI thread or queues it there
            // otherwise, so the message boxes and the property update run on the UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI( () =>
            {
                if (dataset != null)
                {
                    //提交成功
                    if (dataset.ErrorNo == "0")
                    {
                      
                        // Success is the string ErrorNo "0". It shows the resource success text
                        // and then empties the input for the next entry.
                        FXMessageManager.Instance().Show(CoreResource.GetString("Suggest_Submit_Success"),CoreResource.GetString("Tip4"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, MsgDirection.None, null);
                        SuggestContent = string.Empty;
                    }
                    else
                    {
                        // Any other ErrorNo shows the ErrorInfo text from the reply, and the typed
                        // text is kept.
                        FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("Tip4"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, MsgDirection.None, null);
                    }
                }
            });
        }
        #endregion
    }

    /// <summary>
    /// 意见反馈接口
    /// </summary>
    internal class SuggestView : CommonQuoteView
    {
        #region Fields
        /// <summary>
        /// Readonly callback fixed at construction; it may be null, in which case replies are only
        /// passed to the base handler.
        /// </summary>
        private readonly ObjectDelegate _responseHandler;
        #endregion

        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SuggestView(ObjectDelegate responseHandler)
        {
            _responseHandler = responseHandler;
        }
        #endregion

        #region Prototected methods
        //意见反馈
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResSuggest(WfDataSet dataset)
        {
            // The base handler runs before the callback, and a null callback is skipped.
            base.ResSuggest(dataset);
            if (_responseHandler != null) _responseHandler(dataset);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoUnRegister()
        {
            // Public wrapper so SuggestViewModel.OnClosed can call UnRegister on this instance.
            UnRegister();
        }
        #endregion
    }
}
