// ArcGIS Engine 的替身（stand-in）：ESRI.ArcGIS.Controls。不是 ESRI 的库，只按 src/ 与 example/ 的调用写成。
// 地图控件不是窗口控件，也不绘图。
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Controls
{
    public interface IMapControl2
    {
        IMap Map { get; }
        IActiveView ActiveView { get; }
        double MapScale { get; set; }
        int LayerCount { get; }
        ILayer get_Layer(int index);
        void AddLayer(ILayer layer, int toIndex);
        void CenterAt(IPoint centerPoint);
        void FlashShape(IGeometry shape, int nFlashes, int flashInterval, object symbol);
    }

    public class MapControlClass : IMapControl2
    {
        private readonly Map m_Map = new Map();
        private readonly List<ILayer> m_Layers = new List<ILayer>();

        public IMap Map { get { return m_Map; } }
        public IActiveView ActiveView { get { return m_Map; } }
        public double MapScale { get; set; }
        public int LayerCount { get { return m_Layers.Count; } }

        public ILayer get_Layer(int index)
        {
            return m_Layers[index];
        }

        /// <summary>
        /// The layer goes only into this control's own list and never reaches Map, unlike ArcGIS,
        /// where AddLayer adds it to the map. MapScale is likewise only stored and does not change
        /// the extent.
        /// </summary>
        public void AddLayer(ILayer layer, int toIndex)
        {
            m_Layers.Insert(toIndex, layer);
        }

        /// <summary> 移动范围的中心，大小不变 </summary>
        public void CenterAt(IPoint centerPoint)
        {
            IEnvelope extent = m_Map.Extent;
            double halfWidth = (extent.XMax - extent.XMin) / 2, halfHeight = (extent.YMax - extent.YMin) / 2;
            extent.XMin = centerPoint.X - halfWidth;
            extent.XMax = centerPoint.X + halfWidth;
            extent.YMin = centerPoint.Y - halfHeight;
            extent.YMax = centerPoint.Y + halfHeight;
        }

        // 没有绘图：闪烁不画任何东西
        public void FlashShape(IGeometry shape, int nFlashes, int flashInterval, object symbol)
        {
        }
    }
}
