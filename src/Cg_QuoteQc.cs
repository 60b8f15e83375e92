/*
 * A query-condition dialog for the quote list, whose condition building and reset logic live in
 * the base form.
 */
namespace ZENLEREX.Client.Cg
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class Cg_QuoteQc : ZENLEREX.Win.Frm.FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;

		public Cg_QuoteQc()
			: base()
		{
			InitializeComponent();

		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.OkButton.Name = "OkButton";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// DefaultButton
			// 
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
			// Cg_QuoteQc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.InputControlsStylesCode = "Cg_QuoteQc";
			this.Name = "Cg_QuoteQc";
			this.StateExplain = false;

		}
		#endregion

		#region 事件
		/// <summary>
		/// InputControlResume resets the inputs to their defaults.
		/// </summary>
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			InputControlResume();
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// The dialog closes only when CreateQueryConditionString succeeds; otherwise it stays
			// open for correction.
			if (CreateQueryConditionString())
				this.Close();
		}
		#endregion
		
	}
}
