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
	/// <summary>
	/// Every test starts from a new season file holding the three results below, opened through the
	/// main window's private OpenResults, and from the review window that this opens; teardown
	/// closes the test's windows so that Helper.Child, which returns the first match, never finds a
	/// report left over from an earlier test.
	/// </summary>
	[TestFixture]
	public class ResultsTests
	{
		/// <summary>
		/// Ann Lee and Bob Ray swim Spring's two-lap Freestyle 400, and Ann Lee also swims Summer's
		/// one-lap Backstroke 100, whose insert gives no Lap2.
		/// </summary>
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
			// OpenResults is reached by reflection, and Helper.Call picks the first method with
			// this name that takes one argument.
			Helper.Call(Helper.Main, "OpenResults", file);
			// Pumping messages lets the review window appear among the MDI children before it is
			// looked up.
			Application.DoEvents();
			review = (SeasonReview)Helper.Child(typeof(SeasonReview));
		}

		[TearDown]
		public void CloseChildren()
		{
			// Every child except the assistant is closed, and any closing question is answered
			// with Helper.Reply.
			Helper.CloseChildren();
		}

		private TreeView Tree
		{
			get { return (TreeView)Helper.Field(review, "SeasonTree"); }
		}

		/// <summary>
		/// Walks down from the root, at each level taking the child whose text matches; if two
		/// children match, the last one wins, and if none matches, the walk stays where it is, so a
		/// misspelt path opens the parent's report. The node reached is selected and double-clicked
		/// as a user would, and the first open window of the given type is returned.
		/// </summary>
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
			return Helper.Child(type);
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
				// Rows come from the view's underlying table, so they follow the table's order and
				// not any sort set on the view.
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
			// Meets, then their events, then their entrants by first and last name, in the order
			// that Results inserts them.
			CollectionAssert.AreEqual(new string[] {"Spring/Freestyle 400/Ann Lee", "Spring/Freestyle 400/Bob Ray", "Summer/Backstroke 100/Ann Lee"}, lines);
		}

		[Test]
		public void MeetReportShowsEachEventsResults()
		{
			Form report = Report(typeof(MeetReport), "Spring");
			// Each grid is captioned with its event, and a row's columns run FirstName, LastName,
			// FinalTime, Laps, Lap1, Lap2.
			CollectionAssert.AreEqual(new string[] {"Freestyle 400", "Ann|Lee|61.20|2|30.10|31.10", "Bob|Ray|65.00|2|32.00|33.00"}, Grids(report));
			Assert.AreEqual("Pool", ((Label)Helper.Field(report, "labelLocation")).Text);
		}

		private static string Pdfs
		{
			// This is the folder under the user's Personal folder where the tests look for the
			// PDFs that cups-pdf writes.
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF"); }
		}

		/// <summary>
		/// Waits until the printer's queue is empty, then returns the PDFs that cups-pdf has made,
		/// oldest first.
		/// </summary>
		private static string[] Printed()
		{
			// lpstat -o lists the queued jobs, so the loop polls every half second for at most 120
			// tries, about a minute, until the queue is empty.
			for (int i = 0; i < 120 && Run("lpstat", "-o") != ""; i++)
				System.Threading.Thread.Sleep(500);
			// Creating the folder first means GetFiles does not fail when nothing has been printed
			// yet.
			Directory.CreateDirectory(Pdfs);
			string[] files = Directory.GetFiles(Pdfs, "*.pdf");
			// Sorting oldest first means that, after one new print, the new file sits at the index
			// equal to the count taken before printing.
			Array.Sort(files, delegate(string a, string b) { return File.GetLastWriteTime(a).CompareTo(File.GetLastWriteTime(b)); });
			return files;
		}

		private static string Run(string command, string arguments)
		{
			System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo(command, arguments);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
			{
				// All of standard output is read before waiting, so a long output cannot fill the
				// pipe and stall the child process.
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		/// <summary>
		/// The number of pages drawn while the handler runs; a print dialog is answered with its OK
		/// button, as a user does.
		/// </summary>
		private static int Pages(Form report, string handler)
		{
			// Both the report's printer field and that object's document field are reached by
			// reflection.
			PrintDocument document = (PrintDocument)Helper.Field(Helper.Field(report, "printer"), "document");
			int pages = 0;
			PrintPageEventHandler count = delegate { pages++; };
			document.PrintPage += count;
			// Any modal dialog that has an accept button, such as a print dialog, gets that button
			// clicked; a dialog still left open is later closed by Helper.Dialogs with Reply.
			Helper.Dialogs(delegate { Helper.Click(report, handler); }, delegate(Form dialog)
			{
				if (dialog.AcceptButton != null)
					dialog.AcceptButton.PerformClick();
			});
			// Removing the counter ensures that later calls count only their own pages.
			document.PrintPage -= count;
			return pages;
		}

		private static DataGrid Grid(Form report, int index)
		{
			return (DataGrid)((System.Collections.ArrayList)Helper.Field(report, "eventTables"))[index];
		}

		[Test]
		public void PrintAfterPrintPreviewPrintsTheGridsText()
		{
			Form report = Report(typeof(MeetReport), "Spring");
			((DataView)Grid(report, 0).DataSource).Sort = "FinalTime DESC";
			int before = Printed().Length;
			// menuItem4_Click is the print preview, as the test names have it; it draws pages, but
			// only the real print that follows adds a PDF.
			Assert.Greater(Pages(report, "menuItem4_Click"), 0);
			Assert.Greater(Pages(report, "menuItemPrint_Click"), 0);
			string[] printed = Printed();
			Assert.AreEqual(before + 1, printed.Length);
			// The "-" argument makes pdftotext write the text to standard output.
			string text = Run("pdftotext", "\"" + printed[before] + "\" -");
			foreach (string expected in new string[] {"Spring Pool 3/1/2026", "Freestyle 400", "FinalTime", "61.20", "65.00"})
				StringAssert.Contains(expected, text);
			// 65.00 must appear before 61.20, which shows that the print follows the view's sort
			// rather than the table's order.
			Assert.Less(text.IndexOf("65.00"), text.IndexOf("61.20"), "rows in the grid's sort order");
		}

		/// <summary>
		/// With a title font far larger than the grid's, every page still ends above its bottom
		/// margin: no dark pixel of a drawn page lies below it.
		/// </summary>
		[Test]
		public void PrintedRowsStayAboveTheBottomMargin()
		{
			string rows = "";
			// Ninety one-lap results in a new meet, with times from 30.00 to 119.00, give the
			// meet's grid more than a page of rows.
			for (int i = 0; i < 90; i++)
				rows += "INSERT INTO PTT_MEET_RESULT (Meet,Location,Date,Event,Laps,FirstName,LastName,FinalTime,Lap1) VALUES ('Autumn','Bay','9/1/2026','Fly 50',1,'N" + i + "','Row','" + (30 + i) + ".00','1');";
			Helper.Execute(file, rows);
			// The file was changed directly, so the review reloads it and the tree gains an Autumn
			// node to open.
			Helper.Call(review, "SeasonReview_DataSetChanged");
			Form report = Report(typeof(MeetReport), "Autumn");
			((Label)Helper.Field(report, "labelMeet")).Font = new System.Drawing.Font("Tahoma", 40);
			// The report's own preview runs first; then the same document is printed into a
			// PreviewPrintController, which keeps each page as an image instead of sending it to a
			// printer.
			Pages(report, "menuItem4_Click");
			PrintDocument document = (PrintDocument)Helper.Field(Helper.Field(report, "printer"), "document");
			PreviewPrintController preview = new PreviewPrintController();
			document.PrintController = preview;
			document.Print();
			PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
			Assert.Greater(pages.Length, 1);
			int dark = 0;
			foreach (PreviewPageInfo page in pages)
			{
				System.Drawing.Bitmap image = new System.Drawing.Bitmap(page.Image);
				int height = document.DefaultPageSettings.PaperSize.Height;
				// Paper height and margins are in hundredths of an inch, so the margin is scaled
				// to image rows: on Letter paper, 1100 high with a 100 margin, an image 1100 rows
				// high has the margin at row 1000.
				int bottom = image.Height * (height - document.DefaultPageSettings.Margins.Bottom) / height;
				// Scanning starts two rows below the margin line and counts any pixel under half
				// brightness as ink.
				for (int y = bottom + 2; y < image.Height; y++)
					for (int x = 0; x < image.Width; x++)
						if (image.GetPixel(x, y).GetBrightness() < 0.5f)
							dark++;
			}
			Assert.AreEqual(0, dark);
		}

		[Test]
		public void PrintPreviewAfterPrintPrintsNothingMore()
		{
			Form report = Report(typeof(EntrantReport), "Spring", "Freestyle 400", "Ann Lee");
			int before = Printed().Length;
			Assert.Greater(Pages(report, "menuItemPrint_Click"), 0);
			// The print made exactly one new PDF.
			Assert.AreEqual(before + 1, Printed().Length);
			Assert.Greater(Pages(report, "menuItem4_Click"), 0);
			// The preview that follows the print leaves the count unchanged, so the document is
			// not sent to the printer a second time.
			Assert.AreEqual(before + 1, Printed().Length);
		}
	
		/// <summary>
		/// Edits a cell of the report's first grid as the grid does: the row's edit ends and its
		/// view reports the change.
		/// </summary>
		private static void Edit(Form report, string column, string value)
		{
			DataGrid grid = (DataGrid)((System.Collections.ArrayList)Helper.Field(report, "eventTables"))[0];
			// The report is told that the pointer entered this grid, as it would before a user
			// edits it; a later test sends the pointer to another grid in the middle of an edit.
			Helper.Call(report, "eventTable_MouseEnter", grid, EventArgs.Empty);
			// Row 0 of the view, so with a sort set this is the first row shown, not the table's
			// first row.
			DataRowView row = ((DataView)grid.DataSource)[0];
			row.BeginEdit();
			row[column] = value;
			// Ending the edit commits the row, and the asserts after each Edit check that the
			// change has reached the file.
			row.EndEdit();
		}

		private static void Delete(Form report)
		{
			DataGrid grid = (DataGrid)((System.Collections.ArrayList)Helper.Field(report, "eventTables"))[0];
			Helper.Call(report, "eventTable_MouseEnter", grid, EventArgs.Empty);
			// The tests expect this to remove the first row of the grid in its view order.
			Helper.Click(report, "menuItemDelete_Click");
		}

		[Test]
		public void MeetReportEditAndDeleteChangeTheFile()
		{
			Form report = Report(typeof(MeetReport), "Spring");
			Edit(report, "FinalTime", "60.90");
			Delete(report);
			// Ann's Spring row is edited and then deleted as the grid's first row, leaving Bob in
			// Spring and Ann's Summer row.
			CollectionAssert.AreEqual(new string[] {"Spring|Bob|65.00", "Summer|Ann|80.50"}, Helper.Rows(file, "select Meet,FirstName,FinalTime from PTT_MEET_RESULT"));
			// Cy is written straight to the file, so the report is closed and the review reloaded
			// before the meet is opened again.
			Helper.Execute(file, "INSERT INTO PTT_MEET_RESULT (Meet,Location,Date,Event,Laps,FirstName,LastName,FinalTime,Lap1,Lap2) VALUES ('Spring','Pool','3/1/2026','Freestyle 400',2,'Cy','Fox','70.00','35.00','35.00');");
			Helper.Dialogs(delegate { report.Close(); });
			Helper.Call(review, "SeasonReview_DataSetChanged");
			report = Report(typeof(MeetReport), "Spring");
			// Sorted slowest first, the grid's first row is Cy's, the table's second; a renamed
			// entrant is found by the name the row had.
			((DataView)Grid(report, 0).DataSource).Sort = "FinalTime DESC";
			Edit(report, "FirstName", "Di");
			// The rename changes Cy's row in place, and the time is kept.
			CollectionAssert.AreEqual(new string[] {"Spring|Bob|65.00", "Summer|Ann|80.50", "Spring|Di|70.00"}, Helper.Rows(file, "select Meet,FirstName,FinalTime from PTT_MEET_RESULT"));
			// With the sort still in place, the first row is Di's at 70.00, so she is the one
			// removed.
			Delete(report);
			CollectionAssert.AreEqual(new string[] {"Spring|Bob|65.00", "Summer|Ann|80.50"}, Helper.Rows(file, "select Meet,FirstName,FinalTime from PTT_MEET_RESULT"));
			List<string> messages = Helper.Dialogs(delegate { report.Close(); });
			// The only message box on closing is the question about updating the Pocket PC.
			CollectionAssert.AreEqual(new string[] {"You have made changes to Pocket Team Timer. Do you wish to update your Pocket PC ?"}, messages);
		}

		[Test]
		public void EntrantReportShowsEveryMeetAndEvent()
		{
			Form report = Report(typeof(EntrantReport), "Spring", "Freestyle 400", "Ann Lee");
			// EntrantReport has one grid per meet, captioned by meet, location and date plus a
			// trailing space, with a row per event; opening it also opens EntrantReport2, which
			// has one grid per event and a row per meet.
			CollectionAssert.AreEqual(new string[] {"Spring Pool 3/1/2026 ", "Freestyle 400|2|61.20", "Summer Lake 6/1/2026 ", "Backstroke 100|1|80.50"}, Grids(report));
			CollectionAssert.AreEqual(new string[] {"Freestyle 400", "Spring|Pool|3/1/2026|2|61.20", "Backstroke 100", "Summer|Lake|6/1/2026|1|80.50"}, Grids(Helper.Child(typeof(EntrantReport2))));
		}

		[Test]
		public void EntrantReportEditChangesTheFile()
		{
			Form report = Report(typeof(EntrantReport), "Spring", "Freestyle 400", "Ann Lee");
			Edit(report, "FinalTime", "60.90");
			// Only Ann's Spring time changes, even though her Summer row is shown in the same
			// report.
			CollectionAssert.AreEqual(new string[] {"60.90", "65.00", "80.50"}, Helper.Rows(file, "select FinalTime from PTT_MEET_RESULT"));
			// The edit of the first grid ends with the pointer over the second, and renames the event.
			Helper.Call(report, "eventTable_MouseEnter", Grid(report, 1), EventArgs.Empty);
			DataRowView row = ((DataView)Grid(report, 0).DataSource)[0];
			row.BeginEdit();
			// Two fields are changed in one edit, and both the event's new name and the new time
			// reach the file.
			row["Event"] = "Free 400";
			row["FinalTime"] = "60.80";
			row.EndEdit();
			CollectionAssert.AreEqual(new string[] {"Free 400|60.80", "Freestyle 400|65.00", "Backstroke 100|80.50"}, Helper.Rows(file, "select Event,FinalTime from PTT_MEET_RESULT"));
			// Delete on the grid it emptied does nothing more.
			for (int i = 0; i < 2; i++)
			{
				// Grid 1 is Summer, which holds only Ann's Backstroke 100, so the first delete
				// removes it and the second finds nothing.
				Helper.Call(report, "eventTable_MouseEnter", Grid(report, 1), EventArgs.Empty);
				Helper.Click(report, "menuItemDelete_Click");
			}
			CollectionAssert.AreEqual(new string[] {"Free 400|60.80", "Freestyle 400|65.00"}, Helper.Rows(file, "select Event,FinalTime from PTT_MEET_RESULT"));
			// Yes to the closing question sends the results file to the Pocket PC.
			SeasonTests.Device("");
			string copy = Path.Combine(Environment.GetEnvironmentVariable("PTT_DEVICE"), "My Documents/PTT/PTT.mdb");
			// Reply is restored in the finally block, so later tests get OK again even if closing
			// throws.
			Helper.Reply = DialogResult.Yes;
			try
			{
				Helper.Dialogs(delegate { report.Close(); });
			}
			finally
			{
				Helper.Reply = DialogResult.OK;
				SeasonTests.Device(null);
			}
			// The device copy must match the edited results file byte for byte.
			CollectionAssert.AreEqual(File.ReadAllBytes(file), File.ReadAllBytes(copy));
		}

		[Test]
		public void EntrantReport2EditAndDeleteChangeTheFile()
		{
			Report(typeof(EntrantReport), "Spring", "Freestyle 400", "Ann Lee");
			// EntrantReport2 opens together with EntrantReport, and its first grid is Freestyle
			// 400, holding Ann's Spring row.
			Form report = Helper.Child(typeof(EntrantReport2));
			Edit(report, "FinalTime", "60.90");
			CollectionAssert.AreEqual(new string[] {"60.90", "65.00", "80.50"}, Helper.Rows(file, "select FinalTime from PTT_MEET_RESULT"));
			Delete(report);
			// Deleting that row leaves Bob's Freestyle and Ann's Summer Backstroke.
			CollectionAssert.AreEqual(new string[] {"Bob|65.00", "Ann|80.50"}, Helper.Rows(file, "select FirstName,FinalTime from PTT_MEET_RESULT"));
		}
	
		private static string Exports
		{
			// Exports are read from the PTT folder under the user's Personal folder.
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PTT"); }
		}

		/// <summary>
		/// Runs the report's three exports into the PTT folder and returns the files' texts,
		/// HTML, Excel and CSV, deleting the files again.
		/// </summary>
		private static string[] Export(Form report, string name)
		{
			// The folder is removed afterwards only if this method created it, so a folder that
			// already existed is left in place.
			bool made = !Directory.Exists(Exports);
			Directory.CreateDirectory(Exports);
			string[] texts = new string[3];
			string[] endings = {".html", ".xls", ".csv"};
			string[] handlers = {"menuItemExportHTML_Click", "menuItemExportExcel_Click", "menuItemExportCSV_Click"};
			for (int i = 0; i < 3; i++)
			{
				// No export may show a message box; the file is then read and deleted, so exports
				// that share a name cannot collide.
				CollectionAssert.IsEmpty(Helper.Dialogs(delegate { Helper.Click(report, handlers[i]); }));
				texts[i] = File.ReadAllText(Path.Combine(Exports, name + endings[i]));
				File.Delete(Path.Combine(Exports, name + endings[i]));
			}
			if (made)
				Directory.Delete(Exports);
			return texts;
		}

		[Test]
		public void MeetReportExportsEveryGrid()
		{
			// The export files are named after the meet and its location.
			string[] texts = Export(Report(typeof(MeetReport), "Spring"), "Spring Pool");
			StringAssert.StartsWith("<html><head><title>Spring</title>", texts[0]);
			StringAssert.Contains("<b>Freestyle 400</b>", texts[0]);
			StringAssert.Contains(">65.00</TD>", texts[0]);
			// The Excel export is tab-separated text with \n line ends and a single header line
			// for the one grid.
			Assert.AreEqual("FirstName\tLastName\tFinalTime\tLaps\tLap1\tLap2\nAnn\tLee\t61.20\t2\t30.10\t31.10\nBob\tRay\t65.00\t2\t32.00\t33.00\n", texts[1]);
			Assert.AreEqual("FirstName,LastName,FinalTime,Laps,Lap1,Lap2\nAnn,Lee,61.20,2,30.10,31.10\nBob,Ray,65.00,2,32.00,33.00\n", texts[2]);
		}

		[Test]
		public void EntrantReportsExportEveryGrid()
		{
			string[] texts = Export(Report(typeof(EntrantReport), "Spring", "Freestyle 400", "Ann Lee"), "Ann Lee");
			StringAssert.Contains("<b>Summer Lake 6/1/2026 </b>", texts[0]);
			// Each grid's rows in the export follow a header line of their own.
			Assert.AreEqual("Event,Laps,FinalTime\nFreestyle 400,2,61.20\nEvent,Laps,FinalTime\nBackstroke 100,1,80.50\n", texts[2]);
			texts = Export(Helper.Child(typeof(EntrantReport2)), "Ann Lee");
			StringAssert.Contains("<b>Backstroke 100</b>", texts[0]);
			// Both EntrantReport2 grids, and each export, use the file name "Ann Lee", which
			// Export deletes between runs.
			Assert.AreEqual("Meet\tLocation\tDate\tLaps\tFinalTime\nSpring\tPool\t3/1/2026\t2\t61.20\nMeet\tLocation\tDate\tLaps\tFinalTime\nSummer\tLake\t6/1/2026\t1\t80.50\n", texts[1]);
		}

		[Test]
		public void EntrantReport2ShowsAnEventSwumAtTwoMeetsOnce()
		{
			Helper.Execute(file, "INSERT INTO PTT_MEET_RESULT (Meet,Location,Date,Event,Laps,FirstName,LastName,FinalTime) VALUES ('Summer','Lake','6/1/2026','Freestyle 400',2,'Ann','Lee','60.00');");
			Report(typeof(EntrantReport), "Spring", "Freestyle 400", "Ann Lee");
			Form report = Helper.Child(typeof(EntrantReport2));
			// Ann's Freestyle 400 results from both meets share one grid, Spring's row before
			// Summer's.
			CollectionAssert.AreEqual(new string[] {"Freestyle 400", "Spring|Pool|3/1/2026|2|61.20", "Summer|Lake|6/1/2026|2|60.00", "Backstroke 100", "Summer|Lake|6/1/2026|1|80.50"}, Grids(report));
			StringAssert.StartsWith("Meet,Location,Date,Laps,FinalTime\nSpring,Pool,3/1/2026,2,61.20\nSummer,Lake,6/1/2026,2,60.00\nMeet,", Export(report, "Ann Lee")[2]);
			// Sorted by meet, last first, the grid's first row is Summer's.
			((DataView)Grid(report, 0).DataSource).Sort = "Meet DESC";
			Delete(report);
			// Deleting the grid's first row in view order removes Summer's Freestyle and keeps
			// Spring's.
			CollectionAssert.AreEqual(new string[] {"Spring|Freestyle 400", "Summer|Backstroke 100"}, Helper.Rows(file, "select Meet,Event from PTT_MEET_RESULT where FirstName = 'Ann'"));
		}

		[Test]
		public void CalculateStatisticsReadsMinutesAndClosesTheFile()
		{
			// Times become minutes and seconds: Summer 1:20.50 and a new Winter 1:19.00, both for
			// Ann's Backstroke 100.
			Helper.Execute(file, "UPDATE PTT_MEET_RESULT SET FinalTime = '1:20.50' WHERE Meet = 'Summer';" +
				"INSERT INTO PTT_MEET_RESULT (Meet,Location,Date,Event,Laps,FirstName,LastName,FinalTime) VALUES ('Winter','Pool','9/1/2026','Backstroke 100',1,'Ann','Lee','1:19.00');");
			Helper.Call(review, "CalculateStatistics");
			// Running it twice checks that a second run still opens the file and does not append
			// the difference again.
			Helper.Call(review, "CalculateStatistics");
			// Winter gets 79.00 minus 80.50, that is -1.50, written after two spaces as
			// "(-01.50)".
			CollectionAssert.AreEqual(new string[] {"Summer|1:20.50", "Winter|1:19.00  (-01.50)"}, Helper.Rows(file, "select Meet,FinalTime from PTT_MEET_RESULT where Event = 'Backstroke 100'"));
		}

		[Test]
		public void HtmlTablesKeepEveryHeaderRowAndCell()
		{
			HtmlTable table = new HtmlTable("Heats");
			// Three rows of two columns, the first two rows fixed: four header cells fill those
			// two rows and two data cells fill the last.
			table.m_iColumn = 2;
			table.m_iRow = 3;
			table.m_iFixedRow = 2;
			table.m_sHeaderArray.AddRange(new string[] {"Lane", "Time", "Heat", "One"});
			table.m_sDataArray.AddRange(new string[] {"1", "52.3"});
			table.MakeHtmlTable();
			foreach (string cell in new string[] {"<b>Lane</b>", "<b>One</b>", ">52.3</TD>"})
				StringAssert.Contains(cell, table.m_sTableContent);
			// A type without a block in the style file keeps the styles it had.
			table.m_iTableType = HtmlTable.Type.HTML_TABLE_WHITE;
			table.MakeHtmlTable();
			StringAssert.Contains("<b>Lane</b>", table.m_sTableContent);
			table.m_sStyleFileName = Path.Combine(Helper.Folder, "bitmap.dat");
			// The style file has a block for HTML_TABLE_BITMAP giving the table, header and data
			// templates, with the markers ^BODY^, ^DATA^ and ^ADDRESS^.
			File.WriteAllText(table.m_sStyleFileName, "[HTML_TABLE_BITMAP][TABLE]<table>^BODY^</table>[HEADER]<b>^DATA^</b>[DATA]<a href=\"^ADDRESS^\">^DATA^</a>[END]");
			table.m_iTableType = HtmlTable.Type.HTML_TABLE_BITMAP;
			// The addresses line up with the data cells; as the expected row shows, "none" leaves
			// the second cell as plain text.
			table.m_sAddressArray.AddRange(new string[] {"a.html", "none"});
			table.MakeHtmlTable();
			StringAssert.Contains("<TR><TD><a href=\"a.html\">1</a></TD><TD>52.3</TD></TR>", table.m_sTableContent);
		}

		[Test]
		public void ExportWithoutThePttFolderSaysSo()
		{
			Form report = Report(typeof(MeetReport), "Spring");
			string aside = Exports + ".aside";
			// The PTT folder is moved aside if it exists, so the export finds it missing, and the
			// finally block moves it back even when an assert fails.
			bool moved = Directory.Exists(Exports);
			if (moved)
				Directory.Move(Exports, aside);
			try
			{
				List<string> messages = Helper.Dialogs(delegate { Helper.Click(report, "menuItemExportCSV_Click"); });
				// Exactly one message box appears, and it names the PTT folder.
				Assert.AreEqual(1, messages.Count);
				StringAssert.Contains("PTT", messages[0]);
			}
			finally
			{
				if (moved)
					Directory.Move(aside, Exports);
			}
		}
	}
}
