// Stand-in for the A* Pathfinding Project's AstarPath component (named by src/Pathfinding/AstarTypes.cs only).
using UnityEngine;

public class AstarPath : MonoBehaviour
{
}
