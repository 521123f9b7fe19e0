// ArcGIS Engine 的替身（stand-in）：ESRI.ArcGIS.Display。不是 ESRI 的库，只按 src/ 的调用写成。
// 没有绘图：符号和颜色只保存属性。
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public enum esriRasterOpCode { esriROPNotXOrPen }

    public interface IColor
    {
    }

    public interface IRgbColor : IColor
    {
        int Red { get; set; }
        int Green { get; set; }
        int Blue { get; set; }
    }

    public class RgbColorClass : IRgbColor
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
    }

    public interface ISymbol
    {
        esriRasterOpCode ROP2 { get; set; }
    }

    public interface ISimpleLineSymbol
    {
        IColor Color { get; set; }
        double Width { get; set; }
    }

    public class SimpleLineSymbolClass : ISimpleLineSymbol, ISymbol
    {
        public IColor Color { get; set; }
        public double Width { get; set; }
        public esriRasterOpCode ROP2 { get; set; }
    }

    public interface ISimpleMarkerSymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
    }

    public class SimpleMarkerSymbolClass : ISimpleMarkerSymbol, ISymbol
    {
        public IColor Color { get; set; }
        public double Size { get; set; }
        public esriRasterOpCode ROP2 { get; set; }
    }

    public interface IFillSymbol
    {
        IColor Color { get; set; }
        ISimpleLineSymbol Outline { get; set; }
    }

    public class SimpleFillSymbolClass : IFillSymbol
    {
        public IColor Color { get; set; }
        public ISimpleLineSymbol Outline { get; set; }
    }

    /// <summary>
    /// Only left and right exist here. The ArcGIS tagRECT also has top and bottom, so code that
    /// reads those fields will not compile against this stub.
    /// </summary>
    public struct tagRECT
    {
        public int left;
        public int right;
    }

    public interface IScreenDisplay
    {
        IDisplayTransformation DisplayTransformation { get; }
    }

    public interface IDisplayTransformation
    {
        tagRECT DeviceFrame { get; }
        IEnvelope VisibleBounds { get; }
    }
}
