/*
 * What the tests share: the main window they all run in, season files made from the shipped
 * schema, reads of a file's tables, calls to the forms' own handlers, and answers to the modal
 * dialogs that the program opens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using NUnit.Framework;

namespace Team_Timer_Office.Tests
{
	[SetUpFixture]
	public class Helper
	{
		public static MainForm Main;
		public static string Folder;
		/// <summary>
		/// The answer that closes a message box or a dialog left open.
		/// </summary>
		public static DialogResult Reply = DialogResult.OK;

		/// <summary>
		/// One main window for every test, as the assistant belongs to the first window it is
		/// placed in; the working folder holds HtmlFile.dat, as the README's start command has it.
		/// </summary>
		[SetUp]
		public void Start()
		{
			Environment.CurrentDirectory = Path.GetDirectoryName(typeof(Helper).Assembly.Location);
			Folder = Path.Combine(Path.GetTempPath(), "ptt-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);
			Main = new MainForm();
			Main.Show();
			Application.DoEvents();
		}

		[TearDown]
		public void Stop()
		{
			Directory.Delete(Folder, true);
		}

		/// <summary>
		/// Closes every window a test opened in the main window, answering any closing question.
		/// </summary>
		public static void CloseChildren()
		{
			foreach (Form child in Main.MdiChildren)
			{
				if (!(child is AssistantForm))
					Dialogs(delegate { child.Close(); });
			}
			Application.DoEvents();
		}

		public static Form Child(Type type)
		{
			foreach (Form child in Main.MdiChildren)
			{
				if (child.GetType() == type)
					return child;
			}
			return null;
		}

		/// <summary>
		/// A new season file made from Season.sql, then the given SQL.
		/// </summary>
		public static string Season(string sql)
		{
			string file = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".ptt");
			Execute(file, File.ReadAllText("Season.sql") + sql);
			return file;
		}

		public static void Execute(string file, string sql)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
			{
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The rows of a query, each as its values joined by '|'.
		/// </summary>
		public static List<string> Rows(string file, string sql)
		{
			List<string> rows = new List<string>();
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
			{
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				command.CommandText = sql;
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						string[] values = new string[reader.FieldCount];
						for (int i = 0; i < values.Length; i++)
							values[i] = reader.GetValue(i).ToString();
						rows.Add(string.Join("|", values));
					}
				}
			}
			return rows;
		}

		public static object Field(object target, string name)
		{
			for (Type type = target.GetType(); ; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
					return field.GetValue(target);
			}
		}

		public static object Call(object target, string name, params object[] args)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (method.Name == name && method.GetParameters().Length == args.Length)
						return method.Invoke(target, args);
				}
			}
			throw new MissingMethodException(target.GetType().Name, name);
		}

		/// <summary>
		/// Runs a click handler of a form, as the control's event does.
		/// </summary>
		public static void Click(object form, string handler)
		{
			Call(form, handler, form, EventArgs.Empty);
			Application.DoEvents();
		}

		/// <summary>
		/// Runs the action, handing each modal dialog that it opens to answer once the dialog
		/// runs, and returns the text of every message box shown. A dialog that answer leaves open is closed with Reply
		/// a moment later, once it has drawn itself.
		/// </summary>
		public static List<string> Dialogs(Action action, Action<Form> answer)
		{
			List<string> messages = new List<string>();
			List<Form> seen = new List<Form>();
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				List<Form> open = new List<Form>();
				foreach (Form form in Application.OpenForms)
					open.Add(form);
				foreach (Form form in open)
				{
					if (!form.Modal)
						continue;
					if (seen.Contains(form))
					{
						if (form.Visible && form.DialogResult == DialogResult.None)
							form.DialogResult = Reply;
						continue;
					}
					seen.Add(form);
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					if (text != null)
						messages.Add((string)text.GetValue(form));
					else if (answer != null)
						form.BeginInvoke(answer, form);
				}
			};
			timer.Start();
			try
			{
				action();
				Application.DoEvents();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
			return messages;
		}

		/// <summary>
		/// An answer to a file dialog that types the file's name and presses its Open button.
		/// </summary>
		public static Action<Form> Pick(object dialog, string file)
		{
			((FileDialog)dialog).InitialDirectory = Path.GetDirectoryName(file);
			return delegate
			{
				((Control)Field(dialog, "fileNameComboBox")).Text = file;
				((Button)Field(dialog, "openSaveButton")).PerformClick();
			};
		}

		public static List<string> Dialogs(Action action)
		{
			return Dialogs(action, null);
		}
	}
}
