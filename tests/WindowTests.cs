/*
 * Runs the whole editor through mouse input. Opening shows map 0 with coloured cells, looping
 * music and an animated, standing leader. Toolbar buttons choose what the left button does. With a
 * terrain tool, a press and drag paints cells, and hovering whitens a cell until the pointer
 * leaves. Clicks walk the leader around blocked cells while the view follows it, and a pointer
 * near an edge of the view scrolls the scene within the map.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using QXSceneEditor.Controls;
using QXSceneEditor.Logic;
using Silverlight;
using Xunit;
using static QXSceneEditor.Tests.Editor;

namespace QXSceneEditor.Tests
{
    public class WindowTests
    {
        [Fact]
        public void OpensTheMapWithItsCellsMusicAndStandingLeader()
        {
            Window window = Open();
            Scene scene = window.scene;
            Assert.Equal(("Plain", 1200.0, 720.0), (scene.MapName, scene.MapWidth, scene.MapHeight));
            // Fills follow cell values: 0 at (8,3) is red, 2 at (3,10) is green and 1 at (0,0) is
            // yellow.
            Assert.Equal(("#FFFF0000", "#FF008000", "#FFFFFF00"), (Fill(Area(scene, 8, 3)), Fill(Area(scene, 3, 10)), Fill(Area(scene, 0, 0))));
            Assert.StartsWith("downloaded", Source(Find<Image>(scene, i => i.Width == 1200)));
            MediaElement music = Sound(scene);
            Assert.EndsWith("Media/Music/0.mp3", music.Source.OriginalString);
            // The music loops, so ending the media keeps it playing.
            Plugin.EndMedia(music);
            Assert.Equal(MediaElementState.Playing, music.CurrentState);

            Assert.Equal((new Point(4, 5), SpriteStates.Stand), (window.leader.Coordinate, window.leader.State));
            Image body = Find<Image>(window.leader, i => true);
            // Frames change with time: the image at 650 ms differs from the one 200 ms later.
            Wait(650);
            string first = Source(body);
            Wait(200);
            Assert.NotEqual(first, Source(body));
        }

        [Fact]
        public void ButtonsChooseTheLeftButtonAction()
        {
            Window window = Open();
            ClickButton(window, "GreenTerrain");
            Assert.Equal(MouseLeftButtonAction.GreenTerrain, window.mouseLeftButtonAction);
            ClickButton(window, "LeaderMove");
            Assert.Equal(MouseLeftButtonAction.LeaderMove, window.mouseLeftButtonAction);
            // Choosing the move tool by itself does not set the leader moving.
            Assert.Equal(SpriteStates.Stand, window.leader.State);
        }

        [Fact]
        public void DraggingPaintsTerrainAndHoverHighlightsCells()
        {
            Window window = Open();
            Scene scene = window.scene;
            ClickButton(window, "OrangeTerrain");
            // Pressing on (6,6) and dragging to (7,6) paints both cells with 3, shown in orange.
            Press(Cell(scene, 6, 6));
            Point next = Cell(scene, 7, 6);
            Plugin.MouseMove(next.X, next.Y);
            Plugin.MouseUp(next.X, next.Y);
            Assert.Equal((3, 3), (scene.Matrix[6, 6], scene.Matrix[7, 6]));
            Assert.Equal("#FFFFA500", Fill(Area(scene, 6, 6)));

            Point hover = Cell(scene, 6, 7);
            // Hovering turns the cell white; moving away restores its yellow fill and leaves its
            // value at 1.
            Plugin.MouseMove(hover.X, hover.Y);
            Assert.Equal("#FFFFFFFF", Fill(Area(scene, 6, 7)));
            Plugin.MouseMove(next.X, next.Y);
            Assert.Equal(("#FFFFFF00", 1), (Fill(Area(scene, 6, 7)), scene.Matrix[6, 7]));
            // A release off the map at column -3 still ends the drag, so hovering over (6,7)
            // afterwards paints nothing.
            Press(Cell(scene, 6, 6));
            Point off = Cell(scene, -3, 6);
            Plugin.MouseUp(off.X, off.Y);
            Plugin.MouseMove(hover.X, hover.Y);
            Assert.Equal(1, scene.Matrix[6, 7]);

            // With the move tool, a click leaves the cell's value unchanged.
            ClickButton(window, "LeaderMove");
            Click(Cell(scene, 6, 8));
            Assert.Equal(1, scene.Matrix[6, 8]);
        }

        [Fact]
        public void LeaderWalksRoundObstaclesWithTheViewCentredOnIt()
        {
            Window window = Open();
            Sprite leader = window.leader;
            Scene scene = window.scene;
            var steps = new List<(Point, SpriteDirections, int)>();
            // Each coordinate change records the new cell, the direction faced and the Z order.
            leader.CoordinateChanged += (s, e) => steps.Add(((Point)e.NewValue, s.Direction, s.Z));
            // With the tool the window opens with, a click on cell (10,5) sets the leader moving
            // within 50 ms.
            Click(Cell(scene, 10, 5));
            Wait(50);
            Assert.Equal(SpriteStates.Move, leader.State);
            Wait(2500);
            // It arrives at (10,5) with Z 15, which is 10 + 5.
            Assert.Equal((new Point(10, 5), SpriteStates.Stand, 15), (leader.Coordinate, leader.State, leader.Z));
            Point last = new Point(4, 5);
            // Every step lands on a non-zero cell, has Z = x + y, and faces the step's axis: east
            // for larger x, west for smaller, otherwise south or north by y.
            foreach ((Point p, SpriteDirections direction, int z) in steps)
            {
                Assert.NotEqual(0, scene.Matrix[(int)p.X, (int)p.Y]);
                Assert.Equal((int)p.X + (int)p.Y, z);
                Assert.Equal(p.X > last.X ? SpriteDirections.East : p.X < last.X ? SpriteDirections.West : p.Y > last.Y ? SpriteDirections.South : SpriteDirections.North, direction);
                last = p;
            }
            // After the walk, the leader's cell is drawn at (400,300) in plug-in pixels, so the
            // view keeps it centred.
            Point drawn = scene.GetWindowCoordinate(60, leader.Coordinate, 40);
            Assert.Equal(400, drawn.X + Canvas.GetLeft(scene) + scene.OffsetX, 6);
            Assert.Equal(300, drawn.Y + Canvas.GetTop(scene) + scene.OffsetY, 6);

            // A click on (8,5) followed by one on row -1, off the map, leaves the leader standing
            // at (10,5) after 500 ms.
            Click(Cell(scene, 8, 5));
            Click(Cell(scene, 8, -1));
            Wait(500);
            Assert.Equal((new Point(10, 5), SpriteStates.Stand), (leader.Coordinate, leader.State));
        }

        [Fact]
        public void PointerAtTheEdgesScrollsTheSceneWithinTheMap()
        {
            Window window = Open();
            Scene scene = window.scene;
            double left = Canvas.GetLeft(scene);
            // A pointer at x 790 scrolls left by 100 in 100 ms, and after a further second left
            // rests at its -400 limit.
            Plugin.MouseMove(790, 300);
            Wait(100);
            Assert.Equal(left - 100, Canvas.GetLeft(scene), 6);
            Wait(1000);
            Assert.Equal(-400, Canvas.GetLeft(scene));
            // A pointer at the bottom edge moves top to its -120 limit.
            Plugin.MouseMove(400, 590);
            Wait(1000);
            Assert.Equal((-400.0, -120.0), (Canvas.GetLeft(scene), Canvas.GetTop(scene)));
            // At the bottom-left corner the scroll is diagonal: a 10-pixel move in 10 ms splits
            // into 10/√2 = 5√2 per axis, so left grows by 5√2 while top stays held at -120.
            Plugin.MouseMove(5, 590);
            Wait(10);
            Assert.Equal((-400 + 5 * System.Math.Sqrt(2), -120.0), (Canvas.GetLeft(scene), Canvas.GetTop(scene)));
            // With the pointer back in the middle of the view, scrolling stops.
            Plugin.MouseMove(400, 300);
            Wait(100);
            Assert.Equal(-400 + 5 * System.Math.Sqrt(2), Canvas.GetLeft(scene));
        }
    }
}
