using System.Windows.Controls;

namespace Ralrorio.Base.BaseCtrl
{
    /// <summary>
    /// 可排序的列：点击列头时按 SortPropertyName 排序
    /// </summary>
    public class SortGridViewColumn : GridViewColumn
    {
        /// <summary>
        /// 排序所依据的属性名
        /// </summary>
        public string SortPropertyName { get; set; }
    }
}
