// ArcGIS Engine 的替身（stand-in）：ESRI.ArcGIS.DataSourcesGDB。不是 ESRI 的库，只按 src/ 的调用写成。
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.DataSourcesGDB
{
    /// <summary> 个人地理数据库工厂：打开 DataSet XML 写成的工作空间文件 </summary>
    public class AccessWorkspaceFactoryClass : IWorkspaceFactory
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            return new Workspace(fileName);
        }
    }
}
