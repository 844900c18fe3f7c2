/*
 * Exercises the Scene control inside an opened editor. Loading a map code sets its attributes,
 * matrix, music and background, raising MapChanged once. The reference overlay redraws when the
 * style, gradient, grid size or matrix size changes. Resizing the matrix keeps overlapping cells.
 * Offsets and rotations reach the transforms, scrolling is clamped to the map, and children and
 * the hosting window can be swapped and disposed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using QXSceneEditor.Controls;
using QXSceneEditor.Logic;
using Silverlight;
using Xunit;
using static QXSceneEditor.Tests.Editor;

namespace QXSceneEditor.Tests
{
    public class SceneTests
    {
        [Fact]
        public void MapCodeLoadsEveryAttributeOnce()
        {
            Window window = Open();
            // A fresh scene is placed in the opened window so that MapChanged is counted from zero
            // for its own load.
            Scene scene = new Scene() { LocatedWindow = window };
            int changes = 0;
            scene.MapChanged += (s, e) => changes++;
            scene.MatrixSize = 16;
            // A cell is set before loading, so the later assertion shows that the load overwrites
            // it: (9,3) ends up 1.
            scene.Matrix[9, 3] = 4;
            scene.MapCode = 0;
            Assert.Equal(("Plain", 1200.0, 720.0, true, 10.0), (scene.MapName, scene.MapWidth, scene.MapHeight, scene.CanScroll, scene.ScrollSpeed));
            Assert.Equal((16u, 40.0, 60.0, 600.0, 40.0), (scene.MatrixSize, scene.GridSize, scene.Gradient, scene.OffsetX, scene.OffsetY));
            Assert.Equal((0.0, 0.5, 0.0, 0.5, 0.0, 0.0), (scene.RotationX, scene.CenterOfRotationX, scene.RotationY, scene.CenterOfRotationY, scene.RotationZ, scene.CenterOfRotationZ));
            Assert.Equal((0, ReferenceStyles.Box, MediaElementState.Playing), (scene.Music, scene.ReferenceStyle, Sound(scene).CurrentState));
            Assert.Equal(new byte[] { 0, 0, 0, 2, 3, 4, 1 }, new[] { scene.Matrix[8, 3], scene.Matrix[8, 5], scene.Matrix[8, 7], scene.Matrix[3, 10], scene.Matrix[4, 10], scene.Matrix[5, 10], scene.Matrix[9, 3] });
            Image map = Find<Image>(scene, i => i.Width == 1200);
            Assert.Equal(("../QXSceneEditorResource/Map/0/Thumbnail.jpg", Stretch.Fill), (Source(map), map.Stretch));
            // The background shows the path with Fill until Wait lets its download finish.
            Wait(0);
            Assert.StartsWith("downloaded", Source(map));

            // Assigning the same code again raises no second MapChanged, and code 7 throws
            // InvalidOperationException.
            scene.MapCode = 0;
            Assert.Equal(1, changes);
            Assert.Throws<InvalidOperationException>(() => scene.MapCode = 7);
        }

        [Fact]
        public void ReferenceOverlayDrawsGridBoxesOrNothingAndRedraws()
        {
            Scene scene = Open().scene;
            Canvas reference = Reference(scene);
            // Box style draws one polygon per cell: 16 × 16 = 256.
            Assert.Equal(256, reference.Children.OfType<Polygon>().Count());
            // Each polygon's corners are its cell's corners (x,y), (x+1,y), (x+1,y+1) and (x,y+1),
            // converted at gradient 60 and grid size 40.
            Assert.Equal(new[] { (2, 1), (3, 1), (3, 2), (2, 2) }.Select(c => scene.GetWindowCoordinate(60, new Point(c.Item1, c.Item2), 40)), Area(scene, 2, 1).Points);

            scene.ReferenceStyle = ReferenceStyles.Grid;
            // Grid style draws 17 lines per axis for 16 cells, 34 in all; child 2 is the line at x
            // = 1 running from y 0 to y 16.
            Assert.Equal(34, reference.Children.OfType<Line>().Count());
            Line line = (Line)reference.Children[2];
            Point start = scene.GetWindowCoordinate(60, new Point(1, 0), 40), end = scene.GetWindowCoordinate(60, new Point(1, 16), 40);
            Assert.Equal((start.X, start.Y, end.X, end.Y), (line.X1, line.Y1, line.X2, line.Y2));
            // Each of the three changes redraws the overlay. With 4 cells there are 5 + 5 = 10
            // lines, and at gradient 0 with grid size 10 the x = 1 line runs from (10,0) to
            // (10,40).
            scene.Gradient = 0;
            scene.GridSize = 10;
            scene.MatrixSize = 4;
            line = (Line)reference.Children[2];
            Assert.Equal((10, 10, 0, 10, 40), (reference.Children.Count, line.X1, line.Y1, line.X2, line.Y2));

            scene.ReferenceStyle = ReferenceStyles.None;
            Assert.Empty(reference.Children);
        }

        [Fact]
        public void MatrixKeepsItsCellsWhenResized()
        {
            Scene scene = Open().scene;
            scene.Matrix[2, 3] = 4;
            // Shrinking to 4 keeps cells inside the new bounds such as (2,3). Growing to 10 fills
            // new cells with 1 and redraws 100 box polygons.
            scene.MatrixSize = 4;
            Assert.Equal((4, 4, 4), (scene.Matrix.GetLength(0), scene.Matrix.GetLength(1), scene.Matrix[2, 3]));
            scene.MatrixSize = 10;
            Assert.Equal((4, 1, 1, 100), (scene.Matrix[2, 3], scene.Matrix[8, 3], scene.Matrix[9, 9], Reference(scene).Children.Count));
        }

        [Fact]
        public void OffsetsAndRotationsTransformTheView()
        {
            Scene scene = Open().scene;
            // The scene moves by the offsets while the 1200-wide background moves the opposite
            // way, so the two translations cancel for the map image.
            scene.OffsetX = 10;
            scene.OffsetY = 20;
            TranslateTransform moved = (TranslateTransform)scene.RenderTransform, back = (TranslateTransform)Find<Image>(scene, i => i.Width == 1200).RenderTransform;
            Assert.Equal((10.0, 20.0, -10.0, -20.0), (moved.X, moved.Y, back.X, back.Y));
            // Rotation values go to the PlaneProjection of the scene's first Canvas child, the
            // overlay that holds the reference canvas.
            scene.RotationX = 1; scene.CenterOfRotationX = 2; scene.RotationY = 3; scene.CenterOfRotationY = 4; scene.RotationZ = 5; scene.CenterOfRotationZ = 6;
            PlaneProjection projection = (PlaneProjection)scene.Children.OfType<Canvas>().First().Projection;
            Assert.Equal((1.0, 2.0, 3.0, 4.0, 5.0, 6.0), (projection.RotationX, projection.CenterOfRotationX, projection.RotationY, projection.CenterOfRotationY, projection.RotationZ, projection.CenterOfRotationZ));
        }

        [Fact]
        public void ScrollingByCallStaysWithinTheMapAndCanBeTurnedOff()
        {
            Scene scene = Open().scene;
            // Scrolling by (-50,30) for 100 ms pushes left to its limit of -400, while top, pushed
            // the other way, stays at 0.
            scene.StartScroll(new Point(-50, 30));
            Wait(100);
            Assert.Equal((-400.0, 0.0), (Canvas.GetLeft(scene), Canvas.GetTop(scene)));
            scene.StartScroll(new Point(0, -50));
            Wait(20);
            Assert.Equal(-100, Canvas.GetTop(scene));
            // After StopScroll the position holds even as time passes.
            scene.StopScroll();
            Wait(100);
            Assert.Equal(-100, Canvas.GetTop(scene));

            // With CanScroll off, a pointer near the bottom-right corner moves nothing.
            scene.CanScroll = false;
            Plugin.MouseMove(790, 590);
            Wait(100);
            Assert.Equal((-400.0, -100.0), (Canvas.GetLeft(scene), Canvas.GetTop(scene)));
        }

        [Fact]
        public void ObjectsAndWindowsAreAddedMovedAndDisposed()
        {
            Window window = Open();
            Scene scene = window.scene;
            Image a = new Image(), b = new Image();
            // Remove and ToDispose both take the element out of Container.
            scene.Add(a);
            scene.Add(b);
            scene.Remove(a);
            Assert.Equal((false, true), (scene.Container.Children.Contains(a), scene.Container.Children.Contains(b)));
            scene.ToDispose(b);
            Assert.DoesNotContain(b, scene.Container.Children);

            BitmapImage picture = new BitmapImage(new Uri("x.png", UriKind.Relative));
            // MapSource is handed to the background image as the same instance.
            scene.MapSource = picture;
            Assert.Same(picture, Find<Image>(scene, i => i.Width == 1200).Source);

            Window other = new Window();
            // Setting LocatedWindow moves the scene from one window's children to the other's, and
            // Dispose detaches it from the current one.
            scene.LocatedWindow = other;
            Assert.Equal((false, true), (window.Children.Contains(scene), other.Children.Contains(scene)));
            scene.Dispose();
            Assert.DoesNotContain(scene, other.Children);
        }
    }
}
