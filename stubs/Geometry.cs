// ArcGIS Engine 的替身（stand-in）：ESRI.ArcGIS.Geometry。不是 ESRI 的库，只按 src/ 的调用写成。
// 几何以文本保存：点 "x y"，折线 "x y,x y,..."。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType { esriGeometryPoint, esriGeometryMultipoint, esriGeometryLine, esriGeometryPolyline }

    public interface IGeometry
    {
        esriGeometryType GeometryType { get; }
        bool IsEmpty { get; }
        IEnvelope Envelope { get; }
    }

    public interface IPoint : IGeometry
    {
        double X { get; }
        double Y { get; }
    }

    public interface IEnvelope
    {
        double XMin { get; set; }
        double XMax { get; set; }
        double YMin { get; set; }
        double YMax { get; set; }
        double ZMin { get; set; }
        double ZMax { get; set; }
        double MMin { get; set; }
        double MMax { get; set; }
        double Width { get; }
    }

    /// <summary> 范围：地图的范围与几何的外包矩形 </summary>
    internal class EnvelopeClass : IEnvelope
    {
        public double XMin { get; set; }
        public double XMax { get; set; }
        public double YMin { get; set; }
        public double YMax { get; set; }
        public double ZMin { get; set; }
        public double ZMax { get; set; }
        public double MMin { get; set; }
        public double MMax { get; set; }
        public double Width { get { return XMax - XMin; } }
    }

    /// <summary> 由几何文本解析出的点或折线；保存时写出它的文本 </summary>
    internal abstract class ShapeText : IGeometry, IPersistStream
    {
        private readonly string m_Text;
        protected readonly List<double[]> m_Points = new List<double[]>();

        protected ShapeText(string text)
        {
            m_Text = text ?? "";
            foreach (string point in m_Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] xy = point.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                m_Points.Add(new double[] { double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture) });
            }
        }

        internal static IGeometry Parse(string geometryType, string text)
        {
            if (geometryType == "Point")
                return new Point(text);
            return new Polyline(text);
        }

        public abstract esriGeometryType GeometryType { get; }
        public bool IsEmpty { get { return m_Points.Count == 0; } }

        /// <summary> 各点的外包矩形 </summary>
        public IEnvelope Envelope
        {
            get
            {
                IEnvelope envelope = new EnvelopeClass();
                if (IsEmpty)
                    return envelope;
                envelope.XMin = envelope.YMin = double.MaxValue;
                envelope.XMax = envelope.YMax = double.MinValue;
                foreach (double[] xy in m_Points)
                {
                    envelope.XMin = Math.Min(envelope.XMin, xy[0]);
                    envelope.XMax = Math.Max(envelope.XMax, xy[0]);
                    envelope.YMin = Math.Min(envelope.YMin, xy[1]);
                    envelope.YMax = Math.Max(envelope.YMax, xy[1]);
                }
                return envelope;
            }
        }

        public void Save(IStream pstm, int fClearDirty)
        {
            // fClearDirty is ignored, and the stream receives exactly the text the geometry was
            // parsed from, as UTF-8 bytes.
            pstm.Write(Encoding.UTF8.GetBytes(m_Text));
        }
    }

    internal class Point : ShapeText, IPoint
    {
        internal Point(string text) : base(text) { }

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPoint; } }
        /// <summary>
        /// An empty point has no entry in m_Points, so reading X or Y throws
        /// ArgumentOutOfRangeException. ArcGIS gives NaN for an empty point.
        /// </summary>
        public double X { get { return m_Points[0][0]; } }
        public double Y { get { return m_Points[0][1]; } }
    }

    internal class Polyline : ShapeText
    {
        internal Polyline(string text) : base(text) { }

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolyline; } }
    }
}
