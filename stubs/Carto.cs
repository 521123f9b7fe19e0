// ArcGIS Engine 的替身（stand-in）：ESRI.ArcGIS.Carto。不是 ESRI 的库，只按 src/ 的调用写成。
// 地图不绘图：只保存图层、范围和选择集。
using System.Collections.Generic;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public enum esriViewDrawPhase { esriViewGeoSelection }

    public interface ILayer
    {
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
    }

    public class FeatureLayerClass : IFeatureLayer
    {
        public IFeatureClass FeatureClass { get; set; }
    }

    public interface IMap
    {
        int SelectionCount { get; }
        void SelectFeature(ILayer layer, IFeature feature);
        void ClearSelection();
    }

    public interface IActiveView
    {
        IEnvelope Extent { get; set; }
        IScreenDisplay ScreenDisplay { get; }
        void Refresh();
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
    }

    /// <summary> 地图与其视图：选择集是要素的列表 </summary>
    internal class Map : IMap, IActiveView, IScreenDisplay, IDisplayTransformation
    {
        private readonly List<IFeature> m_Selection = new List<IFeature>();

        public IEnvelope Extent { get; set; } = new EnvelopeClass();

        public int SelectionCount { get { return m_Selection.Count; } }

        /// <summary>
        /// The layer argument is ignored, and a feature selected twice is counted twice. ArcGIS
        /// adds the feature to that layer's selection set, where one feature counts once.
        /// </summary>
        public void SelectFeature(ILayer layer, IFeature feature)
        {
            m_Selection.Add(feature);
        }

        public void ClearSelection()
        {
            m_Selection.Clear();
        }

        // 没有绘图设备：刷新不做任何事，设备范围为空
        public void Refresh()
        {
        }

        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope)
        {
        }

        public IScreenDisplay ScreenDisplay { get { return this; } }
        public IDisplayTransformation DisplayTransformation { get { return this; } }
        public tagRECT DeviceFrame { get { return new tagRECT(); } }
        public IEnvelope VisibleBounds { get { return Extent; } }
    }
}
