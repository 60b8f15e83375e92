using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 录入文本框：带有效性检查（代码对象）的设定。
	/// </summary>
	public class MyInputText : TextBox
	{
		/// <summary>
		/// 有效性检查代码（服务器端 ValidityCheck 的 JudgeCode）
		/// </summary>
		public string ValidityCheckCode { get; set; } = "";

		/// <summary>
		/// 有效性检查语句：以 @ 标出需要一并传给服务器的控件
		/// </summary>
		public string ValidityCheckSql { get; set; } = "";

		/// <summary>
		/// 有效性检查的附加查询参数（QueryCondition 表）
		/// </summary>
		public object ValidityCheckParameter { get; set; }

		public string TextBoxText
		{
			get { return Text; }
			set { Text = value; }
		}
	}
}
