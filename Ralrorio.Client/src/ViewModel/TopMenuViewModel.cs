/*
 * Backs the top menu: every command property builds a fresh RelayCommand on each read, and running
 * it either posts a CtrlMessage through the MessageCenter singleton, broadcasts a CtrlMessage on
 * MvvmLight's Messenger.Default, opens a modal window owned by the main window, or starts a shell
 * process. The chart and tick commands read StockCode when they execute and wrap it in a
 * SymbolField, so the menu acts on whatever symbol was assigned last. SetTheme is the one command
 * that takes a parameter and changes persisted settings.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Properties;
using Ralrorio.Client.View.Info;
using Ralrorio.Client.View.Status;
using Ralrorio.Quote.Model;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel
{
    public class TopMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Read only inside command lambdas at execution time, not when the command is created. If
        /// it was never set, the SymbolField sent carries a null Symbol.
        /// </summary>
        public string StockCode { get; set; }

        #region private variable

        /// <summary>
        /// Assign through QuoteMarketList rather than directly, so bindings are notified of the
        /// replacement.
        /// </summary>
        private ObservableCollection<MarketModel> _quoteMarketList;

        #endregion private variable

        #region contorl property

        /// <summary>
        /// 报价交易所
        /// </summary>
        public ObservableCollection<MarketModel> QuoteMarketList
        {
            get { return _quoteMarketList; }
            set
            {
                _quoteMarketList = value;
                // The property name is a string literal, so renaming the property without changing
                // it leaves bindings stale. Notification fires on every assignment, even when the
                // same collection is assigned again.
                RaisePropertyChanged("QuoteMarketList");
            }
        }

        #endregion contorl property

        #region Contructor

        public TopMenuViewModel()
        {
            // Starts empty rather than null, so bindings can enumerate it before anything fills
            // it.
            QuoteMarketList = new ObservableCollection<MarketModel>();
        }

        #endregion Contructor

        #region command functions

        public ICommand NavigateToPortfolio
        {
            get
            {
                // These navigation commands go through MessageCenter.GotMessage with no payload,
                // while the sort and chart commands further down use Messenger.Default. Moving a
                // command to the other channel changes which handlers receive it.
                return new RelayCommand(() => MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardPortfolio, null)));
            }
        }

        public ICommand NavigateToSecurity
        {
            get
            {
                return new RelayCommand(() => MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardSecurity, null)));
            }
        }

        public ICommand NavigateToSecuritySp
        {
            get
            {
                return new RelayCommand(() => MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardSingleProduct, null)));
            }
        }

        public ICommand NavigateToIndex
        {
            get
            {
                return new RelayCommand(() => MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardIndex, null)));
            }
        }

        public ICommand NavigateToSuggest
        {
            get
            {
                return new RelayCommand(() =>
                {
                    var form = new Suggest();
                    // Setting Owner keeps the dialog above the main window and minimises it with
                    // that window. Application.Current.MainWindow must already exist when the
                    // command runs.
                    form.Owner = Application.Current.MainWindow;
                    // ShowDialog blocks the command until the window closes.
                    form.ShowDialog();
                });
            }
        }

        public ICommand NavigateToHelp
        {
            get
            {
                // Opens the "Intro" entry in the executable's folder through the shell. If that
                // path is missing, Process.Start throws inside the command.
                return new RelayCommand(() => Process.Start(System.Windows.Forms.Application.StartupPath + @"\Intro"));
            }
        }

        public ICommand CloseProgram
        {
            get
            {
                // Closing is requested by message instead of shutting the application down here,
                // so the receiver of Close decides how to exit.
                return new RelayCommand(() => MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.Close, null)));
            }
        }

        /// <summary>
        /// 关于公司的窗口
        /// </summary>
        public ICommand NavigateToAbout
        {
            get
            {
                return new RelayCommand(() => MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardAbout, null)));
            }
        }

        /// <summary>
        /// 通讯设置命令
        /// </summary>
        public ICommand NavigateToCommSet
        {
            get
            {
                return new RelayCommand(() =>
                {
                    var commSet = new SiteSet();
                    commSet.Owner = Application.Current.MainWindow;
                    commSet.ShowDialog();
                });
            }
        }

        public ICommand NavigateToSortByIncrease
        {
            get
            {
                // Sent with no token, so every recipient registered for CtrlMessage on the default
                // messenger gets it and must filter by MessageType.
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.SortByIncrease, null)));
            }
        }

        public ICommand NavigateToSortByIncreaseSp
        {
            get
            {
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.SortByIncreaseSp, null)));
            }
        }

        public ICommand NavigateToGeneralSort
        {
            get
            {
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardGeneralSort, null)));
            }
        }

        public ICommand NavigateToGeneralSortSp
        {
            get
            {
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardGeneralSortSp, null)));
            }
        }

        /// <summary>
        /// 多股同列
        /// </summary>
        public ICommand NavigateToMultiChart
        {
            get
            {
                // A new SymbolField is built on each execution with the current StockCode. No
                // check is made for an empty code.
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardMultiChart, new SymbolField { Symbol = StockCode })));
            }
        }

        public ICommand NavigateToTrend
        {
            get
            {
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = StockCode })));
            }
        }

        /// <summary>
        /// K线图
        /// </summary>
        public ICommand NavigateToCandle
        {
            get
            {
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardCandle, new SymbolField { Symbol = StockCode })));
            }
        }

        /// <summary>
        /// 分笔明细
        /// </summary>
        public ICommand NavigateToTick
        {
            get
            {
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowStockTick, new SymbolField { Symbol = StockCode })));
            }
        }

        public ICommand NavigateToPriceDistribute
        {
            get
            {
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowPriceDistribute, new SymbolField { Symbol = StockCode })));
            }
        }

        /// <summary>
        /// 分级排行
        /// </summary>
        public ICommand NavigateToStageRanking
        {
            get
            {
                // Carries no payload, so unlike the chart commands it does not depend on
                // StockCode.
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowStageRankingAssistant, null)));
            }
        }

        /// <summary>
        /// 板块统计
        /// </summary>
        public ICommand NavigateToSectionStatistical
        {
            get
            {
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowSectionStatistical, null)));
            }
        }

        /// <summary>
        /// 多股多周期图
        /// </summary>
        public ICommand NavigateToMultiPeriodChart
        {
            get
            {
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardMultiPeriodChart, new SymbolField { Symbol = StockCode })));
            }
        }

        /// <summary>
        /// 设置主题
        /// </summary>
        public ICommand SetTheme
        {
            get
            {
                // The file name comes from the CommandParameter. A null or wrong name is passed
                // straight to CoreResource.SetTheme without a check.
                return new RelayCommand<string>((xamlFileName) =>
                {
                    // Order matters here: resources are switched first, then the choice is saved
                    // so the next start uses it, then ApplyTheme is broadcast so views refresh
                    // against the already-changed resources.
                    CoreResource.SetTheme(xamlFileName);
                    Settings.Default.ThemeName = xamlFileName;
                    // Save writes the user settings at once. Without it, ThemeName would hold only
                    // until the process ends.
                    Settings.Default.Save();
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ApplyTheme, null));

                    // The callback is null, so the OK result is not read back.
                    var message = new DialogMessage("主题切换成功！", null)
                    {
                        Caption = "切换主题",
                        Button = MessageBoxButton.OK,
                        Icon = MessageBoxImage.Asterisk
                    };
                    // The view model itself is passed as the token, so only recipients that
                    // registered for DialogMessage with this instance as token will show the box.
                    Messenger.Default.Send(message, this);
                });
            }
        }

        /// <summary>
        /// 指标系统维护
        /// </summary>
        public ICommand IndicatorsManage
        {
            get
            {
                // Like the other Messenger-based commands, it depends on some view having
                // registered for ShowIndicatorsManage. With no recipient, the message is dropped
                // silently.
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowIndicatorsManage, null)));
            }
        }

        /// <summary>
        /// 众筹报表
        /// </summary>
        public ICommand NavigateToCrowdFunding
        {
            get
            {
                // Also sends no payload, so the crowdfunding report opens independently of the
                // current StockCode.
                return new RelayCommand(() => Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding, null)));
            }
        }

        #endregion command functions
    }
}
