namespace Ralrorio.Expression
{
    /// <summary>
    /// 消息框所属的买卖方向，决定消息框顶部的方向色条。
    /// </summary>
    public enum MsgDirection
    {
        /// <summary>无方向。</summary>
        None,

        /// <summary>买入（红色）。</summary>
        Buy,

        /// <summary>卖出（绿色）。</summary>
        Sell
    }
}
