/*
 * Stand-in for the product's registration (licence) check, whose scheme is not in this code. This
 * copy is never registered, so Save As stays behind the check.
 */
namespace Team_Timer_Office
{
	public class Registration
	{
		public bool Registered
		{
			get { return false; }
		}
	}
}
