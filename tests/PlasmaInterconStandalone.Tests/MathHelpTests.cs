using System;
using System.Windows;
using Xunit;
using PlasmaInterconStandalone;

namespace PlasmaInterconStandalone.Tests
{
    // Math Help's tangent line-arc solver: the tangents from (10,0) to the circle of radius 5 round
    // the origin touch it where cos = 5/10, at (2.5, -4.330) and (2.5, 4.330).
    public class MathHelpTests
    {
        private static readonly Geometry.Circle2D Circle = new Geometry.Circle2D { cp = new Point(0, 0), radius = 5 };

        [Fact]
        public void TangentLineArcFindsBothTangentPoints()
        {
            var tangents = Geometry.TG_TanPtCircle(new Point(10, 0), Circle);
            double y = 5 * Math.Sqrt(3) / 2;
            Assert.Equal(2, tangents.output);
            Assert.Equal(2.5, tangents.p1.X, 6);
            Assert.Equal(-y, tangents.p1.Y, 6);
            Assert.Equal(2.5, tangents.p2.X, 6);
            Assert.Equal(y, tangents.p2.Y, 6);
        }

        [Fact]
        public void TangentLineArcHasOneSolutionOnTheCircleAndNoneInside()
        {
            var onCircle = Geometry.TG_TanPtCircle(new Point(5, 0), Circle);
            Assert.Equal(1, onCircle.output);
            Assert.Equal(5, onCircle.p1.X, 6);
            Assert.Equal(0, onCircle.p1.Y, 6);

            Assert.Equal(0, Geometry.TG_TanPtCircle(new Point(1, 0), Circle).output);
        }
    }
}
