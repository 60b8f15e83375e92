using System.Data;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 查询条件表 QueryCondition：每行一个条件（Name、Value）。
	/// </summary>
	public class ConsultQueryParameter : DataTable
	{
		public ConsultQueryParameter()
			: base("QueryCondition")
		{
			Columns.Add("Name");
			Columns.Add("Value");
		}

		/// <summary>
		/// 按名称、值成对给出的条件
		/// </summary>
		public ConsultQueryParameter(params string[] NameValue)
			: this()
		{
			for (int i = 0; i + 1 < NameValue.Length; i += 2)
				Rows.Add(NameValue[i], NameValue[i + 1]);
		}

		// Copy and Clone give a plain table, so the columns are not added twice.
		protected override DataTable CreateInstance()
		{
			return new DataTable();
		}
	}
}
