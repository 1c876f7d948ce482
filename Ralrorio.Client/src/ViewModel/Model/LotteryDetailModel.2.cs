using GalaSoft.MvvmLight;
namespace Ralrorio.Client.ViewModel.Model
{

    /// <summary>
    /// 中签详情.
    /// </summary>
    public class LotteryDetailModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// 序号.
        /// </summary>
        private int index;

        /// <summary>
        /// 股票代码。
        /// </summary>
        private string stockCode;

        /// <summary>
        /// 股票名称。
        /// </summary>
        private string stockName;

        /// <summary>
        /// 中签数.
        /// </summary>
        private string signNum;

        /// <summary>
        /// 中签起始号.
        /// </summary>
        private string lotteryStartNum;

        /// <summary>
        /// 中签步长号.
        /// </summary>
        private string lotteryStepNum;
        #endregion
        #region public

        /// <summary>
        /// 序号.
        /// </summary>
        public int Index
        {
            get { return this.index; }
            // Index is the only numeric field. It is not set by the class itself and defaults to 0
            // until the caller assigns it.
            set { this.index = value; }
        }

        /// <summary>
        /// 股票代码。
        /// </summary>
        public string StockCode
        {
            get { return this.stockCode; }
            set { this.stockCode = value; }
        }

        /// <summary>
        /// 股票名称。
        /// </summary>
        public string StockName
        {
            get { return this.stockName; }
            set { this.stockName = value; }
        }

        /// <summary>
        /// 中签数.
        /// </summary>
        public string SignNum
        {
            // The count is kept as a string and is shown as received, without parsing. Null or
            // empty stays as it is.
            get { return this.signNum; }
            set { this.signNum = value; }
        }

        /// <summary>
        /// 中签起始号.
        /// </summary>
        public string LotteryStartNum
        {
            // The start and step numbers are stored as separate raw strings, and this class does
            // not combine or check them.
            get { return this.lotteryStartNum; }
            set { this.lotteryStartNum = value; }
        }

        /// <summary>
        /// 中签步长号.
        /// </summary>
        public string LotteryStepNum
        {
            get { return this.lotteryStepNum; }
            set { this.lotteryStepNum = value; }
        }
        #endregion

        /// <summary>
        /// Inherits ViewModelBase, but none of the setters raise PropertyChanged. A bound view sees
        /// the values present when the binding reads them, so fill every property before the object
        /// is bound.
        /// </summary>
        public LotteryDetailModel()
        {
        }
    }
}
