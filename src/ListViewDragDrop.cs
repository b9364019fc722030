/*
 * Declares ListViewDragDrop with an empty constructor and no other members.
 */
using System.Windows.Forms;

namespace Team_Timer_Office
{
	public class ListViewDragDrop
	{
		public ListViewDragDrop()
		{
		}
	}
}
