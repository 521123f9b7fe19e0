/*
 * Runs the sample end to end. It opens the workspace file named by the first argument, or
 * sample-gdb.xml in the program's base directory, and prints every dataset with its member
 * classes. It then opens the table named by the second argument (default 管线) and, when that table
 * is a feature class, adds it to a map control as a layer. Finally it shows the table's attributes
 * in a UIDataAttribute window whose Query button rebuilds the view with a condition built in
 * frmSQL. The program returns 1 when OpenWorkspace or OpenTable gives null, and 0 after the window
 * closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using LeakWater.Forms;
using LeakWater.Functions;
using LeakWater.UI;

namespace LeakWater.Example
{
    /// <summary>
    /// 示例：做调用程序的那一部分——打开工作空间并列出数据集，把要素类加到地图控件，
    /// 在窗口中用 UIDataAttribute 显示属性，“查询”按钮用 frmSQL 生成条件。
    /// 用法：LeakWater.Example.exe [工作空间文件] [要素类名]
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string strFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-gdb.xml");
            string strTable = args.Length > 1 ? args[1] : "管线";

            //打开工作空间并列出数据集
            DB pDB = DB.Singleton();
            IWorkspace pWorkspace = pDB.OpenWorkspace(strFile);
            if (pWorkspace == null)
            {
                Console.Error.WriteLine("无法打开工作空间：" + strFile);
                return 1;
            }
            // The opened workspace is stored on the shared DB instance before AllLocalTables is
            // listed from it.
            pDB.LocalWorkspace = pWorkspace;
            foreach (KeyValuePair<string[], Dictionary<string, string>> pItem in pDB.AllLocalTables)
            {
                // Each key is printed as Key[0] and Key[1] separated by a tab. An entry whose
                // value is null prints only this header line.
                Console.WriteLine(pItem.Key[0] + "\t" + pItem.Key[1]);
                if (pItem.Value == null)
                    continue;
                foreach (KeyValuePair<string, string> pClass in pItem.Value)
                    Console.WriteLine("    " + pClass.Key + "\t" + pClass.Value);
            }

            //打开要素类，加到地图控件
            ITable pTable = pDB.OpenTable(strTable, pWorkspace);
            if (pTable == null)
            {
                Console.Error.WriteLine("工作空间中没有：" + strTable);
                return 1;
            }
            // The map control is never placed on the form. It only carries the layer that
            // uiAttribute is given below.
            IMapControl2 pMapControl = new MapControlClass();
            // A plain table that is not a feature class gets no layer, but its attributes are
            // still shown in the window.
            if (pTable is IFeatureClass)
            {
                IFeatureLayer pLayer = new FeatureLayerClass();
                pLayer.FeatureClass = (IFeatureClass)pTable;
                pMapControl.AddLayer(pLayer, 0);
            }

            //属性窗口
            Application.EnableVisualStyles();
            Form frmMain = new Form();
            frmMain.Text = "属性表浏览 - " + strTable;
            frmMain.Size = new System.Drawing.Size(800, 400);
            UIDataAttribute uiAttribute = new UIDataAttribute();
            uiAttribute.Dock = DockStyle.Fill;
            Button btnQuery = new Button();
            btnQuery.Text = "查询";
            btnQuery.Dock = DockStyle.Top;
            // WinForms docks the last added control first, so the button takes the top strip and
            // the Fill control gets the rest. Adding them in the other order would let the
            // attribute view cover the button.
            frmMain.Controls.Add(uiAttribute);
            frmMain.Controls.Add(btnQuery);

            uiAttribute.pCurrentTablePro = pTable;
            uiAttribute.pMapControlPro = pMapControl;
            // InitialUIControl runs only after both the table and the map control are assigned.
            // The Query handler calls it again after changing strConditionPro.
            uiAttribute.InitialUIControl();

            btnQuery.Click += delegate
            {
                // A new dialog is created on each click and disposed when the handler ends. Any
                // result other than OK leaves the current condition and view unchanged.
                using (frmSQL frmQuery = new frmSQL(pWorkspace, pTable))
                {
                    if (frmQuery.ShowDialog(frmMain) == DialogResult.OK)
                    {
                        uiAttribute.strConditionPro = frmQuery.prostrSQL;
                        uiAttribute.InitialUIControl();
                    }
                }
            };
            // Run blocks until the form is closed, so the exit code 0 is returned only after that.
            Application.Run(frmMain);
            return 0;
        }
    }
}
