/*
 * Base class that raises PropertyChanged for a named property, for types that report their own
 * changes to bindings.
 */
using Ralrorio.Client.ViewModel.Model;
using System.ComponentModel;

namespace Ralrorio.Client.Core
{
    /// <summary>
    /// 实现了属性通知的虚基类。
    /// </summary>
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        /// <summary>
        /// 属性变更。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性变更回调。
        /// </summary>
        /// <param name="propertyName">属性名称。</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means the null check and the call use the same
            // handler list, even if a handler unsubscribes between them.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
    }
}
