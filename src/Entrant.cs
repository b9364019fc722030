/*
 * Declares an empty Entrant class that has only a default constructor.
 */
namespace Team_Timer_Office
{
	/// <summary>
	/// Summary description for Entrant.
	/// </summary>
	public class Entrant
	{
		public Entrant()
		{
		}
	}
}
