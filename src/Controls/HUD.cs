/*
 * A sealed StaticObject that adds nothing beyond its parameterless constructor.
 */
using System.Windows;
using System.Windows.Controls;
namespace QXSceneEditor.Controls
{
    public sealed class HUD : StaticObject
    {
        public HUD()
        {
        }
    }
}
