/*
 * Tests for the frmSQL query dialog. Part of the tests drives the shown form through its controls,
 * looked up by name with the Ui helpers; the rest call its condition checks and static helpers
 * directly. They cover the field list, the distinct values with quoting, building a condition from
 * clicks and typing, and the OK and Cancel results. They also cover condition validation and
 * coded-value domain lookups on the sample pipe table.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using LeakWater.Forms;
using LeakWater.Functions;
using Xunit;

namespace LeakWater.Tests
{
    public class FrmSQLTests
    {
        [Fact]
        public void BuildConditionThroughTheDialog()
        {
            string path;
            IWorkspace workspace = Sample.Open(out path);
            ITable table = new DB().OpenTable("管线", workspace);
            using (frmSQL form = new frmSQL(workspace, table))
            {
                form.Show();
                ListView fields = Ui.Find<ListView>(form, "lvwField");
                ListBox values = Ui.Find<ListBox>(form, "lstValue");
                TextBox condition = Ui.Find<TextBox>(form, "txtCondition");
                // 几何字段不在列表中
                Assert.Equal(new[] { "OBJECTID", "NAME", "MATERIAL", "DIAMETER", "PIPETYPE", "INSTALLDATE", "EVENTID", "REMARK" },
                    fields.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal("名称", fields.Items[1].SubItems[1].Text);

                fields.Items[2].Selected = true;
                // MATERIAL is numeric, so its codes are listed bare. Text values below are
                // single-quoted, with an inner apostrophe doubled: 解放路'西段 becomes '解放路''西段'.
                Assert.Equal(new[] { "1", "2", "3" }, values.Items.Cast<string>());
                fields.Items[2].Selected = false;
                fields.Items[1].Selected = true;
                Assert.Equal(new[] { "'人民路主管'", "'解放路''西段'", "'东风路支管'" }, values.Items.Cast<string>());

                // Each step adds one piece to the condition text: the selected field NAME, "="
                // from btn2, the chosen value, "or" from btn12, the field again, then "Like" from
                // the combo box. The pattern is typed directly at the end.
                Ui.Raise(fields, "OnDoubleClick", EventArgs.Empty);
                Ui.Find<Button>(form, "btn2").PerformClick();
                values.SelectedIndex = 1;
                Ui.Raise(values, "OnDoubleClick", EventArgs.Empty);
                Ui.Find<Button>(form, "btn12").PerformClick();
                Ui.Raise(fields, "OnDoubleClick", EventArgs.Empty);
                Ui.Find<ComboBox>(form, "cboAccount").SelectedItem = "Like";
                condition.Text += "'东*'";
                Assert.Equal("NAME = '解放路''西段' or NAME Like '东*'", condition.Text);

                Ui.Find<Button>(form, "btnPreview").PerformClick();
                // btnPreview works as the OK button: it sets DialogResult to OK and copies the
                // condition text into prostrSQL.
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(condition.Text, form.prostrSQL);
            }
        }

        [Fact]
        public void CloseCancelsAndNoTableDisablesOk()
        {
            // With no workspace and no table, the field list stays empty and OK is disabled.
            // Cancel leaves prostrSQL as an empty string, not null.
            using (frmSQL form = new frmSQL(null, null))
            {
                form.Show();
                Assert.False(Ui.Find<Button>(form, "btnPreview").Enabled);
                Assert.Empty(Ui.Find<ListView>(form, "lvwField").Items);
                Ui.Find<Button>(form, "btnCancel").PerformClick();
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.Equal("", form.prostrSQL);
            }
        }

        [Fact]
        public void CheckCondition()
        {
            ITable table = Sample.OpenTable("管线");
            // The parameterless constructor is enough for the check methods, which take the table
            // as an argument.
            frmSQL form = new frmSQL();
            Assert.Equal("没有要进行查询的表！", form.CheckConditionEx(null, "MATERIAL = 1"));
            Assert.Equal("查询条件正确！", form.CheckConditionEx(table, "MATERIAL = 1 and INSTALLDATE >= #2018-01-01#"));
            // An incomplete expression gives some message other than the success text; its exact
            // wording is not fixed here.
            Assert.NotEqual("查询条件正确！", form.CheckConditionEx(table, "MATERIAL = "));
            Assert.False(form.CheckCondition(null, "MATERIAL = 1"));
            Assert.True(form.CheckCondition(table, "NAME Like '东*'"));
            // With this sample table, a Like pattern using * passes but a Between clause fails.
            Assert.False(form.CheckCondition(table, "DIAMETER Between 100 and 300"));
        }

        [Fact]
        public void GetUniqueValueKeepsEachValueOnce()
        {
            ITable table = Sample.OpenTable("管线");
            // Each distinct value appears once, in the order shown, and null appears as <Null>.
            // Unlike the dialog's list, strings are not quoted here, and dates use year-month-day
            // without leading zeros.
            Assert.Equal(new[] { "人民路主管", "解放路'西段", "东风路支管", "<Null>" },
                frmSQL.GetUniqueValue(table, new[] { "NAME" }).Cast<string>());
            Assert.Equal(new[] { "2015-3-1", "2018-6-15", "2020-11-20", "2021-4-8" },
                frmSQL.GetUniqueValue(table, new[] { "INSTALLDATE" }).Cast<string>());
        }

        [Fact]
        public void CodedValueDomains()
        {
            string path;
            IWorkspace workspace = Sample.Open(out path);
            ITable table = new DB().OpenTable("管线", workspace);
            IField material = table.Fields.get_Field(table.FindField("MATERIAL"));

            object[,] codes = frmSQL.GetCodeValueDomainValues(workspace, "管材");
            // Each row of the result is a pair of code and name from the 管材 domain. An unknown
            // domain or a null workspace gives null instead of an empty array.
            Assert.Equal(new object[,] { { 1, "铸铁" }, { 2, "球墨铸铁" }, { 3, "PE" } }, codes);
            Assert.Null(frmSQL.GetCodeValueDomainValues(workspace, "没有的域"));
            Assert.Null(frmSQL.GetCodeValueDomainValues(null, "管材"));

            // The name match ignores case, so "pe" finds 3, and an unmatched name gives 0.
            // GetDomainName accepts the code as text or a number, and an unknown code gives "Null"
            // without the angle brackets that ConvertNull puts around DBNull.
            Assert.Equal(3, frmSQL.GetDomainValue(material, "pe"));
            Assert.Equal(0, frmSQL.GetDomainValue(material, "钢管"));
            Assert.Equal("球墨铸铁", frmSQL.GetDomainName(material, "2"));
            Assert.Equal("Null", frmSQL.GetDomainName(material, 9));
            Assert.Equal("<Null>", frmSQL.ConvertNull(DBNull.Value));
            Assert.Equal("300", frmSQL.ConvertNull(300));
        }
    }
}
