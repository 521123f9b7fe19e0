/*
 * Tests for the DB helper, each working on its own temporary copy of the sample workspace file
 * from Sample.Open. They check listing of datasets and raster catalogs, opening tables by name,
 * copying rows between workspaces, edit sessions, blob conversion and transfer, and event IDs.
 * Changes are checked by opening the file again with OpenWorkspace, so a test only sees what was
 * saved to disk. Describe and Rows turn results into plain lists for assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using LeakWater.Functions;
using Xunit;

namespace LeakWater.Tests
{
    public class DBTests
    {
        // 每项一行："名称|别名"，要素集后接 ": 要素类=别名,..."
        static List<string> Describe(Dictionary<string[], Dictionary<string, string>> tables)
        {
            // Each key holds name and alias, and a null value marks an entry with no class map.
            // For example, the key {"供水管网", ""} with two classes gives "供水管网|: 管线=供水管线,阀门=阀门". The
            // result follows the dictionary's enumeration order, so the expected lists also fix
            // the order in which DB adds entries.
            return tables.Select(p => p.Key[0] + "|" + p.Key[1] +
                (p.Value == null ? "" : ": " + string.Join(",", p.Value.Select(c => c.Key + "=" + c.Value)))).ToList();
        }

        /// <summary>
        /// The feature dataset has an empty alias and two feature classes; the other two entries
        /// are plain tables with no class map.
        /// </summary>
        static readonly string[] Listing = { "供水管网|: 管线=供水管线,阀门=阀门", "监测点|压力监测点", "漏点记录|漏点记录" };

        [Fact]
        public void OpenWorkspaceAndListDatasets()
        {
            DB db = new DB();
            string path;
            IWorkspace workspace = Sample.Open(out path);
            Assert.NotNull(workspace);
            Assert.Equal(Listing, Describe(db.GetAllLocalTables(workspace)));
            // Both listing methods give the same result on the same file workspace.
            Assert.Equal(Listing, Describe(db.GetAllSDETables(workspace)));
            // A path with no file gives null rather than an exception.
            Assert.Null(db.OpenWorkspace(path + ".missing"));
            // 打不开的文件（损坏）重试几次后放弃，不会一直循环
            File.WriteAllText(path + ".bad", "损坏的文件");
            Assert.Null(db.OpenWorkspace(path + ".bad"));
        }

        [Fact]
        public void WorkspacePropertiesListOnFirstAssignmentOnly()
        {
            DB db = new DB();
            string path;
            db.LocalWorkspace = Sample.Open(out path);
            // Each assignment gets a fresh copy; path is overwritten and only the workspaces
            // matter here.
            db.SDEWorkspace = Sample.Open(out path);
            Assert.Equal(Listing, Describe(db.AllLocalTables));
            Assert.Equal(Listing, Describe(db.AllSDETables));

            // 第二次赋值保留原来的列表
            Dictionary<string[], Dictionary<string, string>> first = db.AllLocalTables;
            db.LocalWorkspace = Sample.Open(out path);
            Assert.Same(first, db.AllLocalTables);
        }

        [Fact]
        public void GetRastersListsRasterCatalogs()
        {
            DB db = new DB();
            string path;
            IWorkspace workspace = Sample.Open(out path);
            Dictionary<string[], Dictionary<string, string>> rasters = new Dictionary<string[], Dictionary<string, string>>();
            // getRasters adds into the dictionary passed by ref instead of returning a new one.
            db.getRasters(workspace, ref rasters);
            Assert.Equal(new[] { "影像|影像目录" }, Describe(rasters));
        }

        [Fact]
        public void OpenTableByName()
        {
            DB db = new DB();
            string path;
            IWorkspace workspace = Sample.Open(out path);
            ITable table = db.OpenTable("漏点记录", workspace);
            // The lookup uses the field name NOTE, while the alias 说明 comes from the sample's
            // field definition.
            Assert.Equal("说明", table.Fields.get_Field(table.FindField("NOTE")).AliasName);
            Assert.Null(db.OpenTable("没有这个表", workspace));
        }

        [Fact]
        public void CopyTableSavesRowsIntoTargetFile()
        {
            DB db = new DB();
            string source, target;
            // Source and target are both fresh copies, so the target already has the sample's 5
            // pipes. The 5 copied rows are appended, giving 10 rows with new OIDs 6 to 10.
            Assert.True(db.CopyTable("管线", Sample.Open(out source), "管线", Sample.Open(out target)));

            ITable table = db.OpenTable("管线", db.OpenWorkspace(target));
            List<IRow> rows = Rows(table, null);
            Assert.Equal(10, rows.Count);
            // Index 5 is the first appended row, a copy of source OID 1, so it gets OID 6.
            // MATERIAL keeps the stored code 1, not its domain name.
            IRow copied = rows[5];
            Assert.Equal(6, copied.OID);
            Assert.Equal("0 0,100 0", copied.get_Value(table.FindField("SHAPE")));
            Assert.Equal("人民路主管", copied.get_Value(table.FindField("NAME")));
            Assert.Equal(300.0, copied.get_Value(table.FindField("DIAMETER")));
            Assert.Equal(1, copied.get_Value(table.FindField("MATERIAL")));
            // The last source pipe has a null NAME, and the copy keeps DBNull instead of an empty
            // string.
            Assert.Equal(DBNull.Value, rows[9].get_Value(table.FindField("NAME")));

            // Blob 字段照原值复制
            Assert.True(db.CopyTable("漏点记录", Sample.Open(out source), "漏点记录", Sample.Open(out target)));
            table = db.OpenTable("漏点记录", db.OpenWorkspace(target));
            object photo;
            ((IMemoryBlobStreamVariant)table.GetRow(4).get_Value(table.FindField("PHOTO"))).ExportToVariant(out photo);
            // The blob is compared byte for byte with a fixed value. GetRow(4) is the first row
            // appended after the target's 3 records.
            Assert.Equal(Convert.FromBase64String("iVBORwECAw=="), photo);

            // 表打不开、字段写不进时报告失败
            Assert.False(db.CopyTable("没有这个表", Sample.Open(out source), "管线", Sample.Open(out target)));
            Assert.False(db.CopyTable("漏点记录", Sample.Open(out source), "管线", Sample.Open(out target)));
        }

        [Fact]
        public void EditSessionsSaveOnStop()
        {
            DB db = new DB();
            string path;
            ITable table = db.OpenTable("漏点记录", Sample.Open(out path));
            // The table's own workspace is put in edit mode. The inserted row only reaches the
            // file at StopEditWrokspace, which the reopened workspace below confirms.
            db.StartEditWrokspace(table);
            IRow row = table.CreateRow();
            row.set_Value(table.FindField("NOTE"), "新漏点");
            row.Store();
            db.StopEditWrokspace(table);
            Assert.Single(Rows(db.OpenTable("漏点记录", db.OpenWorkspace(path)), "NOTE = '新漏点'"));

            // SDE 工作空间；再次开始编辑时先保存已打开的会话
            table = db.OpenTable("漏点记录", db.OpenWorkspace(path));
            // The parameterless Start and Stop calls work on SDEWorkspace, so it must be assigned
            // first.
            db.SDEWorkspace = ((IDataset)table).Workspace;
            db.StartEditWrokspace();
            table.GetRow(1).Delete();
            // The file now holds 3 sample rows plus the one inserted above, 4 in all. Starting
            // again saves the pending delete first, so a fresh open counts 3.
            db.StartEditWrokspace();
            Assert.Equal(3, Rows(db.OpenTable("漏点记录", db.OpenWorkspace(path)), null).Count);
            table.GetRow(2).Delete();
            // Stopping saves the second delete: 3 − 1 = 2 rows on disk.
            db.StopEditWrokspace();
            Assert.Equal(2, Rows(db.OpenTable("漏点记录", db.OpenWorkspace(path)), null).Count);
        }

        [Fact]
        public void BlobsConvertDownloadAndUpload()
        {
            DB db = new DB();
            string path;
            IWorkspace workspace = Sample.Open(out path);
            IFeature valve = ((IFeatureClass)db.OpenTable("阀门", workspace)).GetFeature(2);
            // In this sample, valve 2's shape serializes to bytes whose UTF-8 text is its
            // coordinates.
            byte[] bytes = db.Obj2Byte(valve.Shape);
            Assert.Equal("100 80", Encoding.UTF8.GetString(bytes));
            Assert.Null(db.Obj2Byte(null));
            Assert.Null(db.Byte2Blob(null));

            string file = path + ".bin";
            // The third argument allows overwriting. With false and an existing file, the call
            // returns false and leaves the old bytes in place; with true, the file is replaced.
            Assert.True(db.DownLoadFile(db.Byte2Blob(bytes), file, false));
            Assert.Equal(bytes, File.ReadAllBytes(file));
            Assert.False(db.DownLoadFile(db.Byte2Blob(new byte[] { 1 }), file, false));
            Assert.Equal(bytes, File.ReadAllBytes(file));
            Assert.True(db.DownLoadFile(db.Byte2Blob(new byte[] { 1 }), file, true));
            Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(file));

            ITable table = db.OpenTable("漏点记录", workspace);
            IRow row = table.GetRow(2);
            int photo = table.FindField("PHOTO");
            File.WriteAllBytes(file, new byte[] { 7, 8, 9 });
            // Field 0 is not the PHOTO blob field, so the upload is refused. A missing file is
            // also refused.
            Assert.False(db.UpLoadFile(row, 0, file));
            Assert.False(db.UpLoadFile(row, photo, file + ".missing"));
            // On success the row's field holds a blob with the file's bytes. The row is not
            // stored, so only the in-memory value is checked.
            Assert.True(db.UpLoadFile(row, photo, file));
            object uploaded;
            ((IMemoryBlobStreamVariant)row.get_Value(photo)).ExportToVariant(out uploaded);
            Assert.Equal(new byte[] { 7, 8, 9 }, uploaded);
        }

        [Fact]
        public void GetEventIDIsNewBareGuid()
        {
            string first = DB.GetEventID(), second = DB.GetEventID();
            // 36 characters in "D" format means hyphens but no braces. The stub UIDClass.Generate
            // returns the braced "B" form instead.
            Assert.Equal(36, first.Length);
            Guid guid;
            Assert.True(Guid.TryParseExact(first, "D", out guid));
            Assert.NotEqual(first, second);
        }

        /// <summary>
        /// A null where clause returns every row. Non-recycling keeps each returned row usable
        /// after the next NextRow call.
        /// </summary>
        static List<IRow> Rows(ITable table, string where)
        {
            IQueryFilter filter = new QueryFilterClass();
            filter.WhereClause = where;
            ICursor cursor = table.Search(filter, false);
            List<IRow> rows = new List<IRow>();
            for (IRow row = cursor.NextRow(); row != null; row = cursor.NextRow())
                rows.Add(row);
            return rows;
        }
    }
}
