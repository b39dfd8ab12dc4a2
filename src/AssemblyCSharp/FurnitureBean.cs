/*
 * Plain record of one placed furniture item: coordinates and angle kept as strings, furn_v and
 * furn_index as integers.
 */
namespace AssemblyCSharp
{
	public class FurnitureBean
	{
		public FurnitureBean()
		{
		}
		public string furn_x{
			get;
			set;
		}
		public string furn_y{
			get;
			set;
		}
		
		public int furn_v{
			get;
			set;
		}
		public string furn_angle{
			get;
			set;
		}
		public int furn_index{
			get;
			set;
		}

	}
}
