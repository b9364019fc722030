/*
 * Holds one keypress chart node: the form type it opens, its key path from the root copied into an
 * ArrayList, and an optional context menu. A null key array gives an empty path.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Team_Timer_Office
{
	/// <summary>
	/// Key represents a node on a keypress chart.
	/// </summary>
	public class Key
	{
		public Type type;				// Type of form associated with the key
		public ArrayList keys;			// Path to form from root
		public ContextMenu menu = null; // context menu for entity form.

		// Constructor copies arrays into an array list
		public Key(Type form, params object[] keys) 
		{
			this.keys = new ArrayList();
			if (keys != null)
				for (int i=0; i<keys.Length; i++)
					this.keys.Add(keys[i]);
			this.type = form;
		}
	}
}
