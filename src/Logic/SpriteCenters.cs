/*
 * Stores one sprite center point for each of four facing directions and five actions in a
 * two-dimensional Point grid that the constructor fills.
 */
using System.Windows;

namespace QXSceneEditor.Logic
{
    public struct SpriteCenters//Структура, которая хранит значения центров для каждого направления и действия
    {
        /// <summary>
        /// Indexed as [direction, action]: direction 0 north, 1 east, 2 south, 3 west; action 1
        /// stand, 2 move, 3 attack, 4 casting, 5 injured. It is null when the struct is created
        /// without this constructor, and copies of the struct share the same array.
        /// </summary>
        public Point[,] Value;

        /// <summary>
        ///Конструктор структуры SpriteCenters 
        /// </summary>
        public SpriteCenters(Point northStand, Point northMove, Point northAttack, Point northCasting, Point northInjured, 
            Point eastStand, Point eastMove, Point eastAttack, Point eastCasting, Point eastInjured, 
            Point southStand, Point southMove, Point southAttack, Point southCasting, Point southInjured, 
            Point westStand, Point westMove, Point westAttack, Point westCasting, Point westInjured)
        {
            // Action columns 0 and 6 are never assigned here, so they keep the default Point
            // (0,0).
            Value = new Point[4, 7];
            Value[0, 1] = northStand;
            Value[0, 2] = northMove;
            Value[0, 3] = northAttack;
            Value[0, 4] = northCasting;
            Value[0, 5] = northInjured;
            Value[1, 1] = eastStand;
            Value[1, 2] = eastMove;
            Value[1, 3] = eastAttack;
            Value[1, 4] = eastCasting;
            Value[1, 5] = eastInjured;
            Value[2, 1] = southStand;
            Value[2, 2] = southMove;
            Value[2, 3] = southAttack;
            Value[2, 4] = southCasting;
            Value[2, 5] = southInjured;
            Value[3, 1] = westStand;
            Value[3, 2] = westMove;
            Value[3, 3] = westAttack;
            // For example, westCasting is read back from Value[3, 4].
            Value[3, 4] = westCasting;
            Value[3, 5] = westInjured;

        }
    }
}
