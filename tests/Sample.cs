/*
 * Shared test fixtures. Sample copies sample-gdb.xml from the working folder to a randomly named
 * temp file, so each test edits its own copy, and opens it through DB. Ui finds controls by name,
 * calls non-public event methods by reflection to imitate user input, and reads private fields.
 * The assembly attribute runs all tests one at a time.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using LeakWater.Functions;
using Xunit;

// Windows 窗体的测试不并行运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LeakWater.Tests
{
    /// <summary> 示例工作空间在临时文件夹中的副本 </summary>
    static class Sample
    {
        public static string Copy()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // The relative path depends on the current directory. The copy does not overwrite, and
            // the random name keeps copies apart.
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

    /// <summary> 按名称找控件或私有字段；调用控件自己的受保护事件方法（OnDoubleClick、OnMouseDown 等） </summary>
    static class Ui
    {
        public static T Find<T>(Control root, string name) where T : Control
        {
            // The search includes all nested controls; index 0 takes the first match and throws
            // when there is none.
            return (T)root.Controls.Find(name, true)[0];
        }

        public static void Raise(object target, string method, EventArgs e)
        {
            // The lookup needs the exact runtime type of e as the parameter type; if no method
            // matches, Invoke is called on null.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(target, new object[] { e });
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }
}
