using System.IO;
using ESRI.ArcGIS.Geodatabase;
using LeakWater.Functions;

namespace LeakWater.Tests
{
    /// <summary> 示例工作空间在临时文件夹中的副本 </summary>
    static class Sample
    {
        public static string Copy()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.Copy("sample-gdb.xml", path);
            return path;
        }

        public static IWorkspace Open(out string path)
        {
            path = Copy();
            return new DB().OpenWorkspace(path);
        }

        public static ITable OpenTable(string name)
        {
            string path;
            return new DB().OpenTable(name, Open(out path));
        }
    }
}
