/*
 * Parses a five-field, space-separated schedule of minutes, hours, days of month, months and
 * weekdays, and works out the next matching minute after a last-run time. Setting TheSchedule
 * turns each field into a sorted array of allowed values through SplitPart and stores the text
 * through UpdateSetting. NextTime walks those arrays from the smallest unit up, carrying into the
 * next unit when a value wraps. IsTime compares the current time with NextTime, so callers must
 * set LastTime after a run or it keeps returning true.
 */
using System;
using System.Collections;

using Pririvia.Utilities;
using Pririvia.Framework;

namespace Pririvia.Utilities
{
    public class Schedule : PririviaBase, ISchedule
    {
        private int[] _minutes = null;
        private int[] _hours = null;
        private int[] _days = null;
        private int[] _months = null;
        private int[] _weekDays = null;
        private string _schedule = null;
        private DateTime _lastTime = DateTime.MinValue;
        public string TheSchedule
        {
            get { return _schedule; }
            set
            {
                // A null value becomes every-minute; fields must be separated by single spaces,
                // since a doubled space creates an extra empty part and fails the count of 5.
                string schedule = value == null ? "* * * * *" : value;
                string[] parts = schedule.Split(' ');
                if (parts.GetLength(0) == 5)
                {
                    // Fields are assigned in order, so if a later one throws while parsing, the
                    // earlier arrays have already been replaced and the text is not stored.
                    _minutes = Schedule.SplitPart(parts[0], 0, 59);
                    _hours = Schedule.SplitPart(parts[1], 0, 23);
                    _days = Schedule.SplitPart(parts[2], 1, 31);
                    _months = Schedule.SplitPart(parts[3], 1, 12);
                    _weekDays = Schedule.SplitPart(parts[4], 0, 6);
                    _schedule = schedule;
                    UpdateSetting("Schedule", _schedule);
                }
                else
                {
                    Log("Incorrect schedule format.", Pririvia.Framework.Logging.PriorityEnumeration.ERROR);
                }
            }
        }
        public DateTime LastTime
        {
            get { return _lastTime; }
            set
            {
                _lastTime = value;
                // Persists the time through UpdateSetting; the constructors assign the field
                // directly and so do not persist it.
                UpdateSetting("LastRun", _lastTime.ToString());
            }
        }
        public DateTime NextTime
        {
            get
            {
                // Each pass of the outer loop finds the earliest time after date that matches
                // minute, hour, day and month; if its weekday is not allowed, that time becomes
                // the new start and the search repeats.
                DateTime date = _lastTime;
                int minute = -1;
                int hour = -1;
                int day = -1;
                int month = -1;
                int year = -1;
                int weekDay = -1;
                int carry = 0;
                while (weekDay == -1)
                {
                    minute = -1;
                    hour = -1;
                    day = -1;
                    month = -1;
                    year = -1;
                    carry = 0;
                    // Picks the first allowed minute strictly greater than the current one; when
                    // none is left it wraps to the smallest and sets carry to move the hour on.
                    // Seconds are dropped when the date is rebuilt.
                    foreach (int m in _minutes)
                    {
                        if (date.Minute < m)
                        {
                            minute = m;
                            carry = 0;
                            break;
                        }
                    }
                    if (minute == -1)
                    {
                        minute = _minutes[0];
                        carry = 1;
                    }
                    for (int i = 0; i < _hours.GetLength(0); i++)
                    {
                        // On the current hour, carry advances the index: DivRem gives the new
                        // index as the remainder and the carry into days as the quotient. Example
                        // with 0,30 9 * * * and a last time of 09:40 on 5 March: no minute is
                        // above 40, so minute 0 and carry 1; hour index 0 + 1 wraps to 9 with
                        // carry 1; day index 4 + 1 gives day 6 with no carry, so the result is 6
                        // March 09:00.
                        if (date.Hour == _hours[i])
                        {
                            int j = 0;
                            carry = Math.DivRem(i + carry, _hours.GetLength(0), out j);
                            hour = _hours[j];
                            break;
                        }
                        else if (date.Hour < _hours[i])
                        {
                            hour = _hours[i];
                            minute = _minutes[0];
                            carry = 0;
                            break;
                        }
                    }
                    if (hour == -1)
                    {
                        hour = _hours[0];
                        minute = _minutes[0];
                        carry = 1;
                    }
                    for (int i = 0; i < _days.GetLength(0); i++)
                    {
                        if (date.Day == _days[i])
                        {
                            int j = 0;
                            carry = Math.DivRem(i + carry, _days.GetLength(0), out j);
                            day = _days[j];
                            break;
                        }
                        else if (date.Day < _days[i])
                        {
                            day = _days[i];
                            minute = _minutes[0];
                            hour = _hours[0];
                            carry = 0;
                            break;
                        }
                    }
                    if (day == -1)
                    {
                        day = _days[0];
                        hour = _hours[0];
                        minute = _minutes[0];
                        carry = 1;
                    }
                    for (int i = 0; i < _months.GetLength(0); i++)
                    {
                        if (date.Month == _months[i])
                        {
                            int j = 0;
                            carry = Math.DivRem(i + carry, _months.GetLength(0), out j);
                            month = _months[j];
                            // Rejects a day that does not exist in that month of date's year, such
                            // as 30 February; the next allowed month is taken instead, starting at
                            // the smallest allowed day.
                            try { DateTime ttt = new DateTime(date.Year, month, day); }
                            catch {
                                j = 0;
                                carry = Math.DivRem(i + 1, _months.GetLength(0), out j);
                                month = _months[j];
                                day = _days[0];
                            }
                            break;
                        }
                        else if (date.Month < _months[i])
                        {
                            month = _months[i];
                            day = _days[0];
                            minute = _minutes[0];
                            hour = _hours[0];
                            carry = 0;
                            break;
                        }
                    }
                    if (month == -1)
                    {
                        month = _months[0];
                        day = _days[0];
                        hour = _hours[0];
                        minute = _minutes[0];
                        carry = 1;
                    }
                    year = date.Year + carry;
                    date = new DateTime(year, month, day, hour, minute, 0);
                    // DayOfWeek counts 0 as Sunday through 6 as Saturday, matching the 0 to 6
                    // range the weekday field is parsed with.
                    foreach (int wd in _weekDays)
                    {
                        if (wd == (int)date.DayOfWeek)
                        {
                            weekDay = wd;
                            break;
                        }
                    }
                }
                return date;
            }
        }
        public Schedule()
        {
            // Every field allows all values, and the last time starts at now, so the first match
            // is the next whole minute.
            this.TheSchedule = "* * * * *";
            _lastTime = DateTime.Now;
        }

        public Schedule(string schedule)
        {
            this.TheSchedule = schedule;
            _lastTime = DateTime.Now;
        }

        public Schedule(string schedule, DateTime lastTime)
        {
            this.TheSchedule = schedule;
            _lastTime = lastTime;
        }


        public static bool IsValidSchedule(string schedule)
        {
            bool isValid = true;
            // To Test a schedule
            // Space Deliminated fields
            string[] parts = schedule.Split(' ');
            if (parts.Length == 5)
            {
                if (!Schedule.IsValidPart(parts[0], 0, 59))
                    isValid = false;

                if (!Schedule.IsValidPart(parts[1], 0, 23))
                    isValid = false;

                if (!Schedule.IsValidPart(parts[2], 1, 31))
                    isValid = false;

                if (!Schedule.IsValidPart(parts[3], 1, 12))
                    isValid = false;

                if (!Schedule.IsValidPart(parts[4], 0, 6))
                    isValid = false;
            }
            else
            {
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Invalid when the text is empty, fails to parse, yields no values or yields a value
        /// outside min to max.
        /// </summary>
        public static bool IsValidPart(string text, int min, int max)
        {
            // To Test each part
            bool isValid = true;
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    isValid = false;
                }
                else
                {
                    int[] test = Schedule.SplitPart(text, min, max);
                    foreach (int item in test)
                    {
                        if (item < min || max < item)
                            isValid = false;
                    }
                    if (test.Length == 0)
                        isValid = false;
                }
            }
            catch
            {
                isValid = false;
            }
            return isValid;
        }

        private static int[] SplitPart(string part, int min, int max)
        {
            System.Collections.ArrayList arrayList = new ArrayList();
            foreach (string s in part.Split(','))
            {
                string[] t = s.Split('/');
                int step = 1;
                if (t.Length > 1)
                    step = Convert.ToInt32(t[1]);
                // A zero or negative step would never end the loop below, so it is rejected by
                // throwing.
                if (step <= 0)
                    throw new ArgumentOutOfRangeException("part");

                int i;
                int j;
                if (t[0] == "*")
                {
                    i = min;
                    j = max;
                }
                else
                {
                    string[] range = t[0].Split('-');
                    i = string.IsNullOrEmpty(range[0]) ? min : Convert.ToInt32(range[0]);
                    j = range.Length > 1 ? Convert.ToInt32(range[1]) : i;
                    // An item reaching outside min to max becomes an empty range (-1 to -2) and
                    // adds nothing, rather than throwing.
                    if (i < min || j > max)
                    {
                        i = -1;
                        j = -2;
                    }

                }
                int ii = i;
                while (ii <= j)
                {
                    arrayList.Add(ii);
                    ii += step;
                }
            }
            // Sorting lets NextTime take the first larger value as the next one; duplicates are
            // kept.
            arrayList.Sort();
            return (int[])arrayList.ToArray(typeof(int));
        }

        public virtual bool IsTime()
        {
            // True only once the current time is strictly past NextTime, which is recomputed on
            // every call.
            if (DateTime.Now.CompareTo(this.NextTime) > 0)
                return true;

            return false;
        }
    }
}
