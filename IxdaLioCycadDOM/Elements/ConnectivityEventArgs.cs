namespace IxdaLio.CycadDOM
{
	using System;

	/// <summary>
	/// Data of a connection or disconnection between a plug point (the end of a connector) and a
	/// connection point.
	/// </summary>
	public class ConnectivityEventArgs : EventArgs
	{
		private ConnectionPoint connectionPoint;
		private PlugPoint plugPoint;
		private ConnectionFlow connectionFlow;

		/// <summary>
		/// Creates the event data. The flow is the direction of the connection point: Input when
		/// flow comes into its owner there.
		/// </summary>
		public ConnectivityEventArgs(ConnectionPoint connectionPoint, PlugPoint plugPoint)
			: this(connectionPoint, plugPoint, connectionPoint)
		{
		}

		/// <summary>
		/// Creates the data of a join as the element at one end of a connector hears it: the point
		/// and plug at the other end, with the direction of the element's own point (Output: the
		/// other element lies downstream).
		/// </summary>
		public ConnectivityEventArgs(ConnectionPoint connectionPoint, PlugPoint plugPoint, ConnectionPoint ownPoint)
		{
			this.connectionPoint = connectionPoint;
			this.plugPoint = plugPoint;
			this.connectionFlow = ownPoint != null && (ownPoint.Type & ConnectionPointType.Output) != 0 &&
				(ownPoint.Type & ConnectionPointType.Input) == 0 ? ConnectionFlow.Output : ConnectionFlow.Input;
		}

		/// <summary>
		/// Gets the connection point that is connected or disconnected.
		/// </summary>
		public ConnectionPoint ChangedConnectionPoint
		{
			get { return this.connectionPoint; }
		}

		/// <summary>
		/// Gets the plug point that is connected or disconnected.
		/// </summary>
		public PlugPoint ChangedPlugPoint
		{
			get { return this.plugPoint; }
		}

		/// <summary>
		/// Gets the plug point that is connected or disconnected (same as
		/// <see cref="ChangedPlugPoint"/>).
		/// </summary>
		public PlugPoint AffectedPlugPoint
		{
			get { return this.plugPoint; }
		}

		/// <summary>
		/// Gets the direction of the connection point.
		/// </summary>
		public ConnectionFlow ConnectionFlow
		{
			get { return this.connectionFlow; }
		}
	}
}
