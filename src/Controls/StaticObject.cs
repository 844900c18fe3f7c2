/*
 * An abstract GameBase subclass with no members of its own; HUD derives from it.
 */
using System.Windows;
using System.Windows.Controls;
namespace QXSceneEditor.Controls
{
    public abstract class StaticObject : GameBase
    {
    }
}
