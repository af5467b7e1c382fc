/*
 * Stand-in for the HelixToolkit.Wpf renderer, which is not served: only the members that the
 * program uses. HelixViewport3D shows a plain Viewport3D with a fixed camera, DefaultLights lights
 * it, and the visuals for lines, points, text and axes just hold their values.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;

[assembly: XmlnsDefinition("http://helix-toolkit.org/wpf", "HelixToolkit.Wpf")]

namespace HelixToolkit.Wpf
{
    [ContentProperty("Children")]
    public class HelixViewport3D : Border
    {
        public HelixViewport3D()
        {
            Viewport = new Viewport3D
            {
                Camera = new PerspectiveCamera(new Point3D(0, -50, 50), new Vector3D(0, 50, -50), new Vector3D(0, 0, 1), 45)
            };
            Child = Viewport;
        }

        public Viewport3D Viewport { get; private set; }

        public Visual3DCollection Children
        {
            get { return Viewport.Children; }
        }

        /// <summary>
        /// Setting this changes nothing in this stub, whereas HelixToolkit's HelixViewport3D then
        /// shows a small coordinate system in a corner of the viewport.
        /// </summary>
        public bool ShowCoordinateSystem { get; set; }
    }

    public class DefaultLights : ModelVisual3D
    {
        public DefaultLights()
        {
            var lights = new Model3DGroup();
            lights.Children.Add(new AmbientLight(Colors.DimGray));
            lights.Children.Add(new DirectionalLight(Colors.White, new Vector3D(-1, -1, -2)));
            Content = lights;
        }
    }

    public class MeshGeometryVisual3D : ModelVisual3D
    {
    }

    public class CoordinateSystemVisual3D : ModelVisual3D
    {
    }

    public class BillboardTextItem
    {
        public string Text { get; set; }
        public Point3D Position { get; set; }
        public double DepthOffset { get; set; }
        public double WorldDepthOffset { get; set; }
    }

    public class BillboardTextGroupVisual3D : ModelVisual3D
    {
        public Brush Foreground { get; set; }
        public Brush Background { get; set; }
        public IList<BillboardTextItem> Items { get; set; }
    }

    public class LinesVisual3D : ModelVisual3D
    {
        public Color Color { get; set; }
        public IList<Point3D> Points { get; set; }
    }

    public class PointsVisual3D : ModelVisual3D
    {
        public Color Color { get; set; }
        public double Size { get; set; }
        public IList<Point3D> Points { get; set; }
    }
}
