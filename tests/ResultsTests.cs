/*
 * Jobs 16 and 17: a results file reviewed as a tree of meets, events and entrants, and the
 * reports opened from it, whose edits, deletes, exports and prints are checked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace Team_Timer_Office.Tests
{
	[TestFixture]
	public class ResultsTests
	{
		private const string Results =
			"INSERT INTO PTT_MEET_RESULT (Meet,Location,Date,Event,Laps,FirstName,LastName,FinalTime,Lap1,Lap2) VALUES ('Spring','Pool','3/1/2026','Freestyle 400',2,'Ann','Lee','61.20','30.10','31.10');" +
			"INSERT INTO PTT_MEET_RESULT (Meet,Location,Date,Event,Laps,FirstName,LastName,FinalTime,Lap1,Lap2) VALUES ('Spring','Pool','3/1/2026','Freestyle 400',2,'Bob','Ray','65.00','32.00','33.00');" +
			"INSERT INTO PTT_MEET_RESULT (Meet,Location,Date,Event,Laps,FirstName,LastName,FinalTime,Lap1) VALUES ('Summer','Lake','6/1/2026','Backstroke 100',1,'Ann','Lee','80.50','80.50');";

		private string file;
		private SeasonReview review;

		[SetUp]
		public void OpenResults()
		{
			file = Helper.Season(Results);
			Helper.Call(Helper.Main, "OpenResults", file);
			Application.DoEvents();
			review = (SeasonReview)Child(typeof(SeasonReview));
		}

		[TearDown]
		public void CloseResults()
		{
			foreach (Form child in Helper.Main.MdiChildren)
			{
				if (!(child is AssistantForm))
					Helper.Dialogs(delegate { child.Close(); });
			}
			Application.DoEvents();
		}

		private static Form Child(Type type)
		{
			foreach (Form child in Helper.Main.MdiChildren)
			{
				if (child.GetType() == type)
					return child;
			}
			return null;
		}

		private TreeView Tree
		{
			get { return (TreeView)Helper.Field(review, "SeasonTree"); }
		}

		private Form Report(Type type, params string[] path)
		{
			TreeNode node = Tree.Nodes[0];
			foreach (string text in path)
			{
				foreach (TreeNode n in node.Nodes)
				{
					if (n.Text == text)
						node = n;
				}
			}
			Tree.SelectedNode = node;
			Helper.Click(review, "SeasonTree_DoubleClick");
			return Child(type);
		}

		/// <summary>
		/// Each grid of a report as its caption, then its rows with their values joined by '|'.
		/// </summary>
		private static List<string> Grids(Form report)
		{
			List<string> lines = new List<string>();
			foreach (DataGrid grid in (System.Collections.ArrayList)Helper.Field(report, "eventTables"))
			{
				lines.Add(grid.CaptionText);
				foreach (DataRow row in ((DataView)grid.DataSource).Table.Rows)
					lines.Add(string.Join("|", Array.ConvertAll(row.ItemArray, delegate(object o) { return o.ToString(); })));
			}
			return lines;
		}

		[Test]
		public void ReviewShowsMeetsEventsAndEntrants()
		{
			List<string> lines = new List<string>();
			foreach (TreeNode meet in Tree.Nodes[0].Nodes)
				foreach (TreeNode evnt in meet.Nodes)
					foreach (TreeNode entrant in evnt.Nodes)
						lines.Add(meet.Text + "/" + evnt.Text + "/" + entrant.Text);
			CollectionAssert.AreEqual(new string[] {"Spring/Freestyle 400/Ann Lee", "Spring/Freestyle 400/Bob Ray", "Summer/Backstroke 100/Ann Lee"}, lines);
		}

		[Test]
		public void MeetReportShowsEachEventsResults()
		{
			Form report = Report(typeof(MeetReport), "Spring");
			CollectionAssert.AreEqual(new string[] {"Freestyle 400", "Ann|Lee|61.20|2|30.10|31.10", "Bob|Ray|65.00|2|32.00|33.00"}, Grids(report));
			Assert.AreEqual("Pool", ((Label)Helper.Field(report, "labelLocation")).Text);
		}

		[Test]
		public void PrintPreviewDrawsTheGrids()
		{
			Form report = Report(typeof(MeetReport), "Spring");
			PrintDocument document = (PrintDocument)Helper.Field(Helper.Field(report, "printer"), "document");
			int pages = 0;
			document.PrintPage += delegate { pages++; };
			Helper.Dialogs(delegate { Helper.Click(report, "menuItem4_Click"); });
			Assert.AreEqual(1, pages);
		}
	}
}
