/*
 * Two small list-item helpers: KeyValueItem holds a key and value fixed in its constructor, and
 * ListBoxItem<T> is a WPF ListBoxItem whose Content is set to the given object.
 */
namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 下拉列表的一项：显示 Key，取值 Value
    /// </summary>
    public class KeyValueItem<TKey, TValue>
    {
        public KeyValueItem(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; }

        public TValue Value { get; }
    }

    /// <summary>
    /// 以给定内容显示的列表项
    /// </summary>
    public class ListBoxItem<T> : System.Windows.Controls.ListBoxItem
    {
        public ListBoxItem(T content)
        {
            Content = content;
        }
    }
}
