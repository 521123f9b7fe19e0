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
            ((System.ComponentModel.ISupportInitialize)(this.dgrFeaturesPro)).BeginInit();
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
            // UIDataAttribute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgrFeaturesPro);
            this.Name = "UIDataAttribute";
            this.Size = new System.Drawing.Size(514, 292);
            ((System.ComponentModel.ISupportInitialize)(this.dgrFeaturesPro)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.DataGridView dgrFeaturesPro;
        private System.Windows.Forms.ContextMenuStrip menuFieldsShow;
    }
}
