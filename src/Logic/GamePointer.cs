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
}
