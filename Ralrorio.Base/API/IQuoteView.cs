/*
 * Callbacks that push quote data into a view: single ticks with an auto-push flag, simple-tick
 * lists, trends, candles and a page refresh.
 */
using System.Collections.Generic;
using Ralrorio.Base.Common;

namespace Ralrorio.Base.API
{
    /// <summary>
    /// 接收行情数据的界面
    /// </summary>
    public interface IQuoteView
    {
        void GotTick(Tick tick, bool isAutoPush);

        void GotSimpleTick(List<SimpleTick> list);

        void GotTrend(TrendList list);

        void GotCandle(AnsDayData list);

        void RefreshPage();
    }
}
