/*
 * Backs the application's top menu. Each ICommand property builds a new RelayCommand on every get,
 * and running it does one of three things: sends a control message, opens a modal dialog owned by
 * the main window, or opens the help file. Two channels carry the messages. The file and system
 * entries use MessageCenter.Instance().GotMessage, while the sort, quote, theme and indicator
 * entries use MVVM Light's Messenger.Default, so a listener must subscribe on the channel its
 * entry uses. Quote commands read StockCode only when they run, so they send the symbol that is
 * current at that moment.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Quote.Model;
using Ralrorio.Base.Core;
using Ralrorio.Client.View;
using Ralrorio.Client.View.Info;
using Ralrorio.Client.View.Status;
using Ralrorio.Client.Themes;
using Ralrorio.Client.View.Configuration;


namespace Ralrorio.Client.ViewModel
{
    public class TopMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Plain backing field whose setter raises no PropertyChanged; the quote commands read it
        /// only when they execute, not when the command object is built.
        /// </summary>
        private String _stockCode;

        public String StockCode
        {
            get { return _stockCode; }
            set { _stockCode = value; }
        }

        private ObservableCollection<MarketModel> _quoteMarketList;

        /// <summary>
        /// The setter raises PropertyChanged, so assigning a new collection rebinds the view, while
        /// adding to the existing collection notifies through ObservableCollection itself.
        /// </summary>
        public ObservableCollection<MarketModel> QuoteMarketList
        {
            get { return _quoteMarketList; }
            set { _quoteMarketList = value; RaisePropertyChanged("QuoteMarketList"); }
        }

        public TopMenuViewModel()
        {
            // Assigned through the property so the list starts empty rather than null for any
            // binding that reads it first.
            QuoteMarketList = new ObservableCollection<MarketModel>();
        }



        //******************文件
        public ICommand CloseProgram
        {
            // No CanExecute predicate is given, so this and every other command here is always
            // enabled; closing goes through MessageCenter, not Messenger.Default.
            get { return new RelayCommand(() => { MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.Close)); }); }
        }

        public ICommand NavigateToAbout
        {
            get { return new RelayCommand(() => { MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardAbout)); }); }
        }

        //******************系统
        public ICommand NavigateToCommSet
        {
            // Owner is set to the main window so the dialog stays above it, and ShowDialog blocks
            // the menu action until the dialog closes.
            get { return new RelayCommand(() => { SiteSet site = new SiteSet { Owner = App.Current.MainWindow }; site.ShowDialog(); }); }
        }
        public ICommand NavigateToPortfolio
        {
            get { return new RelayCommand(() => { MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardPortfolio)); }); }
        }
        public ICommand NavigateToSecurity
        {
            get { return new RelayCommand(() => { MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardSecurity)); }); }
        }
        public ICommand NavigateToSecuritySp
        {
            get { return new RelayCommand(() => { MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardSingleProduct)); }); }
        }
        public ICommand NavigateToIndex
        {
            get { return new RelayCommand(() => { MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardIndex)); }); }
        }
        //******************资讯
        public ICommand NavigateToSuggest
        {
            // Same owned, blocking pattern as the site settings dialog.
            get { return new RelayCommand(() => { Suggest sug = new Suggest { Owner = App.Current.MainWindow }; sug.ShowDialog(); }); }
        }
        //******************帮助
        public ICommand NavigateToHelp
        {
            get
            {
                // The path is built from the executable's startup folder, so the .chm must sit
                // beside the executable; Process.Start opens it through the shell's file
                // association and throws if it cannot be started.
                return new RelayCommand(() => { System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + @"/客户端帮助文档.chm"); });
            }
        }

        //******************排序
        public ICommand NavigateToSortByIncrease
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Sent with no token, so every recipient registered for CtrlMessage receives
                    // it and must branch on the message type.
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.SortByIncrease));
                });
            }
        }
        public ICommand NavigateToSortByIncreaseSp
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Separate message type from the plain increase sort, on the same channel.
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.SortByIncreaseSp));
                });
            }
        }
        public ICommand NavigateToGeneralSort
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardGeneralSort));
                });
            }
        }
        public ICommand NavigateToGeneralSortSp
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardGeneralSortSp));
                });
            }
        }


        //******************行情
        public ICommand NavigateToMultiChart
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // A new SymbolField is built on each execution from the current StockCode; if
                    // StockCode was never set, the symbol sent is null.
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardMultiChart, new SymbolField { Symbol = StockCode }));
                });
            }
        }
        public ICommand NavigateToTrend
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = StockCode }));
                });
            }
        }
        public ICommand NavigateToCandle
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardCandle, new SymbolField { Symbol = StockCode }));
                });
            }
        }
        public ICommand NavigateToTick
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The tick view gets the same symbol payload as the chart commands, under its
                    // own message type.
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowStockTick, new SymbolField { Symbol = StockCode }));
                });
            }
        }
        public ICommand NavigateToPriceDistribute
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowPriceDistribute, new SymbolField { Symbol = StockCode }));
                });
            }
        }
        public ICommand NavigateToStageRanking
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Carries no symbol, so the receiver acts on the message type alone.
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowStageRankingAssistant));
                });
            }
        }
        public ICommand NavigateToSectionStatistical
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowSectionStatistical));
                });
            }
        }
        public ICommand NavigateToMultiPeriodChart
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardMultiPeriodChart, new SymbolField { Symbol = StockCode }));
                });
            }
        }
        public ICommand NavigateToCrowdFunding
        {
            get 
            {
                return new RelayCommand(() =>
                    {
                        // Like the ranking and statistics commands, this sends the message type
                        // with no symbol.
                        Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowCrowdFunding));
                    });
            }
        }
        //******************主题
        public ICommand SetTheme
        {
            // The generic RelayCommand passes the bound CommandParameter as the theme's XAML file
            // name, and that one string is both applied and stored.
            get { return new RelayCommand<String>(xamlFileName => 
            {
                // The theme is applied first, then saved, then announced, so listeners handling
                // ApplyTheme find the new resources already in place.
                CoreResource.SetTheme(xamlFileName);
                //保存用户设置
                Ralrorio.Client.Properties.Settings.Default.ThemeName = xamlFileName;
                // Save writes the user settings so the chosen theme name is kept for later
                // launches.
                Ralrorio.Client.Properties.Settings.Default.Save();

                //通知应用主题
                Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ApplyTheme));
                //通知用户:该主题已应用
                DialogMessage msg = new DialogMessage("已应用主题", null);
                msg.Caption = "提示";
                msg.Button = MessageBoxButton.OK;
                msg.Icon = MessageBoxImage.Information;
                // Sent with this view model instance as the token, so only recipients registered
                // with that same token show the dialog; the callback is null, so no button result
                // comes back.
                Messenger.Default.Send<DialogMessage>(msg, this);
            
            }); }
        }
        //设置指标与策略文件
        public ICommand IndicatorsManage
        {
            get  
            {
                return new RelayCommand(() => 
                {
                    // Only raises the message; the indicator and strategy manager is opened by
                    // whichever recipient handles ShowIndicatorsManage.
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ShowIndicatorsManage));
                }); 
            } 
        }
    }
}
