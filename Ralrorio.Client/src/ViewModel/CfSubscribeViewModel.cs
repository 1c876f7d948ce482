/*
 * Drives a crowdfunding subscription form whose fields are strings bound to the view and raise
 * change notifications. SendRequestItemQuery looks up the product in CfCode, and ResCfItemQuery
 * fills name, issue price and subscription limits. ResCfItemQuery then sends the asset query,
 * whose reply sets MoneyAvailable and derives Available from the price already stored.
 * SendRequestSubscribe asks for confirmation before submitting. ResCfSubscribe reports the outcome
 * and broadcasts a refresh message. ResetExceptSymbol clears every field except CfCode.
 */
#region Using Directives

using System.Globalization;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

#endregion Using Directives

namespace Ralrorio.Client.ViewModel
{
    public class CfSubscribeViewModel : CommonViewModel // 标准版-众筹认购ViewModel
    {
        #region 变量绑定

            /// <summary>
            /// 产品代码
            /// </summary>
            private string _cfCode;
            public string CfCode
            {
                get
                {
                    return this._cfCode;
                }
                set
                {
                    this._cfCode = value;
                    this.RaisePropertyChanged("CfCode");
                }
            }

            /// <summary>
            /// 产品名称
            /// </summary>
            private string _cfName;
            public string CfName
            {
                get
                {
                    return this._cfName;
                }
                set
                {
                    this._cfName = value;
                    this.RaisePropertyChanged("CfName");
                }
            }

            /// <summary>
            /// 可用资金
            /// </summary>
            private string _moneyAvailable;
            public string MoneyAvailable
            {
                get
                {
                    return this._moneyAvailable;
                }
                set
                {
                    this._moneyAvailable = value;
                    this.RaisePropertyChanged("MoneyAvailable");
                }
            }

            /// <summary>
            /// 发行价格
            /// </summary>
            private string _lssuePrice;
            public string IssuePrice
            {
                get
                {
                    return this._lssuePrice;
                }
                set
                {
                    this._lssuePrice = value;
                    this.RaisePropertyChanged("IssuePrice");
                }
            }

            /// <summary>
            /// 最大可认购量
            /// </summary>
            private string _available;
            /// <summary>
            /// Largest affordable quantity, rounded down to a multiple of MinSubscribeNum by
            /// ResSpQueryAsset; it is left unchanged while IssuePrice is empty or not positive.
            /// </summary>
            public string Available
            {
                get
                {
                    return this._available;
                }
                set
                {
                    this._available = value;
                    this.RaisePropertyChanged("Available");
                }
            }

            /// <summary>
            /// 最小申购数量
            /// </summary>
            private string _minSubscribeNum;
            public string MinSubscribeNum
            {
                get
                {
                    return this._minSubscribeNum;
                }
                set
                {
                    this._minSubscribeNum = value;
                    this.RaisePropertyChanged("MinSubscribeNum");
                }
            }

            /// <summary>
            /// 最大申购数量
            /// </summary>
            private string _maxSubscribeNum;
            public string MaxSubscribeNum
            {
                get
                {
                    return this._maxSubscribeNum;
                }
                set
                {
                    this._maxSubscribeNum = value;
                    this.RaisePropertyChanged("MaxSubscribeNum");
                }
            }

            /// <summary>
            /// 重置界面输入数据命令
            /// </summary>
            public ICommand ResetExceptSymbol
            {
                get
                {
                    // A new RelayCommand is built on every read; executing it runs
                    // InitCleanQueryData and leaves CfCode as it is.
                    return new RelayCommand(this.InitCleanQueryData);
                }
            }

        #endregion

        #region core层数据请求

            /// <summary>
            /// 资产查询请求
            /// </summary>
            public void SendRequestQueryAsset()
            {
                CoreComm.Instance().ReqSpQueryAsset(this.Identifier);
            }

            /// <summary>
            /// 信息查询请求
            /// </summary>
            public void SendRequestItemQuery()
            {
                // Uses the current CfCode. The reply sets the product fields and then sends the
                // asset query, so Available can be computed once a price is known.
                CoreComm.Instance().ReqCfItemQuery(this.CfCode, this.Identifier);
            }

            /// <summary>
            /// 众筹认购
            /// </summary>
            public void SendRequestSubscribe(string applyAmount)
            {
                // Lists the code, name, price and the requested quantity so the user can confirm
                // them before anything is sent.
                string message = "确认信息\r\n\r\n产品代码：" + this.CfCode + "\r\n产品名称：" + this.CfName + "\r\n发行价格：" + this.IssuePrice + "\r\n数量：" + applyAmount + "\r\n\r\n回答“是”继续操作\r\n回答“否”取消本次操作";
                var ret = FXMessageManager.Instance().Show(message, "众筹", MessageBoxButton.OKCancel, MessageBoxImage.Question);
                // Both Yes and OK count as acceptance; any other result sends nothing.
                if (ret == MessageBoxResult.Yes || ret == MessageBoxResult.OK)
                {
                    // The current IssuePrice string is sent as the price together with
                    // applyAmount; the reply arrives at ResCfSubscribe.
                    CoreComm.Instance().ReqCfSubscribe(this.CfCode, applyAmount, "4306", this.IssuePrice, this.Identifier);
                }
            }

        #endregion


        #region core层数据响应

            /// <summary>
            /// 资产查询
            /// </summary>
            /// <param name="dataset"></param>
            public override void ResSpQueryAsset(WfDataSet dataset)
            {
                if (dataset.Token != null && dataset.Token.CtrlToken != this.Identifier)
                {
                    return;
                }
                if (dataset.ReturnCode == 0)
                {
                    if (dataset.Value.Count > 0)
                    {
                        // Reads only the first row; the indexer is used directly for
                        // "exchange_money" rather than through CommonUtil.GetDicValueByKey.
                        this.MoneyAvailable = dataset.Value[0]["exchange_money"];
                        // Available is recalculated only when the item query has already supplied
                        // a price.
                        if (!string.IsNullOrEmpty(IssuePrice))
                        {
                            // A failed TryParse leaves the value 0. A price of 0 skips the
                            // calculation, and a minimum of 0 skips the rounding.
                            double issuePrice; double.TryParse(this.IssuePrice, out issuePrice);
                            double moneyAvailable; double.TryParse(this.MoneyAvailable, out moneyAvailable);
                            int minSubscribeNum; int.TryParse(this.MinSubscribeNum, out minSubscribeNum);
                            if (issuePrice > 0)
                            {
                                // The cast truncates the quotient. For example, 1000 available at
                                // price 3 gives 333, and a minimum of 100 then rounds that down to
                                // 300.
                                int available = (int)(moneyAvailable / issuePrice);
                                if (minSubscribeNum > 0)
                                {
                                    available = available / minSubscribeNum * minSubscribeNum;
                                }
                                if(minSubscribeNum > 0 && available < minSubscribeNum)
                                {
                                    available = 0;
                                }
                                // Only this branch writes Available, so the previous value stays
                                // when price or funds are missing.
                                this.Available = available.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// 众筹产品信息查询
            /// </summary>
            /// <param name="dataset"></param>
            public override void ResCfItemQuery(WfDataSet dataset)
            {
                if (dataset.Token != null && dataset.Token.CtrlToken != this.Identifier)
                {
                    return;
                }
                if (dataset.ReturnCode == 0)
                {
                    if (dataset.Value.Count > 0)
                    {
                        // All four fields come from the first row; CfCode is kept as the user
                        // entered it.
                        this.CfName = CommonUtil.GetDicValueByKey(dataset.Value[0], "cf_name");
                        this.IssuePrice = CommonUtil.GetDicValueByKey(dataset.Value[0], "issue_price");
                        this.MinSubscribeNum = CommonUtil.GetDicValueByKey(dataset.Value[0], "minSubscribeNum");
                        this.MaxSubscribeNum = CommonUtil.GetDicValueByKey(dataset.Value[0], "maxSubscribeNum");
                    }

                    // Sent on every successful reply, even when the reply held no rows, so
                    // MoneyAvailable is refreshed.
                    this.SendRequestQueryAsset();
                }
            }

            /// <summary>
            /// 众筹认购
            /// </summary>
            /// <param name="dataset"></param>
            public override void ResCfSubscribe(WfDataSet dataset)
            {
                // This handler does not compare the token with Identifier. It shows the server's
                // ErrorInfo text under a success title when ReturnCode is 0, and under the prompt
                // title otherwise.
                if (dataset.ReturnCode == 0)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("COM_MANAGESUCCESS"), MessageBoxButton.OK, MessageBoxImage.Information);
                    });
                    // Tells other views to refresh their crowdfunding queries; this message is
                    // only sent after a success.
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshCurQueryCf));
                    return;
                }

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("COM_PROMPT"), MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }

        #endregion

        #region 构造函数

            /// <summary>
            /// 构造函数
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "从XAML引用")]
            public CfSubscribeViewModel()
            {
            }

        #endregion

        #region 初始化需要清除的数据

            /// <summary>
            /// 初始化清空界面数据
            /// </summary>
            private void InitCleanQueryData()
            {
                // Clearing IssuePrice makes later asset replies skip the Available calculation
                // until the item query runs again.
                this.CfName = string.Empty;
                this.IssuePrice = string.Empty;
                this.MoneyAvailable = string.Empty;
                this.Available = string.Empty;
                this.MinSubscribeNum = string.Empty;
                this.MaxSubscribeNum = string.Empty;
                this.IssuePrice = string.Empty; // 发行价格
            }

        #endregion
    }
}
