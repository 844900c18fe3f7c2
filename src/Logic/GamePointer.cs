namespace QXSceneEditor.Logic
{
    /// <summary>
    /// A plain integer triple with value semantics; copies are independent.
    /// </summary>
    public struct Point3D
    {
        public int X, Y, Z;
        public Point3D(int x, int y, int z) { X = x; Y = y; Z = z; }
    }

    /// <summary>
    /// 精灵图像帧 信息
    /// </summary>
    public struct SpriteFrames
    {
        public int StandPlayRate; public int StandStart; public int StandEnd; public int StandEffect; public int MovePlayRate; public int MoveStart; public int MoveEnd; public int MoveEffect; public int AttackPlayRate; public int AttackStart; public int AttackEnd; public int AttackEffect; public int CastingPlayRate; public int CastingStart; public int CastingEnd; public int CastingEffect; public int InjuredPlayRate; public int InjuredStart; public int InjuredEnd; public int InjuredEffect;
        public SpriteFrames(int standPlayRate, int standStart, int standEnd, int standEffect, int movePlayRate, int moveStart, int moveEnd, int moveEffect, int attackPlayRate, int attackStart, int attackEnd, int attackEffect, int castingPlayRate, int castingStart, int castingEnd, int castingEffect, int injuredPlayRate, int injuredStart, int injuredEnd, int injuredEffect)
        {
            StandPlayRate = standPlayRate; StandStart = standStart; StandEnd = standEnd; StandEffect = standEffect;
            MovePlayRate = movePlayRate; MoveStart = moveStart; MoveEnd = moveEnd; MoveEffect = moveEffect;
            AttackPlayRate = attackPlayRate; AttackStart = attackStart; AttackEnd = attackEnd; AttackEffect = attackEffect;
            CastingPlayRate = castingPlayRate; CastingStart = castingStart; CastingEnd = castingEnd; CastingEffect = castingEffect;
            InjuredPlayRate = injuredPlayRate; InjuredStart = injuredStart; InjuredEnd = injuredEnd; InjuredEffect = injuredEffect;
        }
    }

    /// <summary>
    /// 参考线样式 (Scene.xml stores it as a number)
    /// </summary>
    public enum ReferenceStyles
    {
        None = 0, Grid = 1, Box = 2
    }

    /// <summary>
    /// What the left button does on the map: move the leader, or paint the terrain of that code
    /// (0 blocks sprites, 1 is the ground every new cell starts with).
    /// </summary>
    public enum MouseLeftButtonAction
    {
        LeaderMove = -1, Obstacle = 0, Ground = 1, GreenTerrain = 2, OrangeTerrain = 3, BlueTerrain = 4
    }

    /// <summary>
    /// 精灵方向: the rows of SpriteCenters.Value and the first number of a frame's file name
    /// </summary>
    public enum SpriteDirections
    {
        North = 0, East = 1, South = 2, West = 3, None
    }

    /// <summary>
    /// 精灵状态: the columns of SpriteCenters.Value; the number also names Audio/{n}.mp3
    /// </summary>
    public enum SpriteStates
    {
        Stand = 1, Move = 2, Attack = 3, Casting = 4, Injured = 5
    }

    /// <summary>
    /// 精灵移动模式: AStar walks an A* path, Intelligent a straight line
    /// </summary>
    public enum SpriteMoveModes
    {
        AStar, Intelligent
    }
}
