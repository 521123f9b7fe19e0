/*
 * Tests for the UIDataAttribute grid, hosted in a shown form next to a map control that holds the
 * 管线 and 阀门 layers from a fresh sample copy. xUnit builds a new instance for each test, so each
 * test gets its own form, map and file, and Dispose closes the form. Show sets the table and
 * condition before calling InitialUIControl. Input reaches the grid through its protected mouse
 * methods and through its private context menus. Results are read from grid columns, row tags,
 * cell colours, and the map's extent and selection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using LeakWater.Functions;
using LeakWater.UI;
using Xunit;

namespace LeakWater.Tests
{
    public class UIDataAttributeTests : IDisposable
    {
        readonly Form m_Form = new Form();
        readonly UIDataAttribute m_UI = new UIDataAttribute();
        readonly MapControlClass m_Map = new MapControlClass();
        readonly IWorkspace m_Workspace;
        readonly DataGridView m_Grid;

        public UIDataAttributeTests()
        {
            string path;
            m_Workspace = Sample.Open(out path);
            m_Map.AddLayer(new FeatureLayerClass { FeatureClass = (IFeatureClass)Open("阀门") }, 0);
            // Both layers are inserted at index 0, so 管线, added last, sits at index 0 and 阀门 at
            // index 1.
            m_Map.AddLayer(new FeatureLayerClass { FeatureClass = (IFeatureClass)Open("管线") }, 0);
            m_Form.Size = new Size(900, 400);
            m_UI.Dock = DockStyle.Fill;
            m_Form.Controls.Add(m_UI);
            m_Form.Show();
            m_Grid = m_UI.dgrFeaturesPro;
            // The map is assigned after the form is shown and the grid reference is taken.
            m_UI.pMapControlPro = m_Map;
        }

        public void Dispose()
        {
            m_Form.Close();
            m_Form.Dispose();
        }

        ITable Open(string name)
        {
            return new DB().OpenTable(name, m_Workspace);
        }

        void Show(string table, string condition)
        {
            m_UI.pCurrentTablePro = Open(table);
            m_UI.strConditionPro = condition;
            m_UI.InitialUIControl();
        }

        // 经表格自己的鼠标处理在行（row >= 0）或列头（row = -1）上点右键
        void RightClick(int row)
        {
            // Column 0 with row −1 gives the header cell's rectangle. The 5-pixel offset puts the
            // click inside the cell, not on its border.
            Rectangle cell = m_Grid.GetCellDisplayRectangle(0, row, false);
            Ui.Raise(m_Grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, cell.X + 5, cell.Y + 5, 0));
        }

        void RowMenu(int row, string item)
        {
            RightClick(row);
            // The row menu is a private field. It is closed after each use so that the next right
            // click opens it afresh.
            ContextMenuStrip menu = Ui.Field<ContextMenuStrip>(m_UI, "menuRowOperate");
            Assert.True(menu.Visible);
            menu.Items[item].PerformClick();
            menu.Close();
        }

        [Fact]
        public void ShowsAttributesForCondition()
        {
            m_UI.arrHideFieldPro = new ArrayList { "DIAMETER" };
            Show("管线", "MATERIAL = 2");
            // Headers use field aliases. The hidden DIAMETER column still exists, and OBJECTID,
            // SHAPE and REMARK have no column.
            Assert.Equal(new[] { "名称", "管材", "管径", "类型", "安装日期", "事件编号" },
                m_Grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            Assert.Equal(new[] { "NAME", "MATERIAL", "PIPETYPE", "INSTALLDATE" },
                m_Grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name));
            // Row tags hold OIDs as strings; MATERIAL = 2 matches OIDs 2 and 4.
            Assert.Equal(new[] { "2", "4" }, m_Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Tag));
            // MATERIAL shows the domain name instead of code 2, and PIPETYPE shows its subtype
            // name. The hidden DIAMETER cell still holds the double 150.0.
            Assert.Equal(new object[] { "解放路'西段", "球墨铸铁", 150.0, "支管" },
                m_Grid.Rows[0].Cells.Cast<DataGridViewCell>().Take(4).Select(c => c.Value));
            Assert.Equal("主干管", m_Grid.Rows[1].Cells["PIPETYPE"].Value);

            // 换成普通表后不再指向上一个要素类的要素
            Show("漏点记录", "");
            Assert.Equal(3, m_Grid.Rows.Count);
            Assert.Null(m_Grid.Columns["DIAMETER"]);
            // The columns are rebuilt for the plain table. Double-clicking a row header there
            // leaves the map extent unchanged, with XMax still 0.
            Ui.Raise(m_Grid, "OnRowHeaderMouseDoubleClick", new DataGridViewCellMouseEventArgs(-1, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
            Assert.Equal(0, m_Map.ActiveView.Extent.XMax);

            // 子类型字段为空值的记录也填入表格，子类型单元格为空
            IRow pipe = Open("管线").GetRow(5);
            pipe.set_Value(pipe.Fields.FindField("PIPETYPE"), DBNull.Value);
            // The null subtype value is stored directly, without an edit session.
            pipe.Store();
            Show("管线", "");
            Assert.Equal(5, m_Grid.Rows.Count);
            Assert.Null(m_Grid.Rows[4].Cells["PIPETYPE"].Value);
        }

        [Fact]
        public void ColumnHeaderMenuShowsAndHidesColumns()
        {
            Show("管线", "");
            RightClick(-1);
            ContextMenuStrip menu = Ui.Field<ContextMenuStrip>(m_UI, "menuFieldsShow");
            Assert.True(menu.Visible);
            // Item 5 is EVENTID, unchecked because it starts hidden.
            Assert.Equal(CheckState.Unchecked, ((ToolStripMenuItem)menu.Items[5]).CheckState);
            // Mono 的 PerformClick 不引发菜单的 ItemClicked，这里照单击那样引发它
            Ui.Raise(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(menu.Items[0]));
            Ui.Raise(menu, "OnItemClicked", new ToolStripItemClickedEventArgs(menu.Items[5]));
            menu.Close();
            // Clicking an item toggles its column: NAME, at item 0, turns off and EVENTID turns
            // on.
            Assert.False(m_Grid.Columns["NAME"].Visible);
            Assert.True(m_Grid.Columns["EVENTID"].Visible);
        }

        [Fact]
        public void RowHeaderDoubleClickZoomsToFeature()
        {
            Show("管线", "");
            // Grid row 0 is pipe OID 1, the line from (0 0) to (100 0).
            Ui.Raise(m_Grid, "OnRowHeaderMouseDoubleClick", new DataGridViewCellMouseEventArgs(-1, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
            // 折线 (0 0,100 0) 的范围每边扩大原跨度的八分之一
            Assert.Equal(-12.5, m_Map.ActiveView.Extent.XMin);
            Assert.Equal(112.5, m_Map.ActiveView.Extent.XMax);
        }

        [Fact]
        public void RowMenuZoomsFlashesSelectsAndClears()
        {
            Show("阀门", "");
            RowMenu(1, "定位ToolStripMenuItem");
            // A point has no span, so the zoom sets scale 50000 directly. The extent read here
            // then sits at the valve's coordinates, 100 and 80.
            Assert.Equal(50000, m_Map.MapScale);
            Assert.Equal(100, m_Map.ActiveView.Extent.XMin);
            Assert.Equal(80, m_Map.ActiveView.Extent.YMax);
            // Flashing has no visible result to check; the test only requires that the menu item
            // runs.
            RowMenu(1, "闪烁FToolStripMenuItem");

            RowMenu(1, "选择本行ToolStripMenuItem");
            // Selecting another row replaces the map selection rather than adding to it. The old
            // row's first cell goes back to white and the new one turns SpringGreen.
            RowMenu(2, "选择本行ToolStripMenuItem");
            Assert.Equal(1, m_Map.Map.SelectionCount);
            Assert.Equal(Color.White, m_Grid.Rows[1].Cells[0].Style.BackColor);
            Assert.Equal(Color.SpringGreen, m_Grid.Rows[2].Cells[0].Style.BackColor);

            RowMenu(2, "取消选择CToolStripMenuItem");
            // Clearing removes the map selection and resets the row colour.
            Assert.Equal(0, m_Map.Map.SelectionCount);
            Assert.Equal(Color.White, m_Grid.Rows[2].Cells[0].Style.BackColor);
        }

        [Fact]
        public void SelectedRecords()
        {
            Show("漏点记录", "");
            Assert.Null(m_UI.SelectedRow);
            m_Grid.Rows[1].Selected = true;
            // Grid row index 1 is OID 2. Selection order is not fixed, so the OIDs are sorted
            // before comparing.
            Assert.Equal(2, m_UI.SelectedRow.OID);
            m_Grid.Rows[2].Selected = true;
            Assert.Equal(new[] { 2, 3 }, m_UI.SelectedRows.Select(r => r.OID).OrderBy(oid => oid));
            // Mono 的 SelectAll 在 RowHeaderSelect 模式下选中全部单元格，而不是全部行
            m_UI.SelectAll();
            Assert.True(m_Grid.AreAllCellsSelected(false));
            m_UI.UnselectAll();
            // After UnselectAll, SelectedRows is null, not an empty list.
            Assert.Null(m_UI.SelectedRows);
            Assert.Empty(m_Grid.SelectedCells);
        }

        [Fact]
        public void DeleteRecordsAndGridRows()
        {
            Show("漏点记录", "");
            m_UI.DeleteCurrentRow(m_UI.pCurrentTablePro, m_Grid.Rows[0]);
            m_Grid.Rows[0].Selected = true;
            m_Grid.Rows[1].Selected = true;
            m_UI.DeleteSelectedRows();
            Assert.Equal(0, m_Grid.Rows.Count);
            // One row is deleted directly and the other two through the selection. The grid is
            // then empty, and the table's cursor returns no row.
            Assert.Null(m_UI.pCurrentTablePro.Search(null, false).NextRow());

            Show("管线", "");
            m_UI.DeleteCurrentRow((IFeatureClass)m_UI.pCurrentTablePro, m_Grid.Rows[4]);
            Assert.Equal(4, m_Grid.Rows.Count);
            // The feature class overload removes grid row 4, pipe OID 5, from both the grid and
            // the table, so GetRow(5) then throws.
            Assert.Throws<ArgumentException>(() => m_UI.pCurrentTablePro.GetRow(5));
        }

        [Fact]
        public void FindRowOfFeatureAndLayerOfClass()
        {
            Show("管线", "MATERIAL = 3");
            IFeatureClass pipes = (IFeatureClass)m_UI.pCurrentTablePro;
            // MATERIAL = 3 shows two pipes, with OID 5 at grid row 1. OID 1 is filtered out, so
            // its lookup gives null.
            Assert.Same(m_Grid.Rows[1], m_UI.GetRowByFeature(pipes.GetFeature(5)));
            Assert.Null(m_UI.GetRowByFeature(pipes.GetFeature(1)));
            Assert.Same(m_Map.get_Layer(0), UIDataAttribute.GetFClassLayer(m_Map, pipes));
            // 阀门 is opened again here and still maps to the layer at index 1.
            Assert.Same(m_Map.get_Layer(1), UIDataAttribute.GetFClassLayer(m_Map, (IFeatureClass)Open("阀门")));
        }
    }
}
