/*
 * Splits a move into n chained parts, each starting where the last ended; an n of 0 or less yields
 * nothing.
 */
using System.Collections.Generic;

namespace BeldeNia
{
    public partial class ncFcts
    {
        //Cuts a move in n parts of equal progress; arcs stay on their circle, angles are shared out linearly
        public static IEnumerable<ncMove> SplitMove(ncMove move, int n)
        {
            // Positions come from this copy with RO and RO0 zeroed; each part gets its RO shared
            // out below.
            ncMove path = move.Clone();
            path.RO = 0;
            path.RO0 = 0;
            ncCoord prevP = move.P0.Clone();
            ncCoord prevA = move.A0.Clone();
            for (int i = 1; i <= n; i++)
            {
                double p = (double)i / n;
                ncCoord xyz = null;
                ncCoord abc = null;
                // p goes by ref, so any progress GetPosFromProgress hands back also drives A and
                // RO.
                GetPosFromProgress(path, ref p, ref xyz, ref abc);
                ncMove part = move.Clone();
                part.P0 = prevP;
                part.A0 = prevA;
                // The last part ends exactly on move.P, not on a computed point.
                part.P = i == n ? move.P.Clone() : xyz;
                part.A = new ncCoord(move.A0.X + p * (move.A.X - move.A0.X), move.A0.Y + p * (move.A.Y - move.A0.Y), move.A0.Z + p * (move.A.Z - move.A0.Z));
                // With n=4, RO0=0, RO=8 and p unchanged, part 2 runs from 2 to 4.
                part.RO0 = move.RO0 + (i - 1) * (move.RO - move.RO0) / n;
                part.RO = move.RO0 + p * (move.RO - move.RO0);
                part.Length = move.Length / n;
                part.MoveTime = move.MoveTime / n;
                prevP = part.P.Clone();
                prevA = part.A.Clone();
                yield return part;
            }
        }
    }
}
