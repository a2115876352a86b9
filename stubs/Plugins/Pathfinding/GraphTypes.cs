// Stand-in for the A* Pathfinding Project's graph types that src/Pathfinding/AstarTypes.cs names as types only.
namespace Pathfinding
{
    public class GraphNode { }

    public class NavGraph { }

    public class GraphUpdateObject { }

    public struct GraphHitInfo { }

    public struct Progress { }
}
