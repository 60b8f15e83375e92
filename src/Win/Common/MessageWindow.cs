/*
 * Routes every prompt through MessageBox.Show and passes back the button the user pressed.
 */
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 系统提示窗口：所有提示信息都由此显示。
	/// </summary>
	public class MessageWindow
	{
		public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
		{
			return MessageBox.Show(Text, Caption, Buttons, Icon);
		}
	}
}
