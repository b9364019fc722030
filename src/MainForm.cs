/*
 * The main window: an MDI container holding the Office Assistant, the season views and the result
 * reviews. File opens a season or a results file, and the assistant's season tasks that no season
 * view handles are handled here.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Team_Timer_Office
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemOpenSeason;
		private System.Windows.Forms.MenuItem menuItemOpenResults;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemContents;
		private System.Windows.Forms.MenuItem menuItemIndex;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.ComponentModel.Container components = null;

		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}

		public MainForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemOpenSeason = new System.Windows.Forms.MenuItem();
			this.menuItemOpenResults = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemContents = new System.Windows.Forms.MenuItem();
			this.menuItemIndex = new System.Windows.Forms.MenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemFile,
			this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemOpenSeason,
			this.menuItemOpenResults,
			this.menuItem1,
			this.menuItemExit});
			this.menuItemFile.Text = "&File";
			// 
			// menuItemOpenSeason
			// 
			this.menuItemOpenSeason.Index = 0;
			this.menuItemOpenSeason.Text = "&Open Season...";
			this.menuItemOpenSeason.Click += new System.EventHandler(this.menuItemOpenSeason_Click);
			// 
			// menuItemOpenResults
			// 
			this.menuItemOpenResults.Index = 1;
			this.menuItemOpenResults.Text = "Open &Results...";
			this.menuItemOpenResults.Click += new System.EventHandler(this.menuItemOpenResults_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.MergeOrder = 8;
			this.menuItem1.Text = "-";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 3;
			this.menuItemExit.MergeOrder = 9;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 1;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemContents,
			this.menuItemIndex});
			this.menuItemHelp.Text = "&Help";
			// 
			// menuItemContents
			// 
			this.menuItemContents.Index = 0;
			this.menuItemContents.Text = "&Contents";
			this.menuItemContents.Click += new System.EventHandler(this.menuItemContents_Click);
			// 
			// menuItemIndex
			// 
			this.menuItemIndex.Index = 1;
			this.menuItemIndex.Text = "&Index";
			this.menuItemIndex.Click += new System.EventHandler(this.menuItemIndex_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "PTT files (*.ptt)|*.ptt|Access files (*.mdb)|*.mdb|All files (*.*)|*.*";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 566);
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.Text = "Team Timer Office";
			this.Load += new System.EventHandler(this.MainForm_Load);

		}
		#endregion

		/// <summary>
		/// The assistant is always placed in this window, so its help has a parent, but shown only
		/// when the user has not turned it off.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			AssistantForm assistant = AssistantForm.Assistant(this);
			assistant.OnTaskSelected += new AssistantForm.TaskSelected(Assistant_OnTaskSelected);
			if (AssistantForm.UseAssistant)
			{
				assistant.Show();
			}
		}

		private void OpenSeason(string file)
		{
			SeasonView view = new SeasonView(file);
			view.MdiParent = this;
			view.Show();
		}

		private void OpenResults(string file)
		{
			SeasonReview review = new SeasonReview(file);
			review.MdiParent = this;
			review.Show();
		}

		private void menuItemOpenSeason_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				OpenSeason(openFileDialog.FileName);
			}
		}

		private void menuItemOpenResults_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				OpenResults(openFileDialog.FileName);
			}
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void menuItemContents_Click(object sender, System.EventArgs e)
		{
			AssistantForm.Assistant().Contents();
		}

		private void menuItemIndex_Click(object sender, System.EventArgs e)
		{
			AssistantForm.Assistant().Index();
		}

		/// <summary>
		/// The schedule tasks are handled by the open SeasonView, so a season is opened here only
		/// when none is open.
		/// </summary>
		private void Assistant_OnTaskSelected(TreeNode node, AssistantForm.OfficeTasks task)
		{
			switch(task)
			{
				case AssistantForm.OfficeTasks.ScheduleSeason:
				foreach (Form child in MdiChildren)
				{
					if (child is SeasonView)
						return;
				}
				menuItemOpenSeason_Click(this, EventArgs.Empty);
				break;

				case AssistantForm.OfficeTasks.OpenResults:
				menuItemOpenResults_Click(this, EventArgs.Empty);
				break;

				case AssistantForm.OfficeTasks.ImportResults:
				Download download = new Download();
				if (download.ShowDialog() == DialogResult.OK)
				{
					OpenResults(download.FileName);
				}
				break;
			}
		}
	}
}
