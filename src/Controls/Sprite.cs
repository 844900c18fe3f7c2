/*
 * Animates a character on a scene grid through a frame timer, a small state machine (stand, move,
 * attack, casting, injured) and storyboards that animate the Coordinate dependency property.
 * MoveTo chooses a straight line or an A* path and builds an animation on Coordinate. Each
 * animated value passes through ChangeCoordinateProperty, which checks the cell in the scene's
 * Matrix, places the sprite on its canvas, sets Z and Direction, and raises the coordinate
 * delegate. When IsMainView is on, that same delegate also scrolls the scene to keep the sprite
 * centred. The Heart tick picks the frame image from Direction and currentFrame, and at the
 * state's effect frame it plays a sound and calls Stand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using QXSceneEditor.Tools.AStar;
using QXSceneEditor.Logic;
using System.Windows.Media.Animation;

namespace QXSceneEditor.Controls
{
    /// <summary>
    /// 游戏精灵
    /// </summary>
    public sealed class Sprite : DynamicObject
    {
        #region 成员
        /// <summary>
        /// The scene that holds this sprite. Its Matrix, Gradient and GridSize feed the coordinate
        /// checks and conversions below, so it must be set before Coordinate, Center or a move is
        /// used.
        /// </summary>
        private Scene _LocatedScene;
        private bool _IsMainView;
        //坐标修改时委托，主要用于精灵保持视图在屏幕中心请委托
        private CoordinateEventHandler coordinateChanged;
        /// <summary>
        /// Window point of the last accepted move order. It is kept so that a move stopped by a
        /// blocked cell can plan again with A* toward the same place.
        /// </summary>
        private Point destination;
        /// <summary>
        /// Frame counters for the current state. The tick loops currentFrame from startFrame to
        /// endFrame, and reaching effectFrame plays the state's sound and calls Stand.
        /// </summary>
        private int currentFrame; private int startFrame; private int endFrame; private int effectFrame;
        //精灵图像
        private Image body;
        /// <summary>
        /// Storyboard of the move in progress, or null when there is none.
        /// </summary>
        private Storyboard movingAnimation;
        #endregion

        #region 定义
        /// <summary>
        /// 精灵所在场景
        /// </summary>
        public Scene LocatedScene
        {
            get => _LocatedScene;
            // Moving to another scene first removes the sprite from the old scene. The assignment
            // inside the parentheses stores the new scene and then adds the sprite to it.
            set { if (_LocatedScene != null) _LocatedScene.Remove(this); (_LocatedScene = value).Add(this); }
        }
        /// <summary>
        /// 主角保持视图在屏幕中心
        /// </summary>
        public bool IsMainView
        {
            get => _IsMainView;
            // The handler is always removed first, so setting true twice never subscribes
            // UpdateMapPosition twice. It is added back only when the new value is true.
            set { coordinateChanged -= UpdateMapPosition; if (_IsMainView = value) coordinateChanged += UpdateMapPosition; }
        }
        /// <summary>
        /// 精灵方向
        /// </summary>
        public SpriteDirections Direction { get; set; }
        /// <summary>
        /// 精灵状态
        /// </summary>
        public SpriteStates State { get; set; }
        /// <summary>
        /// 精灵Frame参数
        /// </summary>
        public SpriteFrames Frames { get; set; }
        /// <summary>
        /// 精灵Center参数
        /// </summary>
        public SpriteCenters Centers { get; set; }
        /// <summary>
        /// 精灵移动模式
        /// </summary>
        public SpriteMoveModes MoveMode { get; set; }
        /// <summary>
        /// 精灵移动速度
        /// </summary>
        public double Speed { get; set; }
        /// <summary>
        /// 精灵坐标改变时触发
        /// </summary>
        public event CoordinateEventHandler CoordinateChanged
        {
            // Outside subscribers share the private delegate that IsMainView uses, so
            // ChangeCoordinateProperty calls both of them with the same arguments.
            add { coordinateChanged += value; }
            remove { coordinateChanged -= value; }
        }
        public override Point Coordinate
        {
            get => (Point)GetValue(CoordinateProperty);
            set => SetValue(CoordinateProperty, value);
        }
        /// <summary>
        /// Because the metadata has a change callback, every change to Coordinate runs
        /// ChangeCoordinateProperty. This includes a direct set in code and each value produced by
        /// a running PointAnimation.
        /// </summary>
        public static readonly DependencyProperty CoordinateProperty = DependencyProperty.Register("Coordinate", typeof(Point), typeof(Sprite), new PropertyMetadata(ChangeCoordinateProperty));
        private static void ChangeCoordinateProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sprite sprite = (Sprite)d;
            Point current = (Point)e.OldValue;
            Point target = (Point)e.NewValue;
            // Cells are found by truncating X and Y to int. A target beyond the matrix's last row
            // or column only makes the sprite stand and returns early, so the canvas position
            // stays put and no event is raised.
            if ((int)target.X > sprite.LocatedScene.Matrix.GetUpperBound(0) || (int)target.Y > sprite.LocatedScene.Matrix.GetUpperBound(1))
            {
                sprite.Stand();
                return;
            }

            // A matrix value of 0 is the obstacle code that MouseLeftButtonAction.Obstacle paints.
            if (sprite.LocatedScene.Matrix[(byte)target.X, (byte)target.Y] == 0)
            {
                // Stand stops the storyboard, and the sprite then snaps back to the whole cell it
                // came from before A* re-plans toward the stored destination. Example: on a
                // straight walk from (2,2) toward (5,2) with a 0 at (3,2), the animated value
                // (3.1,2) is undone to (2,2) and a path is searched.
                sprite.Stand();
                sprite.Coordinate = new Point((int)current.X, (int)current.Y);
                sprite.AStarMoveTo(sprite.destination);
            }
            else
            {
                // GetWindowCoordinate turns the grid point into a window point. Subtracting Center
                // and adding the amendments places the image so that its anchor pixel lands on
                // that point.
                Point win3D = sprite.GetWindowCoordinate(sprite.LocatedScene.Gradient, target, sprite.LocatedScene.GridSize);
                Canvas.SetLeft(sprite, win3D.X - sprite.Center.X + sprite.CenterXAmendment);
                Canvas.SetTop(sprite, win3D.Y - sprite.Center.Y + sprite.CenterYAmendment);
                // Z is the sum of the truncated cell indexes. For example, the point (3.6, 4.2)
                // gets 3 + 4 = 7.
                sprite.Z = (int)target.X + (int)target.Y;
                sprite.Direction = sprite.GetDirection(current, target);
            }
            //触发事件
            if (sprite.coordinateChanged != null) sprite.coordinateChanged(sprite, e);
        }
        public Point Center
        {
            get => (Point)GetValue(CenterProperty);
            set => SetValue(CenterProperty, value);
        }
        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register("Center", typeof(Point), typeof(Sprite), new PropertyMetadata(ChangeCenterProperty));
        /// <summary>
        /// When Center changes, the sprite is placed again from its current Coordinate using the
        /// same formula as ChangeCoordinateProperty. The tick sets Center on every frame, so images
        /// with different anchors stay on the same spot.
        /// </summary>
        private static void ChangeCenterProperty(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Sprite sprite = (Sprite)d;
            Point target = (Point)e.NewValue;
            Point win3D = sprite.GetWindowCoordinate(sprite.LocatedScene.Gradient, sprite.Coordinate, sprite.LocatedScene.GridSize);
            Canvas.SetLeft(sprite, win3D.X - target.X + sprite.CenterXAmendment);
            Canvas.SetTop(sprite, win3D.Y - target.Y + sprite.CenterYAmendment);
        }
        /// <summary>
        /// 精灵中心偏移量X
        /// </summary>
        public double CenterXAmendment { get; set; }
        /// <summary>
        /// 精灵中心偏移量Y
        /// </summary>
        public double CenterYAmendment { get; set; }
        #endregion

        #region 状态
        /// <summary>
        /// 待机
        /// </summary>
        public void Stand()
        {
            // The state guard means that calling Stand while already standing neither restarts the
            // frame loop nor resets the timer. This is also what lets the tick call Stand at the
            // effect frame of the stand loop itself.
            if (State != SpriteStates.Stand)
            {
                StopMovingAnimation();
                State = SpriteStates.Stand;
                // Each state switch loads its own frame range from Frames and restarts Heart at
                // that state's play rate, given in milliseconds.
                currentFrame = startFrame = Frames.StandStart; endFrame = Frames.StandEnd; effectFrame = Frames.StandEffect;
                Heart.Interval = TimeSpan.FromMilliseconds(Frames.StandPlayRate);
                Heart.Start();
            }
        }
        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="destination"></param>
        public void MoveTo(Point destination)
        {
            switch (MoveMode)
            {
                case SpriteMoveModes.AStar:
                    AStarMoveTo(destination);
                    break;
                case SpriteMoveModes.Intelligent:
                    StraightMoveTo(destination);
                    break;
            }
        }
        /// <summary>
        /// 移动 - 状态切换
        /// </summary>
        private void Move()
        {
            // Move does not stop the current storyboard, because both move methods call it and
            // then replace the storyboard themselves.
            if (State != SpriteStates.Move)
            {
                State = SpriteStates.Move;
                currentFrame = startFrame = Frames.MoveStart; endFrame = Frames.MoveEnd; effectFrame = Frames.MoveEffect;
                Heart.Interval = TimeSpan.FromMilliseconds(Frames.MovePlayRate);
                Heart.Start();
            }
        }
        /// <summary>
        /// 攻击
        /// </summary>
        /// <param name="enemy"></param>
        public void Attack(Sprite enemy)
        {
            if (State != SpriteStates.Attack)
            {
                StopMovingAnimation();
                State = SpriteStates.Attack;
                currentFrame = startFrame = Frames.AttackStart; endFrame = Frames.AttackEnd; effectFrame = Frames.AttackEffect;
                Heart.Interval = TimeSpan.FromMilliseconds(Frames.AttackPlayRate);
                Heart.Start();
            }
        }
        /// <summary>
        /// 施法
        /// </summary>
        /// <param name="obj"></param>
        public void Casting(List<Sprite> obj)
        {
            if (State != SpriteStates.Casting)
            {
                StopMovingAnimation();
                State = SpriteStates.Casting;
                currentFrame = startFrame = Frames.CastingStart; endFrame = Frames.CastingEnd; effectFrame = Frames.CastingEffect;
                Heart.Interval = TimeSpan.FromMilliseconds(Frames.CastingPlayRate);
                Heart.Start();
            }
        }
        /// <summary>
        /// 受伤
        /// </summary>
        public void Injured()
        {
            if (State != SpriteStates.Injured)
            {
                StopMovingAnimation();
                State = SpriteStates.Injured;
                currentFrame = startFrame = Frames.InjuredStart; endFrame = Frames.InjuredEnd; effectFrame = Frames.InjuredEffect;
                Heart.Interval = TimeSpan.FromMilliseconds(Frames.InjuredPlayRate);
                Heart.Start();
            }
        }
        /// <summary>
        /// 死亡
        /// </summary>
        public void Death()
        {
            LocatedScene.ToDispose(this);
        }
        #endregion

        #region 相关方法
        /// <summary>
        /// Converts the sprite's grid Coordinate to a window point and moves the scene along each
        /// axis so that point sits at the window centre, clamped at the map edges.
        /// </summary>
        private void UpdateMapPosition(Sprite sprite, DependencyPropertyChangedEventArgs e)
        {
            Point position = GetWindowCoordinate(LocatedScene.Gradient, Coordinate, LocatedScene.GridSize);
            LocatedScene.Coordinate = new Point(
            GetMapRelativePosition(position.X, LocatedScene.LocatedWindow.Width, LocatedScene.MapWidth, LocatedScene.OffsetX),
            GetMapRelativePosition(position.Y, LocatedScene.LocatedWindow.Height, LocatedScene.MapHeight, LocatedScene.OffsetY));
        }
        /// <summary>
        /// Returns the scene offset along one axis. Example with container 800, map 2000 and offset
        /// 0: value 300 gives 0, because 300 - 400 &lt;= 0. Value 1000 gives 400 - 1000 = -600.
        /// Value 1700 is at least 2000 - 400, so it gives 800 - 2000 = -1200.
        /// </summary>
        private double GetMapRelativePosition(double value, double containerSizeValue, double mapSizeValue, double offset)
        {
            if (value - containerSizeValue / 2 <= -offset) return 0;
            else if (value >= mapSizeValue - containerSizeValue / 2 - offset) return containerSizeValue - mapSizeValue;
            else return containerSizeValue / 2 - value - offset;
        }
        public delegate void CoordinateEventHandler(Sprite sprite, DependencyPropertyChangedEventArgs e);
        /// <summary>
        /// X is checked before Y, so a step from (1,1) to (2,2) counts as East. Equal points give
        /// None.
        /// </summary>
        private SpriteDirections GetDirection(Point current, Point target)
        {
            if (target.X > current.X) return SpriteDirections.East;
            else if (target.X < current.X) return SpriteDirections.West;
            else if (target.Y > current.Y) return SpriteDirections.South;
            else if (target.Y < current.Y) return SpriteDirections.North;
            else return SpriteDirections.None;
        }
        #endregion

        #region 移动
        /// <summary>
        /// 直线移动
        /// </summary>
        /// <param name="destination"></param>
        private void StraightMoveTo(Point destination)
        {
            //游戏坐标
            Point current = Coordinate;
            //鼠标所在的游戏坐标
            Point target = GetAccurateGameCoordinate(LocatedScene.Gradient, destination, LocatedScene.GridSize);
            // The target cell, made by truncating the fractional game point. The check below
            // refuses the move when the target is negative, when it equals the current coordinate,
            // when the current point is off the matrix, or when the target column is past it.
            Point mouse = new Point((int)target.X, (int)target.Y);
            //移动的目标游戏坐标与有效性判断
            if (target.X >= 0 && target.Y >= 0
                && current != mouse
                && current.X <= LocatedScene.Matrix.GetUpperBound(0) && current.Y <= LocatedScene.Matrix.GetUpperBound(1)
                && mouse.X >= 0 && mouse.X <= LocatedScene.Matrix.GetUpperBound(0)
                )
            {
                // Stored only for accepted moves. The duration on the next line reduces to cell
                // distance times Speed, because GridSize cancels out. Example: with Speed 200, a
                // move 3 cells across and 4 down lasts 5 * 200 = 1000 ms.
                this.destination = destination;
                //计算开始位置到结束位置的路程
                double milliseconds = Math.Sqrt(Math.Pow((target.X - current.X) / LocatedScene.GridSize, 2) + Math.Pow((target.Y - current.Y) / LocatedScene.GridSize, 2)) * Speed * LocatedScene.GridSize;
                //创建动画并设置属性
                PointAnimation moveAnimation = new PointAnimation() { To = target, Duration = new Duration(TimeSpan.FromMilliseconds(milliseconds)) };
                // The animation targets Coordinate by name, so every animated value goes through
                // the obstacle check and the placement in ChangeCoordinateProperty.
                Storyboard.SetTarget(moveAnimation, this);
                Storyboard.SetTargetProperty(moveAnimation, new PropertyPath("Coordinate"));
                //精灵状态改变
                Move();
                //播放动画
                StopMovingAnimation();
                // Each move gets a fresh storyboard. When it runs to the end, Completed returns
                // the sprite to Stand.
                movingAnimation = new Storyboard();
                movingAnimation.Children.Add(moveAnimation);
                movingAnimation.Completed += movingAnimation_Completed;
                movingAnimation.Begin();
            }
        }
        /// <summary>
        /// A星移动
        /// </summary>
        /// <param name="destination"></param>
        private void AStarMoveTo(Point destination)
        {
            //游戏坐标
            Point current = Coordinate;
            //鼠标所在的游戏坐标
            Point target = GetAccurateGameCoordinate(LocatedScene.Gradient, destination, LocatedScene.GridSize);
            Point mouse = new Point((int)target.X, (int)target.Y);
            //移动的目标游戏坐标与有效性判断
            if (target.X >= 0 && target.Y >= 0
                && current != mouse
                && current.X <= LocatedScene.Matrix.GetUpperBound(0) && current.Y <= LocatedScene.Matrix.GetUpperBound(1)
                && mouse.X >= 0 && mouse.X <= LocatedScene.Matrix.GetUpperBound(0)
                )
            {

                // With diagonals off, every path step moves along one axis only.
                PathFinderFast aStar = new PathFinderFast(LocatedScene.Matrix) { Diagonals = false, HeuristicEstimate = 100 };
                var path = aStar.FindPath(current, mouse);
                // A null path or a single node means there is no route or nothing to walk. The
                // move is dropped and the stored destination stays unchanged.
                if (path == null || path.Count <= 1) return;
                this.destination = destination;
                //创建动画并设置属性
                PointAnimationUsingKeyFrames moveAnimation = new PointAnimationUsingKeyFrames() { Duration = new Duration(TimeSpan.FromMilliseconds((path.Count - 1) * Speed)) };
                Storyboard.SetTarget(moveAnimation, this);
                Storyboard.SetTargetProperty(moveAnimation, new PropertyPath("Coordinate"));
                // The loop reads the path backwards and treats path[0] as the target and the last
                // element as the start. With 4 nodes at Speed 200, the key times are 0, 200, 400
                // and 600 ms.
                for (int i = path.Count - 1; i >= 0; i--)
                {
                    LinearPointKeyFrame kf = new LinearPointKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(Speed * (path.Count - 1 - i))) };
                    // The first key frame uses the sprite's present, possibly fractional,
                    // Coordinate so the walk does not jump. The last key frame uses mouse.
                    if (i == path.Count - 1) kf.Value = Coordinate;
                    else if (i == 0) kf.Value = mouse;
                    else kf.Value = new Point(path[i].X, path[i].Y);
                    moveAnimation.KeyFrames.Add(kf);
                }
                //精灵状态改变
                Move();
                //播放动画
                StopMovingAnimation();
                movingAnimation = new Storyboard();
                movingAnimation.Children.Add(moveAnimation);
                movingAnimation.Completed += movingAnimation_Completed;
                movingAnimation.Begin();
            }
        }
        /// <summary>
        /// Called before each state change except Move, and before each new move storyboard.
        /// </summary>
        private void StopMovingAnimation()
        {
            if (movingAnimation != null)
            {
                // Coordinate is first set to its animated value, so stopping leaves the sprite
                // where it is and a later set, such as the snap back from a blocked cell, takes
                // effect. Dropping the reference means a stopped storyboard's Completed handler
                // never restarts Stand.
                Coordinate = Coordinate;
                movingAnimation.Stop();
                movingAnimation = null;
            }
        }
        /// <summary>
        /// Runs when a move storyboard finishes: SoundStop is called, then the sprite stands.
        /// </summary>
        private void movingAnimation_Completed(object sender, EventArgs e)
        {
            SoundStop();
            Stand();
        }
        #endregion

        public Sprite()
        {
            body = new Image() { Stretch = System.Windows.Media.Stretch.None };
            Children.Add(body);
            // Each tick does four things. It wraps back to startFrame once past endFrame and loads
            // Sprite/0/{direction}-{frame}.png, for example Sprite/0/2-5.png facing South on frame
            // 5. While moving, on every even frame it plays a sound named after the current cell's
            // matrix value. It then sets Center from Centers.Value, indexed by direction and
            // state.
            Heart.Tick += (s, e) =>
            {
                //当前帧大于最后帧时重置到开始帧
                if (currentFrame > endFrame) currentFrame = startFrame;
                //设置图片
                SetImage(body, string.Format("Sprite/{0}/{1}-{2}.png", 0, (int)Direction, currentFrame), "Icon/0.png");
                //播放脚步声
                if (State == SpriteStates.Move)
                    if (currentFrame % 2 == 0) { MakeSound(string.Format("Ambient/{0}.mp3", LocatedScene.Matrix[(byte)Coordinate.X, (byte)Coordinate.Y]), false); }
                //设置中心点
                Center = Centers.Value[(int)Direction, (int)State];
                //动画完成
                if (currentFrame == effectFrame)
                {
                    switch (State)
                    {
                        case SpriteStates.Attack: break;
                        case SpriteStates.Casting: break;
                        case SpriteStates.Injured: break;
                    }
                    // The audio file is named by the state's number, so Attack plays Audio/3.mp3.
                    // Stand then ends the action; in the stand loop, the guard turns that call
                    // into a no-op.
                    MakeSound(string.Format("Audio/{0}.mp3", Convert.ToInt32(State)), false);
                    Stand();
                }
                // The increment comes last, so the wrap check on the next tick sees endFrame + 1
                // and restarts at startFrame.
                currentFrame++;
            };
            Loaded += (s, e) =>
            {
                // State starts at the enum's default 0, which is not Stand. The guard therefore
                // passes and Heart starts for the first time.
                Stand();
            };
        }
    }
}
