// ArcGIS Engine 的替身（stand-in）：ESRI.ArcGIS.esriSystem。不是 ESRI 的库，只按 src/ 的调用写成。
using System;
using System.IO;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IUID
    {
        object Value { get; }
        void Generate();
    }

    public class UIDClass : IUID
    {
        private object m_Value = null;

        public object Value { get { return m_Value; } }

        /// <summary> 生成带花括号的新 GUID </summary>
        public void Generate()
        {
            m_Value = Guid.NewGuid().ToString("B").ToUpperInvariant();
        }
    }

    /// <summary> 字节流 </summary>
    public interface IStream
    {
        void Write(byte[] data);
    }

    public interface IPersistStream
    {
        void Save(IStream pstm, int fClearDirty);
    }

    public interface IObjectStream
    {
        IStream Stream { get; set; }
    }

    /// <summary> 把写入的内容转交给它的 Stream </summary>
    public class ObjectStreamClass : IObjectStream, IStream
    {
        public IStream Stream { get; set; }

        public void Write(byte[] data)
        {
            Stream.Write(data);
        }
    }

    public interface IMemoryBlobStream
    {
        void SaveToFile(string fileName);
    }

    public interface IMemoryBlobStreamVariant
    {
        void ImportFromVariant(object value);
        void ExportToVariant(out object value);
    }

    /// <summary> 内存中的字节块 </summary>
    public class MemoryBlobStreamClass : IMemoryBlobStream, IMemoryBlobStreamVariant, IStream
    {
        private byte[] m_Bytes = new byte[0];

        public void Write(byte[] data)
        {
            byte[] bytes = new byte[m_Bytes.Length + data.Length];
            m_Bytes.CopyTo(bytes, 0);
            data.CopyTo(bytes, m_Bytes.Length);
            m_Bytes = bytes;
        }

        /// <summary> 写到文件；文件已存在时覆盖它 </summary>
        public void SaveToFile(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                stream.Write(m_Bytes, 0, m_Bytes.Length);
            }
        }

        public void ImportFromVariant(object value)
        {
            m_Bytes = (byte[])value;
        }

        public void ExportToVariant(out object value)
        {
            value = m_Bytes;
        }
    }
}
