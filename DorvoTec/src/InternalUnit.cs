using IxdaLio.CycadDOM.Measurement;

namespace DorvoTec
{
    /// <summary>
    /// A length taken as it is stored in the drawing (its value and unit unchanged): cast from a
    /// measurement, and used wherever a measurement is expected.
    /// </summary>
    public struct InternalUnit
    {
        private MeasurementUnit value;

        private InternalUnit(MeasurementUnit value)
        {
            this.value = value;
        }

        public static explicit operator InternalUnit(MeasurementUnit value)
        {
            return new InternalUnit(value);
        }

        public static implicit operator MeasurementUnit(InternalUnit unit)
        {
            return unit.value;
        }
    }
}
