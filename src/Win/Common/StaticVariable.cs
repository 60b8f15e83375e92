/*
 * Holds process-wide state: the web-service proxy, which stays null until Main assigns it, and the
 * operator code and name, which stay empty until SignIn succeeds.
 */
using System;
using ZENLEREX.WebService;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 全局变量：应用服务器、当前操作员。
	/// </summary>
	public class StaticVariable
	{
		public static ZENLEREXWebService sZENLEREXWebService;
		public static string OperationUserCode = "";
		public static string OperationUserName = "";
		public static string MessageBoxTitle = "系统提示";

		/// <summary>
		/// 当前日期时间
		/// </summary>
		public static DateTime NewDateTime
		{
			get { return DateTime.Now; }
		}
	}
}
