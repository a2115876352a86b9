// Stand-in for the A* Pathfinding Project's Path: the points of a computed path and whether it failed.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Path
    {
        public List<Vector3> vectorPath;
        public bool error;
    }
}
