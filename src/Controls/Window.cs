using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QXSceneEditor.Logic;

namespace QXSceneEditor.Controls
{
    /// <summary>
    /// The editor's root visual: the scene of the map, its leader, and a HUD of buttons that choose
    /// what the left mouse button does on the map.
    /// </summary>
    public sealed class Window : Canvas
    {
        internal MouseLeftButtonAction mouseLeftButtonAction = MouseLeftButtonAction.LeaderMove;
        internal Scene scene;
        internal Sprite leader;

        public Window()
        {
            Width = 800;
            Height = 600;
            // The window is set before the map code, because CanScroll hooks the window.
            scene = new Scene() { LocatedWindow = this };
            scene.MapCode = 0;
            Point center = new Point(50, 90);
            // LocatedScene comes before Coordinate, which places the leader on its scene. The Stand
            // and Move effect frames (-1) lie outside their ranges, so standing and walking loop.
            leader = new Sprite()
            {
                LocatedScene = scene,
                Frames = new SpriteFrames(200, 0, 1, -1, 100, 2, 3, -1, 100, 4, 5, 5, 100, 6, 7, 7, 100, 8, 9, 9),
                Centers = new SpriteCenters(center, center, center, center, center, center, center, center, center, center,
                    center, center, center, center, center, center, center, center, center, center),
                Speed = 150,
                MoveMode = SpriteMoveModes.AStar,
                IsMainView = true,
                Coordinate = new Point(4, 5)
            };
            // The HUD lies above the scene and does not scroll with it.
            HUD hud = new HUD();
            Add(hud);
            int i = 0;
            foreach (MouseLeftButtonAction action in Enum.GetValues(typeof(MouseLeftButtonAction)))
            {
                Button button = new Button() { Content = action.ToString(), Width = 90, Height = 24 };
                Canvas.SetLeft(button, 10 + 100 * i++);
                Canvas.SetTop(button, 10);
                button.Click += delegate { mouseLeftButtonAction = action; };
                hud.Children.Add(button);
            }
            // Clicks on the cells bubble up to here.
            MouseLeftButtonDown += Window_MouseLeftButtonDown;
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mouseLeftButtonAction == MouseLeftButtonAction.LeaderMove)
            {
                leader.MoveTo(e.GetPosition(scene.Container));
            }
        }
        public void Add(UIElement obj)
        {
            Children.Add(obj);
        }
        public void Remove(UIElement obj)
        {
            Children.Remove(obj);
        }
        public void ToDispose(UIElement obj)
        {
            Remove(obj);
            obj = null;
        }
    }
}
