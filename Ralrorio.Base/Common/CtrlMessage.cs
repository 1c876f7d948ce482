namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 界面之间传递的控制消息：类型与数据
    /// </summary>
    public class CtrlMessage
    {
        public MessageType Type { get; set; }

        public object Data { get; set; }

        public static CtrlMessage CreateMessage(MessageType type, object data)
        {
            return new CtrlMessage { Type = type, Data = data };
        }
    }
}
