/*
 * Shows the rows of a geodatabase table or feature class in a read-only grid and ties each grid
 * row back to its map feature so it can be zoomed to, flashed, selected or deleted. A caller sets
 * the table, where clause, map control and hide list through the properties, then calls
 * InitialUIControl. That call builds one column per eligible field, fills rows from a cursor and
 * finds the map layer whose dataset name matches. Each grid row keeps its object ID as text in Tag
 * and each column keeps its field name in Tag, and lookups from a grid row to its data go through
 * the row Tag. Right-clicking a row stores its index in intMenuRowIndex, which the row menu
 * handlers read and then reset to -1.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;

namespace LeakWater.UI
{
    public partial class UIDataAttribute : UserControl
    {
        //当前可编辑的图层或表
        private ITable pCurrentTable = null;//当前要素类
        /// <summary>
        /// Null whenever the current dataset is a plain table, which makes the zoom, flash and
        /// map-select actions do nothing for such tables.
        /// </summary>
        private IFeatureClass pCurrentFClass = null;//当前要素类
        private string strCondition =""; //用于过滤要素类查询条件从XML中获取
        /// <summary>
        /// Must be set before any zoom, flash or map-select action. The select and clear-selection
        /// paths dereference it or the view cached from it.
        /// </summary>
        private IMapControl2 pMapControl = null;//当前地图控件
        /// <summary>
        /// Cached from pMapControl.ActiveView when the map control is assigned. It is used for zoom
        /// extents and for the selection redraws.
        /// </summary>
        private IActiveView pActiveView = null;
        /// <summary>
        /// Resolved by InitialUIControl through GetFClassLayer. It is the layer passed to
        /// SelectFeature and PartialRefresh, and is null for a plain table or when no layer
        /// matches.
        /// </summary>
        private ILayer pCurrentEditLayer =null;//装载当前编辑要素类图层
        private ArrayList arrHideField =null;//需要隐藏的字段
        /// <summary>
        /// -1 means no row. Each row menu handler returns early on -1 and sets it back to -1 after
        /// acting.
        /// </summary>
        private int intMenuRowIndex = -1; //面板右键点击时记录 对应的激活行

        /// <summary>
        /// Field name that InitialUIControl always adds to the hide list, and the key
        /// GetRowByFeature matches features on.
        /// </summary>
        private string All_EventID = "EVENTID";
        public UIDataAttribute()
        {
            InitializeComponent();
            // Reordering changes only display order. FillDataGridView writes cells by collection
            // index through Columns[i], so dragged columns still receive the right field values.
            this.dgrFeaturesPro.AllowUserToOrderColumns = true;
        }
        /// <summary>
        /// Assigning a table does not rebuild the grid; InitialUIControl must be called afterwards
        /// to show its rows.
        /// </summary>
        public ITable pCurrentTablePro
        {
            get
            {
                return pCurrentTable;
            }
            set
            {
                pCurrentTable = value;
                // pCurrentFClass follows the table: it is set only when the dataset is a feature
                // class, and is null for a plain table.
                pCurrentFClass = null;
                if (pCurrentTable != null)
                {
                    IDataset pDataset = pCurrentTable as IDataset;
                    if (pDataset.Type == esriDatasetType.esriDTFeatureClass)
                    {
                        pCurrentFClass = pCurrentTable as IFeatureClass;
                    }
                }
            }
        }
        /// <summary>
        /// Used as the where clause of the query in FillDataGridView, where an empty string applies
        /// no filter and every row is listed. A change takes effect only at the next
        /// InitialUIControl.
        /// </summary>
        public string strConditionPro
        {
            get
            {
                return strCondition;
            }
            set
            {
                strCondition = value;
            }
        }
        public IMapControl2 pMapControlPro
        {
            get
            {
                return pMapControl;
            }
            set
            {
                pMapControl = value;
                if (pMapControl != null)
                {
                    // The active view is read once here. Later zooms and refreshes use this cached
                    // view, not a fresh read from the control.
                    pActiveView = pMapControl.ActiveView;
                }
            }
        }
        /// <summary>
        /// Entries are matched against field names, not aliases, with ArrayList.Contains, so the
        /// match is case-sensitive. For example, "eventid" in the list would not hide a field named
        /// EVENTID.
        /// </summary>
        public ArrayList arrHideFieldPro
        {
            get
            {
                return arrHideField;
            }
            set
            {
                arrHideField = value;
            }
        }
        /// <summary>
        /// Uses the ITable overload of GetFeatureByRow, so it works for plain tables too. It
        /// returns null when nothing is selected or when the stored object ID no longer resolves.
        /// </summary>
        public IRow SelectedRow
        {
            get
            {
                if (dgrFeaturesPro.SelectedRows.Count > 0)
                {
                    return GetFeatureByRow(pCurrentTable, dgrFeaturesPro.SelectedRows[0]);
                }
                else
                {
                    return null;
                }
            }
        }
        public IRow[] SelectedRows
        {
            get
            {
                if (dgrFeaturesPro.SelectedRows.Count > 0)
                {
                    try
                    {
                        // Entries line up with the grid's SelectedRows collection. An entry is
                        // null where its object ID could not be fetched, because GetFeatureByRow
                        // swallows lookup errors.
                        IRow[] pRows = new IRow[dgrFeaturesPro.SelectedRows.Count];
                        for (int i = 0; i < pRows.Length; i++)
                        {
                            pRows[i] = GetFeatureByRow(pCurrentTable, dgrFeaturesPro.SelectedRows[i]);
                        }
                        return pRows;
                    }
                    catch (Exception err)
                    {
                        // An exception here, such as a row Tag that is not numeric text, makes
                        // Convert.ToInt32 throw. It is reported and the whole result becomes null
                        // rather than a partial array.
                        MessageBox.Show(err.Message);
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }
        //界面响应
        private void dgrFeaturesPro_MouseDown(object sender, MouseEventArgs e)
        {
            //右键：在行上弹出行菜单并记录行号，在列头上弹出显示/隐藏列的菜单
            if (e.Button != MouseButtons.Right)
                return;
            // HitTest reports RowIndex -1 for column headers and empty space, so the row branch
            // and the header branch never both apply. Clicks elsewhere show no menu.
            DataGridView.HitTestInfo pHitInfo = dgrFeaturesPro.HitTest(e.X, e.Y);
            if (pHitInfo.RowIndex >= 0)
            {
                // Stored for the row menu handlers, which run after the menu closes and get no row
                // from their own event arguments.
                intMenuRowIndex = pHitInfo.RowIndex;
                menuRowOperate.Show(dgrFeaturesPro, e.Location);
            }
            else if (pHitInfo.Type == DataGridViewHitTestType.ColumnHeader)
            {
                menuFieldsShow.Show(dgrFeaturesPro, e.Location);
            }
        }
        private void dgrFeaturesPro_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            //双击列头 将行定位到 当前视图中 并闪烁
            try
            {
                if (e.RowIndex < 0)
                    return;
                DataGridViewRow pRow = dgrFeaturesPro.Rows[e.RowIndex];
                //将 第一个可视的列设置为当前列
                DataGridViewColumn pCol = dgrFeaturesPro.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                if (pCol != null)
                {
                    // WinForms throws if CurrentCell is set to a cell in a hidden column, so the
                    // first visible column is used. When every column is hidden, the current cell
                    // is left unchanged.
                    dgrFeaturesPro.CurrentCell = dgrFeaturesPro.Rows[e.RowIndex].Cells[pCol.Index];
                }
                if (pRow != null)
                {
                    //定位 由 几何图形 左侧 处理
                    ZoomToSelectedRow(pRow);
                    // Processes pending messages, including the repaint that ZoomToGeometry's
                    // Refresh requested. The flash that follows is then drawn on the new extent
                    // rather than being painted over by it.
                    Application.DoEvents();
                    IGeometry pGeometry = null;
                    // Uses pCurrentFClass, so for a plain table the lookup gives null and nothing
                    // flashes.
                    IFeature pFeature = GetFeatureByRow(pCurrentFClass, pRow);
                    if (pFeature != null)
                    {
                        pGeometry = pFeature.Shape;
                        //闪烁 由 几何图形左侧 处理
                        FlashSelectedGeometry(pMapControl, pGeometry);
                    }
                }
                // Clears any index left over from an earlier right-click, so a later menu action
                // cannot act on that row by mistake.
                intMenuRowIndex = -1;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message + "\r\n" + err.Source + "\r\n" + err.StackTrace, "属性表浏览", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void menuFieldsShow_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            //显示或隐藏列的处理
            if (e.ClickedItem == null) return;
            // Every item comes from InitialDGRFormat with the field name as its text. That name is
            // also the column Name, so the text finds the column.
            ToolStripMenuItem pMenu = e.ClickedItem as ToolStripMenuItem;
            string strColName = e.ClickedItem.Text;
            // The check mark mirrors column visibility: an unchecked item shows its column and
            // becomes checked, and a checked one hides it. The check state changes only when a
            // column of that name is found.
            if (pMenu.Checked == false)
            {
                //显示列
                DataGridViewColumn pCol = dgrFeaturesPro.Columns[strColName];
                if (pCol != null)
                {
                    pCol.Visible = true;
                    pMenu.CheckState = CheckState.Checked;
                }
            }
            else
            {
                //隐藏列
                DataGridViewColumn pCol = dgrFeaturesPro.Columns[strColName];
                if (pCol != null)
                {
                    pCol.Visible = false;
                    pMenu.CheckState = CheckState.Unchecked;
                }
            }
        }
        private void 定位ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //定位选定的行
            try
            {
                if (intMenuRowIndex < 0)
                    return;
                // The stored index can point past the end if the grid was refilled after the
                // right-click. The resulting exception is caught and shown by the handler's catch
                // block.
                DataGridViewRow pRow = dgrFeaturesPro.Rows[intMenuRowIndex];
                if (pRow != null)
                {
                    ZoomToSelectedRow(pRow);
                }
                intMenuRowIndex = -1;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message + "\r\n" + err.Source + "\r\n" + err.StackTrace, "属性表浏览", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void 闪烁FToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //闪烁 要素类中 选定的记录
            try
            {
                if (intMenuRowIndex < 0)
                    return;
                DataGridViewRow pRow = dgrFeaturesPro.Rows[intMenuRowIndex];
                if (pRow != null)
                {
                    IGeometry pGeometry = null;
                    // For a plain table pCurrentFClass is null, so nothing flashes. Polygons do
                    // not flash either, because FlashSelectedGeometry builds symbols only for
                    // points and lines.
                    IFeature pFeature = GetFeatureByRow(pCurrentFClass, pRow);
                    if (pFeature != null)
                    {
                        pGeometry = pFeature.Shape;
                        FlashSelectedGeometry(pMapControl, pGeometry);
                    }
                }
                intMenuRowIndex = -1;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message + "\r\n" + err.Source + "\r\n" + err.StackTrace, "属性表浏览", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void 选择本行ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //在地图中 选定菜单对应行的要素
            try
            {
                if (intMenuRowIndex < 0)
                    return;
                DataGridViewRow pRow = dgrFeaturesPro.Rows[intMenuRowIndex];
                if (pRow != null)
                {
                    // Highlights this row, clears the other rows' highlight and replaces the map
                    // selection with this single feature.
                    SelectFeatureByRow(pCurrentFClass, pRow);
                }
                intMenuRowIndex = -1;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message + "\r\n" + err.Source + "\r\n" + err.StackTrace, "属性表浏览", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void 取消选择CToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //取消 鼠标点击 行的选择状态
            try
            {
                if (intMenuRowIndex < 0)
                    return;
                DataGridViewRow pRow = dgrFeaturesPro.Rows[intMenuRowIndex];
                if (pRow != null)
                {
                    foreach (DataGridViewCell pCell in pRow.Cells)
                    {
                        // Resets only the clicked row's colors; a highlight set by
                        // SelectFeatureByRow on another row stays.
                        pCell.Style.BackColor = Color.White;
                    }
                    if (pMapControl != null)
                    {
                        // Clears the selection of every layer in the map, while the partial redraw
                        // is requested only for pCurrentEditLayer.
                        pMapControl.Map.ClearSelection();
                        pActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, pCurrentEditLayer, null);
                    }
                }
                intMenuRowIndex = -1;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message + "\r\n" + err.Source + "\r\n" + err.StackTrace, "属性表浏览", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        //功能
        //构建界面上的数据表格
        public void InitialUIControl()
        {
            try
            {
                // With no table set the call does nothing, and the grid keeps its earlier
                // contents.
                if (pCurrentTable != null)
                {
                    // Rows are cleared so the row counter in FillDataGridView lines up with grid
                    // positions from zero. Menu items are cleared so the header menu lists only
                    // the fields of this table.
                    dgrFeaturesPro.Rows.Clear();
                    dgrFeaturesPro.Columns.Clear();
                    menuFieldsShow.Items.Clear();
                    // EVENTID is added to the hide list set through arrHideFieldPro; a new list is
                    // made only where none was set.
                    if (arrHideField == null)
                        arrHideField = new ArrayList();
                    // Repeated calls add EVENTID again. The duplicates do not change the Contains
                    // tests that decide hiding.
                    arrHideField.Add(All_EventID);
                    // Columns must exist before filling, because FillDataGridView reads each
                    // column's Tag to learn which field to copy into it.
                    InitialDGRFormat(pCurrentTable);
                    FillDataGridView(pCurrentTable, strCondition);
                    // Resolved after filling. For a plain table pCurrentFClass is null, so
                    // GetFClassLayer returns null at once.
                    pCurrentEditLayer = GetFClassLayer(pMapControl, pCurrentFClass);
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message + "\r\n" + err.Source + "\r\n" + err.StackTrace, "pipe事件属性编辑", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void InitialDGRFormat(ITable pTable)//初始化数据表
        {
            IField pField = null;
            // The cast is done for every table; HasSubtype then decides whether the subtype branch
            // applies to any field.
            ISubtypes pSubtypes = (ISubtypes)pTable;
            //根据  表的字段 初始化界面上的 数据表格 的格式
            for (int i = 0; i < pTable.Fields.FieldCount; i++)
            {
                pField = pTable.Fields.get_Field(i);
                // Shape fields get no column. Features are fetched again by object ID whenever
                // their geometry is needed.
                if (pField.Type == esriFieldType.esriFieldTypeGeometry)
                    continue;
                // Compares the first character's code with 256. An alias starting with an ASCII or
                // Latin-1 character is skipped, so only fields whose alias begins with a higher
                // code point, such as a CJK character, get a column. An alias such as "OBJECTID"
                // is therefore skipped.
                if (pField.AliasName[0] <= 256)//去除英文名的字段
                    continue;
                /*判断是否有 子类型字段 如果有且 当前字段是 子类型字段 建立 下拉框*/
                if (pSubtypes.HasSubtype && pField.Name ==pSubtypes.SubtypeFieldName)//首先判断是否有  子类型  如果有  判断是否 是子类型字段 建立 下拉框
                {
                    DataGridViewComboBoxColumn pComboBoxColumn = new DataGridViewComboBoxColumn();
                    // In every branch Name and Tag both hold the field name, which the field menu
                    // and FillDataGridView rely on. HeaderText is set to the alias only when one
                    // exists.
                    if (pField.AliasName != "")
                    {
                        pComboBoxColumn.Name = pField.Name;
                        pComboBoxColumn.HeaderText = pField.AliasName;
                        pComboBoxColumn.Tag = pField.Name;
                    }
                    else
                    {
                        pComboBoxColumn.Name = pField.Name;
                        pComboBoxColumn.Tag = pField.Name;
                    }
                    IEnumSubtype pSubTps = pSubtypes.Subtypes;
                    string strSubTypeName;
                    int intsubCode = -1;
                    // IEnumSubtype.Next returns null after the last subtype. The code written to
                    // intsubCode is not kept, so the list holds names only and cell values must be
                    // names as well.
                    while ((strSubTypeName = pSubTps.Next(out intsubCode)) != null)
                    {
                        pComboBoxColumn.Items.Add(strSubTypeName);
                    }
                    pComboBoxColumn.ValueType = typeof(string);
                    dgrFeaturesPro.Columns.Add(pComboBoxColumn);
                    ToolStripMenuItem pItem1 = new ToolStripMenuItem();
                    pItem1.Text = pComboBoxColumn.Name;
                    pItem1.Checked = true;
                    pItem1.CheckState = CheckState.Checked;
                    // A column whose field name is in the hide list starts hidden with its menu
                    // item unchecked, so it can still be shown again from the header menu.
                    if (arrHideField != null && arrHideField.Contains(pField.Name))
                    {
                        pComboBoxColumn.Visible = false;
                        pItem1.CheckState = CheckState.Unchecked;
                    }
                    menuFieldsShow.Items.Add(pItem1);
                }
                else if (pField.Type ==esriFieldType.esriFieldTypeDouble)//字段类型.双精度
                {
                    // Double fields are also skipped by the domain translation in
                    // FillDataGridView, so they show raw numbers that fit the double value type.
                    DataGridViewTextBoxColumn pColumn = new DataGridViewTextBoxColumn();
                    if (pField.AliasName != "")
                    {
                        pColumn.Name = pField.Name;
                        pColumn.HeaderText = pField.AliasName;
                        pColumn.Tag = pField.Name;
                    }
                    else
                    {
                        pColumn.Name = pField.Name;
                        pColumn.Tag = pField.Name;
                    }
                    pColumn.ValueType = typeof(double);
                    dgrFeaturesPro.Columns.Add(pColumn);
                    ToolStripMenuItem pItem1 = new ToolStripMenuItem();
                    pItem1.Text = pColumn.Name;
                    pItem1.Checked = true;
                    pItem1.CheckState = CheckState.Checked;
                    if (arrHideField != null && arrHideField.Contains(pField.Name))
                    {
                        pColumn.Visible = false;
                        pItem1.CheckState = CheckState.Unchecked;
                    }
                    menuFieldsShow.Items.Add(pItem1);
                }

                else if (pField.Domain != null &&  pField.Domain.Type == esriDomainType.esriDTCodedValue)//有域值的字段
                {
                    DataGridViewComboBoxColumn pComboBoxColumn = new DataGridViewComboBoxColumn();
                    if (pField.AliasName != "")
                    {
                        pComboBoxColumn.Name = pField.Name;
                        pComboBoxColumn.HeaderText = pField.AliasName;
                        pComboBoxColumn.Tag = pField.Name;
                    }
                    else
                    {
                        pComboBoxColumn.Name = pField.Name;
                        pComboBoxColumn.Tag = pField.Name;
                    }
                    // Items are the domain's names, matching the names FillDataGridView writes
                    // into cells. A combo cell whose value is not among its Items raises the
                    // grid's DataError event.
                    ICodedValueDomain pCodedValueDomain = (ICodedValueDomain)pField.Domain;
                    for (int j = 0; j < pCodedValueDomain.CodeCount; j++)
                    {
                        pComboBoxColumn.Items.Add(pCodedValueDomain.get_Name(j));
                    }
                    pComboBoxColumn.ValueType = typeof(string);
                    dgrFeaturesPro.Columns.Add(pComboBoxColumn);
                    ToolStripMenuItem pItem1 = new ToolStripMenuItem();
                    pItem1.Text = pComboBoxColumn.Name;
                    pItem1.Checked = true;
                    pItem1.CheckState = CheckState.Checked;
                    if (arrHideField != null && arrHideField.Contains(pField.Name))
                    {
                        pComboBoxColumn.Visible = false;
                        pItem1.CheckState = CheckState.Unchecked;
                    }
                    menuFieldsShow.Items.Add(pItem1);
                }
                else if (pField.Type == esriFieldType.esriFieldTypeString)//字段类型.字符
                {
                    DataGridViewTextBoxColumn pColumn = new DataGridViewTextBoxColumn();

                    if (pField.AliasName != "")
                    {
                        pColumn.Name = pField.Name;
                        pColumn.HeaderText = pField.AliasName;
                        pColumn.Tag = pField.Name;
                    }
                    else
                    {
                        pColumn.Name = pField.Name;
                        pColumn.Tag = pField.Name;
                    }
                    pColumn.ValueType = typeof(string);
                    dgrFeaturesPro.Columns.Add(pColumn);
                    ToolStripMenuItem pItem1 = new ToolStripMenuItem();
                    pItem1.Text = pColumn.Name;
                    pItem1.Checked = true;
                    pItem1.CheckState = CheckState.Checked;
                    if (arrHideField != null && arrHideField.Contains(pField.Name))
                    {
                        pColumn.Visible = false;
                        pItem1.CheckState = CheckState.Unchecked;
                    }
                    menuFieldsShow.Items.Add(pItem1);
                }
                else if (pField.Type == esriFieldType.esriFieldTypeInteger)//字段类型.整型
                {
                    // esriFieldTypeInteger is the 32-bit integer type. SmallInteger, Single, OID
                    // and other types fall through to the string text box in the last branch.
                    DataGridViewTextBoxColumn pColumn = new DataGridViewTextBoxColumn();

                    if (pField.AliasName != "")
                    {
                        pColumn.Name = pField.Name;
                        pColumn.HeaderText = pField.AliasName;
                        pColumn.Tag = pField.Name;
                    }
                    else
                    {
                        pColumn.Name = pField.Name;
                        pColumn.Tag = pField.Name;
                    }
                    pColumn.ValueType = typeof(int);
                    dgrFeaturesPro.Columns.Add(pColumn);
                    ToolStripMenuItem pItem1 = new ToolStripMenuItem();
                    pItem1.Text = pColumn.Name;
                    pItem1.Checked = true;
                    pItem1.CheckState = CheckState.Checked;
                    if (arrHideField != null && arrHideField.Contains(pField.Name))
                    {
                        pColumn.Visible = false;
                        pItem1.CheckState = CheckState.Unchecked;
                    }
                    menuFieldsShow.Items.Add(pItem1);
                }
                else if (pField.Type == esriFieldType.esriFieldTypeDate)//字段类型.日期
                {
                    DataGridViewTextBoxColumn pColumn = new DataGridViewTextBoxColumn();

                    if (pField.AliasName != "")
                    {
                        pColumn.Name = pField.Name;
                        pColumn.HeaderText = pField.AliasName;
                        pColumn.Tag = pField.Name;
                    }
                    else
                    {
                        pColumn.Name = pField.Name;
                        pColumn.Tag = pField.Name;
                    }
                    pColumn.ValueType = typeof(DateTime);
                    dgrFeaturesPro.Columns.Add(pColumn);
                    ToolStripMenuItem pItem1 = new ToolStripMenuItem();
                    pItem1.Text = pColumn.Name;
                    pItem1.Checked = true;
                    pItem1.CheckState = CheckState.Checked;
                    if (arrHideField != null && arrHideField.Contains(pField.Name))
                    {
                        pColumn.Visible = false;
                        pItem1.CheckState = CheckState.Unchecked;
                    }
                    menuFieldsShow.Items.Add(pItem1);
                }
                else //如果没有找到 匹配的  统一按 文本框 字符类型初始化！
                {
                    DataGridViewTextBoxColumn pColumn = new DataGridViewTextBoxColumn();

                    if (pField.AliasName != "")
                    {
                        pColumn.Name = pField.Name;
                        pColumn.HeaderText = pField.AliasName;
                        pColumn.Tag = pField.Name;
                    }
                    else
                    {
                        pColumn.Name = pField.Name;
                        pColumn.Tag = pField.Name;
                    }
                    pColumn.ValueType = typeof(string);
                    dgrFeaturesPro.Columns.Add(pColumn);
                    ToolStripMenuItem pItem1 = new ToolStripMenuItem();
                    pItem1.Text = pColumn.Name;
                    pItem1.Checked = true;
                    pItem1.CheckState = CheckState.Checked;
                    if (arrHideField != null && arrHideField.Contains(pField.Name))
                    {
                        pColumn.Visible = false;
                        pItem1.CheckState = CheckState.Unchecked;
                    }
                    menuFieldsShow.Items.Add(pItem1);
                }
            }
        }
        //根据  查询结果集  填充数据表格
        private void FillDataGridView(ITable pTable, string strSCondition)
        {
            if (pTable == null)
                return;
            IRow pRow = null;
            ISubtypes pSubtypes = (ISubtypes)pTable;
            // QueryFilterClass is the ArcObjects query filter. An empty WhereClause returns every
            // row of the table.
            IQueryFilter pQF = new QueryFilterClass();
            ICursor pSearch = null;
            pQF.WhereClause = strSCondition;
            int intFieldIndex = -1;
            object obValue = null;
            string strFieldName = "";
            int index = 0;
            // With recycling set to false, each NextRow call returns a separate row object.
            pSearch = pTable.Search(pQF, false);
            pRow = pSearch.NextRow();
            while (pRow != null)
            {
                DataGridViewRow pDgRow = new DataGridViewRow();
                dgrFeaturesPro.Rows.Add(pDgRow);
                // index equals the new row's position only because InitialUIControl clears Rows
                // before this call; rows left in the grid would shift it.
                DataGridViewRow pEditRow = dgrFeaturesPro.Rows[index];
                index++;
                for (int i = 0; i < dgrFeaturesPro.Columns.Count; i++)
                {
                    // Every column built by InitialDGRFormat carries its field name in Tag. A
                    // column whose Tag text is empty is skipped.
                    strFieldName = dgrFeaturesPro.Columns[i].Tag.ToString();
                    if (strFieldName == "")
                        continue;
                    // The field is looked up by name on each row, so a field missing from the row
                    // just leaves that cell empty.
                    intFieldIndex = pRow.Fields.FindField(strFieldName);
                    if (intFieldIndex == -1)//没有找到对应的字段名称
                    {
                        continue;
                    }
                    obValue = pRow.get_Value(intFieldIndex);
                    // Null and DBNull leave the cell empty. This also keeps combo cells free of
                    // values outside their item lists.
                    if (obValue == null || obValue is DBNull) continue;
                    if (pSubtypes.HasSubtype && pRow.Fields.get_Field(intFieldIndex).Name == pSubtypes.SubtypeFieldName)
                    {


                        // Converts the stored subtype code to its name, which is the form the
                        // subtype combo column lists.
                        obValue = pSubtypes.get_SubtypeName((int)obValue);
                    }
                    else if (pRow.Fields.get_Field(intFieldIndex).Domain != null && pRow.Fields.get_Field(intFieldIndex).Type != esriFieldType.esriFieldTypeDouble)
                    {//判断是否有域的字段

                        // For a coded domain the code is replaced by its name. If no code matches,
                        // GetDomainName returns the text "Null" and the lookup is retried with
                        // code 0. The cell then shows the name of code 0, or "Null" when 0 is not
                        // a code either. Example: with codes 1 and 2 and a stored 5, the cell
                        // reads "Null".
                        FieldHasDomainDes(pRow.Fields.get_Field(intFieldIndex), ref obValue);     //判断相操作 相应的 关联表对应的 字段值
                        if (obValue.ToString() == "Null")
                        {
                            obValue = 0;
                            FieldHasDomainDes(pRow.Fields.get_Field(intFieldIndex), ref obValue);
                        }
                    }
                    pEditRow.Cells[i].Value = obValue;
                }
                // The object ID kept as text is what GetFeatureByRow converts back with
                // Convert.ToInt32 to fetch the row or feature.
                pEditRow.Tag = pRow.OID.ToString();
                pRow = pSearch.NextRow();
            }
            if (pSearch != null && System.Runtime.InteropServices.Marshal.IsComObject(pSearch))
            {
                // A COM cursor is released right away so the COM object does not hold the table
                // until it is collected.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pSearch);
            }
        }
        //缩放指定的行
        public void ZoomToSelectedRow(DataGridViewRow pRow)
        {
            if (pRow == null) return;
            try
            {
                IGeometry pGeometry = null;
                // Only feature classes can be zoomed: a plain table leaves pCurrentFClass null, so
                // the method returns without moving the map.
                IFeature pFeature = GetFeatureByRow(pCurrentFClass, pRow);
                if (pFeature == null) return;
                pGeometry = pFeature.Shape;
                //根据几何形体 的范围 放大 ！
                ZoomToGeometry(pGeometry, pActiveView);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message + "\r\n" + err.Source + "\r\n" + err.StackTrace, "属性表浏览", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        //根据要素类 和 当前对应的数据行 返回 对应的要素
        public IFeature GetFeatureByRow(IFeatureClass pFClass, DataGridViewRow pRow)
        {
            // Tag holds the object ID text written by FillDataGridView. A non-numeric Tag makes
            // Convert.ToInt32 throw outside the try. Any failure of GetFeature, such as a deleted
            // feature, is swallowed and gives null.
            if (pFClass == null || pRow == null || pRow.Tag == null) return null;
            int intFO = Convert.ToInt32(pRow.Tag);
            if (intFO < 0) return null;
            IFeature pFeature = null;
            try
            {
                pFeature = pFClass.GetFeature(intFO);
            }
            catch (Exception) { }
            return pFeature;
        }
        //根据ITable 和 当前对应的数据行 返回 行对象IRow
        public IRow GetFeatureByRow(ITable pTable, DataGridViewRow pRow)
        {
            // Works like the feature overload but goes through ITable.GetRow, so it also serves
            // plain tables. Callers pick the overload by the static type of their first argument.
            if (pTable == null || pRow == null || pRow.Tag == null) return null;
            int intFO = Convert.ToInt32(pRow.Tag);
            if (intFO < 0) return null;
            IRow pFeature = null;
            try
            {
                pFeature = pTable.GetRow(intFO);
            }
            catch (Exception) { }
            return pFeature;
        }
        //根据要素，获取和要素对应的行
        public DataGridViewRow GetRowByFeature(IFeature pFeature)
        {
            if (pFeature == null || dgrFeaturesPro.Rows.Count == 0) return null;
            DataGridViewRow pRow = null;
            int intEventIDIndex = -1;
            // A row matches when its hidden EVENTID cell equals the feature's EVENTID value.
            // Features without that field never match.
            intEventIDIndex = pFeature.Fields.FindField(All_EventID);
            if (intEventIDIndex != -1)
            {
                // Both sides are compared as text, so a numeric EVENTID matches its cell whether
                // the cell holds a number or a string. The first matching row wins.
                string strEventID = pFeature.get_Value(intEventIDIndex).ToString();
                foreach (DataGridViewRow dgrRow in dgrFeaturesPro.Rows)
                {
                    if (Convert.ToString(dgrRow.Cells[All_EventID].Value) == strEventID)
                    {
                        pRow = dgrRow;
                        break;
                    }
                }
            }
            return pRow;
        }
        //根据行对象 选择地图中的要素
        public void SelectFeatureByRow(IFeatureClass pFClass, DataGridViewRow pRow)
        {
            if (pFClass == null || pRow == null) return;
            // Every row's cell colors are rewritten. The chosen row, compared by index, turns
            // SpringGreen and all others white, so after each call only that row is highlighted.
            foreach (DataGridViewRow pRowE in dgrFeaturesPro.Rows)
            {
                if (pRowE.Index == pRow.Index)
                {
                    foreach (DataGridViewCell pCell in pRowE.Cells)
                    {
                        pCell.Style.BackColor = Color.SpringGreen;
                    }
                    continue;
                }
                else
                {
                    foreach (DataGridViewCell pCell in pRowE.Cells)
                    {
                        pCell.Style.BackColor = Color.White;
                    }
                }
            }
            IGeometry pGeometry = null;
            IFeature pFeature = null;
            pFeature = GetFeatureByRow(pFClass, pRow);
            if (pFeature != null)
            {
                pGeometry = pFeature.Shape;
                // The previous map selection, on any layer, is dropped so the map shows only this
                // feature as selected.
                if (pMapControl.Map.SelectionCount >0)
                {
                    pMapControl.Map.ClearSelection();
                }
                // pMapControl is dereferenced here without a check, so the map control must have
                // been assigned before this call.
                pMapControl.Map.SelectFeature(pCurrentEditLayer, pFeature);
                pActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, pCurrentEditLayer, null);
            }           
        }
        private void DeleteAllData(string strSSEventID, IFeatureClass pCurrentFC)
        {
        }
        //全选当前界面中的所有行
        public void SelectAll()
        {
            dgrFeaturesPro.SelectAll();
        }
        //取消全选
        public void UnselectAll()
        {
            dgrFeaturesPro.ClearSelection();
        }
        //根据要素类 找到对应的要素图层
        public static IFeatureLayer GetFClassLayer(IMapControl2 pMapcontrol, IFeatureClass pFClass)
        {
            // Matches by dataset name only and stops at the first top-level feature layer, in map
            // order, whose feature class has the same name. Group layers are not feature layers,
            // so their children are not searched, and null is returned when nothing matches.
            if (pMapcontrol == null || pFClass == null) return null;
            IFeatureLayer pFLayer = null, pRLayer = null;
            IDataset pDataset = null;
            string strFName = "";
            for (int i = 0; i < pMapcontrol.LayerCount; i++)
            {
                pRLayer = pMapcontrol.get_Layer(i) as IFeatureLayer;
                if (pRLayer != null)
                {
                    pDataset = pRLayer.FeatureClass as IDataset;
                    strFName = pDataset.Name;
                    pDataset = pFClass as IDataset;
                    if (pDataset.Name == strFName)
                    {
                        pFLayer = pRLayer;
                        break;
                    }
                }
            }
            return pFLayer;
        }
        //获取有域的字段对应的  中文
        private void FieldHasDomainDes(IField pField, ref object obValue)
        {
            // A field without a domain, or with a range domain, keeps its value unchanged; only
            // coded value domains are translated.
            IDomain pDomain = pField.Domain;
            if (pDomain == null) return;

            if (pDomain.Type !=esriDomainType.esriDTCodedValue)
            {
                return;
            }
            obValue = GetDomainName(pField, obValue);
        }
        //获取有域的字段对应的  代码值
        private void FieldHasDomainCode(IField pField, ref object obValue)
        {
            // Works the other way from FieldHasDomainDes: obValue, a domain name, is replaced by
            // its code through GetDomainValue.
            IDomain pDomain = pField.Domain;
            if (pDomain == null) return;

            if (pDomain.Type != esriDomainType.esriDTCodedValue)
            {
                return;
            }
            obValue = GetDomainValue(pField, obValue.ToString());
        }
        //根据指定挡板对应的代码值 返回对应的显示信息
        private string GetDomainName(IField SetField, object ValueName)
        {
            // The text "Null" is also the not-found result that FillDataGridView checks for. Codes
            // are compared as strings, so a stored short 3 matches a domain code stored as int 3.
            string CodeNameTemp = "Null";
            IDomain pDomain = SetField.Domain;
            ICodedValueDomain pCodeDomain = pDomain as ICodedValueDomain;
            if (pDomain.Type != esriDomainType.esriDTCodedValue)
            {
                return "Null";
            }
            for (int i = 0; i < pCodeDomain.CodeCount; i++)
            {
                if (pCodeDomain.get_Value(i).ToString() == ValueName.ToString())
                {
                    CodeNameTemp = pCodeDomain.get_Name(i);
                    break;
                }
            }
            return CodeNameTemp;
        }
        //根据指定挡板对应的名称 返回对应的代码值
        private int GetDomainValue(IField SetField, string ValueName)
        {
            // Returns 0 when no name matches and -1 when the domain is not coded. Names are
            // compared in upper case, so "pipe" matches "PIPE". Convert.ToInt16 limits codes to
            // -32768 to 32767; a larger code throws OverflowException.
            int CodeValueTemp = 0;
            IDomain pDomain = SetField.Domain;
            ICodedValueDomain pCodeDomain = pDomain as ICodedValueDomain;
            if (pDomain.Type != esriDomainType.esriDTCodedValue)
            {
                return -1;
            }
            int intCount = pCodeDomain.CodeCount;
            for (int i = 0; i < intCount; i++)
            {
                if (pCodeDomain.get_Name(i).ToUpper() == ValueName.ToUpper())
                {
                    CodeValueTemp = Convert.ToInt16(pCodeDomain.get_Value(i));
                    break;
                }
            }
            return CodeValueTemp;
        }
        //缩放指定的几何形体
        private void ZoomToGeometry(IGeometry pGeometry, IActiveView pActiveView)
        {
            if (pGeometry == null || pGeometry.IsEmpty || pActiveView == null) return;
            // Point and multipoint shapes get a fixed map scale of 50000 instead of an envelope
            // fit. For a point the view is then centered on it.
            if (pGeometry.GeometryType == esriGeometryType.esriGeometryPoint || pGeometry.GeometryType == esriGeometryType.esriGeometryMultipoint)
            {
                pMapControl.MapScale = 50000;
                pMapControl.CenterAt(pGeometry as IPoint);
            }
            else
            {
                IEnvelope pEnvelope = pGeometry.Envelope;
                // Each side grows by one eighth of the original span, read before any bound
                // moves. For X from 0 to 80, XMin becomes -10 and XMax becomes 90. Y, Z and M
                // follow the same pattern.
                double dblXSpan = pEnvelope.XMax - pEnvelope.XMin, dblYSpan = pEnvelope.YMax - pEnvelope.YMin;
                double dblZSpan = pEnvelope.ZMax - pEnvelope.ZMin, dblMSpan = pEnvelope.MMax - pEnvelope.MMin;
                pEnvelope.XMin = pEnvelope.XMin - dblXSpan / 8;
                pEnvelope.XMax = pEnvelope.XMax + dblXSpan / 8;
                pEnvelope.YMin = pEnvelope.YMin - dblYSpan / 8;
                pEnvelope.YMax = pEnvelope.YMax + dblYSpan / 8;
                pEnvelope.ZMin = pEnvelope.ZMin - dblZSpan / 8;
                pEnvelope.ZMax = pEnvelope.ZMax + dblZSpan / 8;
                pEnvelope.MMin = pEnvelope.MMin - dblMSpan / 8;
                pEnvelope.MMax = pEnvelope.MMax + dblMSpan / 8;
                pActiveView.Extent = pEnvelope;
            }
            // Refresh redraws the whole view after either branch. pActiveView here is the
            // parameter, which hides the field of the same name.
            pActiveView.Refresh();
        }
        //将像素转换为 地图单位
        private double ConvertPixelsToMapUnits(IActiveView pActiveView, double pixelUnits)
        {
            double realWorldDisplayExtent; //屏幕是多少个地图单位
            // Example: a device frame 800 pixels wide that shows 4000 map units gives 5 map units
            // per pixel, so 3 pixels convert to 15 map units.
            int pixelExtent = pActiveView.ScreenDisplay.DisplayTransformation.DeviceFrame.right - pActiveView.ScreenDisplay.DisplayTransformation.DeviceFrame.left;//屏幕是多少个像素
            realWorldDisplayExtent = pActiveView.ScreenDisplay.DisplayTransformation.VisibleBounds.Width;
            double sizeOfOnePixel = realWorldDisplayExtent / pixelExtent;//每个像素是多少个地图单位
            return pixelUnits * sizeOfOnePixel;
        }
        //用闪烁方式显示指定的几何形体
        private void FlashSelectedGeometry(IMapControl2 pMapcontrol, IGeometry pSelectedGeometry)
        {
            if (pMapcontrol == null || pSelectedGeometry == null || pSelectedGeometry.IsEmpty) return;
            IFillSymbol pFillSymbol = new SimpleFillSymbolClass();
            IRgbColor pRGBColor = new RgbColorClass();
            pRGBColor.Red = 50;
            pRGBColor.Green = 200;
            pRGBColor.Blue = 150;
            pFillSymbol.Color = pRGBColor;
            ISymbol pShowSym = null;
            // Only lines, polylines and single points get a symbol. Polygons and other shapes
            // leave pShowSym null and return without flashing.
            if (pSelectedGeometry.GeometryType == esriGeometryType.esriGeometryLine || pSelectedGeometry.GeometryType == esriGeometryType.esriGeometryPolyline)//如果是线状要素
            {
                ISimpleLineSymbol pLineSymbol = new SimpleLineSymbolClass();
                IRgbColor pRgbColor1 = new RgbColorClass();
                pRgbColor1.Red = 220;
                pRgbColor1.Green = 50;
                pRgbColor1.Blue = 150;
                pLineSymbol.Color = pRgbColor1; //设置线的色彩
                pLineSymbol.Width = 5;
                pFillSymbol.Outline = pLineSymbol;
                pShowSym = pLineSymbol as ISymbol; //绘制线
            }
            else if (pSelectedGeometry.GeometryType == esriGeometryType.esriGeometryPoint)//如果是点状要素
            {
                ISimpleMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbolClass();
                IRgbColor pRgbColor2 = new RgbColorClass();
                pRgbColor2.Red = 220;
                pRgbColor2.Green = 20;
                pRgbColor2.Blue = 30;
                pMarkerSymbol.Color = pRgbColor2;  //设置点的色彩 为 红色
                pMarkerSymbol.Size = 7;
                pShowSym = pMarkerSymbol as ISymbol; //绘制点
            }
            if (pShowSym == null) return;
            // With this raster operation a second drawing of the same shape restores the pixels
            // beneath it. FlashShape then draws the shape 3 times at 200 millisecond intervals.
            pShowSym.ROP2 = esriRasterOpCode.esriROPNotXOrPen;
            pMapControl.FlashShape(pSelectedGeometry, 3, 200, pShowSym);
        }
        //删除 某行 对应的 数据
        public void DeleteCurrentRow(IFeatureClass pFClass, DataGridViewRow pRow)
        {
            if (pFClass == null || pRow == null) return;
            // The grid row is removed before the feature is fetched. Its Tag still holds the
            // object ID, so the lookup works, and the grid row is gone even when no feature is
            // found.
            dgrFeaturesPro.Rows.Remove(pRow);
            IFeature pFeature = GetFeatureByRow(pFClass, pRow);
            if (pFeature != null)
            {
                pFeature.Delete();
            }
        }
        //删除 ITable 对应行的数据
        public void DeleteCurrentRow(ITable pTable, DataGridViewRow pRow)
        {
            if (pTable == null || pRow == null) return;
            // In this overload the data row is deleted first and the grid row removed afterwards.
            // If Delete throws, the grid row stays.
            IRow pFeature = GetFeatureByRow(pTable, pRow);
            if (pFeature != null)
            {
                pFeature.Delete();
            }
            dgrFeaturesPro.Rows.Remove(pRow);
        }
        //删除所有选定的数据
        public void DeleteSelectedRows()
        {
            foreach (DataGridViewRow pRow in dgrFeaturesPro.SelectedRows)
            {
                // Uses the ITable overload, so selected rows of plain tables are deleted as well
                // as features.
                DeleteCurrentRow(pCurrentTable, pRow);   
           }
        }
    }
}
