/*
 * Process-wide static fields holding a user id, a patient name, an optional ready-to-submit time
 * and three flags, all read and written directly.
 */
using OrderingSystem.Models;
using System;

namespace OrderingSystem.Globals
{
	public static class GlobalViarable
	{

		public static string UserId;

		public static string PatientFullName;

		public static DateTime? ReadyToSubmitTime = null;

		public static bool IsSendingOrder = false;

		public static bool IsShowAddModsInOneView = false;

		public static bool IsNewExaminationMaintenance = false;
	}
}
