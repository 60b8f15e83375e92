/*
 * A dialog with OK and default buttons. CreateQueryConditionString validates the inputs and, only
 * if they pass, turns the filled ones into QueryCondition and their captions into TitleCondition.
 */
using System.Windows.Forms;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 查询条件录入窗体：确定后 QueryCondition 为条件，TitleCondition 为其说明；未确定则 QueryCondition 为 null。
	/// </summary>
	public class FrmQueryConditionInput : FrmBase
	{
		protected Button OkButton;
		protected Button DefaultButton;
		public string TitleCondition = "";

		public FrmQueryConditionInput()
		{
			OkButton = CreateButton("确定");
			DefaultButton = CreateButton("默认");
			StartPosition = FormStartPosition.CenterScreen;
			Text = "查询条件";
		}

		/// <summary>
		/// 生成查询条件；录入无效时为 false
		/// </summary>
		protected bool CreateQueryConditionString()
		{
			// Invalid input leaves QueryCondition and TitleCondition unchanged.
			if (!InputDataValidity())
				return false;
			QueryCondition = InputQueryCondition(ref TitleCondition);
			return true;
		}
	}
}
