/*
 * Decides whether to show a notice and, if so, publishes its text through the MVVM Light
 * messenger. ResLoad reads a notice id, a millisecond timestamp and the text from a dictionary
 * payload. It returns early when the ShowNoticeFlag setting shows the user suppressed this same
 * notice on this same day. Save writes that setting from the NoticeId and CurDate last set by
 * ResLoad, so it depends on ResLoad running first.
 */
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Base.Core;
using Ralrorio.Client.Properties;

namespace Ralrorio.Client.ViewModel
{
    public class NoticeViewModel : CommonViewModel
    {
        private string CurDate { get; set; }
        private long NoticeId { get; set; }
        /// <summary>
        /// Treats d as milliseconds after the Unix epoch taken in local time; for example, d =
        /// 86400000 gives one day after that local start.
        /// </summary>
        public DateTime ConvertIntDateTime(long d)
        {
            DateTime time = DateTime.MinValue;
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            time = startTime.AddMilliseconds(d);
            return time;
        }
        public void Save(bool? isCurdayNoShow)
        {
            // Stores "flag,id,date", with the flag lower-cased so it can match the "true" check in
            // ResLoad; a null argument gives an empty flag, which ResLoad never treats as
            // suppressed.
            Ralrorio.Client.Properties.Settings.Default.ShowNoticeFlag = string.Format("{0},{1},{2}", isCurdayNoShow.ToString().ToLower(),
                NoticeId, CurDate);
        }

        public override void ResLoad(Ralrorio.Base.Common.WfDataSet dataset)
        {
            string NoticeContent = string.Empty;
            if (dataset.Data != null)
            {
                var data = dataset.Data as Dictionary<string, object>;
                if (data != null)
                {
                    if (data.ContainsKey("Date") && data.ContainsKey("NoticeId"))
                    {
                        // The direct casts need the payload values to be boxed Int64; any other
                        // boxed type throws InvalidCastException.
                        NoticeId = (Int64)data["NoticeId"];
                        DateTime dt = ConvertIntDateTime((Int64)data["Date"]);
                        CurDate = string.Format("{0}{1}{2}", dt.Year, dt.Month, dt.Day);
                        //每天只弹出一次
                        string[] strShowNoticeFlag = Ralrorio.Client.Properties.Settings.Default.ShowNoticeFlag.Split(',');
                        // Any stored value without exactly three comma-separated parts skips the
                        // check, and the notice is shown.
                        if (strShowNoticeFlag.Length == 3)
                        {
                            if (strShowNoticeFlag[0].Equals("true"))
                            {
                                if (strShowNoticeFlag[1].Equals(NoticeId.ToString(System.Globalization.CultureInfo.InvariantCulture)) && strShowNoticeFlag[2].Equals(CurDate))
                                {
                                    return;
                                }
                            }
                        }
                    }

                    if (data.ContainsKey("Notice"))
                    {
                        NoticeContent = ConvertExtendedASCII((string)data["Notice"]);
                    }
                }
            }
            // Also reached when the payload has no data or no "Notice" key, so the message can
            // carry an empty string.
            Messenger.Default.Send(new NotificationMessage(NoticeContent), this);
        }

        protected override void UnRegister()
        {
        }
        /// <summary>
        /// Replaces each character above code 127 with an HTML numeric reference and keeps ASCII
        /// characters unchanged; for example, 'é' (233) becomes "&amp;#233;".
        /// </summary>
        public static String ConvertExtendedASCII(String HTML)
        {
            StringBuilder retVal = new StringBuilder();
            foreach (char ch in HTML)
                if (Convert.ToInt32(ch) > 127)
                    retVal.Append("&#" + Convert.ToInt32(ch) + ";");
                else
                    retVal.Append(ch);

            return retVal.ToString();
        }
    }
}
