/*
 * Stand-in for the Windows HTML Help viewer (hhctrl), a host program that cannot run here. It
 * shows nothing: each call writes one line to standard output naming what the viewer would open.
 */
using System;

namespace Team_Timer_Office
{
	public class HTMLHelp
	{
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		public struct HH_WINTYPE
		{
			public string pszType;
			public string pszCaption;
			public RECT rcWindowPos;
			public int fsValidMembers;
		}

		public static void HtmlHelp_DisplayTOC(int caller, string file)
		{
			Console.WriteLine("HTML Help: contents of " + file);
		}

		public static void HtmlHelp_DisplayIndex(int caller, string file, string keyword)
		{
			Console.WriteLine("HTML Help: index of " + file);
		}

		public static void HtmlHelp_DisplayTopic(int caller, string topic)
		{
			Console.WriteLine("HTML Help: topic " + topic);
		}

		public static void HtmlHelp_CloseAll()
		{
		}
	}
}
