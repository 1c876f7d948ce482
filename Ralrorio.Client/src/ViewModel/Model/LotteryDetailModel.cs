/*
 * Holds one row of subscription-ballot results as plain values: a sequence index, stock code and
 * name, subscribed quantity, first winning number and winning count. The type derives from
 * ViewModelBase, but its setters only store the value and raise no change notification, so values
 * should be set before binding; later changes do not reach a bound view.
 */
using GalaSoft.MvvmLight;
// ReSharper disable InconsistentNaming

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 中签信息
    /// </summary>
    public class LotteryDetailModel : ViewModelBase
    {
        public LotteryDetailModel()
        {
            
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            // Index is the only numeric field and stays 0 until it is set.
            get { return _index; }
            set { _index = value; }
        }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode
        {
            get { return _stockCode; }
            set { _stockCode = value; }
        }
        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName
        {
            get { return _stockName; }
            set { _stockName = value; }
        }
        /// <summary>
        /// 认购数量
        /// </summary>
        public string SignNum
        {
            get { return _signNum; }
            set { _signNum = value; }
        }
        /// <summary>
        /// 中签起始号码
        /// </summary>
        public string LotteryStartNum
        {
            // The start number and the count are kept as text exactly as supplied; nothing here
            // parses them or checks that they form a valid range.
            get { return _lotteryStartNum; }
            set { _lotteryStartNum = value; }
        }
        /// <summary>
        /// 中签数量
        /// </summary>
        public string LotteryStepNum
        {
            get { return _lotteryStepNum; }
            set { _lotteryStepNum = value; }
        }

        #region Private member

        private int _index;
        private string _stockCode;
        private string _stockName;
        private string _signNum;
        private string _lotteryStartNum;
        private string _lotteryStepNum;

        #endregion
    }
}
