/*
 * A modal dialog that builds an attribute where clause for an ArcGIS table and checks it by
 * running a search on that table. The constructor stores the workspace and table, and on Load
 * initControls lists the table's usable fields, with each IField kept in the item's Tag. Selecting
 * a field fills the value list through GetUniqueValue, while the operator buttons, the combo box
 * and double-clicks append text to the condition box. Check reports the result of
 * CheckConditionEx, and OK runs CheckCondition; only on success does OK copy the text into strSQL,
 * which prostrSQL exposes, and close with DialogResult.OK. The static helpers map coded-value
 * domain names to codes and back, and render null values as "<Null>".
 */
#region 引用
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
#endregion

namespace LeakWater.Forms
{
	/// <summary>
	/// frmSQL 的摘要说明。
	/// </summary>
	public class frmSQL : System.Windows.Forms.Form
	{
		#region 变量声明
		private System.Windows.Forms.Panel pnlRelation;
		private System.Windows.Forms.ListBox lstValue;
		private System.Windows.Forms.Button btnCheck;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtCondition;
		private System.Windows.Forms.Button btn9;
		private System.Windows.Forms.Button btn8;
		private System.Windows.Forms.Button btn7;
		private System.Windows.Forms.Button btn4;
		private System.Windows.Forms.Button btn5;
		private System.Windows.Forms.Button btn6;
		private System.Windows.Forms.Button btn3;
		private System.Windows.Forms.Button btn2;
		private System.Windows.Forms.Button btn1;
		private System.Windows.Forms.Label lblCondition;
		private System.Windows.Forms.Label lblFieldValue;
		private System.Windows.Forms.Label lstAccountSymbol;
		private System.Windows.Forms.Label lblField;
		private System.Windows.Forms.Button btn10;
		private System.Windows.Forms.Button btn11;
		private System.Windows.Forms.Button btn12;
		private System.Windows.Forms.ComboBox cboAccount;
		private OpenFileDialog dlgSelFile;
		private System.Windows.Forms.Button btnPreview;
		private System.Windows.Forms.ListView lvwField;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2; 
		/// <summary>
		/// Set only by the two-argument constructor or by CurrentWorkspace; the dialog itself does
		/// not read it.
		/// </summary>
		private IWorkspace pCurrentWorkspace;
        /// <summary>
        /// The table that the field list, the unique values and both condition checks use; when it
        /// is null, initControls leaves the lists empty and Check reports that there is no table.
        /// </summary>
        private ITable pTableQuery;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Stays empty until OK succeeds, so a caller reading prostrSQL after Cancel gets "" unless
        /// it set a value itself.
        /// </summary>
        private string strSQL = "";
        private SaveFileDialog dlgSaveFile;
		#endregion
		/// <summary>
		/// 构造函数
		/// </summary>
		public frmSQL()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

        /// <summary>
        /// Both references are stored only when both are non-null; if either is null, neither is
        /// kept and OK stays disabled, even if the properties assign them later.
        /// </summary>
        public frmSQL(IWorkspace pWorkspace, ITable pTable)
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
            if (pWorkspace == null || pTable == null)
                btnPreview.Enabled = false;
            else
            {
                pCurrentWorkspace = pWorkspace;
                pTableQuery = pTable;
            }

        }
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only designer components are disposed here; the table and workspace passed in are
			// left to the caller.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
		{
			this.btnCheck = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnPreview = new System.Windows.Forms.Button();
			this.txtCondition = new System.Windows.Forms.TextBox();
			this.pnlRelation = new System.Windows.Forms.Panel();
			this.cboAccount = new System.Windows.Forms.ComboBox();
			this.btn9 = new System.Windows.Forms.Button();
			this.btn8 = new System.Windows.Forms.Button();
			this.btn7 = new System.Windows.Forms.Button();
			this.btn4 = new System.Windows.Forms.Button();
			this.btn5 = new System.Windows.Forms.Button();
			this.btn6 = new System.Windows.Forms.Button();
			this.btn3 = new System.Windows.Forms.Button();
			this.btn2 = new System.Windows.Forms.Button();
			this.btn1 = new System.Windows.Forms.Button();
			this.btn10 = new System.Windows.Forms.Button();
			this.btn11 = new System.Windows.Forms.Button();
			this.btn12 = new System.Windows.Forms.Button();
			this.lstValue = new System.Windows.Forms.ListBox();
			this.lblCondition = new System.Windows.Forms.Label();
			this.lblFieldValue = new System.Windows.Forms.Label();
			this.lstAccountSymbol = new System.Windows.Forms.Label();
			this.lblField = new System.Windows.Forms.Label();
			this.dlgSelFile = new System.Windows.Forms.OpenFileDialog();
			this.lvwField = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.dlgSaveFile = new System.Windows.Forms.SaveFileDialog();
			this.pnlRelation.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCheck
			// 
			this.btnCheck.Location = new System.Drawing.Point(228, 284);
			this.btnCheck.Name = "btnCheck";
			this.btnCheck.Size = new System.Drawing.Size(75, 23);
			this.btnCheck.TabIndex = 8;
			this.btnCheck.Text = "检 查(&K)";
			this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(388, 284);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "关 闭(&C)";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnPreview
			// 
			this.btnPreview.Location = new System.Drawing.Point(308, 284);
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.Size = new System.Drawing.Size(75, 23);
			this.btnPreview.TabIndex = 9;
			this.btnPreview.Text = "确 定(&O)";
			this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
			// 
			// txtCondition
			// 
			this.txtCondition.Location = new System.Drawing.Point(5, 190);
			this.txtCondition.Multiline = true;
			this.txtCondition.Name = "txtCondition";
			this.txtCondition.Size = new System.Drawing.Size(460, 88);
			this.txtCondition.TabIndex = 7;
			// 
			// pnlRelation
			// 
			this.pnlRelation.Controls.Add(this.cboAccount);
			this.pnlRelation.Controls.Add(this.btn9);
			this.pnlRelation.Controls.Add(this.btn8);
			this.pnlRelation.Controls.Add(this.btn7);
			this.pnlRelation.Controls.Add(this.btn4);
			this.pnlRelation.Controls.Add(this.btn5);
			this.pnlRelation.Controls.Add(this.btn6);
            this.pnlRelation.Controls.Add(this.btn3);
			this.pnlRelation.Controls.Add(this.btn2);
			this.pnlRelation.Controls.Add(this.btn1);
			this.pnlRelation.Controls.Add(this.btn10);
			this.pnlRelation.Controls.Add(this.btn11);
			this.pnlRelation.Controls.Add(this.btn12);
			this.pnlRelation.Location = new System.Drawing.Point(201, 30);
			this.pnlRelation.Name = "pnlRelation";
			this.pnlRelation.Size = new System.Drawing.Size(128, 136);
			this.pnlRelation.TabIndex = 4;
			// 
			// cboAccount
			// 
			this.cboAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboAccount.Items.AddRange(new object[] {
															"'",
															"*",
															"%",
															"#",
															"^",
															".",
															"Not",
															"In",
															"Like",
															"Between",
															"Is Null",
															"Is True",
															"Is False"});
			this.cboAccount.Location = new System.Drawing.Point(8, 112);
			this.cboAccount.Name = "cboAccount";
			this.cboAccount.Size = new System.Drawing.Size(112, 20);
			this.cboAccount.TabIndex = 18;
			this.cboAccount.SelectedIndexChanged += new System.EventHandler(this.cboAccount_SelectedIndexChanged);
			// 
			// btn9
			// 
			this.btn9.Location = new System.Drawing.Point(88, 60);
			this.btn9.Name = "btn9";
			this.btn9.Size = new System.Drawing.Size(32, 24);
			this.btn9.TabIndex = 14;
			this.btn9.Text = "and";
			this.btn9.Click += new System.EventHandler(this.btn9_Click);
			// 
			// btn8
			// 
			this.btn8.Location = new System.Drawing.Point(48, 60);
			this.btn8.Name = "btn8";
			this.btn8.Size = new System.Drawing.Size(32, 24);
			this.btn8.TabIndex = 13;
			this.btn8.Text = ")";
			this.btn8.Click += new System.EventHandler(this.btn8_Click);
			// 
			// btn7
			// 
			this.btn7.Location = new System.Drawing.Point(8, 60);
			this.btn7.Name = "btn7";
			this.btn7.Size = new System.Drawing.Size(32, 24);
			this.btn7.TabIndex = 12;
			this.btn7.Text = "(";
			this.btn7.Click += new System.EventHandler(this.btn7_Click);
			// 
			// btn4
			// 
			this.btn4.Location = new System.Drawing.Point(8, 34);
			this.btn4.Name = "btn4";
			this.btn4.Size = new System.Drawing.Size(32, 24);
			this.btn4.TabIndex = 9;
			this.btn4.Text = ">=";
			this.btn4.Click += new System.EventHandler(this.btn4_Click);
			// 
			// btn5
			// 
			this.btn5.Location = new System.Drawing.Point(48, 34);
			this.btn5.Name = "btn5";
			this.btn5.Size = new System.Drawing.Size(32, 24);
			this.btn5.TabIndex = 10;
			this.btn5.Text = "<>";
			this.btn5.Click += new System.EventHandler(this.btn5_Click);
			// 
			// btn6
			// 
			this.btn6.Location = new System.Drawing.Point(88, 34);
			this.btn6.Name = "btn6";
			this.btn6.Size = new System.Drawing.Size(32, 24);
			this.btn6.TabIndex = 11;
			this.btn6.Text = "<=";
			this.btn6.Click += new System.EventHandler(this.btn6_Click);
			// 
			// btn3
			// 
			this.btn3.Location = new System.Drawing.Point(88, 8);
			this.btn3.Name = "btn3";
			this.btn3.Size = new System.Drawing.Size(32, 24);
			this.btn3.TabIndex = 8;
			this.btn3.Text = "<";
			this.btn3.Click += new System.EventHandler(this.btn3_Click);
			// 
			// btn2
			// 
			this.btn2.Location = new System.Drawing.Point(48, 8);
			this.btn2.Name = "btn2";
			this.btn2.Size = new System.Drawing.Size(32, 24);
			this.btn2.TabIndex = 7;
			this.btn2.Text = "=";
			this.btn2.Click += new System.EventHandler(this.btn2_Click);
			// 
			// btn1
			// 
			this.btn1.Location = new System.Drawing.Point(8, 8);
			this.btn1.Name = "btn1";
			this.btn1.Size = new System.Drawing.Size(32, 24);
			this.btn1.TabIndex = 6;
			this.btn1.Text = ">";
			this.btn1.Click += new System.EventHandler(this.btn1_Click);
			// 
			// btn10
			// 
			this.btn10.Location = new System.Drawing.Point(8, 86);
			this.btn10.Name = "btn10";
			this.btn10.Size = new System.Drawing.Size(32, 24);
			this.btn10.TabIndex = 15;
			this.btn10.Text = "[";
			this.btn10.Click += new System.EventHandler(this.btn10_Click);
			// 
			// btn11
			// 
			this.btn11.Location = new System.Drawing.Point(48, 86);
			this.btn11.Name = "btn11";
			this.btn11.Size = new System.Drawing.Size(32, 24);
			this.btn11.TabIndex = 16;
			this.btn11.Text = "]";
			this.btn11.Click += new System.EventHandler(this.btn11_Click);
			// 
			// btn12
			// 
			this.btn12.Location = new System.Drawing.Point(88, 86);
			this.btn12.Name = "btn12";
			this.btn12.Size = new System.Drawing.Size(32, 24);
			this.btn12.TabIndex = 17;
			this.btn12.Text = "or";
			this.btn12.Click += new System.EventHandler(this.btn12_Click);
			// 
			// lstValue
			// 
			this.lstValue.ItemHeight = 12;
			this.lstValue.Location = new System.Drawing.Point(337, 30);
			this.lstValue.Name = "lstValue";
			this.lstValue.Size = new System.Drawing.Size(128, 136);
			this.lstValue.TabIndex = 5;
			this.lstValue.DoubleClick += new System.EventHandler(this.lstValue_DoubleClick);
			// 
			// lblCondition
			// 
			this.lblCondition.Location = new System.Drawing.Point(6, 168);
			this.lblCondition.Name = "lblCondition";
			this.lblCondition.Size = new System.Drawing.Size(100, 23);
			this.lblCondition.TabIndex = 6;
			this.lblCondition.Text = "查询条件(&D):";
			this.lblCondition.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFieldValue
			// 
			this.lblFieldValue.Location = new System.Drawing.Point(336, 9);
			this.lblFieldValue.Name = "lblFieldValue";
			this.lblFieldValue.Size = new System.Drawing.Size(72, 23);
			this.lblFieldValue.TabIndex = 2;
			this.lblFieldValue.Text = "唯一值(&V):";
			this.lblFieldValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lstAccountSymbol
			// 
			this.lstAccountSymbol.Location = new System.Drawing.Point(204, 9);
			this.lstAccountSymbol.Name = "lstAccountSymbol";
			this.lstAccountSymbol.Size = new System.Drawing.Size(100, 23);
			this.lstAccountSymbol.TabIndex = 1;
			this.lstAccountSymbol.Text = "运算符号(&A):";
			this.lstAccountSymbol.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblField
			// 
			this.lblField.Location = new System.Drawing.Point(6, 9);
			this.lblField.Name = "lblField";
			this.lblField.Size = new System.Drawing.Size(100, 23);
			this.lblField.TabIndex = 0;
			this.lblField.Text = "字段(&F):";
			this.lblField.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dlgSelFile
			// 
			this.dlgSelFile.Filter = "表达式 (*.ecp)|*.ecp|所有文件 (*.*)|*.*";
			// 
			// lvwField
			// 
			this.lvwField.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader1,
																					   this.columnHeader2});
			this.lvwField.FullRowSelect = true;
			this.lvwField.HideSelection = false;
			this.lvwField.Location = new System.Drawing.Point(5, 30);
			this.lvwField.MultiSelect = false;
			this.lvwField.Name = "lvwField";
			this.lvwField.Size = new System.Drawing.Size(188, 136);
			this.lvwField.TabIndex = 3;
			this.lvwField.UseCompatibleStateImageBehavior = false;
			this.lvwField.View = System.Windows.Forms.View.Details;
			this.lvwField.SelectedIndexChanged += new System.EventHandler(this.lvwField_SelectedIndexChanged);
			this.lvwField.DoubleClick += new System.EventHandler(this.lvwField_DoubleClick);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "字段名";
			this.columnHeader1.Width = 75;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "别名";
			this.columnHeader2.Width = 88;
			// 
			// dlgSaveFile
			// 
			this.dlgSaveFile.Filter = "ECP 文件|*.ecp";
			// 
			// frmSQL
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(470, 312);
			this.Controls.Add(this.lvwField);
			this.Controls.Add(this.txtCondition);
			this.Controls.Add(this.btnCheck);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnPreview);
			this.Controls.Add(this.pnlRelation);
			this.Controls.Add(this.lstValue);
			this.Controls.Add(this.lblCondition);
			this.Controls.Add(this.lblFieldValue);
			this.Controls.Add(this.lstAccountSymbol);
			this.Controls.Add(this.lblField);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSQL";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SQL表达式生成";
			this.Load += new System.EventHandler(this.frmSQL_Load);
			this.pnlRelation.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

        #region 属性
        /// <summary>
        /// Setting this after the form has loaded does not refresh the field list, because
        /// initControls runs only from Load.
        /// </summary>
        public ITable proTableQuery
        {
            get { return pTableQuery; }
            set { pTableQuery = value; }
        }
        /// <summary>
        /// Holds the accepted condition after the dialog closes with OK.
        /// </summary>
        public string prostrSQL
        {
            get { return strSQL; }
            set { strSQL = value; }
        }
        public IWorkspace CurrentWorkspace
        {
            get { return pCurrentWorkspace; }
            set { pCurrentWorkspace = value; }
        }
        #endregion

		/// <summary>
		/// 窗体加载事件
		/// </summary>
		private void frmSQL_Load(object sender, System.EventArgs e)
		{
			// Because this runs at Load and not in the constructor, a table assigned through
			// proTableQuery before the dialog is shown is still picked up.
			initControls();
		}

		/// <summary>
		/// 初始化控件方法
		/// </summary>
		private void initControls()
		{
			lvwField.Items.Clear();
			// The condition box is cleared after this reset, so any text the combo's change
			// handler appends here is discarded.
			cboAccount.SelectedIndex=-1;
			lstValue.Items.Clear();
			txtCondition.Text="";
			lvwField.Items.Clear();
            //取得要查询的表对象
            ITable pTable = pTableQuery;
            // With no table, the dialog opens with empty lists and can only take typed text.
            if (pTable == null)
                return;
            //获取该表对象的Fields对象
            ESRI.ArcGIS.Geodatabase.IFields pFields = pTable.Fields;
            //使用for循环初始化字段列表
			for (int i = 0; i < pFields.FieldCount; i++)
			{
                //查询Fields对象的第i个字段
				IField pField=pFields.get_Field(i);

                //判定非数值型、非字符型、非日期类型几何对象字段
                if(!(pField.Type == esriFieldType.esriFieldTypeOID || pField.Type == esriFieldType.esriFieldTypeString ||
                    pField.Type == esriFieldType.esriFieldTypeInteger || pField.Type == esriFieldType.esriFieldTypeDouble ||
                    pField.Type == esriFieldType.esriFieldTypeSingle || pField.Type == esriFieldType.esriFieldTypeDate ||
                    pField.Type == esriFieldType.esriFieldTypeSmallInteger))
                {
                        // Fields of any type not listed above (for example shape or blob) are
                        // skipped and cannot be picked from the list.
                        continue;
                    }
                {
                    //向ListView控件增加字段名列表
                    string[] subItems = new string[2];
                    subItems[0] = pField.Name;
                    subItems[1] = pField.AliasName;
                    ListViewItem lt = new ListViewItem(subItems);
                    //保存字段类型，以便查询使用
                    lt.Tag = pField;
                    lvwField.Items.Add(lt);
                }
            
            }
			
		}

		#region 四则运算符按钮事件
        /// <summary>
        /// 添加">"
        /// </summary>
		private void btn1_Click(object sender, System.EventArgs e)
		{
			// Each operator button appends its token, padded with spaces, to the end of the text;
			// the caret position is ignored.
			txtCondition.Text+=" > ";
		}

        /// <summary>
        /// 添加"="
        /// </summary>
		private void btn2_Click(object sender, System.EventArgs e)
		{
			txtCondition.Text+=" = ";
		}

        /// <summary>
        /// 添加"<"
        /// </summary>
		private void btn3_Click(object sender, System.EventArgs e)
		{
			txtCondition.Text+=" < ";
		}

        /// <summary>
        /// 添加">="
        /// </summary>
		private void btn4_Click(object sender, System.EventArgs e)
		{
			txtCondition.Text+=" >= ";
		}

        /// <summary>
        /// 添加"<>"
        /// </summary>
		private void btn5_Click(object sender, System.EventArgs e)
		{
			txtCondition.Text+=" <> ";
		}

        /// <summary>
        /// 添加"<="
        /// </summary>
		private void btn6_Click(object sender, System.EventArgs e)
		{
			txtCondition.Text+=" <= ";
		}

        /// <summary>
        /// 添加"("
        /// </summary>
		private void btn7_Click(object sender, System.EventArgs e)
		{
			txtCondition.Text+=" ( ";
		}

        /// <summary>
        /// 添加")"
        /// </summary>
		private void btn8_Click(object sender, System.EventArgs e)
		{
			txtCondition.Text+=" ) ";
		}

        /// <summary>
        /// 添加"and"
        /// </summary>
		private void btn9_Click(object sender, System.EventArgs e)
		{
			txtCondition.Text+=" and ";
		}

		private void btn10_Click(object sender, System.EventArgs e)
		{
			// Appends an opening bracket with the same space padding as the operator buttons.
			txtCondition.Text+=" [ ";
		}

		private void btn11_Click(object sender, System.EventArgs e)
		{
			txtCondition.Text+=" ] ";
		}

		private void btn12_Click(object sender, System.EventArgs e)
		{
			txtCondition.Text+=" or ";
		}
		#endregion

        /// <summary>
        /// 添加所选的运算符号
        /// </summary>
        private void cboAccount_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The handler fires only when the index changes, so choosing the same item twice in a
            // row appends it once; multi-word items such as "Is Null" are appended as they are.
            txtCondition.Text += " " + cboAccount.Text + " ";
        }

		private void lstValue_DoubleClick(object sender, System.EventArgs e)
		{
            // A double-click on empty space selects nothing, so nothing is appended.
            if (lstValue.SelectedItem == null) return;
            // The values are already formatted (quoted for string fields), so they are appended as
            // is, with no extra spaces.
            txtCondition.Text += lstValue.SelectedItem.ToString();
		}

		private void lvwField_DoubleClick(object sender, System.EventArgs e)
		{
			// Appends the field name from the first column, not the alias, since the where clause
			// needs the real name.
			if(lvwField.Items.Count>0)
				if(lvwField.SelectedItems.Count>0)
				{
					txtCondition.Text+=lvwField.SelectedItems[0].Text;
				}
		}

		/// <summary>
		/// 添加列表框列众多不重复的属性值
		/// </summary>
        private void lvwField_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            // SelectedIndexChanged also fires while the selection is being cleared during a
            // change; returning here keeps the old values until the new item's event arrives.
            if (lvwField.SelectedItems.Count == 0) return;
            string[] fieldNames = { lvwField.SelectedItems[0].Text };

            // Items exist only when a table was loaded, so pTableQuery is non-null here.
            ArrayList list = GetUniqueValue(pTableQuery, fieldNames);
            lstValue.Items.Clear();
            // String values are wrapped in single quotes with embedded quotes doubled, so it's
            // becomes 'it''s'.
            if ((lvwField.SelectedItems[0].Tag as IField).Type == esriFieldType.esriFieldTypeString)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // The "<Null>" marker produced by ConvertNull is left out, so null cannot be
                    // picked from the list and has to be entered with Is Null.
                    if (list[i].ToString() != "<Null>")
                        lstValue.Items.Add("'" + list[i].ToString().Replace("'", "''") + "'");
                }
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].ToString() != "<Null>")
                        lstValue.Items.Add(list[i].ToString());
                }
            }
        }

		/// <summary>
		/// 检查查询条件的正确性
		/// </summary>
        private void btnCheck_Click(object sender, System.EventArgs e)
        {
            string m_SQL = "";
            m_SQL = txtCondition.Text;
            string result = CheckConditionEx(pTableQuery, m_SQL);
            // Only the two fixed messages are shown as they are; any exception text from
            // CheckConditionEx is replaced by a generic message.
            if(result=="没有要进行查询的表！" || result=="查询条件正确！")
                MessageBox.Show(result, "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("语句不合法或者数据库未连接！", "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

		/// <summary>
		/// 确定按钮事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnPreview_Click(object sender, System.EventArgs e)
		{
			string m_SQL="";
			m_SQL=txtCondition.Text;
            // The same trial search as Check decides whether the dialog may close.
            if (CheckCondition(pTableQuery, m_SQL))
            {
                // The text is stored exactly as typed, including the padding spaces added by the
                // buttons.
                strSQL = m_SQL;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                MessageBox.Show("查询条件错误！", "操作提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
		}
        /// <summary>
        /// 关闭窗体
        /// </summary>

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Matches the button's designer DialogResult, so closing through CancelButton or Esc
            // gives the same result.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// 检查查询条件，返回检查结果信息
        /// </summary>
        public string CheckConditionEx(ITable pTable, string m_SQL)
        {
            // The returned strings are compared literally by btnCheck_Click, so changing them here
            // changes what that handler shows.
            if (pTable == null)
                return "没有要进行查询的表！";
            IQueryFilter pQueryFilter = new QueryFilterClass();
            pQueryFilter.WhereClause = m_SQL;
            try
            {
                // Only a search is run to validate; the cursor is not read, so the check relies on
                // Search raising an exception for a bad where clause. A COM cursor is released.
                ICursor pCursor = pTable.Search(pQueryFilter, false);
                if (pCursor != null && Marshal.IsComObject(pCursor)) Marshal.ReleaseComObject(pCursor);
                return "查询条件正确！";
            }
            catch (Exception ex)
            {
                // The exception message is returned so that callers other than btnCheck_Click can
                // show the cause.
                return ex.Message;
            }
        }

        /// <summary>
        /// 对指定表的SQL条件进行合法性检查
        /// </summary>
        /// <param name="pTable">需要检查条件的表对象</param>
        /// <param name="m_SQL">SQL条件语句</param>
        public bool CheckCondition(ITable pTable, string m_SQL)
        {
            // A null table counts as invalid, so OK never closes the dialog without a table.
            if (pTable == null)
                return false;
            IQueryFilter pQueryFilter = new QueryFilterClass();
            pQueryFilter.WhereClause = m_SQL;
            try
            {
                ICursor pCursor = pTable.Search(pQueryFilter, false);
                if (pCursor != null && Marshal.IsComObject(pCursor)) Marshal.ReleaseComObject(pCursor);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #region 静态方法
        /// <summary>
        /// 获取表中对象中某个属性字段非重复的属性值
        /// </summary>
        /// <param name="pTable"></param>
        /// <param name="fieldNames"></param>
        /// <returns></returns>
        public static ArrayList GetUniqueValue(ITable pTable, string[] fieldNames)
        {
            // The separator joins both the subfield names and each row's values, and the trailing
            // copy is cut off after each loop.
            string strSeparator = ", ";
            int[] fieldIndex = new int[fieldNames.Length];


            ArrayList list = new ArrayList();
            IQueryFilter pQueryFilter = new QueryFilterClass();
            // Only the first field's type is checked for date handling below, even when several
            // names are given.
            IField pField = pTable.Fields.get_Field(pTable.Fields.FindField(fieldNames[0]));
            // With one field {"ROAD"}, SubFields ends up as " distinct ROAD"; duplicates are still
            // removed on the client by list.Contains.
            string subFields = " distinct ";
            for (int i = 0; i < fieldNames.Length; i++)
            {
                fieldIndex[i] = pTable.FindField(fieldNames[i]);
                subFields = subFields + fieldNames[i] + strSeparator;
            }
            // For {"A","B"} the loop builds " distinct A, B, ", and removing the last two
            // characters gives " distinct A, B".
            pQueryFilter.SubFields = subFields.Remove(subFields.Length - strSeparator.Length, strSeparator.Length);
            ICursor pCursor = pTable.Search(pQueryFilter, false);


            IRow pRow = pCursor.NextRow();
            while (pRow != null)
            {
                string fieldValue = "";
                for (int i = 0; i < fieldIndex.Length; i++)
                {
                    // Values are joined like the names, so a row with A = 1 and B null yields "1,
                    // <Null>".
                    fieldValue = fieldValue + ConvertNull(pRow.get_Value(fieldIndex[i])) + strSeparator;
                }
                fieldValue = fieldValue.Remove(fieldValue.Length - strSeparator.Length, strSeparator.Length);


                // The joined text is parsed back to a DateTime, and only year, month and day are
                // kept, without zero padding; times on the same day therefore merge into one
                // entry.
                if (pField.Type == esriFieldType.esriFieldTypeDate && fieldValue != "" && fieldValue != "<Null>")
                {
                    DateTime st = Convert.ToDateTime(fieldValue);
                    string sst = st.Year + "-" + st.Month + "-" + st.Day;
                    if (!list.Contains(sst))
                        list.Add(sst);
                }
                else
                {
                    // Duplicates are removed by a linear search, and the list keeps the order in
                    // which values were first read.
                    if (!list.Contains(fieldValue))
                        list.Add(fieldValue);
                }


                // The loop ends when NextRow returns null, after the last row.
                pRow = pCursor.NextRow();
            }
            // A COM cursor is released here so it is not left open until COM garbage collection; the
            // rows read are not released.
            if (pCursor != null && Marshal.IsComObject(pCursor)) Marshal.ReleaseComObject(pCursor);
            return list;
        }

        /// <summary>
        /// 获取编码值域的全部编码值及其名称
        /// </summary>
        /// <param name="pwks"></param>
        /// <param name="domainname"></param>
        /// <returns></returns>
        public static object[,] GetCodeValueDomainValues(IWorkspace pwks, string domainname)
        {
            // Returns null for a null workspace, a domain that is not found, or a domain that is
            // not coded-value.
            if (pwks == null) return null;
            IWorkspaceDomains pwksdom = pwks as IWorkspaceDomains;
            IDomain pdomain = pwksdom.get_DomainByName(domainname);
            if (pdomain == null || pdomain.Type != esriDomainType.esriDTCodedValue) return null;

            ICodedValueDomain pCodedValueDomain = pdomain as ICodedValueDomain;
            // One row per code: column 0 holds the stored code and column 1 its display name.
            object[,] ObjCodeDomain = new object[pCodedValueDomain.CodeCount, 2];
            for (int i = 0; i < pCodedValueDomain.CodeCount; i++)
            {
                ObjCodeDomain[i, 0] = pCodedValueDomain.get_Value(i);
                ObjCodeDomain[i, 1] = pCodedValueDomain.get_Name(i);
            }
            return ObjCodeDomain;
        }

        /// <summary>
        /// 转换域名（例如 将 **村 转换为 村的编码值）
        /// </summary>
        /// <param name="SetField"></param>
        /// <param name="ValueName"></param>
        /// <returns></returns>
        public static int GetDomainValue(IField SetField, String ValueName)
        {
            // The result is 0 when no name matches and -1 when the domain is not coded-value, so a
            // real code of 0 cannot be told apart from no match.
            int dReturnValue = 0;
            IDomain idomain;
            ICodedValueDomain pCodedValueDomain;
            int cnt, i;
            idomain = SetField.Domain;


            pCodedValueDomain = idomain as ICodedValueDomain;
            if (idomain.Type != esriDomainType.esriDTCodedValue)
            {
                return -1;
            }
            else
            {
                cnt = pCodedValueDomain.CodeCount;
                for (i = 0; i <= cnt - 1; i++)
                {
                    // Names are compared case-insensitively by converting both sides to upper
                    // case.
                    if (pCodedValueDomain.get_Name(i).ToUpper() == ValueName.ToUpper())
                    {
                        // Codes are converted to Int16, so a code outside the short range throws
                        // an OverflowException.
                        dReturnValue = Convert.ToInt16(pCodedValueDomain.get_Value(i));
                        break;
                    }
                }
                return dReturnValue;
            }
        }




        /// <summary>
        /// 转换域名值（例如：将村的编码值转换为**村）
        /// </summary>
        /// <param name="SetField"></param>
        /// <param name="ValueName"></param>
        /// <returns></returns>
        public static string GetDomainName(IField SetField, object ValueName)
        {
            // The string "Null" is returned both for a domain that is not coded-value and for a
            // value with no matching code.
            string dReturnValue = "Null";
            IDomain idomain;
            ICodedValueDomain pCodedValueDomain;
            int cnt, i;
            idomain = SetField.Domain;


            pCodedValueDomain = idomain as ICodedValueDomain;
            if (idomain.Type != esriDomainType.esriDTCodedValue)
            {
                return "Null";
            }
            else
            {
                cnt = pCodedValueDomain.CodeCount;
                for (i = 0; i <= cnt - 1; i++)
                {
                    // Codes are compared by their string form, so an integer code 3 matches a
                    // ValueName of "3".
                    if (pCodedValueDomain.get_Value(i).ToString() == ValueName.ToString())
                    {
                        dReturnValue = pCodedValueDomain.get_Name(i);
                        break;
                    }
                }
                return dReturnValue;
            }
        }

        /// <summary>
        /// 转换DBNULL类型的值为自定义的值
        /// </summary>
        public static string ConvertNull(object obj)
        {
            // Both null and DBNull become "<Null>", the marker that lvwField_SelectedIndexChanged
            // and GetUniqueValue compare against.
            if (obj == null || obj == System.DBNull.Value) return "<Null>";
            return obj.ToString();
        }
        #endregion
    }
}
