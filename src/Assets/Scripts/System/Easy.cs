/*
 * Static helpers shared by the game's scenes. They classify the screen shape and look up the safe
 * area, edit one axis of a Vector3 or a local position, and set alpha on UI graphics, sprites and
 * canvas groups. They also solve a 2D line, build a random permutation of indices, and turn
 * four-digit "HHMM" time strings into hours, minutes and same-day DateTime values. The methods
 * keep no state. The time helpers build on the two string parsers, and SetLocalPositionX/Y build
 * on SetVectorX/Y.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectBB
{
	public static class Easy
	{
		public enum enResolutionMode
		{
			IPHONE_HD,          // 4/5 inch iPhone
			IPHONE_X,           // 5.8 inch iPhone
			IPAD,
			UNKNOWN,
		};

		public enum enOSType
		{
			UNKNOWN,
			IOS,
			AOS,
		}

		public static enOSType GetOSType()
		{
			// Fixed to AOS whatever the device.
			return enOSType.AOS;
		}

		public static bool IsUnityEditor()
		{
			// Returns false unconditionally, so GetSafeArea always takes its Screen.safeArea
			// branch.
			return false;
		}

		public static enResolutionMode CheckResolutionMode()
		{
			enOSType osType = GetOSType();
			// The ratio is height divided by width, checked from the tallest threshold down:
			// 2436x1125 gives about 2.17 (IPHONE_X), 1920x1080 about 1.78 (IPHONE_HD), 2048x1536
			// about 1.33 (IPAD); any landscape screen has a ratio below 1 and falls through to
			// UNKNOWN.
			float curRatio = (float)Screen.height / (float)Screen.width;

			if (curRatio >= 2.0f) return enResolutionMode.IPHONE_X;
			else if (curRatio >= 1.75f) return enResolutionMode.IPHONE_HD;
			else if (curRatio >= 1.3f) return enResolutionMode.IPAD;

			return enResolutionMode.UNKNOWN;
		}

		public static Rect GetSafeArea(enResolutionMode mode)
		{
			// The fixed rectangles for IPHONE_X apply only when IsUnityEditor is true, and they
			// differ by orientation, landscape being width greater than height.
			if (IsUnityEditor())
			{
				if (mode == enResolutionMode.IPHONE_X)
				{
					if (Screen.width > Screen.height) return new Rect(132, 63, 2172, 1062);
					else return new Rect(0, 102, 1125, 2202);
				}
				else return new Rect(0, 0, Screen.width, Screen.height);
			}
			else return Screen.safeArea;
		}

		/// <summary>
		/// Vector3 is a struct, so these return a new vector with one component replaced instead of
		/// changing the argument.
		/// </summary>
		public static Vector3 SetVectorX(Vector3 origin, float x)
		{
			return new Vector3(x, origin.y, origin.z);
		}

		public static Vector3 SetVectorY(Vector3 origin, float y)
		{
			return new Vector3(origin.x, y, origin.z);
		}

		public static Vector3 SetVectorZ(Vector3 origin, float z)
		{
			return new Vector3(origin.x, origin.y, z);
		}

		/// <summary>
		/// Forces the sign of one component while keeping its magnitude: an origin.x of -3 gives 3
		/// with isPlus true and -3 with false.
		/// </summary>
		public static Vector3 SetAbsVectorX(Vector3 origin, bool isPlus = true)
		{
			float mag = Mathf.Abs(origin.x);

			return new Vector3(isPlus ? +mag : -mag, origin.y, origin.z);
		}

		public static Vector3 SetAbsVectorY(Vector3 origin, bool isPlus = true)
		{
			float mag = Mathf.Abs(origin.y);
			float val = isPlus ? +mag : -mag;

			return new Vector3(origin.x, val, origin.z);
		}

		public static Vector3 SetAbsVectorZ(Vector3 origin, bool isPlus = true)
		{
			float mag = Mathf.Abs(origin.z);
			float val = isPlus ? +mag : -mag;

			return new Vector3(origin.x, origin.y, val);
		}

		public static void SetLocalPositionX(GameObject gameObject, float posX)
		{
			// Transform.localPosition returns a copy, so the whole vector is rebuilt and assigned
			// back.
			Vector3 pos = SetVectorX(gameObject.transform.localPosition, posX);
			gameObject.transform.localPosition = pos;
		}

		public static void SetLocalPositionY(GameObject gameObject, float posY)
		{
			Vector3 pos = SetVectorY(gameObject.transform.localPosition, posY);
			gameObject.transform.localPosition = pos;
		}

		public static void SetAlpha(this Graphic target, float alpha)
		{
			// Color is a struct, so the colour is read, rebuilt with the new alpha and written
			// back, with RGB unchanged.
			Color col = target.color;
			target.color = new Color(col.r, col.g, col.b, alpha);
		}

		public static void SetAlpha(this SpriteRenderer target, float alpha)
		{
			Color col = target.color;
			target.color = new Color(col.r, col.g, col.b, alpha);
		}

		/// <summary>
		/// Not an extension method, unlike the two overloads above; a CanvasGroup's alpha applies
		/// to all of its children.
		/// </summary>
		public static void SetAlpha(CanvasGroup target,float alpha)
		{
			target.alpha = alpha;
		}

		public static float FindYFromLineEquation2D(Vector3 point, float slope, float questionX)
		{
			// Point-slope form y = slope*(x - px) + py: point (1,2), slope 3 and x 4 give 11. Only
			// point.x and point.y are used.
			return (slope * (questionX - point.x) + point.y);
		}

		public static float FindXFromLineEquation2D(Vector3 point, float slope, float questionY)
		{
			// Inverse of the method above: point (1,2), slope 3 and y 11 give (11 - 2 + 3)/3 = 4.
			// A slope of zero divides by zero and gives infinity or NaN under float arithmetic.
			return (questionY - point.y + (slope * point.x)) / slope;
		}

		/**
		 * @param	listCount   Count of elements which will be shuffled.
		 * @return				 Shuffled coordinate list of elements.
		 */
		public static List<int> MakeRandomOrderList(int listCount)
		{
			List<int> retValue = new List<int>();

			List<int> randomPriorityList = new List<int>();
			for (int ii = 0; ii < listCount; ii++)
			{
				randomPriorityList.Add(ii);
			}

			// Each pass draws a random remaining value and moves it to the result, giving a
			// permutation of 0..listCount-1. Random.Range with ints excludes its upper bound, and
			// the values are unique, so Remove takes out exactly the drawn one. A count of zero or
			// less returns an empty list.
			while (randomPriorityList.Count > 0)
			{
				int index = randomPriorityList[UnityEngine.Random.Range(0, randomPriorityList.Count)];
				retValue.Add(index);
				randomPriorityList.Remove(index);
			}

			return retValue;
		}


		public static int GetHourFromTimeString(string timeString)
		{
			// Expects "HHMM": characters 0-1 are the hour and 2-3 the minute, so "0930" gives 9
			// and 30. A shorter string makes Substring throw, and non-digits make int.Parse throw.
			return int.Parse(timeString.Substring(0, 2));
		}

		public static int GetMinuteFromTimeString(string timeString)
		{
			return int.Parse(timeString.Substring(2, 2));
		}

		public static bool IsTimePassedThanTimeString(DateTime targetTime, string timeString)
		{
			int hour = GetHourFromTimeString(timeString);
			int minute = GetMinuteFromTimeString(timeString);

			// Only the hour and minute of targetTime are compared, and an exact match counts as
			// passed, so 09:30:59 against "0930" returns true.
			if (targetTime.Hour < hour) return false;
			if (targetTime.Hour == hour && targetTime.Minute < minute) return false;

			return true;
		}

		public static DateTime SetDateTimeWithTimeString(DateTime targetTime, string timeString)
		{
			int hour = GetHourFromTimeString(timeString);
			int minute = GetMinuteFromTimeString(timeString);

			// Keeps targetTime's date and replaces the time with the parsed hour and minute at
			// second zero; an hour above 23 or a minute above 59 makes the DateTime constructor
			// throw.
			return new DateTime(targetTime.Year, targetTime.Month, targetTime.Day, hour, minute, 0);
		}
	}
}
