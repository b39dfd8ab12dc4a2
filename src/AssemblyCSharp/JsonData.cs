/*
 * Empty class with only a parameterless constructor; it holds no data.
 */
using LitJson;

namespace AssemblyCSharp
{
	public class JsonData
	{
		public JsonData ()
		{
		}
	}
}
