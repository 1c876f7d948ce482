namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 价格单位组合(模型)
    /// </summary>
    public class PriceUnitModel
    {
        /// <summary>
        /// New instances start with a step of 0.001, while BuyUnit and SellUnit stay null until
        /// they are set.
        /// </summary>
        public PriceUnitModel()
        {
            PriceStep = "0.001";
        }


        /// <summary>
        /// 价格步长
        /// </summary>
        public string PriceStep { get; set; }
        /// <summary>
        /// 买入单位
        /// </summary>
        public string BuyUnit { get; set; }
        /// <summary>
        /// 卖出单位
        /// </summary>
        public string SellUnit { get; set; }
    }
}
