/*
 * Writes a value into the Text of a control found by name anywhere inside a container, and does
 * nothing when no control has that name.
 */
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 公共处理
	/// </summary>
	public class CommonProcess
	{
		/// <summary>
		/// 把值显示到容器中指定名称的控件上
		/// </summary>
		public void BrowseRowData(Control Container, string ControlName, string Value)
		{
			Control MyControl = CommonFunction.FindControl(Container, ControlName);
			if (MyControl != null)
				MyControl.Text = Value;
		}
	}
}
