// Stand-in for the Zmanim library: Hebrew numerals (gematria) for days and years.
using System;
using System.Text;

namespace Zmanim.JewishCalendar
{
	public class HebrewDateFormatter
	{
		private const char Geresh = '\u05F3';
		private const char Gershayim = '\u05F4';
		private static readonly string[] Ones = { "", "א", "ב", "ג", "ד", "ה", "ו", "ז", "ח", "ט" };
		private static readonly string[] Tens = { "", "י", "כ", "ל", "מ", "נ", "ס", "ע", "פ", "צ" };
		private static readonly string[] Hundreds = { "", "ק", "ר", "ש", "ת", "תק", "תר", "תש", "תת", "תתק" };

		/// <summary>
		/// The number in Hebrew letters, in logical (right-to-left) order: a single letter takes a
		/// geresh (5 gives ה׳), more letters take gershayim before the last (15 gives ט״ו), and
		/// thousands come first as a letter with a geresh (5785 gives ה׳תשפ״ה).
		/// </summary>
		public string formatHebrewNumber(int number)
		{
			if (number < 1 || number > 9999)
				throw new ArgumentOutOfRangeException("number", number, "Only 1 to 9999 can be written");

			var sb = new StringBuilder();
			int thousands = number / 1000;
			int rest = number % 1000;
			if (thousands > 0) {
				sb.Append(Ones[thousands]).Append(Geresh);
				if (rest == 0) return sb.ToString();
			}

			var letters = new StringBuilder();
			letters.Append(Hundreds[rest / 100]);
			int tensAndOnes = rest % 100;
			// 15 and 16 are written 9+6 and 9+7 so as not to spell a divine name.
			if (tensAndOnes == 15) letters.Append("טו");
			else if (tensAndOnes == 16) letters.Append("טז");
			else letters.Append(Tens[tensAndOnes / 10]).Append(Ones[tensAndOnes % 10]);

			if (letters.Length == 1) letters.Append(Geresh);
			else letters.Insert(letters.Length - 1, Gershayim);
			return sb.Append(letters).ToString();
		}
	}
}
