/*
 * Wraps ArcObjects geodatabase access: it opens a personal geodatabase (.mdb) file, lists its
 * feature datasets, feature classes and tables, opens and copies tables, brackets writes in an
 * edit session, and moves files and persisted objects in and out of blob values. One shared
 * instance is obtained through Singleton. Assigning LocalWorkspace or SDEWorkspace stores the
 * workspace and, on the first assignment, fills the matching catalog through getFLayers and then
 * getTables. Writes are meant to sit between StartEditWrokspace and StopEditWrokspace, as
 * CopyTable does. Many methods catch their own exceptions and report failure as null or false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;


namespace LeakWater.Functions
{
    /// <summary>
    /// One instance is shared through Singleton and keeps both workspaces and both catalogs for
    /// every caller that uses it.
    /// </summary>
    class DB
    {
        #region 属性和成员变量
        /// <summary>
        /// Catalog of the local workspace. Each key is a two-element array: [0] is the dataset name
        /// and [1] its alias, which is null for a feature dataset. The value is null for a
        /// standalone feature class or table. For a feature dataset it maps each feature class name
        /// to its alias. Keys are arrays compared by reference, so a lookup needs the same array
        /// instance, and two entries with the same name can both exist.
        /// </summary>
        private Dictionary<string[], Dictionary<string, string>> m_AllLocalTables = null;
        /// <summary>
        /// Same layout as the local catalog, built from the SDE workspace.
        /// </summary>
        private Dictionary<string[], Dictionary<string, string>> m_AllSDETables = null;
        private IWorkspace m_LocalWorkspace = null;
        /// <summary>
        /// Used by the parameterless StartEditWrokspace and StopEditWrokspace; while it is null,
        /// both return at once.
        /// </summary>
        private IWorkspace m_SDEWorkspace = null;

        /// <summary>
        /// Null until LocalWorkspace is set or GetAllLocalTables is called.
        /// </summary>
        public Dictionary<string[], Dictionary<string, string>> AllLocalTables
        {
            get { return m_AllLocalTables; }
        }

        public Dictionary<string[], Dictionary<string, string>> AllSDETables
        {
            get { return m_AllSDETables; }
        }

        /// <summary>
        /// Write-only. The catalog is built only on the first assignment. A later assignment
        /// replaces the stored workspace but keeps the earlier catalog, unless GetAllLocalTables is
        /// called again.
        /// </summary>
        public IWorkspace LocalWorkspace
        {
            set
            {
                m_LocalWorkspace = value;//本地工作空间
                if (m_AllLocalTables == null)
                    GetAllLocalTables(value);
            }
        }
        /// <summary>
        /// Behaves like LocalWorkspace, for the SDE workspace and its catalog.
        /// </summary>
        public IWorkspace SDEWorkspace
        {
            set
            {
                m_SDEWorkspace = value;
                if (m_AllSDETables == null)
                    GetAllSDETables(value);
            }
        }
        #endregion
        #region --- 数据操作 --

        /**======单实例======**/
        private static volatile DB m_DB = null;

        /// <summary>
        /// Returns the shared instance, creating it on the first call to either overload. The
        /// instance starts with no workspaces; they are supplied later through the LocalWorkspace
        /// and SDEWorkspace setters.
        /// </summary>
        public static DB Singleton(IWorkspace pWorkspace)
        {
            if (m_DB == null)
            {
                m_DB = new DB();
            }
            return m_DB;
        }

        public static DB Singleton()
        {
            if (m_DB == null)
            {
                m_DB = new DB();
            }
            return m_DB;
        }


        /// <summary> 开始编辑数据源 </summary>
        public void StartEditWrokspace(ITable pTable)
        {
            try
            {
                // The edit session belongs to the workspace that holds the table, not to the table
                // itself.
                IWorkspace pWorkspace = ((IDataset)pTable).Workspace;
                // A workspace without IWorkspaceEdit gives null here, so the next call throws into
                // the empty catch and no session starts.
                IWorkspaceEdit pWorkspaceEdit = (pWorkspace as IWorkspaceEdit);
                // An open session is first closed with its edits saved, so pending changes are
                // kept before a fresh session begins.
                if (pWorkspaceEdit.IsBeingEdited())
                {
                    pWorkspaceEdit.StopEditing(true);
                }
                // Passing false opens the session without undo/redo. One edit operation is then
                // begun, which StopEditWrokspace ends before saving.
                pWorkspaceEdit.StartEditing(false);
                pWorkspaceEdit.StartEditOperation();
            }
            catch (Exception )
            {

            }
        }
        /// <summary> 开始编辑数据源 </summary>
        public void StartEditWrokspace()
        {
            // The parameterless overloads work only on the SDE workspace, never the local one.
            if (m_SDEWorkspace == null)
            {
                return;
            }
            try
            {
                IWorkspaceEdit pWorkspaceEdit = (m_SDEWorkspace as IWorkspaceEdit);
                if (pWorkspaceEdit.IsBeingEdited())
                {
                    pWorkspaceEdit.StopEditing(true);
                }
                pWorkspaceEdit.StartEditing(false);
                pWorkspaceEdit.StartEditOperation();
            }
            catch (Exception)
            {

            }
        }
        /// <summary> 结束编辑 </summary>
        public void StopEditWrokspace(ITable pTable)
        {
            try
            {
                IWorkspace pWorkspace = ((IDataset)pTable).Workspace;
                IWorkspaceEdit pWorkspaceEdit = (pWorkspace as IWorkspaceEdit);
                // Nothing happens when no session is open, so a second call does nothing.
                if (pWorkspaceEdit.IsBeingEdited())
                {
                    // The edit operation is closed before the session, and StopEditing(true) saves
                    // every edit made since StartEditWrokspace.
                    pWorkspaceEdit.StopEditOperation();
                    pWorkspaceEdit.StopEditing(true);
                }
            }
            catch (Exception )
            {

            }
        }

        /// <summary> 结束编辑 </summary>
        public void StopEditWrokspace()
        {
            if (m_SDEWorkspace == null)
            {
                return;
            }
            try
            {
                IWorkspaceEdit pWorkspaceEdit = (m_SDEWorkspace as IWorkspaceEdit);
                if (pWorkspaceEdit.IsBeingEdited())
                {
                    pWorkspaceEdit.StopEditOperation();
                    pWorkspaceEdit.StopEditing(true);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary> 获取工作空间中全部可用的数据源表 </summary>
        public Dictionary<string[], Dictionary<string, string>> GetAllLocalTables(IWorkspace pWorkspace)
        {
            // Each call replaces any earlier catalog with a fresh dictionary, so entries never
            // build up across calls. Feature datasets and classes are added first, then tables.
            // The object returned is the same one AllLocalTables exposes.
            m_AllLocalTables = new Dictionary<string[], Dictionary<string, string>>();

            //要素
            getFLayers(pWorkspace, ref m_AllLocalTables);
            //表格
            getTables(pWorkspace, ref m_AllLocalTables);
            return m_AllLocalTables;
        }
        public Dictionary<string[], Dictionary<string, string>> GetAllSDETables(IWorkspace pWorkspace)
        {
            // Works like GetAllLocalTables; the result is also kept for AllSDETables.
            m_AllSDETables = new Dictionary<string[], Dictionary<string, string>>();
            //要素
            getFLayers(pWorkspace, ref m_AllSDETables);
            //表格
            getTables(pWorkspace, ref m_AllSDETables);
            return m_AllSDETables;
        }


        /// <summary> 获取工作空间中全部栅格数据 </summary>
        public void getRasters(IWorkspace pWorkspace, ref Dictionary<string[], Dictionary<string, string>> pAllTables)
        {
            // Lists raster catalogs only, each as a name/alias key with a null value. A dataset
            // that throws while being read is skipped and the scan continues.
            IEnumDataset pEnumDataset = pWorkspace.get_Datasets(esriDatasetType.esriDTRasterCatalog);
            IDataset pDataset = pEnumDataset.Next();
            while (pDataset != null)
            {
                try
                {
                    String[] objStr = new string[2];
                    objStr[0] = pDataset.Name; //表名
                    objStr[1] = ((IObjectClass)pDataset).AliasName;//表别名
                    pAllTables.Add(objStr, null);
                }
                catch (Exception )
                {

                }
                pDataset = pEnumDataset.Next();
            }
        }

        /// <summary> 获取工作空间中全部未加载的 要素 </summary>
        public void getFLayers(IWorkspace pWorkspace, ref Dictionary<string[], Dictionary<string, string>> pAllTables)
        {
            // All top-level datasets are requested, so both feature datasets and standalone feature
            // classes reach the branches below.
            IEnumDataset pEnumDataset = pWorkspace.get_Datasets(esriDatasetType.esriDTAny);
            // Reset makes the enumeration start from the first dataset.
            pEnumDataset.Reset();
            IDataset pDataset = pEnumDataset.Next();
            while (pDataset != null)
            {
                if (pDataset.Type == esriDatasetType.esriDTFeatureDataset)//要素集
                {
                    // An error anywhere in this branch skips the whole feature dataset; entries
                    // already added stay in place.
                    try
                    {
                        // For a feature dataset the key holds its name; [1] stays null, since a
                        // feature dataset has no alias.
                        String[] objStr = new string[2];
                        objStr[0] = pDataset.Name; //要素集名
                        IEnumDataset pEnumSubDataset = pDataset.Subsets;
                        pEnumSubDataset.Reset();
                        IDataset pSubDataset = pEnumSubDataset.Next();
                        Dictionary<string, string> fcDic = null;
                        // The map is created only when the feature dataset has at least one
                        // subset. An empty feature dataset therefore gets no entry, while one
                        // whose subsets are all non-feature-class datasets is added with an empty
                        // map.
                        if (pSubDataset != null)
                            fcDic = new Dictionary<string, string>();
                        while (pSubDataset != null)
                        {
                            if (pSubDataset.Type == esriDatasetType.esriDTFeatureClass)//要素
                            {
                                // When a subset name repeats, the alias seen first is kept.
                                if (!fcDic.ContainsKey(pSubDataset.Name))
                                {
                                    fcDic.Add(pSubDataset.Name,
                                        ((IObjectClass)pSubDataset).AliasName);
                                }
                            }
                            pSubDataset = pEnumSubDataset.Next();
                        }
                        if (fcDic != null)
                            pAllTables.Add(objStr, fcDic);
                    }
                    catch (Exception )
                    {

                    }
                }
                else if (pDataset.Type == esriDatasetType.esriDTFeatureClass)
                {
                    // A standalone feature class is stored like a table: name and alias in the
                    // key, and a null value.
                    String[] objStr = new string[2];
                    objStr[0] = pDataset.Name; //表名
                    objStr[1] = ((IObjectClass)pDataset).AliasName;//表别名
                    pAllTables.Add(objStr, null);
                }
                pDataset = pEnumDataset.Next();
            }
        }

        /// <summary> 获取工作空间中全部未加载的 表格 </summary>
        public void getTables(IWorkspace pWorkspace, ref Dictionary<string[], Dictionary<string, string>> pAllTables)
        {
            // Only standalone tables are enumerated, so feature classes already listed by
            // getFLayers do not appear twice. A table that throws while being read is skipped.
            IEnumDataset pEnumDataset = pWorkspace.get_Datasets(esriDatasetType.esriDTTable);
            pEnumDataset.Reset();
            IDataset pDataset = pEnumDataset.Next();
            while (pDataset != null)
            {
                try
                {
                    String[] objStr = new string[2];
                    objStr[0] = pDataset.Name; //表名
                    objStr[1] = ((IObjectClass)pDataset).AliasName;//表别名
                    pAllTables.Add(objStr, null);
                }
                catch (Exception )
                {

                }
                pDataset = pEnumDataset.Next();
            }
        }

        /// <summary> 打开工作空间 </summary>
        /// <param name="mdbFile">工作空间的素材库文件</param>
        /// <returns>工作空间</returns>
        public IWorkspace OpenWorkspace(string mdbFile)
        {
            IWorkspace pWorkspace = null;
            try
            {
                // Locked starts true so the loop runs at least once.
                Boolean Locked = true;

                // A missing path throws here and lands in the outer catch, so the method returns
                // null instead of throwing.
                if (!System.IO.File.Exists(mdbFile)) throw (new System.Exception("本地数据库文件不存在"));

                // The Access factory opens personal geodatabase (.mdb) files; the 0 passed to
                // OpenFromFile is the parent window handle.
                IWorkspaceFactory pWSFactory = new AccessWorkspaceFactoryClass();
                // A locked file is tried again; after 10 failed attempts (for example, a corrupt
                // file that can never be opened) the last error goes to the outer catch and null
                // is returned.
                int intTimes = 0;
                while (Locked)
                {
                    try
                    {
                        pWorkspace = pWSFactory.OpenFromFile(mdbFile, 0);
                        Locked = false;
                    }
                    catch
                    {
                        // Failures 1 to 9 each sleep 100 ms before retrying, and the tenth
                        // rethrows. A file that never opens therefore costs about 900 ms before
                        // null comes back.
                        if (++intTimes >= 10) throw;
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
            catch (Exception )
            {

            }

            return pWorkspace;
        }

        public ITable OpenTable(string tableName, IWorkspace pWorkspace)
        {
            ITable pTable = null;
            try
            {
                // A workspace without IFeatureWorkspace, or an unknown table name, ends in the
                // catch, so the caller receives null.
                pTable = (pWorkspace as IFeatureWorkspace).OpenTable(tableName);
            }
            catch (Exception )
            {
            }
            return pTable;
        }


        /// <summary> 复制数据表 </summary>
        /// <param name="pSourctTableName"></param>
        /// <param name="pSourceWp"></param>
        /// <param name="pTargetTableName"></param>
        /// <param name="pTargetWp"></param>
        /// <returns>全部行和字段都复制成功时为 true</returns>
        public bool CopyTable(string pSourctTableName, ESRI.ArcGIS.Geodatabase.IWorkspace pSourceWp,
            string pTargetTableName, ESRI.ArcGIS.Geodatabase.IWorkspace pTargetWp)
        {
            ITable pSourceTable = null, pTargetTable = null;
            ICursor pCursor = null;
            IRow pRow = null;
            bool bRet = false;
            try
            {
                // A table that fails to open comes back null. The Search below then throws into
                // the outer catch, and false is returned before any edit session starts.
                pSourceTable = OpenTable(pSourctTableName, pSourceWp);
                pTargetTable = OpenTable(pTargetTableName, pTargetWp);

                // A null filter reads every row. Passing false asks for a non-recycling cursor, so
                // each row returned is its own object.
                pCursor = pSourceTable.Search(null, false);
                pRow = pCursor.NextRow();
                // The session opens on the target table's workspace; any session already open
                // there is saved and closed first.
                StartEditWrokspace(pTargetTable);
                // The result becomes true only once both tables and the cursor exist; each later
                // failure can only set it back to false.
                bRet = true;

                while (pRow != null)
                {
                    try
                    {
                        // A row that cannot be created or stored sets the result to false, and the
                        // loop continues with the next source row.
                        IRow pTargetRow = pTargetTable.CreateRow();
                        // Starting at 1 skips the field at index 0, and values are copied by
                        // position, so source and target must share field order; each value is
                        // copied as it is, so null, geometry and blob values keep their type. A
                        // field that fails is left unset, the row is still stored and the copy
                        // reports false.
                        for (int j = 1; j < pRow.Fields.FieldCount; j++)
                        {
                            try
                            {
                                pTargetRow.set_Value(j, pRow.get_Value(j));
                            }
                            catch { bRet = false; }
                        }
                        pTargetRow.Store();
                    }
                    catch { bRet = false; }
                    pRow = pCursor.NextRow();
                }
                // The session is saved even when some rows or fields failed, so a false result can
                // still leave partial data in the target.
                StopEditWrokspace(pTargetTable);
            }
            catch (Exception )
            {
                bRet = false;
            }
            finally
            {
                pSourceTable = null;
                pTargetTable = null;
                // The cursor is released explicitly as a COM object; the tables are only dropped
                // as references.
                if (pCursor != null && System.Runtime.InteropServices.Marshal.IsComObject(pCursor))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(pCursor);
                pCursor = null;
                pRow = null;
            }
            return bRet;
        }

        /// <summary>
        ///  Object转换成二进制流Byte[]
        /// </summary>
        /// <param name="obj">实现了IPersistStream接口的Object对象</param>
        /// <returns></returns>
        public byte[] Obj2Byte(object obj)
        {
            try
            {
                // Null is turned into an exception so it reaches the catch and returns null, the
                // same result as an object that does not implement IPersistStream.
                if (obj == null) throw (new System.Exception("需要转换的对象没有初始化！"));

                object bytes;
                IPersistStream pPersist = (IPersistStream)obj;
                IObjectStream pObjectStream = new ObjectStreamClass();
                IMemoryBlobStreamVariant pStream = new MemoryBlobStreamClass();

                // The object stream wraps the memory blob, so Save writes the persisted object
                // into memory. The blob's contents are then exported as a byte array.
                pObjectStream.Stream = (IStream)pStream;
                pPersist.Save((IStream)pObjectStream, 0);

                pStream.ExportToVariant(out bytes);

                return (byte[])bytes;
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Byte[]转IMemoryBlobStream
        /// </summary>
        /// <param name="bt"></param>
        /// <returns></returns>
        public IMemoryBlobStream Byte2Blob(byte[] bt)
        {
            try
            {
                if (bt == null) throw (new System.Exception("二进制数组没有初始化！"));

                IMemoryBlobStreamVariant pBlob = new MemoryBlobStreamClass();
                // The bytes are loaded into a new in-memory blob, which can be set as a blob field
                // value, as UpLoadFile does.
                pBlob.ImportFromVariant(bt);
                return (IMemoryBlobStream)pBlob;
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// 下载MemoryBlobStream文件
        /// </summary>
        /// <param name="pBlob"></param>
        /// <param name="fileName"></param>
        /// <param name="isCoverage"></param>
        /// <returns></returns>
        public bool DownLoadFile(object pBlob, string fileName, bool isCoverage)
        {
            // false stays the result on every path that does not save the file.
            bool bRet = false;
            if (pBlob == null) bRet = false;    
            if (!(pBlob is IMemoryBlobStream)) bRet = false;
            try
            {
                // Input that is not a memory blob fails at this cast and ends in the catch,
                // returning false.
                IMemoryBlobStream pStream = (IMemoryBlobStream)pBlob;
                // When the file exists and isCoverage is false, the existing file is left
                // untouched and false is returned.
                if (System.IO.File.Exists(fileName))
                {
                    if (isCoverage)
                    {
                        // With overwrite on, the old file is deleted first and the blob is then
                        // saved under the same name.
                        System.IO.File.Delete(fileName);
                        pStream.SaveToFile(fileName);
                        bRet = true;
                    }
                }
                else
                {
                    pStream.SaveToFile(fileName);
                    bRet = true;
                }
            }
            catch (Exception )
            {
            }
            return bRet;
        }
        /// <summary>
        /// 上传文件到BLOB
        /// </summary>
        /// <param name="pRow"></param>
        /// <param name="index"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool UpLoadFile(IRow pRow, int index, string fileName)
        {
            bool bRet = false;
            if (pRow == null) return false;
            // Index 0 is refused, so the first field can never receive a file.
            if (index <= 0) return false;
            if (!System.IO.File.Exists(fileName)) return false;
            try
            {
                byte[] buffer = getStreamFromFile(fileName);
                // If the file read fails, the buffer is null and the field is left as it was.
                if (buffer == null) return false;
                // The file's bytes become a memory blob set as the field's value. Store is not
                // called here, so the caller must store the row for the value to persist.
                IMemoryBlobStream pBlob = Byte2Blob(buffer);
                pRow.set_Value(index, pBlob);
                bRet = true;
            }
            catch (Exception )
            {
            }
            return bRet;
        }

        /// <summary>
        /// 从文件载入流
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private byte[] getStreamFromFile(string fileName)
        {
            if (System.IO.File.Exists(fileName))
            {
                try
                {
                    // The whole file is read into one buffer sized from its length. An error while
                    // reading is shown in a message box and returns null, which UpLoadFile treats
                    // as failure.
                    System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open);
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    fs.Close();
                    return buffer;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return null;
                }
            }
            else return null;
        }
        /// <summary>
        /// 取得EventID
        /// </summary>
        /// <returns></returns>
        public static string GetEventID()
        {
            // Generate fills the UID with a new GUID. Its Value is the braced 38-character form,
            // and trimming both braces leaves the 36-character GUID; for example,
            // "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}" becomes
            // "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx".
            IUID pUID = new UIDClass();
            pUID.Generate();
            string eventID = pUID.Value.ToString();
            eventID = eventID.TrimStart('{');
            eventID = eventID.TrimEnd('}');
            return eventID;
        }
        #endregion
    }
}
