/*
 * Fills a date header UI from a DateTime. Start turns the inspector month-sprite list into a
 * dictionary and then calls SetDate. SetDate writes yesterday's and today's Gregorian dates as
 * text and shows the Hebrew year, day of month, month sprite and weekday sprite for the given
 * date. The calendar and formatter are static, so every instance shares them.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using PRIVIVEX.Utils;

using Zmanim.JewishCalendar;

namespace PRIVIVEX.TopDateContainer
{
    public class TopDateContainerController : MonoBehaviour
    {
        public Text gregorianLastNight;
        public Text gregorianToday;

        public Text jewishDayOfMonth;
        public Text jewishYearNumber;
        public Text jewishYearLetters;

        public Image jewishDayOfWeek;
        public Image jewishMonth;

        public Sprite[] daySprites;

        public MonthSprite[] monthSpritesList;
        public Sprite adarRegular;

        static JewishCalendar jCal = new JewishCalendar();
        static HebrewDateFormatter hDateFormatter = new HebrewDateFormatter();


        [System.Serializable]
        public class MonthSprite
        {
            public JewishCalendar.JewishMonth month;
            public Sprite sprite;
        }

        Dictionary<JewishCalendar.JewishMonth, Sprite> monthSprites;

        void Start()
        {
            monthSprites = new Dictionary<JewishCalendar.JewishMonth, Sprite>();
            foreach (var item in monthSpritesList)
            {
                // A month listed more than once keeps the sprite of its last entry.
                monthSprites[item.month] = item.sprite; 
            }

            SetDate(System.DateTime.Now);
        }

        // Update is called once per frame
        void Update()
        {

        }


        void SetDate(System.DateTime dt)
        {
            var yesterday = dt.AddDays(-1);
            var format = "dddd, MMMM d, yyyy";

            gregorianLastNight.text = yesterday.ToString(format);
            gregorianToday.text = dt.ToString(format);

            var year = jCal.GetYear(dt);
            jewishYearNumber.text = year.ToString();
            jewishYearLetters.text = hDateFormatter.formatHebrewNumber(year).ReverseString();

            var dayOfMonth = jCal.GetDayOfMonth(dt);
            jewishDayOfMonth.text = hDateFormatter.formatHebrewNumber(dayOfMonth).ReverseString();

            var month = jCal.GetJewishMonth(dt);
            // In a non-leap year Adar1 is plain Adar, so it gets the adarRegular sprite; every
            // other month must appear in monthSpritesList, or the dictionary lookup throws
            // KeyNotFoundException.
            if (!jCal.IsLeapYearFromDateTime(dt) && month == Zmanim.JewishCalendar.JewishCalendar.JewishMonth.Adar1)
            {
                jewishMonth.sprite = adarRegular;
            }
            else
            {
                jewishMonth.sprite = monthSprites[month];    
            }


            var dayOfWeek = jCal.GetJewishDayOfWeekSundayIsOne(dt);
            // The weekday runs from 1 (Sunday) to 7, so Sunday uses daySprites[0] and Saturday
            // uses daySprites[6]; the array needs seven sprites.
            jewishDayOfWeek.sprite = daySprites[dayOfWeek - 1];
        }
    }
}
