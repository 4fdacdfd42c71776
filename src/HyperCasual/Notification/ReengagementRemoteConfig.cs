/*
 * Parses and checks the notification entries of the re-engagement config, turning each entry's
 * JSON text fields into a type, schedule, repeat interval and count. Validation runs on the first
 * read of any derived property and its result is cached, so an entry is parsed once. Schedule,
 * however, is recomputed from the current time on every read. The config wrapper drops entries
 * that fail, and ScheduleReengagementNotifications reads the derived values of those that remain.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Notification
{
    public partial class ReengagementNotificationManager
    {
        [Serializable]
        class ReengagementRemoteConfig : HyperCasual.RemoteConfig.RemoteConfigJson
        {
            [SerializeField]
            private ReengagementNotification[] notifications;
            public List<ReengagementNotification> GetValidNotifications()
            {
                // A config without a notifications array yields an empty list, which the manager
                // reports as having no valid notifications.
                if (this.notifications == null) return new List<ReengagementNotification>();

                // Remove invalid notifications
                this.notifications = this.notifications.Where(n => n != null && n.IsValid).ToArray();

                return notifications.ToList();
            }

            public override string ToString()
            {
                var builder = new StringBuilder();

                builder.AppendLine("ReengagementNotifications: ");

                foreach (var notification in this.notifications)
                {
                    builder.AppendFormat("  {0}", notification);
                    builder.AppendLine();
                }

                return builder.ToString();
            }
        }

        [Serializable]
        class ReengagementNotification
        {
            public enum NotificationType
            {
                /// <summary>
                /// Set when the time field does not parse; an entry whose validation stops earlier
                /// keeps the default value, Delayed.
                /// </summary>
                Undefined = -1,
                Delayed = 0,
                Timed,
            }

            [SerializeField]
            private string title;
            [SerializeField]
            private string body;

            [SerializeField]
            private string delay;
            /// <summary>
            /// Parsed values sit beside the raw JSON strings; an absent delay leaves the delay at
            /// zero.
            /// </summary>
            TimeSpan _delay;

            [SerializeField]
            private string time;
            TimeSpan _time;

            [SerializeField]
            private string repeat;
            TimeSpan _repeatInterval;
            int _repeatCount;

            [SerializeField]
            private int badge = -1;

            const char RepeatSplitter = 'x';

            NotificationType _type;

            bool isValid;
            bool isValidated;

            /// <summary>
            /// Without a title, the body becomes the title and a fixed text becomes the body.
            /// </summary>
            public string Title => string.IsNullOrEmpty(this.title) ? this.body : this.title;
            public string Body => string.IsNullOrEmpty(this.title) ? "Tap to play!" : this.body;

            public int Badge
            {
                get { return this.badge; }
            }

            public DateTime Schedule
            {
                get
                {
                    this.Validate();

                    if (this.Type == NotificationType.Delayed)
                    {
                        // Delayed: now plus the delay, which is zero when no delay was given.
                        return DateTime.Now.Add(this._delay);
                    }
                    else if (this.Type == NotificationType.Timed)
                    {
                        var delayTime = DateTime.Now.Add(this._delay);
                        var timeDate = delayTime.Date;
                        var scheduleTime = timeDate.Add(this._time);
                        // Timed: the delay picks the date and time picks the hour. At 20:00 with
                        // no delay and time 09:00, today's 09:00 has passed, so the result becomes
                        // tomorrow 09:00. With a one-day delay the date is already tomorrow,
                        // giving tomorrow 09:00 directly.
                        if (scheduleTime < DateTime.Now) scheduleTime = scheduleTime.AddDays(1);
                        return scheduleTime;
                    }

                    // An Undefined type gives DateTime's default value, which is never later than
                    // now, so IsValid fails.
                    return new DateTime();
                }
            }

            public TimeSpan RepeatInterval
            {
                get
                {
                    this.Validate();
                    return this._repeatInterval;
                }
            }

            public int RepeatCount
            {
                get
                {
                    this.Validate();
                    return this._repeatCount;
                }
            }

            public NotificationType Type
            {
                get
                {
                    this.Validate();
                    return this._type;
                }
            }


            public bool IsValid
            {
                get
                {
                    this.Validate();
                    // Beyond parsing, the first occurrence must lie in the future at the moment of
                    // the check.
                    return this.isValid && this.Schedule > DateTime.Now;
                }
            }

            public bool Validate()
            {
                // The result is cached, failures included, so each entry logs its parse warnings
                // at most once.
                if (this.isValidated) return this.isValid;

                // Checks run in order and stop at the first failure, leaving later fields
                // unparsed.
                if (!this.ValidateBody())
                {
                    this.isValid = false;
                    this.isValidated = true;
                    return this.isValid;
                }

                if (!this.ValidateSchedule())
                {
                    this.isValid = false;
                    this.isValidated = true;
                    return this.isValid;
                }

                if (!this.ValidateRepeat())
                {
                    this.isValid = false;
                    this.isValidated = true;
                    return this.isValid;
                }

                this.isValid = true;
                this.isValidated = true;
                return this.isValid;
            }

            bool ValidateBody()
            {
                if (body == null) return false;
                // The trimmed text is stored back, so Body and ToString show it later; a body of
                // only whitespace is invalid.
                body = body.Trim();
                if (body.Length == 0) return false;

                return true;
            }

            bool ValidateSchedule()
            {
                // Delay
                if (!string.IsNullOrEmpty(this.delay))
                {
                    var delayUnityTimeSpan = UnityTimeSpan.Zero;
                    // A delay that does not parse or is negative invalidates the entry; zero is
                    // allowed.
                    if (!UnityTimeSpan.TryParse(this.delay, out delayUnityTimeSpan) || delayUnityTimeSpan.Value < 0f)
                    {
                        Debug.LogWarning("Fail to parse delay for " + this.delay);
                        return false;
                    }
                    this._delay = delayUnityTimeSpan.ToTimeSpan();
                }

                // Time
                if (string.IsNullOrEmpty(this.time))
                {
                    this._type = NotificationType.Delayed;
                }
                else
                {
                    var timeTimeSpan = TimeSpan.Zero;
                    // TimeSpan.TryParse reads the time of day, so 09:00 becomes nine hours after
                    // midnight.
                    if (TimeSpan.TryParse(this.time, out timeTimeSpan))
                    {
                        this._time = timeTimeSpan;
                        this._type = NotificationType.Timed;
                    }
                    else
                    {
                        Debug.LogWarning("Fail to parse time for " + this.time);
                        this._type = NotificationType.Undefined;
                        return false;
                    }
                }

                return true;
            }

            bool ValidateRepeat()
            {
                if (string.IsNullOrEmpty(this.repeat))
                {
                    // No repeat means a single occurrence with a zero interval.
                    this._repeatCount = 1;
                    return true;
                }

                // Lower-casing lets an upper-case X split as well. The part before the first x is
                // the interval, the next part is the count, and any further parts are ignored.
                var splitted = this.repeat.ToLower().Split(RepeatSplitter);

                var interval = UnityTimeSpan.Zero;
                // The interval must be strictly positive, unlike the delay.
                if (UnityTimeSpan.TryParse(splitted[0], out interval) && interval.Value > 0f)
                {
                    this._repeatInterval = interval.ToTimeSpan();
                }
                else
                {
                    Debug.LogWarning("Fail to parse repeat interval for " + this.repeat);
                    return false;
                }

                if (splitted.Length >= 2)
                {
                    var count = 0;
                    // The count must be a whole number above zero.
                    if (int.TryParse(splitted[1].Trim(), out count) && count > 0)
                    {
                        this._repeatCount = count;
                    }
                    else
                    {
                        if (count <= 0)
                        {
                            Debug.LogWarningFormat("The repeat count[{0}] is invalid", count);
                            return false;
                        }
                        Debug.LogWarning("Fail to parse repeat count for " + this.repeat);
                        return false;
                    }
                }
                else
                {
                    // An interval given without a count repeats 100 times.
                    this._repeatCount = 100;
                    Debug.LogWarningFormat("Repeat Count {0}(MaxRepeatCount) is not recomended", 100);
                }

                return true;
            }

            public override string ToString()
            {
                // An entry that failed validation keeps RepeatCount at 0, matches neither branch
                // and prints as Undefined.
                switch (this.Type)
                {
                    case NotificationType.Delayed:
                        if (this.RepeatCount == 1) return string.Format("[Reengagement: Delayed({0}) - {1}]", this.delay, this.body);
                        else if (this.RepeatCount > 1) return string.Format("[Reengagement: Delayed({0} {1}) - {2}]", this.delay, this.repeat, this.body);
                        break;
                    case NotificationType.Timed:
                        if (this.RepeatCount == 1) return string.Format("[Reengagement: Timed({0}+{1}) - {2}]", this.delay, this.time, this.body);
                        else if (this.RepeatCount > 1) return string.Format("[Reengagement: Timed({0}+{1} {2}) - {3}]", this.delay, this.time, this.repeat, this.body);
                        break;
                }

                return string.Format("[Reengagement: Undefined]");
            }
        }
    }
}
