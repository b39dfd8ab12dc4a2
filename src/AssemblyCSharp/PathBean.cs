/*
 * Plain record of one path cell and its SpriteColor string.
 */
namespace AssemblyCSharp
{
	public class PathBean
	{
		public PathBean()
		{
		}
		public int path_x{
			get;
			set;
		}
		public int path_y{
			get;
			set;
		}
		public string SpriteColor{
			get;
			set;
		}
	}
}
