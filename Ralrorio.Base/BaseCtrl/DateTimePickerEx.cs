/*
 * DatePicker whose Value property forwards to SelectedDate, so both always hold the same date, or
 * null when nothing is picked.
 */
using System;
using System.Windows.Controls;

namespace Ralrorio.Base.BaseCtrl
{
    /// <summary>
    /// 日期选择框，Value 即所选日期
    /// </summary>
    public class DateTimePickerEx : DatePicker
    {
        public DateTime? Value
        {
            get { return SelectedDate; }
            set { SelectedDate = value; }
        }
    }
}
