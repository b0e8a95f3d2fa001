// Stand-in for the Zmanim library: conversion of Java-style epoch milliseconds to DateTime.
using System;

namespace Zmanim.Extensions
{
	public static class DateExtensions
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>Milliseconds since 1 January 1970 UTC as a DateTime of kind Utc.</summary>
		public static DateTime ToDateTime(this long millisecondsSinceEpoch)
		{
			return Epoch.AddMilliseconds(millisecondsSinceEpoch);
		}
	}
}
