/*
 * Drives the leader sprite of an opened editor. Intelligent movement heads straight for the target
 * and steps cell by cell past obstacles. Actions stop movement, keep their state for a while, then
 * return to Stand with the action's sound. Frames show images placed by the current centre, and
 * footsteps play a sound chosen by the cell's value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QXSceneEditor.Controls;
using QXSceneEditor.Logic;
using Xunit;
using static QXSceneEditor.Tests.Editor;

namespace QXSceneEditor.Tests
{
    public class SpriteTests
    {
        /// <summary>
        /// Converts a game point to the sprite's window point at the editor's gradient 60 and grid
        /// size 40, as MoveTo expects.
        /// </summary>
        private static Point At(Sprite sprite, double x, double y) => sprite.GetWindowCoordinate(60, new Point(x, y), 40);

        [Fact]
        public void IntelligentMoveGoesStraightAndReplansAtObstacles()
        {
            Sprite leader = Open().leader;
            leader.MoveMode = SpriteMoveModes.Intelligent;
            // From the start (4,5), the target (6.5,5.5) lies on y − 5 = (x − 4)/5, and the check
            // at 200 ms confirms the sprite is on that line mid-move.
            leader.MoveTo(At(leader, 6.5, 5.5));
            Wait(200);
            Assert.Equal(SpriteStates.Move, leader.State);
            Assert.Equal(leader.Coordinate.Y - 5, (leader.Coordinate.X - 4) / 5, 6);
            Wait(400);
            Assert.Equal((6.5, 5.5, SpriteStates.Stand), (Math.Round(leader.Coordinate.X, 6), Math.Round(leader.Coordinate.Y, 6), leader.State));

            var cells = new List<Point>();
            leader.CoordinateChanged += (s, e) => cells.Add((Point)e.NewValue);
            // Heading to (10.5,5.5), the sprite passes cell (7,5) and ends on the whole cell
            // (10,5) rather than the exact point.
            leader.MoveTo(At(leader, 10.5, 5.5));
            Wait(3000);
            Assert.Contains(new Point(7, 5), cells);
            Assert.Equal((new Point(10, 5), SpriteStates.Stand), (leader.Coordinate, leader.State));

            // A target far below the map at y 30.5 leaves the sprite standing on column 10 with y
            // between 16 and 17.
            leader.MoveTo(At(leader, 10.5, 30.5));
            Wait(5000);
            Assert.Equal((10, SpriteStates.Stand), ((int)leader.Coordinate.X, leader.State));
            Assert.InRange(leader.Coordinate.Y, 16, 17);
        }

        [Fact]
        public void ActionsPlayTheirFramesAndSoundThenStand()
        {
            Window window = Open();
            Sprite leader = window.leader;
            // Each action is started on a moving sprite. After 150 ms the state is the action's
            // and the position is frozen. After repeating the action and waiting 100 ms more, it
            // stands, and the sound path carries the state's numeric value.
            foreach ((Action act, SpriteStates state) in new (Action, SpriteStates)[] { (() => leader.Attack(null), SpriteStates.Attack), (() => leader.Casting(new List<Sprite>()), SpriteStates.Casting), (leader.Injured, SpriteStates.Injured) })
            {
                leader.MoveTo(At(leader, 4.5, 8.5));
                Wait(100);
                act();
                Point stopped = leader.Coordinate;
                Wait(150);
                Assert.Equal((state, stopped), (leader.State, leader.Coordinate));
                act();
                Wait(100);
                Assert.Equal(SpriteStates.Stand, leader.State);
                Assert.EndsWith($"Media/Audio/{(int)state}.mp3", Sound(leader).Source.OriginalString);
            }
            // Changing LocatedScene moves the sprite from one scene's Container to the other's,
            // and Death removes it.
            Scene other = new Scene() { LocatedWindow = window };
            leader.LocatedScene = other;
            Assert.Equal((false, true), (window.scene.Container.Children.Contains(leader), other.Container.Children.Contains(leader)));
            leader.Death();
            Assert.DoesNotContain(leader, other.Container.Children);
        }

        [Fact]
        public void FramesShowImagesCentresAndFootsteps()
        {
            Window window = Open();
            Sprite leader = window.leader;
            // After 650 ms the body shows 1-0.png and Center reads back the replaced point (7,9).
            // The body's left is the cell's window x − 7 + 3, the centre x undone and the
            // amendment added.
            leader.Centers.Value[1, 1] = new Point(7, 9);
            leader.CenterXAmendment = 3;
            Image body = Find<Image>(leader, i => true);
            Wait(650);
            Assert.Equal(("../QXSceneEditorResource/Sprite/0/1-0.png", new Point(7, 9)), (Source(body), leader.Center));
            Assert.Equal(At(leader, 4, 5).X - 7 + 3, Canvas.GetLeft(leader), 6);
            Wait(200);
            Assert.EndsWith("/1-1.png", Source(body));

            // The sprite starts on (4,5); giving that cell the value 2 makes the footstep sound
            // Media/Ambient/2.mp3.
            window.scene.Matrix[4, 5] = 2;
            var moves = new List<Point>();
            leader.CoordinateChanged += (s, e) => moves.Add((Point)e.NewValue);
            leader.MoveTo(At(leader, 4.5, 7.5));
            Wait(110);
            Assert.EndsWith("Media/Ambient/2.mp3", Sound(leader).Source.OriginalString);
            Assert.Equal((7, leader.Coordinate), (moves.Count, moves[^1]));
        }
    }
}
