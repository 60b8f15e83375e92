/*
 * Starts the client: it sets up the shared web-service proxy, signs in the operator named by the
 * first command-line argument (or admin), and runs Cg_QuoteList only when sign-in succeeds. SignIn
 * stores the operator's code and name in StaticVariable, where later server calls and permission
 * checks read them.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Cg
{
	/// <summary>
	/// 程序入口：操作员为命令行第一个参数（默认 admin；无密码的登录替代），连接应用服务器后打开报价单列表。
	/// </summary>
	public class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			// Must be assigned before SignIn, because every CommonFunction.ServerOperation call
			// goes through this shared instance.
			StaticVariable.sZENLEREXWebService = new ZENLEREX.WebService.ZENLEREXWebService();
			if (SignIn(args.Length > 0 ? args[0] : "admin"))
				Application.Run(new Cg_QuoteList());
		}

		/// <summary>
		/// 操作员登录：从服务器的用户表取操作员名称；无此操作员时提示并返回 false
		/// </summary>
		public static bool SignIn(string UserCode)
		{
			DataSet ReturnDataSet = null;
			// A failed call and an empty ReturnTable are treated alike: the operator counts as
			// unknown and nothing is stored.
			if (!CommonFunction.ServerOperation("System_User", new ConsultQueryParameter("UserCode", UserCode), null, ref ReturnDataSet)
				|| ReturnDataSet.Tables["ReturnTable"].Rows.Count == 0)
			{
				MessageWindow.Show("操作员[" + UserCode + "]不存在！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			StaticVariable.OperationUserCode = UserCode;
			StaticVariable.OperationUserName = ReturnDataSet.Tables["ReturnTable"].Rows[0]["UserName"].ToString();
			return true;
		}
	}
}
