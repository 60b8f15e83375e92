/*
 * Pulls the @-prefixed names out of an expression into a Hashtable keyed 0, 1, 2 in order of first
 * appearance. For example, "@A+@B*@A" gives {0: A, 1: B}, and a null statement gives an empty
 * table.
 */
using System.Collections;
using System.Text.RegularExpressions;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 分解运算语句：取出语句中以 @ 标出的控件名，按出现次序编号（0、1、…），重复的只取一次。
	/// </summary>
	public class DecomposeObjectName
	{
		public Hashtable Execute(string Sql)
		{
			Hashtable ObjectNames = new Hashtable();
			foreach (Match m in Regex.Matches(Sql == null ? "" : Sql, @"@(\w+)"))
			{
				if (!ObjectNames.ContainsValue(m.Groups[1].Value))
					ObjectNames.Add(ObjectNames.Count, m.Groups[1].Value);
			}
			return ObjectNames;
		}
	}
}
