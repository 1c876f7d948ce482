namespace Ralrorio.Base.API
{
    /// <summary>
    /// 通知区（托盘提示）
    /// </summary>
    public interface INotify
    {
    }
}
