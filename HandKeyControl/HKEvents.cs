namespace HandKeyControl
{
	/// <summary>
	/// Description résumée de HKEvents.
	/// </summary>
	public class HKEvents
	{
		/// <summary>
		/// Holds no state or members, so constructing it has no effect.
		/// </summary>
		public HKEvents()
		{
		}
	}
}
