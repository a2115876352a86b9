// Stand-in for the A* Pathfinding Project's Seeker: no graph knows obstacles here, so a path goes straight from start to end.
using System.Collections.Generic;
using UnityEngine;

public class Seeker : MonoBehaviour
{
    public Pathfinding.Path StartPath(Vector3 start, Vector3 end, System.Action<Pathfinding.Path> callback)
    {
        var path = new Pathfinding.Path { vectorPath = new List<Vector3> { start, end }, error = false };
        if (callback != null) callback(path);
        return path;
    }
}
