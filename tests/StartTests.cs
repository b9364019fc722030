/*
 * Jobs 1 to 3: the main window with the assistant inside it, the assistant's tasks, and help.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace Team_Timer_Office.Tests
{
	[TestFixture]
	public class StartTests
	{
		[Test]
		public void MainWindowHoldsTheAssistant()
		{
			AssistantForm assistant = AssistantForm.Assistant();
			Assert.AreSame(Helper.Main, assistant.MdiParent);
			Assert.IsTrue(Helper.Main.IsMdiContainer);
			TreeView tree = (TreeView)Helper.Field(assistant, "treeAssistant");
			Assert.AreEqual("What do you want to do? Double click an option", tree.Nodes[0].Text);
		}
	}
}
