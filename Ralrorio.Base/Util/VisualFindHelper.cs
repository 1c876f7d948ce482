/*
 * Walks the WPF logical tree below an element and yields every descendant of a given type.
 */
using System.Collections.Generic;
using System.Windows;

namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 在元素树中查找
    /// </summary>
    public static class VisualFindHelper
    {
        /// <summary>
        /// 逻辑树中某元素之下的所有 T 类型元素（深度优先，不含该元素自身）
        /// </summary>
        public static IEnumerable<T> FindLogicalChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            // Results are produced lazily, so the tree is walked only as the caller enumerates.
            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                // GetChildren can yield non-element content such as plain strings; these are
                // skipped and not searched further.
                var element = child as DependencyObject;
                if (element == null)
                {
                    continue;
                }
                if (element is T)
                {
                    yield return (T)element;
                }
                // A match is yielded before its own descendants, and the search continues below
                // matches, so nested T elements are all returned.
                foreach (var descendant in FindLogicalChildren<T>(element))
                {
                    yield return descendant;
                }
            }
        }
    }
}
