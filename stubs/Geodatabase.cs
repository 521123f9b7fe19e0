// ArcGIS Engine 的替身（stand-in）：ESRI.ArcGIS.Geodatabase。不是 ESRI 的库，只按 src/ 的调用写成。
// 工作空间是 DataSet.WriteXml(path, XmlWriteMode.WriteSchema) 写出的文件：每个 DataTable 是一个数据集，
// 每个 DataColumn 是一个字段；查询条件交给 DataTable.Select。格式见 README。
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriDatasetType { esriDTAny, esriDTFeatureDataset, esriDTFeatureClass, esriDTTable, esriDTRasterCatalog }

    public enum esriFieldType
    {
        esriFieldTypeSmallInteger, esriFieldTypeInteger, esriFieldTypeSingle, esriFieldTypeDouble, esriFieldTypeString,
        esriFieldTypeDate, esriFieldTypeOID, esriFieldTypeGeometry, esriFieldTypeBlob
    }

    public enum esriDomainType { esriDTCodedValue }

    public interface IWorkspaceFactory
    {
        IWorkspace OpenFromFile(string fileName, int hWnd);
    }

    public interface IWorkspace
    {
        IEnumDataset get_Datasets(esriDatasetType datasetType);
    }

    public interface IFeatureWorkspace
    {
        ITable OpenTable(string name);
    }

    public interface IWorkspaceEdit
    {
        void StartEditing(bool withUndoRedo);
        void StopEditing(bool saveEdits);
        bool IsBeingEdited();
        void StartEditOperation();
        void StopEditOperation();
    }

    public interface IWorkspaceDomains
    {
        IDomain get_DomainByName(string domainName);
    }

    public interface IEnumDataset
    {
        IDataset Next();
        void Reset();
    }

    public interface IDataset
    {
        string Name { get; }
        esriDatasetType Type { get; }
        IEnumDataset Subsets { get; }
        IWorkspace Workspace { get; }
    }

    public interface IObjectClass
    {
        string AliasName { get; }
    }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
        string SubFields { get; set; }
    }

    public class QueryFilterClass : IQueryFilter
    {
        public string WhereClause { get; set; }
        public string SubFields { get; set; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
        int FindField(string name);
    }

    public interface IField
    {
        string Name { get; }
        string AliasName { get; }
        esriFieldType Type { get; }
        IDomain Domain { get; }
    }

    public interface IDomain
    {
        esriDomainType Type { get; }
    }

    public interface ICodedValueDomain
    {
        int CodeCount { get; }
        object get_Value(int index);
        string get_Name(int index);
    }

    public interface ISubtypes
    {
        bool HasSubtype { get; }
        string SubtypeFieldName { get; }
        IEnumSubtype Subtypes { get; }
        string get_SubtypeName(int subtypeCode);
    }

    public interface IEnumSubtype
    {
        /// <summary> 返回下一个子类型的名称，没有时返回 null </summary>
        string Next(out int subtypeCode);
    }

    public interface ITable
    {
        IFields Fields { get; }
        int FindField(string name);
        ICursor Search(IQueryFilter queryFilter, bool recycling);
        IRow CreateRow();
        IRow GetRow(int oid);
    }

    public interface IFeatureClass
    {
        IFeature GetFeature(int oid);
    }

    public interface ICursor
    {
        IRow NextRow();
    }

    public interface IRow
    {
        IFields Fields { get; }
        int OID { get; }
        object get_Value(int index);
        void set_Value(int index, object value);
        void Store();
        void Delete();
    }

    public interface IFeature : IRow
    {
        IGeometry Shape { get; }
    }

    /// <summary> 工作空间：一个 DataSet 及其文件 </summary>
    internal class Workspace : IWorkspace, IFeatureWorkspace, IWorkspaceEdit, IWorkspaceDomains
    {
        private readonly string m_Path;
        private readonly DataSet m_Data = new DataSet();
        private bool m_Editing = false;

        internal Workspace(string path)
        {
            m_Path = path;
            m_Data.ReadXml(path);
            m_Data.AcceptChanges();
        }

        public IEnumDataset get_Datasets(esriDatasetType datasetType)
        {
            List<IDataset> datasets = new List<IDataset>();
            List<string> featureDatasets = new List<string>();
            foreach (DataTable dataTable in m_Data.Tables)
            {
                string featureDataset = dataTable.ExtendedProperties["FeatureDataset"] as string;
                if (featureDataset == null)
                {
                    Table table = Table.Create(this, dataTable);
                    if (datasetType == esriDatasetType.esriDTAny || datasetType == table.Type)
                        datasets.Add(table);
                }
                else if (!featureDatasets.Contains(featureDataset))
                {
                    featureDatasets.Add(featureDataset);
                    if (datasetType == esriDatasetType.esriDTAny || datasetType == esriDatasetType.esriDTFeatureDataset)
                        datasets.Add(new FeatureDataset(this, featureDataset));
                }
            }
            return new EnumDataset(datasets);
        }

        /// <summary> 要素集中的要素类 </summary>
        internal List<IDataset> GetClasses(string featureDataset)
        {
            List<IDataset> classes = new List<IDataset>();
            foreach (DataTable dataTable in m_Data.Tables)
            {
                if (featureDataset == dataTable.ExtendedProperties["FeatureDataset"] as string)
                    classes.Add(Table.Create(this, dataTable));
            }
            return classes;
        }

        public ITable OpenTable(string name)
        {
            // A missing name throws ArgumentException here. ArcGIS reports the failure as a
            // COMException, so handlers written for one type will not catch the other.
            if (!m_Data.Tables.Contains(name))
                throw new ArgumentException("工作空间中没有表：" + name);
            return Table.Create(this, m_Data.Tables[name]);
        }

        /// <summary>
        /// withUndoRedo is ignored, and the only effect is the flag that IsBeingEdited returns.
        /// Nothing else checks that flag, so rows can be stored and StopEditing can write the file
        /// without an edit session.
        /// </summary>
        public void StartEditing(bool withUndoRedo)
        {
            m_Editing = true;
        }

        /// <summary> 保存时接受全部修改并写回文件，否则撤销修改 </summary>
        public void StopEditing(bool saveEdits)
        {
            if (saveEdits)
            {
                m_Data.AcceptChanges();
                m_Data.WriteXml(m_Path, XmlWriteMode.WriteSchema);
            }
            else
            {
                m_Data.RejectChanges();
            }
            m_Editing = false;
        }

        public bool IsBeingEdited()
        {
            return m_Editing;
        }

        // 编辑操作只用于撤销/重做，替身的编辑会话不分操作
        public void StartEditOperation()
        {
        }

        public void StopEditOperation()
        {
        }

        public IDomain get_DomainByName(string domainName)
        {
            string codes = m_Data.ExtendedProperties["Domain." + domainName] as string;
            return codes == null ? null : new CodedValueDomain(codes);
        }
    }


    internal class EnumDataset : IEnumDataset
    {
        private readonly List<IDataset> m_Datasets;
        private int m_Index = 0;

        internal EnumDataset(List<IDataset> datasets)
        {
            m_Datasets = datasets;
        }

        public IDataset Next()
        {
            return m_Index < m_Datasets.Count ? m_Datasets[m_Index++] : null;
        }

        public void Reset()
        {
            m_Index = 0;
        }
    }

    /// <summary> 要素集：ExtendedProperties 中 FeatureDataset 相同的表 </summary>
    internal class FeatureDataset : IDataset
    {
        private readonly Workspace m_Workspace;
        private readonly string m_Name;

        internal FeatureDataset(Workspace workspace, string name)
        {
            m_Workspace = workspace;
            m_Name = name;
        }

        public string Name { get { return m_Name; } }
        public esriDatasetType Type { get { return esriDatasetType.esriDTFeatureDataset; } }
        public IEnumDataset Subsets { get { return new EnumDataset(m_Workspace.GetClasses(m_Name)); } }
        public IWorkspace Workspace { get { return m_Workspace; } }
    }

    /// <summary> 表：一个 DataTable；自增列是 OID 字段 </summary>
    internal class Table : ITable, IDataset, IObjectClass, ISubtypes
    {
        private readonly Workspace m_Workspace;
        private readonly Fields m_Fields;
        internal readonly DataTable Data;
        internal readonly DataColumn OIDColumn;

        protected Table(Workspace workspace, DataTable dataTable)
        {
            m_Workspace = workspace;
            Data = dataTable;
            m_Fields = new Fields(workspace, dataTable);
            foreach (DataColumn column in dataTable.Columns)
            {
                if (column.AutoIncrement)
                    OIDColumn = column;
            }
        }

        /// <summary> 有几何列的表是要素类 </summary>
        internal static Table Create(Workspace workspace, DataTable dataTable)
        {
            foreach (DataColumn column in dataTable.Columns)
            {
                if (column.ExtendedProperties.Contains("Geometry"))
                    return new FeatureClass(workspace, dataTable, column);
            }
            return new Table(workspace, dataTable);
        }

        public string Name { get { return Data.TableName; } }

        public virtual esriDatasetType Type
        {
            get
            {
                return "true" == Data.ExtendedProperties["RasterCatalog"] as string
                    ? esriDatasetType.esriDTRasterCatalog : esriDatasetType.esriDTTable;
            }
        }

        public IEnumDataset Subsets { get { return new EnumDataset(new List<IDataset>()); } }
        public IWorkspace Workspace { get { return m_Workspace; } }

        public string AliasName
        {
            get { return Data.ExtendedProperties["AliasName"] as string ?? Data.TableName; }
        }

        public IFields Fields { get { return m_Fields; } }

        public int FindField(string name)
        {
            return m_Fields.FindField(name);
        }

        /// <summary> 条件交给 DataTable.Select；条件不合法时抛出异常。SubFields 不影响结果 </summary>
        public ICursor Search(IQueryFilter queryFilter, bool recycling)
        {
            // The recycling argument is ignored, and every NextRow builds a new row object over
            // its DataRow. In ArcGIS a recycling cursor reuses one row object, so rows kept from
            // earlier NextRow calls change there but stay separate here.
            DataRow[] dataRows = Data.Select(queryFilter == null ? null : queryFilter.WhereClause);
            return new Cursor(this, dataRows);
        }

        public IRow CreateRow()
        {
            DataRow dataRow = Data.NewRow();
            Data.Rows.Add(dataRow);
            return MakeRow(dataRow);
        }

        public IRow GetRow(int oid)
        {
            // The search is a linear scan over all rows that skips rows marked Deleted. A missing
            // OID throws ArgumentException, where ArcGIS raises a COMException.
            foreach (DataRow dataRow in Data.Rows)
            {
                if (dataRow.RowState != DataRowState.Deleted && Convert.ToInt32(dataRow[OIDColumn]) == oid)
                    return MakeRow(dataRow);
            }
            throw new ArgumentException("表 " + Name + " 中没有 OID 为 " + oid + " 的行");
        }

        internal virtual IRow MakeRow(DataRow dataRow)
        {
            return new Row(this, dataRow);
        }

        public bool HasSubtype { get { return SubtypeFieldName != null; } }

        public string SubtypeFieldName
        {
            get { return Data.ExtendedProperties["SubtypeField"] as string; }
        }

        public IEnumSubtype Subtypes
        {
            get { return new EnumSubtype(SubtypeCodes); }
        }

        private List<KeyValuePair<int, string>> SubtypeCodes
        {
            get { return CodedValueDomain.Parse(Data.ExtendedProperties["Subtypes"] as string ?? ""); }
        }

        public string get_SubtypeName(int subtypeCode)
        {
            foreach (KeyValuePair<int, string> subtype in SubtypeCodes)
            {
                if (subtype.Key == subtypeCode)
                    return subtype.Value;
            }
            throw new ArgumentException("没有编码为 " + subtypeCode + " 的子类型");
        }
    }

    /// <summary> 要素类：ExtendedProperty Geometry 为 "Point" 或 "Polyline" 的列是几何字段 </summary>
    internal class FeatureClass : Table, IFeatureClass
    {
        internal readonly DataColumn ShapeColumn;

        internal FeatureClass(Workspace workspace, DataTable dataTable, DataColumn shapeColumn)
            : base(workspace, dataTable)
        {
            ShapeColumn = shapeColumn;
        }

        public override esriDatasetType Type { get { return esriDatasetType.esriDTFeatureClass; } }

        public IFeature GetFeature(int oid)
        {
            return (IFeature)GetRow(oid);
        }

        internal override IRow MakeRow(DataRow dataRow)
        {
            return new Feature(this, dataRow);
        }
    }

    internal class Cursor : ICursor
    {
        private readonly Table m_Table;
        private readonly DataRow[] m_Rows;
        private int m_Index = 0;

        internal Cursor(Table table, DataRow[] dataRows)
        {
            m_Table = table;
            m_Rows = dataRows;
        }

        public IRow NextRow()
        {
            return m_Index < m_Rows.Length ? m_Table.MakeRow(m_Rows[m_Index++]) : null;
        }
    }

    /// <summary> 行：set_Value 的值在 Store 时才提交；Blob 字段读出为 MemoryBlobStreamClass </summary>
    internal class Row : IRow
    {
        private readonly Table m_Table;
        protected readonly DataRow m_Row;

        internal Row(Table table, DataRow dataRow)
        {
            m_Table = table;
            m_Row = dataRow;
        }

        public IFields Fields { get { return m_Table.Fields; } }
        public int OID { get { return Convert.ToInt32(m_Row[m_Table.OIDColumn]); } }

        public object get_Value(int index)
        {
            object value = m_Row[index];
            if (value is byte[])
            {
                MemoryBlobStreamClass blob = new MemoryBlobStreamClass();
                blob.ImportFromVariant(value);
                return blob;
            }
            return value;
        }

        public void set_Value(int index, object value)
        {
            if (value is IMemoryBlobStreamVariant)
                ((IMemoryBlobStreamVariant)value).ExportToVariant(out value);
            m_Row.BeginEdit();
            m_Row[index] = value ?? DBNull.Value;
        }

        public void Store()
        {
            m_Row.EndEdit();
        }

        public void Delete()
        {
            m_Row.Delete();
        }
    }

    internal class Feature : Row, IFeature
    {
        private readonly FeatureClass m_Class;

        internal Feature(FeatureClass featureClass, DataRow dataRow)
            : base(featureClass, dataRow)
        {
            m_Class = featureClass;
        }

        public IGeometry Shape
        {
            get
            {
                return ShapeText.Parse(m_Class.ShapeColumn.ExtendedProperties["Geometry"] as string,
                    m_Row[m_Class.ShapeColumn] as string);
            }
        }
    }

    internal class Fields : IFields
    {
        private readonly List<IField> m_Fields = new List<IField>();

        internal Fields(Workspace workspace, DataTable dataTable)
        {
            foreach (DataColumn column in dataTable.Columns)
                m_Fields.Add(new Field(workspace, column));
        }

        public int FieldCount { get { return m_Fields.Count; } }

        public IField get_Field(int index)
        {
            return m_Fields[index];
        }

        /// <summary> 按名称查找字段（不分大小写），没有时返回 -1 </summary>
        public int FindField(string name)
        {
            return m_Fields.FindIndex(field => string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary> 字段：ColumnName 是名称，Caption 是别名 </summary>
    internal class Field : IField
    {
        private static readonly Dictionary<Type, esriFieldType> s_Types = new Dictionary<Type, esriFieldType>
        {
            { typeof(int), esriFieldType.esriFieldTypeInteger },
            { typeof(short), esriFieldType.esriFieldTypeSmallInteger },
            { typeof(float), esriFieldType.esriFieldTypeSingle },
            { typeof(double), esriFieldType.esriFieldTypeDouble },
            { typeof(string), esriFieldType.esriFieldTypeString },
            { typeof(DateTime), esriFieldType.esriFieldTypeDate },
            { typeof(byte[]), esriFieldType.esriFieldTypeBlob }
        };

        private readonly Workspace m_Workspace;
        private readonly DataColumn m_Column;

        internal Field(Workspace workspace, DataColumn column)
        {
            m_Workspace = workspace;
            m_Column = column;
        }

        public string Name { get { return m_Column.ColumnName; } }
        public string AliasName { get { return m_Column.Caption; } }

        public esriFieldType Type
        {
            get
            {
                if (m_Column.AutoIncrement)
                    return esriFieldType.esriFieldTypeOID;
                if (m_Column.ExtendedProperties.Contains("Geometry"))
                    return esriFieldType.esriFieldTypeGeometry;
                // A column whose DataType is not listed in s_Types, for example long or bool,
                // makes this lookup throw KeyNotFoundException. An ArcGIS field always reports a
                // type.
                return s_Types[m_Column.DataType];
            }
        }

        public IDomain Domain
        {
            get
            {
                string domainName = m_Column.ExtendedProperties["Domain"] as string;
                return domainName == null ? null : m_Workspace.get_DomainByName(domainName);
            }
        }
    }

    /// <summary> 编码值域：整数编码与名称 </summary>
    internal class CodedValueDomain : IDomain, ICodedValueDomain
    {
        private readonly List<KeyValuePair<int, string>> m_Codes;

        internal CodedValueDomain(string codes)
        {
            m_Codes = Parse(codes);
        }

        /// <summary> 解析 "1=铸铁;2=球墨铸铁" 形式的编码表 </summary>
        internal static List<KeyValuePair<int, string>> Parse(string codes)
        {
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            // Every code must be an integer, because int.Parse throws on any other text. ArcGIS
            // coded value domains can also hold text codes. An item without "=" throws at pair[1].
            // For example, "1=铸铁;;2=球墨铸铁" yields two entries, because empty items are removed.
            foreach (string item in codes.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = item.Split(new char[] { '=' }, 2);
                list.Add(new KeyValuePair<int, string>(int.Parse(pair[0], CultureInfo.InvariantCulture), pair[1]));
            }
            return list;
        }

        public esriDomainType Type { get { return esriDomainType.esriDTCodedValue; } }
        public int CodeCount { get { return m_Codes.Count; } }

        public object get_Value(int index)
        {
            return m_Codes[index].Key;
        }

        public string get_Name(int index)
        {
            return m_Codes[index].Value;
        }
    }

    internal class EnumSubtype : IEnumSubtype
    {
        private readonly List<KeyValuePair<int, string>> m_Subtypes;
        private int m_Index = 0;

        internal EnumSubtype(List<KeyValuePair<int, string>> subtypes)
        {
            m_Subtypes = subtypes;
        }

        public string Next(out int subtypeCode)
        {
            if (m_Index >= m_Subtypes.Count)
            {
                subtypeCode = -1;
                return null;
            }
            subtypeCode = m_Subtypes[m_Index].Key;
            return m_Subtypes[m_Index++].Value;
        }
    }
}
