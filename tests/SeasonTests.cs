/*
 * Jobs 4 to 15: a season file opened in its SeasonView, and every change made from its tree, its
 * menus and its forms, checked in the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace Team_Timer_Office.Tests
{
	/// <summary>
	/// Before each test, SetUp builds a season file from Sample through Helper.Season and opens it
	/// as a SeasonView. TearDown then closes the main window's child forms, so one test's forms are
	/// gone before the next one starts.
	/// </summary>
	[TestFixture]
	public class SeasonTests
	{
		/// <summary>
		/// Sample adds one meet, one event, one entrant and one grade, then links them. The link
		/// row (1,1) and the rank row (1,1,0) expect the meet, event and entry each to get ID 1, as
		/// the row checks such as 1|Spring|Pool confirm. It is public so that StartTests can open
		/// the same season.
		/// </summary>
		public const string Sample =
			"INSERT INTO PTT_MEET (Name,Location,MeetDate) VALUES ('Spring','Pool','3/1/2026');" +
			"INSERT INTO PTT_EVENT (Meet,Name,Length,Laps,SubSecond,Lockout,Class,Font,FontSize,FontWeight,FontItalic,FontUnderline)" +
			" VALUES (0,'Freestyle',400,2,1,2000,'MIXED','Tahoma',8,400,0,0);" +
			"INSERT INTO PTT_ENTRY (FirstName,LastName,Grade,Class,EntryId,UseId) VALUES ('Ann','Lee','9','MIXED','',0);" +
			"INSERT INTO PTT_GRADE (Grade) VALUES ('9');" +
			"INSERT INTO PTT_MEET_EVENT (Meet,Event) VALUES (1,1);" +
			"INSERT INTO PTT_EVENT_ENTRIES_RANK (Event,Entry,Rank) VALUES (1,1,0);";

		/// <summary>
		/// Path of this test's season file. Tests read it straight through Helper.Rows to check
		/// what the tree and forms wrote.
		/// </summary>
		private string file;
		/// <summary>
		/// The opened view. Tree and Menu act on it, and its meetSet and eventSet fields give other
		/// forms the same connection.
		/// </summary>
		private SeasonView view;

		[SetUp]
		public void OpenSample()
		{
			file = Helper.Season(Sample);
			view = Open(file);
		}

		[TearDown]
		public void CloseChildren()
		{
			Helper.CloseChildren();
		}

		/// <summary>
		/// Returns the main window's child whose File equals the path, or null when no such child
		/// exists, which is the result when the open fails.
		/// </summary>
		public static SeasonView Open(string file)
		{
			Helper.Call(Helper.Main, "OpenSeason", file);
			// DoEvents runs the queued window messages, so the new child is listed in MdiChildren
			// before the search.
			Application.DoEvents();
			foreach (Form child in Helper.Main.MdiChildren)
			{
				if (child is SeasonView && ((SeasonView)child).File == file)
					return (SeasonView)child;
			}
			return null;
		}

		private TreeView Tree
		{
			// The tree is read from the view's SeasonTree field on every use, so it always belongs
			// to the current test's view.
			get { return (TreeView)Helper.Field(view, "SeasonTree"); }
		}

		/// <summary>
		/// The tree's nodes, one line each, indented two spaces a level below the season.
		/// </summary>
		private string Outline()
		{
			List<string> lines = new List<string>();
			// The walk starts below the single root node, so the headings come out with no indent
			// and the root's own text never appears.
			Outline(Tree.Nodes[0].Nodes, "", lines);
			return string.Join("\n", lines.ToArray());
		}

		private void Outline(TreeNodeCollection nodes, string indent, List<string> lines)
		{
			foreach (TreeNode node in nodes)
			{
				lines.Add(indent + node.Text);
				// Pre-order: a node's line comes before its children's lines, which are two spaces
				// deeper, as in Meets, then "  Spring", then "    Freestyle 400".
				Outline(node.Nodes, indent + "  ", lines);
			}
		}

		private TreeNode Node(params string[] path)
		{
			// The path is matched level by level on exact text under the root. If two siblings
			// share a text, the later one is kept, and an empty path returns null.
			TreeNodeCollection nodes = Tree.Nodes[0].Nodes;
			TreeNode node = null;
			foreach (string text in path)
			{
				node = null;
				foreach (TreeNode n in nodes)
				{
					if (n.Text == text)
						node = n;
				}
				nodes = node.Nodes;
			}
			return node;
		}

		/// <summary>
		/// Selects the node and runs the handler of its menu item, as a right click does.
		/// </summary>
		private void Menu(string handler, params string[] path)
		{
			// The node is selected before the click, so it is the selected node when the handler
			// runs.
			Tree.SelectedNode = Node(path);
			Helper.Click(view, handler);
		}

		[Test]
		public void OpenSeasonShowsTheTree()
		{
			// Events show as name and length. The links in Sample put Freestyle 400 under Spring
			// and the entrant under the event. The entrant's own node lists its class, grade and
			// events.
			Assert.AreEqual(
				"Meets\n  Spring\n    Freestyle 400\n      Ann Lee\n" +
				"Events\n  Freestyle 400\n    Ann Lee\n" +
				"Entrants\n  Ann Lee\n    MIXED Class\n    Grade 9\n    Freestyle 400\n" +
				"Class\n  MIXED\n" +
				"Grade\n  9", Outline());
		}

		[Test]
		public void OpenMissingSeasonShowsTheMessage()
		{
			string missing = Path.Combine(Helper.Folder, "missing.ptt");
			// Helper.Dialogs returns the texts of the messages raised while the delegate runs.
			// Here exactly one is expected, and it names the file.
			List<string> messages = Helper.Dialogs(delegate { Open(missing); });
			Assert.AreEqual(1, messages.Count);
			StringAssert.Contains("missing.ptt", messages[0]);
			// The failed open must not leave a new file behind at that path.
			Assert.IsFalse(File.Exists(missing));
		}
	
		/// <summary>
		/// Sets Text on any control, so the same call fills both text boxes and combo boxes.
		/// </summary>
		private static void Type(Form form, string field, string text)
		{
			((Control)Helper.Field(form, field)).Text = text;
		}

		[Test]
		public void NewMeetFromTheMeetsHeading()
		{
			Menu("menuItemNew_Click", "Meets");
			Form form = Helper.Child(typeof(MeetForm));
			Type(form, "textBoxName", "Summer");
			Type(form, "textBoxLocation", "Lake");
			// Apply must raise no message, add the new meet as ID 2 and add its node under Meets.
			List<string> messages = Helper.Dialogs(delegate { Helper.Click(form, "buttonApply_Click"); });
			CollectionAssert.IsEmpty(messages);
			CollectionAssert.AreEqual(new string[] {"1|Spring|Pool", "2|Summer|Lake"}, Helper.Rows(file, "select ID,Name,Location from PTT_MEET"));
			Assert.IsNotNull(Node("Meets", "Summer"));
			// The form stays on the saved meet, so adding an event links meet 2 to event 1. The
			// result is 2|1 next to the existing 1|1.
			Helper.Call(form, "AddEvent", Item(form, "listViewAllEvents", "Freestyle 400"));
			CollectionAssert.AreEqual(new string[] {"1|1", "2|1"}, Helper.Rows(file, "select Meet,Event from PTT_MEET_EVENT"));
		}

		/// <summary>
		/// Opens a form from File > New, types each field's text and saves it.
		/// </summary>
		private void FileNew(string handler, Type type, params string[] fields)
		{
			Helper.Click(view, handler);
			Form form = Helper.Child(type);
			// Fields alternate control name and text, so the count must be even, or the last pair
			// reads past the end.
			for (int i = 0; i < fields.Length; i += 2)
				Type(form, fields[i], fields[i + 1]);
			// Apply is checked to raise no message for each kind of item.
			CollectionAssert.IsEmpty(Helper.Dialogs(delegate { Helper.Click(form, "buttonApply_Click"); }));
		}

		[Test]
		public void FileNewItemsShowInTheTree()
		{
			FileNew("menuItemMeetCreate_Click", typeof(MeetForm), "textBoxName", "Summer");
			FileNew("menuItemEventCreate_Click", typeof(EventForm), "textBoxName", "Medley");
			FileNew("menuItemEntrantCreate_Click", typeof(EntrantForm), "textBoxFirstName", "Eve", "textBoxSecondName", "Moss");
			CollectionAssert.AreEqual(new string[] {"Spring", "Summer"}, Helper.Rows(file, "select Name from PTT_MEET"));
			Assert.IsNotNull(Node("Meets", "Summer"));
			// No length is typed, yet the node reads "Medley 100", which is the length the event
			// form saves when none is given.
			Assert.IsNotNull(Node("Events", "Medley 100"));
			Assert.IsNotNull(Node("Entrants", "Eve Moss"));
		}

		[Test]
		public void EditMeetByDoubleClick()
		{
			Tree.SelectedNode = Node("Meets", "Spring");
			// A double-click opens the selected meet in the form with its saved values, which the
			// Name check confirms.
			Helper.Click(view, "SeasonTree_DoubleClick");
			Form form = Helper.Child(typeof(MeetForm));
			Assert.AreEqual("Spring", ((Control)Helper.Field(form, "textBoxName")).Text);
			Type(form, "textBoxLocation", "Lake");
			Helper.Click(form, "buttonApply_Click");
			// Apply updates row 1 in place: still one row, with the new Location.
			CollectionAssert.AreEqual(new string[] {"1|Spring|Lake"}, Helper.Rows(file, "select ID,Name,Location from PTT_MEET"));
		}

		[Test]
		public void NewClassAndGradeShowUnderTheirHeadings()
		{
			Menu("menuItemNew_Click", "Class");
			Form form = Helper.Child(typeof(ClassGradeForm));
			Type(form, "comboBoxType", "JUNIOR");
			Helper.Click(form, "buttonOK_Click");
			// The class form is closed so that only one ClassGradeForm is open when the grade form
			// is looked up by type.
			form.Close();
			Menu("menuItemNew_Click", "Grade");
			form = Helper.Child(typeof(ClassGradeForm));
			Type(form, "comboBoxType", "10");
			Helper.Click(form, "buttonOK_Click");
			// The new class is appended after the existing MIXED. The grade is checked only in the
			// tree.
			CollectionAssert.AreEqual(new string[] {"MIXED", "JUNIOR"}, Helper.Rows(file, "select Class from PTT_CLASS"));
			Assert.IsNotNull(Node("Class", "JUNIOR"));
			Assert.IsNotNull(Node("Grade", "10"));
		}

		[Test]
		public void EditClassAndGradeByDoubleClick()
		{
			// Each item is a heading, an existing value and a new value. The heading doubles as
			// the table suffix and column, for example "select Grade from PTT_Grade".
			foreach (string[] item in new string[][] {new string[] {"Class", "MIXED", "OPEN"}, new string[] {"Grade", "9", "12"}})
			{
				Tree.SelectedNode = Node(item[0], item[1]);
				Helper.Click(view, "SeasonTree_DoubleClick");
				Form form = Helper.Child(typeof(ClassGradeForm));
				Assert.AreEqual(item[1], ((Control)Helper.Field(form, "comboBoxType")).Text);
				Type(form, "comboBoxType", item[2]);
				// Each Update must act on the row currently shown, so the second one renames the
				// row the first one made.
				Helper.Click(form, "buttonUpdate_Click");
				// A second Apply edits the renamed row.
				Type(form, "comboBoxType", item[2] + "1");
				Helper.Click(form, "buttonUpdate_Click");
				form.Close();
				// A single row holding the second name shows that both updates changed the same
				// row and neither added one.
				CollectionAssert.AreEqual(new string[] {item[2] + "1"}, Helper.Rows(file, "select " + item[0] + " from PTT_" + item[0]));
				Assert.IsNotNull(Node(item[0], item[2] + "1"));
			}
		}

		[Test]
		public void DeleteEventTakesItsLinks()
		{
			// Deleting the event also removes its meet link and its entrant rank rows.
			Menu("menuItemItemDelete_Click", "Events", "Freestyle 400");
			CollectionAssert.IsEmpty(Helper.Rows(file, "select * from PTT_EVENT"));
			CollectionAssert.IsEmpty(Helper.Rows(file, "select * from PTT_MEET_EVENT"));
			CollectionAssert.IsEmpty(Helper.Rows(file, "select * from PTT_EVENT_ENTRIES_RANK"));
			// Spring is left with no events, and the entrant's node no longer lists the event.
			Assert.AreEqual("Meets\n  Spring\nEvents\nEntrants\n  Ann Lee\n    MIXED Class\n    Grade 9\nClass\n  MIXED\nGrade\n  9", Outline());
		}

		[Test]
		public void DeleteAllEntrants()
		{
			// The handler, run from the Entrants heading, empties PTT_ENTRY.
			Menu("menuItemDeleteAllMeets_Click", "Entrants");
			CollectionAssert.IsEmpty(Helper.Rows(file, "select * from PTT_ENTRY"));
		}

		[Test]
		public void ViewTableEditsAddsAndDeletesRows()
		{
			Menu("menuItemViewTable_Click", "Meets");
			TableViewForm form = (TableViewForm)Helper.Child(typeof(TableViewForm));
			// The form's own table is edited directly, so Update writes exactly these row changes.
			DataTable table = ((TeamTimerSet)Helper.Field(form, "Set")).Table;
			table.Rows[0]["Location"] = "Lake";
			// An added row left blank is saved with (Unknown) in both Name and Location, and it
			// shows in the tree under that name.
			table.Rows.Add(table.NewRow());
			Helper.Click(form, "buttonUpdate_Click");
			CollectionAssert.AreEqual(new string[] {"Spring|Lake", "(Unknown)|(Unknown)"}, Helper.Rows(file, "select Name,Location from PTT_MEET"));
			Assert.IsNotNull(Node("Meets", "(Unknown)"));
			// Row 1 is the added row, because the table held only the one sample meet before it.
			table.Rows[1].Delete();
			Helper.Click(form, "buttonUpdate_Click");
			CollectionAssert.AreEqual(new string[] {"Spring|Lake"}, Helper.Rows(file, "select Name,Location from PTT_MEET"));
		}

		/// <summary>
		/// Drops the node on the target as the mouse does, at the target's place on the screen.
		/// </summary>
		private void Drag(TreeNode source, TreeNode target)
		{
			// EnsureVisible scrolls the target into view so that its Bounds give a real position
			// inside the tree.
			target.EnsureVisible();
			// Two pixels inside the target's top-left corner keeps the point on that node. It is
			// turned into screen coordinates because DragEventArgs carries X and Y in screen
			// coordinates.
			System.Drawing.Point point = Tree.PointToScreen(new System.Drawing.Point(target.Bounds.X + 2, target.Bounds.Y + 2));
			// The node is stored under the TreeNode type's full name. No keys are held, and Copy
			// is both the allowed effect and the chosen one.
			DragEventArgs e = new DragEventArgs(new DataObject("System.Windows.Forms.TreeNode", source), 0, point.X, point.Y, DragDropEffects.Copy, DragDropEffects.Copy);
			Helper.Call(view, "SeasonTree_DragDrop", Tree, e);
			// DoEvents lets the tree finish redrawing before the next node lookup.
			Application.DoEvents();
		}

		[Test]
		public void DragEventOntoMeetAndEntrantOntoEvent()
		{
			// This adds event 2 (Backstroke 100) and entry 2, and ReloadAll loads them into the
			// tree.
			Helper.Execute(file, "INSERT INTO PTT_EVENT (Meet,Name,Length,Laps,SubSecond,Lockout,Class,Font,FontSize,FontWeight,FontItalic,FontUnderline)" +
				" VALUES (0,'Backstroke',100,1,1,2000,'MIXED','Tahoma',8,400,0,0);" +
				"INSERT INTO PTT_ENTRY (FirstName,LastName,Grade,Class,EntryId,UseId) VALUES ('Bob','Ray','9','MIXED','',0);");
			view.ReloadAll();
			// Every node is expanded so that each drag target has bounds on screen.
			Tree.ExpandAll();
			// A drop that never returns is stopped, and the test fails, rather than hanging.
			Thread test = Thread.CurrentThread;
			// The timer fires once after 20 seconds, since Timeout.Infinite stops any repeat.
			// Leaving the using block disposes it, which cancels it once the drops return.
			using (new System.Threading.Timer(delegate { test.Abort(); }, null, 20000, Timeout.Infinite))
			{
				Drag(Node("Events", "Backstroke 100"), Node("Meets", "Spring"));
				Drag(Node("Entrants", "Bob Ray"), Node("Events", "Backstroke 100"));
				// Dropping the same event on the same meet a second time must not add a second
				// link, as the two-row check shows.
				Drag(Node("Events", "Backstroke 100"), Node("Meets", "Spring"));
			}
			Assert.IsNotNull(Node("Meets", "Spring", "Backstroke 100"));
			Assert.IsNotNull(Node("Events", "Backstroke 100", "Bob Ray"));
			Assert.IsNotNull(Node("Entrants", "Bob Ray"));
			// Spring now holds events 1 and 2, and event 2 has gained entry 2.
			CollectionAssert.AreEqual(new string[] {"1|1", "1|2"}, Helper.Rows(file, "select Meet,Event from PTT_MEET_EVENT order by Event"));
			CollectionAssert.AreEqual(new string[] {"1|1", "2|2"}, Helper.Rows(file, "select Event,Entry from PTT_EVENT_ENTRIES_RANK order by Event"));
		}

		[Test]
		public void DragOverOrOntoHeadingsAndUntaggedLinesLinksNothing()
		{
			Tree.ExpandAll();
			// Each pair is a source and a target that must not link: a heading onto a meet, an
			// entrant onto a heading, a class line onto an event, an entrant onto its own grade
			// line, and an event onto the root.
			TreeNode[][] drags = {
				new TreeNode[] {Node("Events"), Node("Meets", "Spring")},
				new TreeNode[] {Node("Entrants", "Ann Lee"), Node("Events")},
				new TreeNode[] {Node("Entrants", "Ann Lee", "MIXED Class"), Node("Events", "Freestyle 400")},
				new TreeNode[] {Node("Entrants", "Ann Lee"), Node("Entrants", "Ann Lee", "Grade 9")},
				new TreeNode[] {Node("Events", "Freestyle 400"), Tree.Nodes[0]}};
			foreach (TreeNode[] drag in drags)
			{
				Drag(drag[0], drag[1]);
				// The point is taken while the target is still expanded. Only then is the node
				// collapsed and the drag-over run at that point.
				System.Drawing.Point point = Tree.PointToScreen(new System.Drawing.Point(drag[1].Bounds.X + 2, drag[1].Bounds.Y + 2));
				drag[1].Collapse();
				Helper.Call(view, "SeasonTree_DragOver", Tree, new DragEventArgs(new DataObject("System.Windows.Forms.TreeNode", drag[0]), 0, point.X, point.Y, DragDropEffects.Copy, DragDropEffects.Copy));
			}
			// Both link tables still hold only the rows from Sample.
			CollectionAssert.AreEqual(new string[] {"1|1"}, Helper.Rows(file, "select Meet,Event from PTT_MEET_EVENT"));
			CollectionAssert.AreEqual(new string[] {"1|1"}, Helper.Rows(file, "select Event,Entry from PTT_EVENT_ENTRIES_RANK"));
		}

		/// <summary>
		/// A link's update command changes that link alone.
		/// </summary>
		[Test]
		public void LinkUpdatesChangeOnlyTheirRow()
		{
			// This adds a second link, meet 1 with event 2, and a second rank row, event 1 with
			// entry 2 at rank 1, so each table has two rows that share a first column.
			Helper.Execute(file, "INSERT INTO PTT_MEET_EVENT (Meet,Event) VALUES (1,2);INSERT INTO PTT_EVENT_ENTRIES_RANK (Event,Entry,Rank) VALUES (1,2,1);");
			TeamTimerSet meets = (TeamTimerSet)Helper.Field(view, "meetSet");
			MeetEventSet meetEvents = new MeetEventSet(meets.Connection);
			meetEvents.SelectAll();
			// Select takes the pair in column order, meet then event, so this row is 1|2, and its
			// Meet changes to 3.
			meetEvents.Select("1", "2")[0]["Meet"] = 3;
			meetEvents.Update();
			EventEntrantSet eventEntrants = new EventEntrantSet(meets.Connection);
			eventEntrants.SelectAll();
			// Here the pair is event then entry, so only the 1|2 rank row gets rank 5.
			eventEntrants.Select("1", "2")[0]["Rank"] = 5;
			eventEntrants.Update();
			// The 1|1 rows keep their values, so each update touched only the one row it was for.
			CollectionAssert.AreEqual(new string[] {"1|1", "3|2"}, Helper.Rows(file, "select Meet,Event from PTT_MEET_EVENT"));
			CollectionAssert.AreEqual(new string[] {"1|1|0", "1|2|5"}, Helper.Rows(file, "select Event,Entry,Rank from PTT_EVENT_ENTRIES_RANK"));
		}

		[Test]
		public void FormsMadeWithoutASeasonViewWork()
		{
			TeamTimerSet events = (TeamTimerSet)Helper.Field(view, "eventSet");
			// The event form is built straight from the view's eventSet with an empty list, and
			// then shown as an ordinary child of the main window.
			EventForm form = new EventForm(events, new ArrayList());
			form.MdiParent = Helper.Main;
			form.Show();
			Type(form, "textBoxName", "Medley");
			CollectionAssert.IsEmpty(Helper.Dialogs(delegate { Helper.Click(form, "buttonApply_Click"); }));
			CollectionAssert.AreEqual(new string[] {"Freestyle", "Medley"}, Helper.Rows(file, "select Name from PTT_EVENT"));
			// Any messages from the new-entrant button are collected and not checked. Only the
			// entrant form built next is checked.
			Helper.Dialogs(delegate { Helper.Click(form, "buttonNewEntrant_Click"); });
			DataSet data = new DataSet();
			// Given entry ID 1, the entrant form loads that entrant's name and class from the
			// connection.
			EntrantForm entrant = new EntrantForm(ref data, events.Connection, new ArrayList(new string[] {"1"}));
			entrant.MdiParent = Helper.Main;
			entrant.Show();
			Assert.AreEqual("Ann", ((Control)Helper.Field(entrant, "textBoxFirstName")).Text);
			Assert.AreEqual("MIXED", ((Control)Helper.Field(entrant, "comboBoxClass")).Text);
		}
	
		/// <summary>
		/// The insert for event Backstroke 100. The device tests also rewrite it to make a copy of
		/// Freestyle 400.
		/// </summary>
		private const string Backstroke = "INSERT INTO PTT_EVENT (Meet,Name,Length,Laps,SubSecond,Lockout,Class,Font,FontSize,FontWeight,FontItalic,FontUnderline)" +
			" VALUES (0,'Backstroke',100,1,1,2000,'MIXED','Tahoma',8,400,0,0);";

		/// <summary>
		/// Returns the first item in the named list whose text matches, or null when none does.
		/// </summary>
		private static ListViewItem Item(Form form, string list, string text)
		{
			foreach (ListViewItem item in ((ListView)Helper.Field(form, list)).Items)
			{
				if (item.Text == text)
					return item;
			}
			return null;
		}

		/// <summary>
		/// A device whose data file is a season file made with the given SQL; null unsets it.
		/// </summary>
		public static void Device(string sql)
		{
			string device = null;
			if (sql != null)
			{
				device = Path.Combine(Helper.Folder, "device");
				// The device layout is a folder holding My Documents/PTT, with PTT.mdb as its data
				// file.
				Directory.CreateDirectory(Path.Combine(device, "My Documents/PTT"));
				// Overwrite is on, so calling Device again replaces the earlier data file.
				File.Copy(Helper.Season(sql), Path.Combine(device, "My Documents/PTT/PTT.mdb"), true);
			}
			// A null value removes the variable, so later tests see no device. The import and
			// export tests clear it before asserting, so a failed assert does not leave it set.
			Environment.SetEnvironmentVariable("PTT_DEVICE", device);
		}

		[Test]
		public void MeetFormMovesEventsBetweenItsLists()
		{
			Helper.Execute(file, Backstroke);
			Tree.SelectedNode = Node("Meets", "Spring");
			Helper.Click(view, "SeasonTree_DoubleClick");
			Form form = Helper.Child(typeof(MeetForm));
			// Backstroke is event 2. Adding it and removing Freestyle leaves the meet linked to
			// event 2 only.
			Helper.Call(form, "AddEvent", Item(form, "listViewAllEvents", "Backstroke 100"));
			Helper.Call(form, "RemoveEvent", Item(form, "listViewAddedEvents", "Freestyle 400"));
			CollectionAssert.AreEqual(new string[] {"1|2"}, Helper.Rows(file, "select Meet,Event from PTT_MEET_EVENT"));
			// Each event moves to the other list as it is added or removed.
			Assert.IsNotNull(Item(form, "listViewAllEvents", "Freestyle 400"));
			Assert.IsNotNull(Item(form, "listViewAddedEvents", "Backstroke 100"));
		}

		[Test]
		public void MeetFormImportsTheDevicesNewEvents()
		{
			// The device holds Freestyle 400, which the season already has, and Backstroke 100,
			// which it lacks.
			Device(Backstroke.Replace("Backstroke',100", "Freestyle',400") + Backstroke);
			Tree.SelectedNode = Node("Meets", "Spring");
			Helper.Click(view, "SeasonTree_DoubleClick");
			Form form = Helper.Child(typeof(MeetForm));
			List<string> messages = Helper.Dialogs(delegate { Helper.Click(form, "buttonImport_Click"); });
			Device(null);
			CollectionAssert.IsEmpty(messages);
			// Only Backstroke is added, because the device's Freestyle 400 is not taken a second
			// time.
			CollectionAssert.AreEqual(new string[] {"Freestyle|400", "Backstroke|100"}, Helper.Rows(file, "select Name,Length from PTT_EVENT"));
			// The imported event is offered in the form at once and links as event 2.
			Helper.Call(form, "AddEvent", Item(form, "listViewAllEvents", "Backstroke 100"));
			CollectionAssert.AreEqual(new string[] {"1|1", "1|2"}, Helper.Rows(file, "select Meet,Event from PTT_MEET_EVENT"));
		}

		[Test]
		public void ImportWithoutDeviceSaysSo()
		{
			Device(null);
			Helper.Click(view, "menuItemEventCreate_Click");
			Form form = Helper.Child(typeof(EventForm));
			List<string> messages = Helper.Dialogs(delegate { Helper.Click(form, "buttonImport_Click"); });
			// The failed import only shows the message, and the entrant rows stay at one.
			CollectionAssert.AreEqual(new string[] {"Import failed. Please check your Pocket PC is connected"}, messages);
			Assert.AreEqual(1, Helper.Rows(file, "select * from PTT_ENTRY").Count);
		}

		[Test]
		public void EventFormMovesEntrantsBetweenItsLists()
		{
			Helper.Execute(file, "INSERT INTO PTT_ENTRY (FirstName,LastName,Grade,Class,EntryId,UseId) VALUES ('Bob','Ray','9','MIXED','',0);");
			Tree.SelectedNode = Node("Events", "Freestyle 400");
			Helper.Click(view, "SeasonTree_DoubleClick");
			Form form = Helper.Child(typeof(EventForm));
			Helper.Call(form, "AddEntrant", Item(form, "listViewAllEntrants", "Bob Ray"));
			Helper.Call(form, "RemoveEntrant", Item(form, "listViewAddedEntrants", "Ann Lee"));
			// Bob is entry 2, so swapping the entrants leaves event 1 linked to entry 2 only.
			CollectionAssert.AreEqual(new string[] {"1|2"}, Helper.Rows(file, "select Event,Entry from PTT_EVENT_ENTRIES_RANK"));
		}

		[Test]
		public void EventFormImportsTheDevicesNewEntrants()
		{
			// The device repeats the sample entrant and adds two others, one with an entry number
			// and one without.
			Device("INSERT INTO PTT_ENTRY (FirstName,LastName,Grade,Class,EntryId,UseId) VALUES ('Ann','Lee','9','MIXED','',0);" +
				"INSERT INTO PTT_ENTRY (FirstName,LastName,Grade,Class,EntryId,UseId) VALUES ('Cy','Fox','8','BOYS','7',1);" +
				"INSERT INTO PTT_ENTRY (FirstName,LastName,Grade,Class,EntryId,UseId) VALUES ('Di','Hu','8','BOYS','',0);");
			Tree.SelectedNode = Node("Events", "Freestyle 400");
			Helper.Click(view, "SeasonTree_DoubleClick");
			Form form = Helper.Child(typeof(EventForm));
			List<string> messages = Helper.Dialogs(delegate { Helper.Click(form, "buttonImport_Click"); });
			Device(null);
			CollectionAssert.IsEmpty(messages);
			// The repeated entrant is not added again, so the new ones become entries 2 and 3.
			CollectionAssert.AreEqual(new string[] {"Ann|Lee|9|MIXED", "Cy|Fox|8|BOYS", "Di|Hu|8|BOYS"}, Helper.Rows(file, "select FirstName,LastName,Grade,Class from PTT_ENTRY"));
			Assert.IsNotNull(Item(form, "listViewAllEntrants", "Cy Fox"));
			Helper.Call(form, "AddEntrant", Item(form, "listViewAllEntrants", "Di Hu"));
			// Adding the third entrant links event 1 to entry 3.
			CollectionAssert.AreEqual(new string[] {"1|1", "1|3"}, Helper.Rows(file, "select Event,Entry from PTT_EVENT_ENTRIES_RANK"));
		}

		[Test]
		public void EventFormImportsTeamManagerAthletes()
		{
			// Helper.Season also builds a file holding only an Athlete table, which is picked as
			// the file to import.
			string athletes = Helper.Season("CREATE TABLE Athlete (First TEXT, Last TEXT, Sex TEXT, CURR_YR TEXT);" +
				"INSERT INTO Athlete VALUES ('Ann','Lee','F','9');INSERT INTO Athlete VALUES ('Di','Hu','F','');");
			Tree.SelectedNode = Node("Events", "Freestyle 400");
			Helper.Click(view, "SeasonTree_DoubleClick");
			Form form = Helper.Child(typeof(EventForm));
			// Helper.Pick answers the form's open-file dialog with the athletes file.
			List<string> messages = Helper.Dialogs(delegate { Helper.Click(form, "buttonImportTM_Click"); }, Helper.Pick(Helper.Field(form, "openFileDialog"), athletes));
			CollectionAssert.IsEmpty(messages);
			// The repeated athlete is skipped. The one with a blank year is saved in grade 9, with
			// her Sex value as her class.
			CollectionAssert.AreEqual(new string[] {"Ann|Lee|9|MIXED", "Di|Hu|9|F"}, Helper.Rows(file, "select FirstName,LastName,Grade,Class from PTT_ENTRY"));
			Helper.Call(form, "AddEntrant", Item(form, "listViewAllEntrants", "Di Hu"));
			CollectionAssert.AreEqual(new string[] {"1|1", "1|2"}, Helper.Rows(file, "select Event,Entry from PTT_EVENT_ENTRIES_RANK"));
			Tree.SelectedNode = Node("Entrants", "Di Hu");
			Helper.Click(view, "SeasonTree_DoubleClick");
			// The imported entrant opens with the number box unchecked.
			Assert.IsFalse(((CheckBox)Helper.Field(Helper.Child(typeof(EntrantForm)), "checkBoxNumber")).Checked);
		}

		[Test]
		public void NewEntrantAddsItsNewClassAndGrade()
		{
			Menu("menuItemNew_Click", "Entrants");
			Form form = Helper.Child(typeof(EntrantForm));
			Type(form, "textBoxFirstName", "Bob");
			Type(form, "textBoxSecondName", "Ray");
			// BOYS and 11 are in neither table, so Apply must add them.
			Type(form, "comboBoxClass", "BOYS");
			Type(form, "comboBoxGrade", "11");
			List<string> messages = Helper.Dialogs(delegate { Helper.Click(form, "buttonApply_Click"); });
			CollectionAssert.IsEmpty(messages);
			CollectionAssert.AreEqual(new string[] {"Ann|Lee|9|MIXED", "Bob|Ray|11|BOYS"}, Helper.Rows(file, "select FirstName,LastName,Grade,Class from PTT_ENTRY"));
			// The new class and grade are appended after the existing ones.
			CollectionAssert.AreEqual(new string[] {"MIXED", "BOYS"}, Helper.Rows(file, "select Class from PTT_CLASS"));
			CollectionAssert.AreEqual(new string[] {"9", "11"}, Helper.Rows(file, "select Grade from PTT_GRADE"));
		}

		[Test]
		public void MoveUpGradeAddsTheNewGrade()
		{
			Menu("menuItemEntrantUpGrade_Click", "Entrants");
			// Moving up raises the only entrant from grade 9 to 10 and adds 10 to the grade table.
			CollectionAssert.AreEqual(new string[] {"10"}, Helper.Rows(file, "select Grade from PTT_ENTRY"));
			CollectionAssert.AreEqual(new string[] {"9", "10"}, Helper.Rows(file, "select Grade from PTT_GRADE"));
		}

		[Test]
		public void DeleteGradeDeletesItsEntrants()
		{
			// A second entrant in grade 10, whose grade is also added to the table, so the dialog
			// has two grades to offer.
			Helper.Execute(file, "INSERT INTO PTT_ENTRY (FirstName,LastName,Grade,Class,EntryId,UseId) VALUES ('Bob','Ray','10','MIXED','',0);" +
				"INSERT INTO PTT_GRADE (Grade) VALUES ('10');");
			view.ReloadAll();
			List<string> grades = new List<string>();
			// The second delegate gets the dialog form: it records the listed grades and selects
			// 9.
			Helper.Dialogs(delegate { Menu("menuItemDeleteByGrade_Click", "Entrants"); }, delegate(Form form)
			{
				ListBox list = (ListBox)Helper.Field(form, "listBoxGrade");
				foreach (object grade in list.Items)
					grades.Add(grade.ToString());
				list.SelectedItem = "9";
			});
			CollectionAssert.AreEqual(new string[] {"9", "10"}, grades);
			// Only the grade-9 entrant is deleted, and the grade-10 entrant remains.
			CollectionAssert.AreEqual(new string[] {"Bob"}, Helper.Rows(file, "select FirstName from PTT_ENTRY"));
		}

		[Test]
		public void SaveAsShowsTheRegistrationNotice()
		{
			byte[] before = File.ReadAllBytes(file);
			List<Type> shown = new List<Type>();
			Helper.Dialogs(delegate { Helper.Click(view, "menuItemSaveAs_Click"); }, delegate(Form form) { shown.Add(form.GetType()); });
			// Save As shows only the registration notice.
			CollectionAssert.AreEqual(new Type[] {typeof(RegisterNotifyForm)}, shown);
			// The season file is byte for byte the same after Save As.
			CollectionAssert.AreEqual(before, File.ReadAllBytes(file));
		}

		[Test]
		public void PdaExportCopiesTheSeasonToTheDevice()
		{
			Device("");
			List<string> messages = Helper.Dialogs(delegate { Helper.Click(view, "menuItemExport_Click"); });
			// The path is read before Device(null) removes the variable.
			string copy = Path.Combine(Environment.GetEnvironmentVariable("PTT_DEVICE"), "My Documents/PTT/PTT.mdb");
			Device(null);
			CollectionAssert.AreEqual(new string[] {"The data file has been successfully exported"}, messages);
			// The exported copy matches the season file byte for byte.
			CollectionAssert.AreEqual(File.ReadAllBytes(file), File.ReadAllBytes(copy));
		}

		[Test]
		public void PdaExportWithoutDeviceSaysSo()
		{
			Device(null);
			List<string> messages = Helper.Dialogs(delegate { Helper.Click(view, "menuItemExport_Click"); });
			// The expected message starts with a space, and the match is exact.
			CollectionAssert.AreEqual(new string[] {" File could not be copied. Check that your Pocket PC is connected"}, messages);
		}
	}
}
