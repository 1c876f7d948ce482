namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 快捷价格
    /// </summary>
    public class QuickPrice
    {
        /// <summary>
        /// 快捷方式
        /// </summary>
        public string ShortKey { get; set; }
        /// <summary>
        /// 快捷项名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 快捷值
        /// </summary>
        public double Value { get; set; }
    }
}
