/*
 * Plain record of one obstacle edit: integer grid cell and obstacle_type.
 */
namespace AssemblyCSharp
{
	public class ObstacleBean
	{
		public ObstacleBean()
		{
		}
		public int obstacle_x{
			get;
			set;
		}
		public int obstacle_y{
			get;
			set;
		}
		public int obstacle_type{
			get;
			set;
		}

	}
}
