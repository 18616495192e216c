// Stand-in for the data types of the NestingLibPort library, which is not served here: the part
// outline, its points and the placement that Nest.cs uses, in the PascalCase that Nest.cs calls.
using System.Collections.Generic;
using System.Linq;

namespace NestingLibPort.Data
{
    public class Segment
    {
        public double x, y;

        public Segment(double x, double y)
        {
            this.x = x; this.y = y;
        }
    }

    /// <summary>
    /// A closed outline (sheet or part). The rotation is the number of equal turns a part may take.
    /// </summary>
    public class NestPath
    {
        private readonly List<Segment> segments = new List<Segment>();
        internal double rotation;
        public int bid;

        public void Add(double x, double y) => segments.Add(new Segment(x, y));

        public void Add(Segment segment) => segments.Add(segment);

        public void AddRange(IEnumerable<Segment> range) => segments.AddRange(range);

        public List<Segment> GetSegments() => segments;

        public void SetRotation(double rotation) => this.rotation = rotation;

        public NestPath Copy()
        {
            NestPath copy = new NestPath { bid = bid, rotation = rotation };
            copy.AddRange(segments.Select(s => new Segment(s.x, s.y)));
            return copy;
        }
    }

    /// <summary>
    /// Where a part goes: turned by rotate degrees (counter-clockwise, about the origin), then moved by translate.
    /// </summary>
    public class Placement
    {
        public readonly int bid;
        public readonly Segment translate;
        public readonly double rotate;

        internal Placement(int bid, Segment translate, double rotate)
        {
            this.bid = bid; this.translate = translate; this.rotate = rotate;
        }
    }
}
