using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 录入下拉框：列表项来自服务器，取值为所选项的值。
	/// </summary>
	public class InputComboBox : ComboBox
	{
		public InputComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
			// Bound before it is placed on a form, so SelectedValue works at once.
			BindingContext = new BindingContext();
		}

		public string Value
		{
			get { return SelectedValue == null ? "" : SelectedValue.ToString(); }
		}
	}
}
