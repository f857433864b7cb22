using System;
using System.Collections.Generic;
using IxdaLio.CycadDOM;

namespace DorvoTec
{
    /// <summary>
    /// The mass and volume flows into and out of a process unit, summed over the process streams
    /// glued to its connection points. A stream whose end is glued to the unit flows in; a stream
    /// whose start is glued to it flows out. Mass flows are given in t/hr and volume flows in
    /// m3/hr, whatever units the streams hold them in.
    /// </summary>
    public class MassAndEnergyFlowsProcessUnit
    {
        private const string massUnit = "t/hr";
        private const string volumeUnit = "m3/hr";

        private UnitConversionFactors factors = new UnitConversionFactors();

        public MassAndEnergyFlowsProcessUnit()
        {
        }

        /// <summary>
        /// The unit MassToUnit/VolumeToUnit report in: "m3/hr" for the volume flows.
        /// </summary>
        public string ProcessStreamVolumeUnits()
        {
            return volumeUnit;
        }

        /// <summary>
        /// The total mass flow of the streams into the unit, in t/hr.
        /// </summary>
        public double MassToUnit(Element unit)
        {
            double total = 0.0;
            foreach (ProcessStream ps in ConnectedStreams(unit, PlugPointType.End))
            {
                total += ps.MBStream.StreamTotalMass * factors.Factor(ps.MBStream.StreamTotalMassUnit, massUnit);
            }
            return total;
        }

        /// <summary>
        /// The total mass flow of the streams out of the unit, in t/hr.
        /// </summary>
        public double MassFromUnit(Element unit)
        {
            double total = 0.0;
            foreach (ProcessStream ps in ConnectedStreams(unit, PlugPointType.Start))
            {
                total += ps.MBStream.StreamTotalMass * factors.Factor(ps.MBStream.StreamTotalMassUnit, massUnit);
            }
            return total;
        }

        /// <summary>
        /// The total volumetric flow of the streams into the unit, in m3/hr.
        /// </summary>
        public double VolumeToUnit(Element unit)
        {
            double total = 0.0;
            foreach (ProcessStream ps in ConnectedStreams(unit, PlugPointType.End))
            {
                total += ps.MBStream.VolmetricFlow * factors.Factor(ps.MBStream.VolmetricFlowUnit, volumeUnit);
            }
            return total;
        }

        /// <summary>
        /// The design volumetric flow into the unit, in m3/hr: each inlet stream's flow times its
        /// design factor.
        /// </summary>
        public double VolumeDesignToUnit(Element unit)
        {
            double total = 0.0;
            foreach (ProcessStream ps in ConnectedStreams(unit, PlugPointType.End))
            {
                total += ps.MBStream.VolmetricFlow * factors.Factor(ps.MBStream.VolmetricFlowUnit, volumeUnit) * ps.DesignFactor;
            }
            return total;
        }

        /// <summary>
        /// The process streams whose plug point of the given end is glued to one of the unit's
        /// connection points, each once.
        /// </summary>
        private static List<ProcessStream> ConnectedStreams(Element unit, PlugPointType end)
        {
            List<ProcessStream> streams = new List<ProcessStream>();
            foreach (ConnectionPoint cp in unit.ConnectionPoints)
            {
                foreach (PlugPoint plug in cp.Connections)
                {
                    ProcessStream ps = plug.Owner as ProcessStream;
                    if (ps != null && plug.Type == end && !streams.Contains(ps))
                    {
                        streams.Add(ps);
                    }
                }
            }
            return streams;
        }
    }
}
