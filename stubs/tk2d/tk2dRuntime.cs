// Stand-in for 2D Toolkit (tk2d): the tile-map namespace that FPM.cs imports and takes nothing from. A namespace
// only reaches another assembly through a type in it, hence the marker.
namespace tk2dRuntime.TileMap
{
    internal static class NamespaceMarker
    {
    }
}
