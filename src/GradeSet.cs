/*
 * Maps the grade table into the shared set framework, where the grade text itself is the key.
 * Because the key can be edited, the update command finds the stored row by the grade's original
 * value. Loading, deleting and saving are overridden: the list is ordered by Grade descending,
 * deletes go row by row by grade, and a save only runs when the pending changes carry no row
 * errors.
 */
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace Team_Timer_Office {
  public class GradeSet : TeamTimerSet {
    public GradeSet(OleDbConnection database) : base(database) {
      /* Nothing more to do */
    }
    public override System.Windows.Forms.Form Form(System.Collections.ArrayList keys) {
      return new ClassGradeForm(this,keys);
    }
    public override System.Windows.Forms.Form Form(System.Collections.ArrayList keys,SeasonView parent) {
      return new ClassGradeForm(this,keys,parent);
    }
    /// <summary>
    /// The key is the grade text itself, so grade "10" gives {"10"}.
    /// </summary>
    public override string[] Key(DataRow row) {
      string [] result = {row["Grade"].ToString()};
      return result;
    }
    public override string Name {
      get { 
        return "Grade"; 
      }
    }
    public override string RowLabel(DataRow row) { 
      return row["Grade"].ToString(); 
    }
    public override string TableName { 
      get { return "PTT_GRADE"; }
    }
    public override DataGridTableStyle Columns {
      get { 
        // Grade may not be null and starts at "10", so every new row has a key before it is saved.
        Table.Columns["Grade"].AllowDBNull    = false;
        Table.Columns["Grade"].DefaultValue   = "10";
        DataGridTableStyle Style = new DataGridTableStyle();
        Style.MappingName = TableName;
        {
          DataGridColumnStyle Col = new DataGridTextBoxColumn();
          Col.MappingName = "Grade";
          Col.HeaderText  = "Grade";
          ((DataGridTextBoxColumn) Col).TextBox.Text = Table.Columns["Grade"].DefaultValue.ToString();
          Style.GridColumnStyles.Add(Col);
        }
        return Style;
      }
    }
    protected override OleDbCommand InsertCommand {
      get {
        OleDbCommand insert = database.CreateCommand();
        insert.CommandText = "insert into " + TableName + " (Grade) values(?)";
        insert.Parameters.Add("Grade",OleDbType.VarChar,40,"Grade");
        return insert;
      }
    }
    protected override OleDbCommand UpdateCommand {
      get {
        OleDbCommand update = database.CreateCommand();
        update.CommandText = "update " + TableName + "  set Grade = ? where Grade = ?";
        update.Parameters.Add("Grade",OleDbType.VarChar,40,"Grade");
        // Reads the value from before the edit, so changing "10" to "11" runs "set Grade = '11'
        // where Grade = '10'".
        OleDbParameter original = update.Parameters.Add("OriginalGrade",OleDbType.VarChar,40,"Grade");
        original.SourceVersion = DataRowVersion.Original;
        return update;
      }
    }
    protected override OleDbCommand DeleteCommand {
      get {
        OleDbCommand delete = database.CreateCommand();
        delete.CommandText = "delete from " + TableName + " where Grade = ?";
        delete.Parameters.Add("Grade",OleDbType.VarChar,40,"Grade");
        return delete;
      }
    }
    public override DataTable SelectAll() {
      // The table exists only after the first fill; clearing its rows first keeps a repeated fill
      // from adding the rows twice.
      if (dataset.Tables[TableName] != null) {   
        dataset.Tables[TableName].Rows.Clear();
      }
      string sqlStmt = "select * from " + TableName + " ORDER BY Grade DESC";
      adapter.SelectCommand = new OleDbCommand(sqlStmt,database);
      adapter.Fill(dataset,TableName);
      return dataset.Tables[TableName];
    }
    /// <summary>
    /// Deletes one row at a time: row 0 is marked deleted, sent to the database, then AcceptChanges
    /// drops it from Rows so the count falls and the loop ends. If a delete fails the message is
    /// shown and false returned; rows already deleted stay gone.
    /// </summary>
    public override bool DeleteAll() {
      try {
        Adapter.DeleteCommand = new OleDbCommand("delete from " + TableName + " where Grade = ?",database);
        Adapter.DeleteCommand.Parameters.Add("Grade",OleDbType.VarChar,40,"Grade");
        /* We need to delete each row separately (apparently) */
        while (DataSet.Tables[TableName].Rows.Count > 0) {
          Table.Rows[0].Delete();
          Adapter.Update(DataSet,TableName);
          DataSet.AcceptChanges();
        }
        return true;
      }
      catch (OleDbException e) {
        MessageBox.Show(e.Message,"Team Timer Office");
      }
      return false;
    }
    /// <summary>
    /// Wraps the row's grade in a one-item key list and reuses the key-based Delete.
    /// </summary>
    public override bool Delete(DataRow row) {
      System.Collections.ArrayList key = new System.Collections.ArrayList();
      key.Add(row["Grade"]);
      return Delete(key);
    }
    public override bool Delete(System.Collections.ArrayList key) {
      DataRow [] rows;
      try {
        adapter.DeleteCommand = new OleDbCommand("delete from " + TableName + "  where Grade = ?",database);
        adapter.DeleteCommand.Parameters.Add("Grade",OleDbType.VarChar,40,"Grade");

        /* We need to delete each row separately (apparently) */
        rows = Select(key[0].ToString());
        // Every loaded row with that grade is marked deleted, and the single adapter update below
        // sends all of them.
        foreach (DataRow row in rows) {
          row.Delete();
        }

        adapter.Update(dataset,TableName);
        dataset.AcceptChanges();
        return true;
      }
      catch (OleDbException e) {
        MessageBox.Show(e.Message,"Team Timer Office");
      }
      return false;
    }
    public override string PrimaryKey { 
      get { return "Grade"; }
    }
    public override DataRow[] Select(string key) {
      if (dataset.Tables[TableName] != null) {   
        // Builds a DataTable filter with the key in quotes, so key "10" gives Grade = '10'; single
        // quotes are doubled for the filter syntax.
        string filter = "Grade = '"  + key.Replace("'", "''")     + "'";
        return dataset.Tables[TableName].Select(filter);
      }
      // Returns null when the table has not been loaded yet.
      return null;
    }
    /// <summary>
    /// Rebuilds all three commands on every call, then saves only when something changed and none
    /// of the changed rows has an error; otherwise returns false without touching the database.
    /// </summary>
    public override bool Update() {
      adapter.UpdateCommand   = UpdateCommand;
      adapter.DeleteCommand   = DeleteCommand;
      adapter.InsertCommand   = InsertCommand;
      if (dataset.HasChanges()) {
        // GetChanges copies only the added, changed and deleted rows, so the error check covers
        // just what would be sent.
        DataSet localset = dataset.GetChanges();
        if (!localset.HasErrors) {
          adapter.Update(dataset,TableName);   
          dataset.AcceptChanges();
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Grades have no index to set, so this does nothing.
    /// </summary>
    public override void SetIndex(System.Data.DataRow row,int index){}
  }
}
