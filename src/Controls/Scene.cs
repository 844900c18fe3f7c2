/*
 * Shows one editable map. Setting MapCode reads that map's record from Scene.xml, sizes the
 * background image, applies offset and 3D rotation, rebuilds the square terrain matrix and then
 * raises MapChanged. A reference overlay under the placed elements is redrawn whenever MatrixSize,
 * GridSize, Gradient or ReferenceStyle changes, either as grid lines or as one clickable polygon
 * per cell. Pressing and dragging over cells writes the window's current action value into the
 * matrix. With CanScroll on, mouse moves near the window edges pick a scroll vector that the Heart
 * timer applies each tick, clamped to the map. LocatedWindow must be assigned before CanScroll or
 * MapCode, since both use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Xml.Linq;
using QXSceneEditor.Logic;
namespace QXSceneEditor.Controls
{
    public sealed class Scene : DynamicObject
    {
        /// <summary>
        /// Background image at its natural pixel size. OffsetTransform gives it the opposite
        /// translation to the scene's, so it stays in place while the overlay and placed elements
        /// shift.
        /// </summary>
        private Image map = new Image() { Stretch = Stretch.None };
        /// <summary>
        /// Starts at -1 so that the first MapCode assignment of any other code differs from it and
        /// triggers a load.
        /// </summary>
        private int _MapCode = -1;
        private Window _LocatedWindow;
        private int _Music;
        private bool _CanScroll;
        private uint _MatrixSize;
        private double _Gradient;
        private double _GridSize;
        private ReferenceStyles _ReferenceStyle;
        private double _OffsetX;
        private double _OffsetY;
        private double _RotationX;
        private double _CenterOfRotationX;
        private double _RotationY;
        private double _CenterOfRotationY;
        private double _RotationZ;
        private double _CenterOfRotationZ;
        /// <summary>
        /// Per-tick change of the scene's left and top, written by StartScroll and applied by
        /// MapScroll.
        /// </summary>
        private Point _scrollValue;
        private double _ScrollSpeed;
        private string _MapName;
        /// <summary>
        /// Square terrain grid indexed [x, y], with one byte code per cell. The Terrain attribute,
        /// the Box polygons and DrawTerrain all use that index order.
        /// </summary>
        private byte[,] _Matrix;
        /// <summary>
        /// Holds the reference overlay and Container. The PlaneProjection is set on this canvas, so
        /// both rotate together while the background image does not.
        /// </summary>
        private Canvas coordinates = new Canvas();
        private Canvas reference = new Canvas();
        private bool isMouseCaptured = false;
        /// <summary>
        /// Added after reference in the constructor, so elements placed through Add draw above the
        /// grid or cells.
        /// </summary>
        internal Canvas Container = new Canvas();

        public Scene()
        {
            // Child order sets drawing order: background first, then the overlay, then Container
            // on top.
            Children.Add(map);
            Children.Add(coordinates);
            coordinates.Children.Add(reference);
            coordinates.Children.Add(Container);
            // A release anywhere on the scene, on a cell or not, ends the painting drag.
            MouseLeftButtonUp += (s, e) => isMouseCaptured = false;
        }
        public Window LocatedWindow
        {
            get
            {
                return _LocatedWindow;
            }
            // Detaches the scene from its previous window before adding it to the new one, so
            // reassigning does not leave it in both.
            set
            {
                if (_LocatedWindow != null)
                {
                    _LocatedWindow.Remove(this);
                }
                (_LocatedWindow = value).Add(this);
            }
        }
        public int Music
        {
            get
            {
                return _Music;
            }
            // Stores the number and passes its file path to MakeSound; for example, 3 gives
            // "Music/3.mp3".
            set
            {
                MakeSound(string.Format("Music/{0}.mp3", _Music = value), true);
            }
        }
        public double ScrollSpeed
        {
            get
            {
                return _ScrollSpeed;
            }
            set
            {
                _ScrollSpeed = value;
            }
        }
        /// <summary>
        /// Only stores the vector and starts the timer if it is idle, so the repeated calls made on
        /// each mouse move just retarget a scroll that is already running.
        /// </summary>
        public void StartScroll(Point value)
        {
            _scrollValue = value;
            if (!Heart.IsEnabled)
            {
                Heart.Start();
            }
        }
        /// <summary>
        /// Stops the timer. _scrollValue keeps its last value until the next StartScroll.
        /// </summary>
        public void StopScroll()
        {
            if (Heart.IsEnabled)
            {
                Heart.Stop();
            }
        }
        public double OffsetX
        {
            get
            {
                return _OffsetX;
            }
            set
            {
                _OffsetX = value;
                OffsetTransform();
            }
        }
        public double OffsetY
        {
            get
            {
                return _OffsetY;
            }
            set
            {
                _OffsetY = value;
                OffsetTransform();
            }
        }
        /// <summary>
        /// Moves the whole scene by the offset and the background by its negative, so only the
        /// overlay and placed elements appear shifted. For example, OffsetX 30 puts the scene at
        /// +30 and the map at -30, a net 0 for the map.
        /// </summary>
        private void OffsetTransform()
        {
            RenderTransform = new TranslateTransform()
            {
                X = OffsetX,
                Y = OffsetY
            };
            map.RenderTransform = new TranslateTransform()
            {
                X = -OffsetX,
                Y = -OffsetY
            };
        }
        public double RotationX
        {
            get
            {
                return _RotationX;
            }
            set
            {
                _RotationX = value;
                CoordinatesRotationTransform();
            }
        }
        public double CenterOfRotationX
        {
            get
            {
                return _CenterOfRotationX;
            }
            set
            {
                _CenterOfRotationX = value;
                CoordinatesRotationTransform();
            }
        }
        public double RotationY
        {
            get
            {
                return _RotationY;
            }
            set
            {
                _RotationY = value;
                CoordinatesRotationTransform();
            }
        }
        public double CenterOfRotationY
        {
            get
            {
                return _CenterOfRotationY;
            }
            set
            {
                _CenterOfRotationY = value;
                CoordinatesRotationTransform();
            }
        }
        public double RotationZ
        {
            get
            {
                return _RotationZ;
            }
            set
            {
                _RotationZ = value;
                CoordinatesRotationTransform();
            }
        }
        public double CenterOfRotationZ
        {
            get
            {
                return _CenterOfRotationZ;
            }
            set
            {
                _CenterOfRotationZ = value;
                CoordinatesRotationTransform();
            }
        }
        /// <summary>
        /// Each call builds a new PlaneProjection from all six values, so changing any single
        /// rotation property reapplies the others as they stand.
        /// </summary>
        private void CoordinatesRotationTransform()
        {
            coordinates.Projection = new PlaneProjection()
            {
                CenterOfRotationX = CenterOfRotationX,
                CenterOfRotationY = CenterOfRotationY,
                CenterOfRotationZ = CenterOfRotationZ,
                RotationX = RotationX,
                RotationY = RotationY,
                RotationZ = RotationZ
            };
        }
        /// <summary>
        /// Hands the scene to its window's ToDispose, so LocatedWindow must be set.
        /// </summary>
        public void Dispose()
        {
            LocatedWindow.ToDispose(this);
        }
        public delegate void MapChangedEventHandler(Scene scene, EventArgs e);
        public event MapChangedEventHandler MapChanged;
        public int MapCode
        {
            get
            {
                return _MapCode;
            }
            // Assigning the current code does nothing. Otherwise the code is stored first, then
            // the matching record is read. Single throws when no Scene element, or more than one,
            // has that Code, and a missing attribute makes its cast throw, which stops the load
            // partway.
            set
            {
                if (_MapCode != value)
                {
                    _MapCode = value;
                    // DescendantsAndSelf also matches the root element when the loaded root is
                    // itself a Scene.
                    XElement xDocument = LoadXML("Scene.xml");
                    XElement xScene = xDocument.DescendantsAndSelf("Scene").Single(X => X.Attribute("Code").Value == value.ToString());
                    XElement xMap = xScene.Element("Map");
                    MapName = xMap.Attribute("Name").Value;
                    MapWidth = (double)xMap.Attribute("Width");
                    MapHeight = (double)xMap.Attribute("Height");
                    // Its setter also rewires the window mouse handler and the timer tick for this
                    // map.
                    CanScroll = (bool)xMap.Attribute("CanScroll");
                    ScrollSpeed = (double)xMap.Attribute("ScrollSpeed");
                    // MatrixSize is set before the Terrain list is read, so the matrix already
                    // exists at its new size when cells are written; from size zero it is built
                    // afresh, so no cell of an earlier map is kept.
                    _MatrixSize = 0;
                    MatrixSize = (uint)xMap.Attribute("MatrixSize");
                    // The attribute is parsed as an unsigned whole number and widened to double,
                    // so a fractional GridSize in the file makes this cast throw.
                    GridSize = (uint)xMap.Attribute("GridSize");
                    // Like MatrixSize and GridSize, this setter redraws the overlay with the
                    // previous map's ReferenceStyle. The redraw that counts comes at
                    // ReferenceStyle below, after the terrain is filled in.
                    Gradient = (double)xMap.Attribute("Gradient");
                    OffsetX = (double)xMap.Attribute("OffsetX");
                    OffsetY = (double)xMap.Attribute("OffsetY");
                    RotationX = (double)xMap.Attribute("RotationX");
                    CenterOfRotationX = (double)xMap.Attribute("CenterOfRotationX");
                    RotationY = (double)xMap.Attribute("RotationY");
                    CenterOfRotationY = (double)xMap.Attribute("CenterOfRotationY");
                    RotationZ = (double)xMap.Attribute("RotationZ");
                    CenterOfRotationZ = (double)xMap.Attribute("CenterOfRotationZ");
                    Music = (int)xMap.Attribute("Music");
                    // Entries look like "x_y_code", so "2_5_3" sets Matrix[2, 5] to 3. Empty
                    // entries, such as one after a trailing comma, are skipped. Each part goes
                    // through Convert.ToByte, so values above 255 throw, and a coordinate at or
                    // past MatrixSize throws on the array write.
                    string[] codes = xMap.Attribute("Terrain").Value.Split(',');
                    for (int i = 0; i < codes.Count(); i++)
                    {
                        if (codes[i] != "")
                        {
                            string[] code = codes[i].Split('_');
                            Matrix[Convert.ToByte(code[0]), Convert.ToByte(code[1])] = Convert.ToByte(code[2]);
                        }
                    }
                    // Set after the terrain is written, so the Box polygons built here take their
                    // fill from the loaded cells.
                    ReferenceStyle = (ReferenceStyles)(int)xMap.Attribute("ReferenceStyle");
                    // Paths use the map code; for example, code 7 gives "Map/7/Background.jpg" and
                    // "Map/7/Thumbnail.jpg".
                    SetImage(map, string.Format("Map/{0}/Background.jpg", MapCode), string.Format("Map/{0}/Thumbnail.jpg", MapCode));
                    // Raised only once every property and cell of the new map is in place.
                    if (MapChanged != null)
                    {
                        MapChanged(this, new EventArgs());
                    }
                }
            }
        }
        public ImageSource MapSource
        {
            set
            {
                map.Source = value;
            }
        }
        public string MapName
        {
            get
            {
                return _MapName;
            }
            set
            {
                _MapName = value;
            }
        }
        /// <summary>
        /// Stored on the background image itself. MapScroll uses it as the scrollable extent.
        /// </summary>
        public double MapWidth
        {
            get
            {
                return map.Width;
            }
            set
            {
                map.Width = value;
            }
        }
        public double MapHeight
        {
            get
            {
                return map.Height;
            }
            set
            {
                map.Height = value;
            }
        }
        public bool CanScroll
        {
            get
            {
                return _CanScroll;
            }
            // Both handlers are removed first, so assigning true again does not subscribe them
            // twice. Turning scrolling off unhooks MapScroll but leaves the Heart timer as it is,
            // so later ticks no longer move this scene.
            set
            {
                LocatedWindow.MouseMove -= Scene_MouseMove;
                Heart.Tick -= MapScroll;
                if (_CanScroll = value)
                {
                    // A 10 ms interval, so each scroll step of ScrollSpeed is applied up to a
                    // hundred times a second.
                    Heart.Interval = TimeSpan.FromMilliseconds(10);
                    LocatedWindow.MouseMove += Scene_MouseMove;
                    Heart.Tick += MapScroll;
                }
            }
        }
        /// <summary>
        /// Splits the window into fifths on each axis. The outer fifth on any side scrolls toward
        /// that side, and the middle stops scrolling. For example, in a 1000-wide window, X below
        /// 200 is the left band and X above 800 the right band. A positive X or Y moves the scene
        /// right or down, revealing the map's left or top.
        /// </summary>
        private void Scene_MouseMove(object sender, MouseEventArgs e)
        {
            Point location = e.GetPosition(LocatedWindow);
            // Each axis of a diagonal step gets ScrollSpeed·√2/2 so that the step's length still
            // equals ScrollSpeed. For example, 10 gives about 7.07 per axis, and √(7.07² + 7.07²)
            // ≈ 10.
            double opposite = ScrollSpeed * Math.Sqrt(2) / 2;
            if (location.X < LocatedWindow.ActualWidth / 5)
            {
                if (location.Y < LocatedWindow.ActualHeight / 5)
                {
                    StartScroll(new Point(opposite, opposite));
                }
                else if (location.Y > LocatedWindow.ActualHeight * 4 / 5)
                {
                    StartScroll(new Point(opposite, -opposite));
                }
                else
                {
                    StartScroll(new Point(ScrollSpeed, 0));
                }
            }
            else if (location.X > LocatedWindow.ActualWidth * 4 / 5)
            {
                if (location.Y < LocatedWindow.ActualHeight / 5)
                {
                    StartScroll(new Point(-opposite, opposite));
                }
                else if (location.Y > LocatedWindow.ActualHeight * 4 / 5)
                {
                    StartScroll(new Point(-opposite, -opposite));
                }
                else
                {
                    StartScroll(new Point(-ScrollSpeed, 0));
                }
            }
            else
            {
                if (location.Y < LocatedWindow.ActualHeight / 5)
                {
                    StartScroll(new Point(0, ScrollSpeed));
                }
                else if (location.Y > LocatedWindow.ActualHeight * 4 / 5)
                {
                    StartScroll(new Point(0, -ScrollSpeed));
                }
                else
                {
                    StopScroll();
                }
            }
        }
        /// <summary>
        /// Moves the scene by the vector and clamps its left between LocatedWindow.Width − MapWidth
        /// and 0. For example, with a window of 800 and a map of 2000, left stays within [-1200,
        /// 0], and -1195 with a step of -10 snaps to -1200 instead of -1205.
        /// </summary>
        private void MapScroll(object sender, EventArgs e)
        {
            if (_scrollValue.X != 0)
            {
                if (GetLeft(this) + _scrollValue.X > 0)
                {
                    SetLeft(this, 0);
                }
                else if (GetLeft(this) + _scrollValue.X < LocatedWindow.Width - MapWidth)
                {
                    SetLeft(this, LocatedWindow.Width - MapWidth);
                }
                else
                {
                    SetLeft(this, GetLeft(this) + _scrollValue.X);
                }
            }
            // Top is clamped the same way, against LocatedWindow.Height and MapHeight.
            if (_scrollValue.Y != 0)
            {
                if (GetTop(this) + _scrollValue.Y > 0)
                {
                    SetTop(this, 0);
                }
                else if (GetTop(this) + _scrollValue.Y < LocatedWindow.Height - MapHeight)
                {
                    SetTop(this, LocatedWindow.Height - MapHeight);
                }
                else
                {
                    SetTop(this, GetTop(this) + _scrollValue.Y);
                }
            }
        }
        /// <summary>
        /// Assigning directly neither updates MatrixSize nor redraws the overlay.
        /// </summary>
        public byte[,] Matrix
        {
            get
            {
                return _Matrix;
            }
            set
            {
                _Matrix = value;
            }
        }
        public uint MatrixSize
        {
            get
            {
                return _MatrixSize;
            }
            set
            {
                // From a size of zero a new matrix is built: every cell starts at terrain 1.
                if (_MatrixSize == 0)
                {
                    Matrix = new byte[value, value];
                    for (int iy = 0; iy < value; iy++)
                    {
                        for (int ix = 0; ix < value; ix++)
                        {
                            Matrix[ix, iy] = 1;
                        }
                    }
                }
                else
                {
                    // Keeps the old cells. Cells within both sizes are copied, and any new cell,
                    // whose old index throws out of range, is caught and set to 1. For example,
                    // growing from 3 to 5 keeps the 3×3 block and fills the rest with 1, while
                    // shrinking drops cells beyond the new size.
                    byte[,] matrix = Matrix.Clone() as byte[,];
                    Matrix = new byte[value, value];
                    for (int iy = 0; iy < value; iy++)
                    {
                        for (int ix = 0; ix < value; ix++)
                        {
                            try
                            {
                                Matrix[ix, iy] = matrix[ix, iy];
                            }
                            catch
                            {
                                Matrix[ix, iy] = 1;
                            }
                        }
                    }
                }
                // Updated before the redraw, so ChangeReferenceStyle already draws at the new
                // size.
                _MatrixSize = value;
                ChangeReferenceStyle(ReferenceStyle);
            }
        }
        public double Gradient
        {
            get
            {
                return _Gradient;
            }
            set
            {
                _Gradient = value;
                ChangeReferenceStyle(ReferenceStyle);
            }
        }
        public double GridSize
        {
            get
            {
                return _GridSize;
            }
            set
            {
                _GridSize = value;
                ChangeReferenceStyle(ReferenceStyle);
            }
        }
        public ReferenceStyles ReferenceStyle
        {
            get
            {
                return _ReferenceStyle;
            }
            set
            {
                ChangeReferenceStyle(_ReferenceStyle = value);
            }
        }
        /// <summary>
        /// Clears the overlay and rebuilds it from scratch for the given style. GetWindowCoordinate
        /// turns grid points into overlay positions using Gradient and GridSize.
        /// </summary>
        private void ChangeReferenceStyle(ReferenceStyles referenceStyle)
        {
            if (reference != null)
            {
                reference.Children.Clear();
                switch (referenceStyle)
                {
                case ReferenceStyles.None:
                    break;
                case ReferenceStyles.Grid:
                    // Draws MatrixSize + 1 lines along each axis, outer borders included; size 4
                    // gives 5 + 5 = 10 lines.
                    for (int i = 0; i <= MatrixSize; i++)
                    {
                        Point leftTopX = GetWindowCoordinate(Gradient, new Point(i, 0), GridSize);
                        Point rightDownX = GetWindowCoordinate(Gradient, new Point(i, MatrixSize), GridSize);
                        reference.Children.Add(new Line()
                        {
                            X1 = leftTopX.X,
                            Y1 = leftTopX.Y,
                            X2 = rightDownX.X,
                            Y2 = rightDownX.Y,
                            Opacity = 0.7,
                            Stroke = new SolidColorBrush(Colors.Black),
                            StrokeThickness = 1
                        });
                        Point leftTopY = GetWindowCoordinate(Gradient, new Point(0, i), GridSize);
                        Point rightDownY = GetWindowCoordinate(Gradient, new Point(MatrixSize, i), GridSize);
                        reference.Children.Add(new Line()
                        {
                            X1 = leftTopY.X,
                            Y1 = leftTopY.Y,
                            X2 = rightDownY.X,
                            Y2 = rightDownY.Y,
                            Opacity = 0.7,
                            Stroke = new SolidColorBrush(Colors.Black),
                            StrokeThickness = 1
                        });
                    }
                    break;
                case ReferenceStyles.Box:
                    // One polygon per cell, with its corners at the four grid points around cell
                    // (j, i).
                    for (int i = 0; i < MatrixSize; i++)
                    {
                        for (int j = 0; j < MatrixSize; j++)
                        {
                            PointCollection vertexes = new PointCollection();
                            vertexes.Add(GetWindowCoordinate(Gradient, new Point(j, i), GridSize));
                            vertexes.Add(GetWindowCoordinate(Gradient, new Point(j + 1, i), GridSize));
                            vertexes.Add(GetWindowCoordinate(Gradient, new Point(j + 1, i + 1), GridSize));
                            vertexes.Add(GetWindowCoordinate(Gradient, new Point(j, i + 1), GridSize));
                            // Name holds the cell as "x_y", for example "3_1" for j 3 and i 1, and
                            // the mouse handlers parse it back to index Matrix. Convert.ToByte
                            // throws once an index passes 255, so Box needs a MatrixSize of 256 or
                            // less.
                            Polygon physicalArea = new Polygon()
                            {
                                Name = string.Format("{0}_{1}", j, i), 
                                Points = vertexes, 
                                Fill = GetTerrainColor(Matrix[Convert.ToByte(j), Convert.ToByte(i)]), 
                                Opacity = 0.4, 
                                Stroke = new SolidColorBrush(Colors.Black), 
                                StrokeThickness = 1
                            };
                            // Hovering shows code 100, which is white. Leaving restores the color
                            // of the matrix value, which by then includes anything painted.
                            physicalArea.MouseEnter += delegate(object s, MouseEventArgs e)
                                                           {
                                                               Polygon p = s as Polygon;
                                                               p.Fill = GetTerrainColor(100);
                                                           };
                            physicalArea.MouseLeave += delegate(object s, MouseEventArgs e)
                                                           {
                                                               Polygon p = s as Polygon;
                                                               string[] code = p.Name.Split('_');
                                                               p.Fill = GetTerrainColor(Matrix[Convert.ToByte(code[0]), Convert.ToByte(code[1])]);
                                                           };
                            physicalArea.MouseLeftButtonDown += delegate(object s, MouseButtonEventArgs e)
                                                                    {
                                                                        // Painting continues across cells while the button
                                                                        // stays down, drag style, until it is released.
                                                                        isMouseCaptured = true;
                                                                        DrawTerrain(s as Polygon);
                                                                    };
                            physicalArea.MouseLeftButtonUp += delegate(object s, MouseButtonEventArgs e)
                                                                  {
                                                                      isMouseCaptured = false;
                                                                  };
                            // MouseMove fires after MouseEnter's white highlight, so during a drag
                            // the painted color replaces that highlight.
                            physicalArea.MouseMove += delegate(object s, MouseEventArgs e)
                                                          {
                                                              if (isMouseCaptured)
                                                              {
                                                                  DrawTerrain(s as Polygon);
                                                              }
                                                          };
                            reference.Children.Add(physicalArea);
                        }
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Maps a terrain code to a new brush. 100 is the hover highlight, 0 to 4 have their own
        /// colors, and any other code is drawn yellow, like 1.
        /// </summary>
        private Brush GetTerrainColor(byte terrain)
        {
            switch (terrain)
            {
            case 100:
                return new SolidColorBrush(Colors.White);
            case 0:
                return new SolidColorBrush(Colors.Red);
            case 1:
                return new SolidColorBrush(Colors.Yellow);
            case 2:
                return new SolidColorBrush(Colors.Green);
            case 3:
                return new SolidColorBrush(Colors.Orange);
            case 4:
                return new SolidColorBrush(Colors.Blue);
            default:
                return new SolidColorBrush(Colors.Yellow);
            }
        }
        /// <summary>
        /// Uses the window's current left-button action as the terrain code. LeaderMove paints
        /// nothing. For any other action, its numeric value from Convert.ToByte becomes both the
        /// fill color and the byte stored at the cell parsed from the polygon's Name.
        /// </summary>
        private void DrawTerrain(Polygon obj)
        {
            MouseLeftButtonAction mouseLeftButtonAction = LocatedWindow.mouseLeftButtonAction;
            if (mouseLeftButtonAction != MouseLeftButtonAction.LeaderMove)
            {
                byte terrain = Convert.ToByte(mouseLeftButtonAction);
                obj.Fill = GetTerrainColor(terrain);
                string[] point = obj.Name.Split('_');
                Matrix[Convert.ToByte(point[0]), Convert.ToByte(point[1])] = terrain;
            }
        }
        /// <summary>
        /// Elements go into Container, so they move and rotate with the overlay and draw above it.
        /// </summary>
        public void Add(UIElement obj)
        {
            Container.Children.Add(obj);
        }
        public void Remove(UIElement obj)
        {
            Container.Children.Remove(obj);
        }
        /// <summary>
        /// Removes the element. Setting obj to null only clears this method's parameter, not any
        /// reference the caller holds.
        /// </summary>
        public void ToDispose(UIElement obj)
        {
            Remove(obj);
            obj = null;
        }
    }
}
