/*
 * Declares an empty class with only a default constructor.
 */
using System.Windows.Forms;

namespace Team_Timer_Office
{
	public class Event
	{
		public Event()
		{
		}
	}
}
