/*
 * A plain record of an id, designation and complement, joined with " - " for display.
 */
namespace MIVENIX
{
	public class OCSDataObject
	{
		public int id;
		public string designation;
		public string complement;

		public override string ToString()
		{
			return id.ToString() + " - " + designation + " - " + complement;
		}

		public string ToStringNoID()
		{
			return designation + " - " + complement;
		}
	}

}
