/*
 * Plain record of a named map location; every field, coordinates and angle included, is a string.
 */
namespace AssemblyCSharp
{
	public class LocatonBean
	{
		public LocatonBean()
		{
		}
		public string location_name{
			get;
			set;
		}
		public string location_type{
			get;
			set;
		}
		public string location_x{
			get;
			set;
		}
		public string location_y{
			get;
			set;
		}
		public string location_angle{
			get;
			set;
		}
	}
}
