/*
 * Hosts one shared tool window that shows a tree of office tasks. When the user double-clicks a
 * task node, it raises OnTaskSelected, and it opens compiled HTML help beside itself. Assistant()
 * creates the single instance lazily, and Assistant(Form) also places it in an MDI parent. That
 * must happen before Contents, Index or Topic run, because they read Parent's client area. Whether
 * the assistant is wanted persists across runs as the presence of a marker file in the user's
 * application data folder. Active is an in-process static flag that Topic checks and that closing
 * or hiding the window clears.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;

namespace Team_Timer_Office
{
	public class AssistantForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView treeAssistant;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.CheckBox checkBoxDisableAssistant;
		/// <summary>
		/// Starts from the saved preference, read once when the class is first used; after that it
		/// changes only through the Active setter, the Close button or the Closing handler.
		/// </summary>
		private static bool active = AssistantForm.UseAssistant;
		private static AssistantForm assistant = null;

		/// <summary>
		/// These values are stored in TreeNode.Tag and cast back when nodes are searched or
		/// double-clicked, so every tagged node must hold one of them or the cast throws.
		/// </summary>
		public enum OfficeTasks
		{
			ImportSeason=0,
			ScheduleSeason,
			SeasonReview,
			ScheduleMeet,
			ScheduleEvent,
			RegisterEntrant,
			ManageEntrants,
			ManageMeets,
			ManageEvents,
			ImportResults,
			OpenResults,
		}

		public delegate void TaskSelected(TreeNode node, OfficeTasks task );

		public event TaskSelected OnTaskSelected;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AssistantForm()
		{
			InitializeComponent();

			// The box is worded as a negative, so it shows the inverse of the saved preference.
			checkBoxDisableAssistant.Checked = !UseAssistant;
		}

		public static bool Active
		{
			get { return active; }
			set { active = value; }
		}

		/// <summary>
		/// The preference is encoded by whether a file exists: an existing useassistant.txt means
		/// the user turned the assistant off. The getter returns true whenever opening that file
		/// fails for any reason, not only when it is missing.
		/// </summary>
		public static bool UseAssistant
		{
			get
			{
				try
				{
					FileStream fs = new FileStream( Application.UserAppDataPath + "\\useassistant.txt", System.IO.FileMode.Open);
					fs.Close();
					if( fs != null )
						return false;
				}
				catch(Exception){}
				return true;
			}

			set
			{
				// Setting false creates an empty marker file; setting true deletes it, and
				// File.Delete does not throw when the file is already gone.
				if( !value )
				{
					FileStream fs = new FileStream( Application.UserAppDataPath + "\\useassistant.txt", System.IO.FileMode.Create);
					fs.Close();
				}
				else
				{
					File.Delete( Application.UserAppDataPath + "\\useassistant.txt");
				}
			}
		}

		/// <summary>
		/// Reuses the shared instance and puts it at the top, 50 pixels in from the right edge of
		/// the parent's client area; for example, a form 280 wide in a client 1000 wide lands at x
		/// = 1000 - 280 - 50 = 670.
		/// </summary>
		public static AssistantForm Assistant( Form mdiparent )
		{
			assistant = Assistant();
			assistant.MdiParent = mdiparent;
			assistant.Location = new Point( mdiparent.ClientRectangle.Width - assistant.Width - 50, 0 );
			return assistant;
		}

		/// <summary>
		/// Creates the shared form only on the first call; later calls return the same object, even
		/// while it is hidden.
		/// </summary>
		public static AssistantForm Assistant()
		{
			if( assistant == null )
			{
				assistant = new AssistantForm();
			}
		
			return assistant;
		}

		/// <summary>
		/// Parent must be set, because the window rectangle is computed from its client area before
		/// the table of contents of mainhelp.chm is opened from the startup folder.
		/// </summary>
		public void Contents()
		{
			string _App = Application.StartupPath;
			HTMLHelp.HH_WINTYPE HHWinType = new HTMLHelp.HH_WINTYPE();
	
			HHWinType.pszType = "TEAM TIMER OFFICE.hhc";
			HHWinType.pszCaption = "Team Timer Office";

			HHWinType.rcWindowPos.right = Parent.ClientRectangle.Right;
			HHWinType.rcWindowPos.left = HHWinType.rcWindowPos.right - 400;
			HHWinType.rcWindowPos.bottom = Parent.ClientRectangle.Height;
			HHWinType.rcWindowPos.top = HHWinType.rcWindowPos.bottom - 600;
			HHWinType.fsValidMembers = 272;

			HTMLHelp.HtmlHelp_DisplayTOC( 0, _App + @"\mainhelp.chm");
		}

		/// <summary>
		/// Works like Contents, but opens the index of mainhelp.chm.
		/// </summary>
		public void Index()
		{
			string _App = Application.StartupPath;
			HTMLHelp.HH_WINTYPE HHWinType = new HTMLHelp.HH_WINTYPE();
	
			HHWinType.pszType = "TEAM TIMER OFFICE.hhc";
			HHWinType.pszCaption = "Team Timer Office";

			HHWinType.rcWindowPos.right = Parent.ClientRectangle.Right;
			HHWinType.rcWindowPos.left = HHWinType.rcWindowPos.right - 400;
			HHWinType.rcWindowPos.bottom = Parent.ClientRectangle.Height;
			HHWinType.rcWindowPos.top = HHWinType.rcWindowPos.bottom - 600;
			HHWinType.fsValidMembers = 272;

			HTMLHelp.HtmlHelp_DisplayIndex( 0, _App + "\\mainhelp.chm", null);
		}

		/// <summary>
		/// Does nothing unless Active is true. It first closes any open help so that only one topic
		/// shows. It then opens the page named after topic inside help.chm, owned by this form's
		/// handle, so Topic("x") requests help.chm::/x.html&gt;Topic.
		/// </summary>
		public void Topic(string topic )
		{
			if( Active )
			{
				// clost the topic
				HTMLHelp.HtmlHelp_CloseAll();


				string _App = Application.StartupPath;

				HTMLHelp.HH_WINTYPE HHWinType = new HTMLHelp.HH_WINTYPE();

				HHWinType.pszType = "Topic";
				HHWinType.pszCaption = "Office Assistant";
				HHWinType.rcWindowPos.right = Parent.ClientRectangle.Right;
				HHWinType.rcWindowPos.left = HHWinType.rcWindowPos.right - 400;
				HHWinType.rcWindowPos.bottom = Parent.ClientRectangle.Height;
				HHWinType.rcWindowPos.top = HHWinType.rcWindowPos.bottom - 600;
				HHWinType.fsValidMembers = 272;


				// Display the topic
				HTMLHelp.HtmlHelp_DisplayTopic( Handle.ToInt32(), _App + "\\help.chm::/" + topic + ".html>Topic");
			}
		}

		public void CloseHelp()
		{
			HTMLHelp.HtmlHelp_CloseAll();
		}

		/// <summary>
		/// Depth-first walk that ticks every node whose tag equals task. A child is descended into
		/// only when it has a tag and does not match, so untagged children and everything below
		/// them are skipped.
		/// </summary>
		private void TaskComplete( TreeNode node, OfficeTasks task )
		{
			foreach( TreeNode n in node.Nodes )
			{
				if( n.Tag != null )
				{
					if( (OfficeTasks)n.Tag == task )
					{
						// got it
						n.Checked = true;
					}
					else
					{
						TaskComplete( n, task );
					}
				}
			}

			if( node.Tag != null && ((OfficeTasks)node.Tag) == task )
			{
				node.Checked = true;
			}

		}

		public void TaskComplete( OfficeTasks task )
		{
		}


		/// <summary>
		/// Same walk as TaskComplete, but it selects instead of ticking. A matching node is tested
		/// after its children, so when several match, the last one reached stays selected.
		/// </summary>
		private void HighLightTask( TreeNode node, OfficeTasks task )
		{
			foreach( TreeNode n in node.Nodes )
			{
				if( n.Tag != null )
				{
					if( (OfficeTasks)n.Tag == task )
					{
						// got it
						treeAssistant.SelectedNode = n;
					}
					else
					{
						HighLightTask( n, task );
					}
				}
			}

			if( node.Tag != null && ((OfficeTasks)node.Tag) == task )
			{
				treeAssistant.SelectedNode = node;
			}

		}


		/// <summary>
		/// Starts from each root. The root built by LoadTree is untagged, but its children are
		/// still all visited because the loop over node.Nodes ignores the starting node's own tag.
		/// </summary>
		public void HighlightTask( OfficeTasks task )
		{
			foreach( TreeNode node in treeAssistant.Nodes )
			{ 
				HighLightTask( node, task );
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( AssistantForm ) );
			this.treeAssistant = new System.Windows.Forms.TreeView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonClose = new System.Windows.Forms.Button();
			this.checkBoxDisableAssistant = new System.Windows.Forms.CheckBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeAssistant
			// 
			this.treeAssistant.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeAssistant.ImageIndex = -1;
			this.treeAssistant.Location = new System.Drawing.Point(0, 0);
			this.treeAssistant.Name = "treeAssistant";
			this.treeAssistant.SelectedImageIndex = -1;
			this.treeAssistant.Size = new System.Drawing.Size(272, 322);
			this.treeAssistant.TabIndex = 0;
			this.treeAssistant.Click += new System.EventHandler(this.treeAssistant_Click);
			this.treeAssistant.DoubleClick += new System.EventHandler(this.treeAssistant_DoubleClick);
			this.treeAssistant.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeAssistant_AfterSelect);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.buttonClose);
			this.panel1.Controls.Add(this.checkBoxDisableAssistant);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 282);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(272, 40);
			this.panel1.TabIndex = 1;
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new System.Drawing.Point(192, 8);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// checkBoxDisableAssistant
			// 
			this.checkBoxDisableAssistant.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxDisableAssistant.Location = new System.Drawing.Point(16, 8);
			this.checkBoxDisableAssistant.Name = "checkBoxDisableAssistant";
			this.checkBoxDisableAssistant.Size = new System.Drawing.Size(168, 24);
			this.checkBoxDisableAssistant.TabIndex = 0;
			this.checkBoxDisableAssistant.Text = "Do not use the Assistant";
			this.checkBoxDisableAssistant.CheckedChanged += new System.EventHandler(this.checkBoxDisableAssistant_CheckedChanged);
			// 
			// AssistantForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 322);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.treeAssistant);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AssistantForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Office Assistant";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AssistantForm_Closing);
			this.Load += new System.EventHandler(this.AssistantForm_Load);
			this.Activated += new System.EventHandler(this.AssistantForm_Activated);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void checkBoxEnableAssistant_CheckedChanged(object sender, System.EventArgs e)
		{
			UseAssistant = !checkBoxDisableAssistant.Checked;
		}

		private void treeAssistant_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{

		}

		/// <summary>
		/// Clears the children first so repeated double-clicks do not add duplicate entries.
		/// </summary>
		private void AddScheduleSeasonNodes( TreeNode node )
		{
			node.Nodes.Clear();

			TreeNode n = node.Nodes.Add( "Schedule a Meet");
			n.Tag = OfficeTasks.ScheduleMeet;

			n = node.Nodes.Add( "Schedule an Event");
			n.Tag = OfficeTasks.ScheduleEvent;

			n = node.Nodes.Add( "Register an Entrant" );
			n.Tag = OfficeTasks.RegisterEntrant;

			n = node.Nodes.Add( "Manage Meets" );
			n.Tag = OfficeTasks.ManageMeets;

			n = node.Nodes.Add( "Manage Events" );
			n.Tag = OfficeTasks.ManageEvents;

			n = node.Nodes.Add( "Manage Entrants" );
			n.Tag = OfficeTasks.ManageEntrants;

			node.ExpandAll();
		}
		
		/// <summary>
		/// Rebuilt on every double-click for the same reason as the schedule list.
		/// </summary>
		private void AddSeasonReviewNodes( TreeNode node )
		{
			node.Nodes.Clear();
			
			TreeNode n = node.Nodes.Add( "Open Results from a file" );
			n.Tag = OfficeTasks.OpenResults;

			n = node.Nodes.Add( "Import Results from PTT" );
			n.Tag = OfficeTasks.ImportResults;

			node.ExpandAll();
		}

		private void treeAssistant_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Only tagged nodes react, so the root is ignored. The two season nodes first replace
		/// their children with their task lists. Any unchecked node is then reported to subscribers
		/// with its task, while checked nodes only expand.
		/// </summary>
		private void treeAssistant_DoubleClick(object sender, System.EventArgs e)
		{
			if( treeAssistant.SelectedNode != null && treeAssistant.SelectedNode.Tag != null )
			{
				switch( (OfficeTasks)treeAssistant.SelectedNode.Tag )
				{
					case OfficeTasks.ScheduleSeason:
					{
						CloseHelp();
						AddScheduleSeasonNodes( treeAssistant.SelectedNode );
						break;
					}
					case OfficeTasks.SeasonReview:
					{
						CloseHelp();
						AddSeasonReviewNodes( treeAssistant.SelectedNode );
						break;
					}
				}

				treeAssistant.SelectedNode.ExpandAll();


				if( !treeAssistant.SelectedNode.Checked && OnTaskSelected != null )
				{
					OnTaskSelected( treeAssistant.SelectedNode, (OfficeTasks)treeAssistant.SelectedNode.Tag );
				}
			}
		}

		/// <summary>
		/// Hides rather than closes, so the shared instance stays reusable; clearing Active stops
		/// later Topic calls from opening help.
		/// </summary>
		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			HTMLHelp.HtmlHelp_CloseAll();
			Active = false;
			Hide();
		}

		private void checkBoxDisableAssistant_CheckedChanged(object sender, System.EventArgs e)
		{
			UseAssistant = !checkBoxDisableAssistant.Checked;
		}

		private void AssistantForm_Activated(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Discards any previous tree and help window, then builds one untagged root holding the
		/// two season entries, whose children the double-click handler fills on demand.
		/// </summary>
		public void LoadTree()
		{	
			CloseHelp();

			treeAssistant.Nodes.Clear();

			TreeNode root = new TreeNode( "What do you want to do? Double click an option" );

			TreeNode ssn = new TreeNode( "Schedule a Season" );
			ssn.Tag = OfficeTasks.ScheduleSeason;
			root.Nodes.Add( ssn );
		
			TreeNode srn = new TreeNode( "Review a Season" );
			srn.Tag = OfficeTasks.SeasonReview;
			root.Nodes.Add( srn );

			treeAssistant.Nodes.Add( root );

			root.ExpandAll();
		}
		
		/// <summary>
		/// The tree is built before the first topic, which opens only if Active is already true.
		/// </summary>
		private void AssistantForm_Load(object sender, System.EventArgs e)
		{
			LoadTree();
			Topic( "Initial help assiatan help box" );
		}

		/// <summary>
		/// Clears Active. A close by the user, such as the child-close key, only hides the form, as
		/// the Close button does, so the shared instance stays reusable; closing the main window
		/// closes it.
		/// </summary>
		private void AssistantForm_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			Active = false;
			if( e.CloseReason == CloseReason.UserClosing )
			{
				e.Cancel = true;
				Hide();
			}
		}

		private void tip_Closed(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Message 83, the help key's request, opens the help contents before normal processing
		/// continues.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if( m.Msg == 83 )
			{
				Contents();
			}

			base.WndProc (ref m);
		}
	}
}
