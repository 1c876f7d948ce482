/*
 * Offers one shared instance through Instance(); its Prepare method has an empty body, so calling
 * it has no effect however often it runs.
 */
namespace Ralrorio.Indicator.Core
{
    /// <summary>
    /// 技术指标的载入。指标只供行情图使用，客户端没有行情图，所以没有要载入的指标。
    /// </summary>
    public class IndicatorLoader
    {
        private static readonly IndicatorLoader instance = new IndicatorLoader();

        /// <summary>
        /// 获取唯一实例。
        /// </summary>
        public static IndicatorLoader Instance()
        {
            return instance;
        }

        /// <summary>
        /// 启动时准备指标数据；没有行情图，无事可做。
        /// </summary>
        public void Prepare()
        {
        }
    }
}
