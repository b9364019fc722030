/*
 * Jobs 1 to 3: the main window with the assistant inside it, the assistant's tasks, and help.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace Team_Timer_Office.Tests
{
	/// <summary>
	/// These tests run against the one assistant and main window that Helper and AssistantForm
	/// provide, and each test closes the child forms when it ends.
	/// </summary>
	[TestFixture]
	public class StartTests
	{
		[Test]
		public void MainWindowHoldsTheAssistant()
		{
			// Assistant() returns the assistant shown as a child of the main window.
			AssistantForm assistant = AssistantForm.Assistant();
			Assert.AreSame(Helper.Main, assistant.MdiParent);
			Assert.IsTrue(Helper.Main.IsMdiContainer);
			TreeView tree = (TreeView)Helper.Field(assistant, "treeAssistant");
			Assert.AreEqual("What do you want to do? Double click an option", tree.Nodes[0].Text);
		}
	
		[TearDown]
		public void CloseChildren()
		{
			Helper.CloseChildren();
		}

		private static TreeView Tasks
		{
			// The tree is read anew from the assistant on every use.
			get { return (TreeView)Helper.Field(AssistantForm.Assistant(), "treeAssistant"); }
		}

		/// <summary>
		/// Double-clicks the assistant's task of that name, wherever it is in the tree.
		/// </summary>
		private static void Task(string text)
		{
			// Find returns null when no task has that text, which leaves nothing selected before
			// the double-click.
			Tasks.SelectedNode = Find(Tasks.Nodes, text);
			Helper.Click(AssistantForm.Assistant(), "treeAssistant_DoubleClick");
		}

		/// <summary>
		/// Depth-first and pre-order: a node is checked before its children, so the first match in
		/// that order wins.
		/// </summary>
		private static TreeNode Find(TreeNodeCollection nodes, string text)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Text == text)
					return node;
				TreeNode found = Find(node.Nodes, text);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// The main window's children in their listed order, leaving out the assistant.
		/// </summary>
		private static List<Type> Children()
		{
			List<Type> types = new List<Type>();
			foreach (Form child in Helper.Main.MdiChildren)
			{
				if (!(child is AssistantForm))
					types.Add(child.GetType());
			}
			return types;
		}

		/// <summary>
		/// What the action writes to standard output, where the help stand-in writes.
		/// </summary>
		private static string Output(Action action)
		{
			// Console.Out is restored in finally, so a failing action still puts standard output
			// back.
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		[Test]
		public void ScheduleSeasonTasksOpenTheirForms()
		{
			string file = Helper.Season(SeasonTests.Sample);
			// The season task asks for a file, and Pick answers the main window's dialog with the
			// Sample season.
			Helper.Dialogs(delegate { Task("Schedule a Season"); }, Helper.Pick(Helper.Field(Helper.Main, "openFileDialog"), file));
			// Opening the season fills the task with these six subtasks, in this order.
			CollectionAssert.AreEqual(new string[] {"Schedule a Meet", "Schedule an Event", "Register an Entrant", "Manage Meets", "Manage Events", "Manage Entrants"},
				Array.ConvertAll(new ArrayList(Find(Tasks.Nodes, "Schedule a Season").Nodes).ToArray(), delegate(object n) { return ((TreeNode)n).Text; }));
			Task("Schedule a Meet");
			Task("Register an Entrant");
			Task("Manage Events");
			// Manage Events opens a table view, and the season view comes first because it opened
			// first.
			CollectionAssert.AreEqual(new Type[] {typeof(SeasonView), typeof(MeetForm), typeof(EntrantForm), typeof(TableViewForm)}, Children());
		}

		[Test]
		public void ReviewSeasonTasksOpenResults()
		{
			string file = Helper.Season("");
			Task("Review a Season");
			Helper.Dialogs(delegate { Task("Open Results from a file"); }, Helper.Pick(Helper.Field(Helper.Main, "openFileDialog"), file));
			// The import task's download form is handled inside: Browse picks the file, and
			// FileName must then hold its path.
			Helper.Dialogs(delegate { Task("Import Results from PTT"); }, delegate(Form download)
			{
				Helper.Dialogs(delegate { Helper.Click(download, "buttonBrowse_Click"); }, Helper.Pick(Helper.Field(download, "openFileDialog"), file));
				Assert.AreEqual(file, ((Download)download).FileName);
			});
			// Opening from a file and importing each open their own SeasonReview.
			CollectionAssert.AreEqual(new Type[] {typeof(SeasonReview), typeof(SeasonReview)}, Children());
		}

		[Test]
		public void ImportResultsFromMissingFileSaysSo()
		{
			string missing = Path.Combine(Helper.Folder, "missing.mdb");
			Task("Review a Season");
			// The path is typed straight into the form. One message naming the file is expected.
			List<string> messages = Helper.Dialogs(delegate { Task("Import Results from PTT"); }, delegate(Form download)
			{
				((TextBox)Helper.Field(download, "textBox1")).Text = missing;
			});
			Assert.AreEqual(1, messages.Count);
			StringAssert.Contains("missing.mdb", messages[0]);
		}

		[Test]
		public void DoNotUseTheAssistantIsRemembered()
		{
			CheckBox box = (CheckBox)Helper.Field(AssistantForm.Assistant(), "checkBoxDisableAssistant");
			box.Checked = true;
			bool off = !AssistantForm.UseAssistant;
			// A newly built assistant reads the saved choice and shows the box checked.
			bool shownChecked = ((CheckBox)Helper.Field(new AssistantForm(), "checkBoxDisableAssistant")).Checked;
			// The box is unchecked before the asserts run, so a failed assert does not leave the
			// assistant off for later tests.
			box.Checked = false;
			Assert.IsTrue(off);
			Assert.IsTrue(shownChecked);
			Assert.IsTrue(AssistantForm.UseAssistant);
		}

		[Test]
		public void CloseHidesTheAssistantAndItsHelp()
		{
			AssistantForm assistant = AssistantForm.Assistant();
			string shown = Output(delegate { assistant.Topic("Schedule a MEET"); });
			Helper.Click(assistant, "buttonClose_Click");
			bool visible = assistant.Visible;
			string hidden = Output(delegate { assistant.Topic("Schedule a MEET"); });
			// The assistant is made active and shown again before the asserts, so later tests find
			// it usable.
			AssistantForm.Active = true;
			assistant.Show();
			StringAssert.EndsWith("help.chm::/Schedule a MEET.html>Topic\n", shown);
			Assert.IsFalse(visible);
			Assert.AreEqual("", hidden);
			// Closed as a child window, it is hidden too, and stays the one whose help opens.
			assistant.Close();
			Application.DoEvents();
			bool disposed = assistant.IsDisposed;
			visible = assistant.Visible;
			string contents = Output(delegate { Helper.Click(Helper.Main, "menuItemContents_Click"); });
			AssistantForm.Active = true;
			assistant.Show();
			Assert.IsFalse(disposed);
			Assert.IsFalse(visible);
			Assert.AreSame(assistant, AssistantForm.Assistant());
			StringAssert.Contains("contents of", contents);
		}

		[Test]
		public void HelpContentsAndIndex()
		{
			AssistantForm assistant = AssistantForm.Assistant();
			string output = Output(delegate
			{
				Helper.Click(Helper.Main, "menuItemContents_Click");
				Helper.Click(Helper.Main, "menuItemIndex_Click");
				// The help key's request to the assistant.
				Helper.Call(assistant, "WndProc", Message.Create(assistant.Handle, 83, IntPtr.Zero, IntPtr.Zero));
			});
			// Each request writes one line, in order: contents, index, then contents for the help
			// key.
			StringAssert.IsMatch("^HTML Help: contents of .*mainhelp.chm\nHTML Help: index of .*mainhelp.chm\nHTML Help: contents of .*mainhelp.chm\n$", output);
		}
	}
}
