namespace LeakWater.UI
{
    partial class UIDataAttribute
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dgrFeaturesPro = new System.Windows.Forms.DataGridView();
            this.menuFieldsShow = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuRowOperate = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.定位ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.闪烁FToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.选择本行ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.取消选择CToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgrFeaturesPro)).BeginInit();
            this.menuRowOperate.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgrFeaturesPro
            // 
            this.dgrFeaturesPro.AllowUserToAddRows = false;
            this.dgrFeaturesPro.AllowUserToDeleteRows = false;
            this.dgrFeaturesPro.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgrFeaturesPro.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgrFeaturesPro.Location = new System.Drawing.Point(0, 0);
            this.dgrFeaturesPro.Name = "dgrFeaturesPro";
            this.dgrFeaturesPro.ReadOnly = true;
            this.dgrFeaturesPro.RowHeadersWidth = 23;
            this.dgrFeaturesPro.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgrFeaturesPro.RowTemplate.Height = 23;
            this.dgrFeaturesPro.Size = new System.Drawing.Size(514, 292);
            this.dgrFeaturesPro.TabIndex = 1;
            this.dgrFeaturesPro.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgrFeaturesPro_MouseDown);
            this.dgrFeaturesPro.RowHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgrFeaturesPro_RowHeaderMouseDoubleClick);
            // 
            // menuFieldsShow
            // 
            this.menuFieldsShow.Name = "menuFieldsShow";
            this.menuFieldsShow.Size = new System.Drawing.Size(61, 4);
            this.menuFieldsShow.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuFieldsShow_ItemClicked);
            // 
            // menuRowOperate
            // 
            this.menuRowOperate.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.定位ToolStripMenuItem,
            this.闪烁FToolStripMenuItem,
            this.选择本行ToolStripMenuItem,
            this.取消选择CToolStripMenuItem});
            this.menuRowOperate.Name = "menuRowOperate";
            this.menuRowOperate.Size = new System.Drawing.Size(137, 92);
            // 
            // 定位ToolStripMenuItem
            // 
            this.定位ToolStripMenuItem.Name = "定位ToolStripMenuItem";
            this.定位ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.定位ToolStripMenuItem.Text = "定位";
            this.定位ToolStripMenuItem.Click += new System.EventHandler(this.定位ToolStripMenuItem_Click);
            // 
            // 闪烁FToolStripMenuItem
            // 
            this.闪烁FToolStripMenuItem.Name = "闪烁FToolStripMenuItem";
            this.闪烁FToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.闪烁FToolStripMenuItem.Text = "闪烁(&F)";
            this.闪烁FToolStripMenuItem.Click += new System.EventHandler(this.闪烁FToolStripMenuItem_Click);
            // 
            // 选择本行ToolStripMenuItem
            // 
            this.选择本行ToolStripMenuItem.Name = "选择本行ToolStripMenuItem";
            this.选择本行ToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.选择本行ToolStripMenuItem.Text = "选择本行";
            this.选择本行ToolStripMenuItem.Click += new System.EventHandler(this.选择本行ToolStripMenuItem_Click);
            // 
            // 取消选择CToolStripMenuItem
            // 
            this.取消选择CToolStripMenuItem.Name = "取消选择CToolStripMenuItem";
            this.取消选择CToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.取消选择CToolStripMenuItem.Text = "取消选择(&C)";
            this.取消选择CToolStripMenuItem.Click += new System.EventHandler(this.取消选择CToolStripMenuItem_Click);
            // 
            // UIDataAttribute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgrFeaturesPro);
            this.Name = "UIDataAttribute";
            this.Size = new System.Drawing.Size(514, 292);
            ((System.ComponentModel.ISupportInitialize)(this.dgrFeaturesPro)).EndInit();
            this.menuRowOperate.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.DataGridView dgrFeaturesPro;
        private System.Windows.Forms.ContextMenuStrip menuFieldsShow;
        private System.Windows.Forms.ContextMenuStrip menuRowOperate;
        private System.Windows.Forms.ToolStripMenuItem 定位ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 闪烁FToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 选择本行ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 取消选择CToolStripMenuItem;
    }
}
