// Stand-in for the A* Pathfinding Project's Pathfinding.Util.Guid: a unique id whose text form names it.
namespace Pathfinding.Util
{
    public struct Guid
    {
        private readonly System.Guid _value;

        private Guid(System.Guid value) { _value = value; }

        public static Guid NewGuid() { return new Guid(System.Guid.NewGuid()); }

        public override string ToString() { return _value.ToString("N"); }
    }
}
