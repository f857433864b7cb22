namespace IxdaLio.CycadDOM
{
	using System;

	/// <summary>
	/// The direction of a connection point. A plug at the start of a connector connects to
	/// outgoing points, a plug at its end to incoming points; points of both directions take
	/// either. The element libraries use several names for the two directions.
	/// </summary>
	[Flags]
	public enum ConnectionPointType
	{
		/// <summary>No direction given: nothing restricts what connects.</summary>
		Undefined = 0,
		/// <summary>Flow comes in here.</summary>
		Input = 1,
		/// <summary>Flow goes out here.</summary>
		Output = 2,
		/// <summary>Flow in and out.</summary>
		InputOutput = Input | Output,

		In = Input, Inlet = Input, Incoming = Input, Incomming = Input, Inflow = Input, IsInput = Input,
		INPUT = Input, Feed = Input, UpstreamProcessFluidIn = Input, Slave = Input, Plug = Input,
		Datum = Input, Spill = Input, One = Input,
		Out = Output, Outlet = Output, Outgoing = Output, Outflow = Output, IsOutput = Output, OUTPUT = Output,
		DownstreamProcessFluidOut = Output, Master = Output, Jack = Output, Socket = Output, Pin = Output,
		Stream = Output, Product = Output, Slurry = Output, Many = Output,
		IncomingOutgoing = InputOutput, CONNECTIONPOINTTYPE_INPUTOUTPUT = InputOutput, Any = InputOutput
	}

	/// <summary>
	/// Which end of a connector a plug point is. The process libraries call the start, where the
	/// flow enters the connector, its input, and the end its output.
	/// </summary>
	public enum PlugPointType
	{
		/// <summary>The start of the connector (it connects to outgoing points).</summary>
		Start = 0,
		/// <summary>The end of the connector (it connects to incoming points).</summary>
		End = 1,
		/// <summary>Same as Start.</summary>
		Input = Start,
		/// <summary>Same as End.</summary>
		Output = End
	}

	/// <summary>
	/// Which of an element's connections GetConnectedElements follows: the elements whose flow
	/// comes in (through the element's incoming points), the ones its flow goes to, or both.
	/// </summary>
	public enum ConnectionFlow
	{
		/// <summary>Elements connected to the incoming points.</summary>
		Input = 1,
		/// <summary>Elements connected to the outgoing points.</summary>
		Output = 2,
		/// <summary>Elements connected anywhere.</summary>
		BiDirectional = 3,

		Inflow = Input, Upstream = Input, Sender = Input, Source = Input,
		Outlet = Output, Downstream = Output, OutputFlow = Output, Receiver = Output, Forward = Output
	}

	/// <summary>
	/// The marker drawn for an element point.
	/// </summary>
	public enum ElementPointShapeType
	{
		/// <summary>A square.</summary>
		Rectangle = 0,
		/// <summary>A circle.</summary>
		Circle = 1,
		/// <summary>A diamond.</summary>
		Diamond = 2,
		/// <summary>A triangle.</summary>
		Triangle = 3,
		/// <summary>A cross.</summary>
		Cross = 4,
		ELEMENT_POINT_SHAPE_RECTANGLE = Rectangle,
		ELEMENT_POINT_SHAPE_DIAMOND = Diamond
	}

	/// <summary>
	/// The size of the marker drawn for an element point, in pixels across.
	/// </summary>
	public enum ElementPointShapeSize
	{
		Minimum = 3,
		Smallest = 4,
		Small = 5,
		Medium = 7,
		Large = 9,
		Large2 = 11,
		ELEMENT_POINT_SIZE_3X3 = Minimum
	}

	/// <summary>
	/// The most connections a connection point takes.
	/// </summary>
	public enum MaxLimit
	{
		/// <summary>Any number.</summary>
		NoLimit = -1,
		/// <summary>One connection.</summary>
		One = 1,
		/// <summary>Twenty-one connections.</summary>
		TwentyOne = 21
	}

	/// <summary>
	/// How a connector finds its route between its ends.
	/// </summary>
	public enum ConnectorRouting
	{
		/// <summary>The route stays as drawn.</summary>
		None = 0,
		/// <summary>Right-angled segments.</summary>
		Orthogonal = 1,
		/// <summary>A straight line.</summary>
		Direct = 2,
		Lines = Orthogonal, Rectilinear = Orthogonal, TemplateRouting = Orthogonal, Manual = None
	}
}
