/*
 * Declares shared pathfinding types that hold no behaviour of their own. The enums cover debug
 * views, heuristics, path states and logging. The delegates are callbacks for paths, nodes, graphs
 * and scan progress. The interfaces are contracts that graphs and path modifiers implement for
 * linecasts, updates and node enumeration.
 */
using UnityEngine;
using System.Collections.Generic;

public enum ConnectionType {
	Connection,
	ModifyNode,
}

/// <summary>
/// Returns an array of positions rather than a single target, given the path and the current
/// position.
/// </summary>
public delegate Vector3[] GetNextTargetDelegate (Pathfinding.Path p, Vector3 currentPosition);

public enum GraphDebugMode {
	Areas,
	G,
	H,
	F,
	Penalty,
	Connections,
	Tags,
}

public enum GraphUpdateThreading {
	UnityThread,
	SeparateThread,
	SeparateAndUnityInit,
}

public enum Heuristic {
	Manhattan,
	DiagonalManhattan,
	Euclidean,
	None,
}

public delegate void NodeDelegate (Pathfinding.GraphNode node);

public delegate void OnGraphDelegate (Pathfinding.NavGraph graph);

public delegate void OnPathDelegate (Pathfinding.Path p);

public delegate void OnScanDelegate (AstarPath script);

public delegate void OnScanStatus (Pathfinding.Progress progress);

public enum PathCompleteState {
	NotCalculated,
	Error,
	Complete,
	Partial,
}

public enum PathLog {
	None,
	Normal,
	Heavy,
	InGame,
	OnlyErrors,
}

/// <summary>
/// Members get implicit values 0 to 4 in the listed order, so adding one in the middle shifts every
/// later value.
/// </summary>
public enum PathState {
	Created,
	PathQueue,
	Processing,
	ReturnQueue,
	Returned,
}

namespace Pathfinding {

	public enum ColliderType {
		Sphere,
		Capsule,
		Ray,
	}

	public delegate void GraphNodeDelegate (GraphNode node);

	public delegate bool GraphNodeDelegateCancelable (GraphNode node);

	public enum HeuristicOptimizationMode {
		None,
		Random,
		RandomSpreadOut,
		Custom,
	}

	public interface INavmesh {
		void GetNodes (GraphNodeDelegateCancelable del);
	}

	public interface IPathModifier {
		int Order { get; }

		void Apply (Path p);
		void PreProcess (Path p);
	}

	public interface IRaycastableGraph {
		bool Linecast (Vector3 start, Vector3 end);
		bool Linecast (Vector3 start, Vector3 end, GraphNode hint);
		bool Linecast (Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);
		bool Linecast (Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
	}

	public interface IUpdatableGraph {
		void UpdateArea (GraphUpdateObject o);
		void UpdateAreaInit (GraphUpdateObject o);
		GraphUpdateThreading CanUpdateAsync (GraphUpdateObject o);
	}

	/// <summary>
	/// Values follow declaration order, so Four is 0, Eight is 1 and Six is 2; the underlying
	/// number is not the neighbour count, so cast with care.
	/// </summary>
	public enum NumNeighbours {
		Four,
		Eight,
		Six,
	}

	public enum RayDirection {
		Up,
		Down,
		Both,
	}
}

namespace Pathfinding.Util {

	public interface IAstarPooledObject {
		void OnEnterPool ();
	}
}
