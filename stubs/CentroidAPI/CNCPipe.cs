// Stand-in for CentroidAPI.CNCPipe, the pipe to the Centroid CNC control: a device, not rebuilt here.
// A plain stand-in with the members teach mode calls, as if no control were attached: every machine
// parameter reads 0, every PLC output is off, skin events go nowhere and the DRO reads zero on X, Y, Z and A.
using System;
using System.Linq;

namespace CentroidAPI
{
    public class CNCPipe
    {
        public readonly Parameter parameter = new Parameter();
        public readonly Plc plc = new Plc();
        public readonly Dro dro = new Dro();

        public class Parameter
        {
            public void GetMachineParameterValue(int number, out double value)
            {
                value = 0;
            }
        }

        public class Plc
        {
            public enum IOState { OFF, ON }

            public void GetOutputState(int number, out IOState state)
            {
                state = IOState.OFF;
            }

            public void SetSkinEventState(int number, int state) { }
        }

        public class Dro
        {
            public enum DroCoordinates { Work }

            /// <summary>
            /// One (axis, value, unit) reading for each axis.
            /// </summary>
            public void GetDro(DroCoordinates coordinates, out Tuple<string, string, string>[] dros)
            {
                dros = new[] { "X", "Y", "Z", "A" }.Select(axis => Tuple.Create(axis, "0.0000", "")).ToArray();
            }
        }
    }
}
