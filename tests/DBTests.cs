using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using LeakWater.Functions;
using Xunit;

namespace LeakWater.Tests
{
    public class DBTests
    {
        [Fact]
        public void OpenWorkspaceAndListDatasets()
        {
            DB db = new DB();
            IWorkspace workspace = db.OpenWorkspace("sample-gdb.xml");
            Dictionary<string[], Dictionary<string, string>> tables = db.GetAllLocalTables(workspace);
            Assert.Contains(tables.Keys, k => k[0] == "漏点记录");
        }
    }
}
