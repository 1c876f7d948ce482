/*
 * Loads notice-board data from a dataset, escapes non-ASCII characters in the notice text, and
 * sends the text through the MvvmLight messenger unless the user chose to hide this notice today.
 * ResLoad fills NoticeId and CurDate. Save writes them, with the user's choice, into the
 * ShowNoticeFlag setting. The next ResLoad reads that setting back, so Save only stores meaningful
 * values after a ResLoad.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using Ralrorio.Base.Common;
using Ralrorio.Client.ViewModel.Base;
using System.Text;
using Ralrorio.Client.Properties;

namespace Ralrorio.Client.ViewModel
{
    public class NoticeViewModel : CommonViewModel
    {
        /// <summary>
        /// Day of the notice's timestamp, formatted as year年month月day日; compared as text against
        /// the saved flag.
        /// </summary>
        string CurDate { get; set; }
        Int64 NoticeId { get; set; }


        /// <summary>
        /// Treats d as milliseconds since 1970-01-01, with that start shifted to local time; for
        /// example, 86400000 gives the local start plus one day.
        /// </summary>
        public DateTime ConvertIntDateTime(Int64 d)
        {
            DateTime time = DateTime.MinValue;
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            time = startTime.AddMilliseconds(d);
            return time;
        }

        public void Save(Boolean? isCurdayNoShow)
        {
            // Stored as "flag,id,date"; a null argument gives an empty first field, which ResLoad
            // never treats as "true".
            Settings.Default.ShowNoticeFlag = string.Format("{0},{1},{2}", isCurdayNoShow.ToString().ToLower(), NoticeId, CurDate);
        }

        /// <summary>
        /// 加载公告板数据
        /// </summary>
        public override void ResLoad(WfDataSet dataset)
        {
            string content = string.Empty;
            if (dataset.Data != null)
            {
                Dictionary<string, object> data = dataset.Data as Dictionary<string, object>;
                if (data != null)
                {
                    if (data.ContainsKey("ms_time") && data.ContainsKey("noticeId"))
                    {
                        // Unboxing casts: both values must be stored as Int64 or an
                        // InvalidCastException is thrown.
                        NoticeId = (Int64)(data["noticeId"]);
                        DateTime curtime = ConvertIntDateTime((Int64)(data["ms_time"]));
                        CurDate = string.Format("{0}年{1}月{2}日", curtime.Year, curtime.Month, curtime.Day);

                        // Skips sending only when the flag is "true" and both the notice id and
                        // the day match; a new notice or a new day shows again.
                        string[] set = Settings.Default.ShowNoticeFlag.Split(',');
                        if (set.Length == 3)
                        {
                            if (set[0].Equals("true"))
                            {
                                if (set[1].Equals(NoticeId.ToString(System.Globalization.CultureInfo.InvariantCulture)) && set[2].Equals(CurDate))
                                {
                                    return;
                                }
                            }
                        }
                    }
                    // Without a "notice" entry, or without usable data, an empty string is still
                    // sent.
                    if (data.ContainsKey("notice"))
                    {
                        String result = ConvertExtendedASCII((string)(data["notice"]));
                        content = result;

                    }
                }
            }
            Messenger.Default.Send(new NotificationMessage(content), this);
        }

        #region Private Method



        /// <summary>
        /// UnRegister
        /// </summary>
        protected override void UnRegister()
        {
        }

        #endregion

        #region Public Method

        public static String ConvertExtendedASCII(String HTML)
        {
            StringBuilder buf = new StringBuilder();

            Int32 l = HTML.Length;
            for (Int32 i = 0; i < l; i++)
            {
                Char c = HTML[i];
                // Each UTF-16 code unit above 127 becomes a numeric reference, e.g. 'é' (233)
                // becomes "&#233;"; surrogate pairs are written as two separate references.
                if (Convert.ToInt32(c) > 127)
                {
                    buf.Append("&#");
                    buf.Append(Convert.ToInt32(c));
                    buf.Append(";");
                }
                else
                {
                    buf.Append(c);
                }
            }

            return (buf.ToString());
        }

        #endregion

    }
}
