/*
 * Describes the event table to the shared set framework: which form edits an event, how a row is
 * keyed and labelled, how the grid shows it, and the SQL that saves it. The starting values for
 * new rows are set on the table's columns inside the Columns getter, as a side effect of building
 * the grid style. The insert, update and delete commands bind each ? marker to a row column by
 * position. Every event row is found again by its ID column, both for the key and for updates and
 * deletes.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace Team_Timer_Office {

  public class EventSet : TeamTimerSet {
    public EventSet(OleDbConnection database) : base(database) {
      /* Nothing more to do */
    }
    /// <summary>
    /// Opens an EventForm for the rows named in keys; the overload below also passes the SeasonView
    /// that owns the form.
    /// </summary>
    public override System.Windows.Forms.Form Form(System.Collections.ArrayList keys) {
      return new EventForm(this,keys);
    }
    public override System.Windows.Forms.Form Form(System.Collections.ArrayList keys,SeasonView parent) {
      return new EventForm(this,keys,parent);
    }
    /// <summary>
    /// The key is a one-element array holding the ID as text, so a row with ID 7 gives {"7"}.
    /// </summary>
    public override string[] Key(DataRow row) {
      string [] result = {row["ID"].ToString()};
      return result;
    }
    public override string Name {
      get { 
        return "Events"; 
      }
    }
    /// <summary>
    /// Joins name and length with a space, so Name "Freestyle" and Length 400 give "Freestyle 400".
    /// </summary>
    public override string RowLabel(DataRow row) { 
      return row["Name"].ToString()+" "+row["Length"].ToString(); 
    }
    /// <summary>
    /// Each read reassigns the column defaults before building a new style, so new rows added to
    /// Table afterwards start with these values.
    /// </summary>
    public override DataGridTableStyle Columns {
      get { 
        // DataColumn.DefaultValue fills a column whenever a new DataRow is created from Table, so
        // grid-added rows never start empty here.
        Table.Columns["Name"].DefaultValue      = "(Unknown)";
        Table.Columns["Length"].DefaultValue    = 400;
        Table.Columns["Laps"].DefaultValue      = 1;
        Table.Columns["SubSecond"].DefaultValue = true;
        Table.Columns["Lockout"].DefaultValue   = 2000;
        Table.Columns["Font"].DefaultValue      = "Tahoma";
        Table.Columns["FontSize"].DefaultValue  = 8;
        // FontWeight, FontItalic and FontUnderline get defaults but no grid column below; they are
        // still written by the insert and update commands.
        Table.Columns["FontWeight"].DefaultValue      = 400;
        Table.Columns["FontItalic"].DefaultValue      = false;
        Table.Columns["FontUnderline"].DefaultValue   = false;
        Table.Columns["Class"].DefaultValue     = "MIXED";
        // The grid applies a table style only to the table whose name equals MappingName, so this
        // must match TableName.
        DataGridTableStyle Style = new DataGridTableStyle();
        Style.MappingName = TableName;
        {
          DataGridColumnStyle Col = new DataGridTextBoxColumn();
          Col.MappingName = "Name";
          Col.HeaderText  = "Name";
          ((DataGridTextBoxColumn) Col).TextBox.Text = Table.Columns["Name"].DefaultValue.ToString();
          Style.GridColumnStyles.Add(Col);
        }
        {
          DataGridColumnStyle Col = new DataGridTextBoxColumn();
          Col.MappingName = "Length";
          Col.HeaderText  = "Length";
          ((DataGridTextBoxColumn) Col).TextBox.Text = Table.Columns["Length"].DefaultValue.ToString();
          Style.GridColumnStyles.Add(Col);
        }
        {
          DataGridColumnStyle Col = new DataGridTextBoxColumn();
          Col.MappingName = "Laps";
          Col.HeaderText  = "Laps";
          ((DataGridTextBoxColumn) Col).TextBox.Text = Table.Columns["Laps"].DefaultValue.ToString();
          Style.GridColumnStyles.Add(Col);
        }
        {
          DataGridColumnStyle Col = new DataGridTextBoxColumn();
          Col.MappingName = "Class";
          Col.HeaderText  = "Class";
          ((DataGridTextBoxColumn) Col).TextBox.Text = Table.Columns["Class"].DefaultValue.ToString();
          Style.GridColumnStyles.Add(Col);
        }
        {
          // A bool column shows a check box and has no TextBox, so no default text is copied for
          // it.
          DataGridColumnStyle Col = new DataGridBoolColumn();
          Col.MappingName = "SubSecond";
          Col.HeaderText  = "1/10s Timing";
          Style.GridColumnStyles.Add(Col);
        }
        {
          DataGridColumnStyle Col = new DataGridTextBoxColumn();
          Col.MappingName = "Lockout";
          Col.HeaderText  = "Lap Lockout Time";
          ((DataGridTextBoxColumn) Col).TextBox.Text = Table.Columns["Lockout"].DefaultValue.ToString();
          Style.GridColumnStyles.Add(Col);
        }
        {
          DataGridColumnStyle Col = new DataGridTextBoxColumn();
          Col.MappingName = "Font";
          Col.HeaderText  = "Font Name";
          ((DataGridTextBoxColumn) Col).TextBox.Text = Table.Columns["Font"].DefaultValue.ToString();
          Style.GridColumnStyles.Add(Col);
        }
        {
          DataGridColumnStyle Col = new DataGridTextBoxColumn();
          Col.MappingName = "FontSize";
          Col.HeaderText  = "Font Size (pts)";
          ((DataGridTextBoxColumn) Col).TextBox.Text = Table.Columns["FontSize"].DefaultValue.ToString();
          Style.GridColumnStyles.Add(Col);
        }
        return Style;
      }
    }
    /// <summary>
    /// ID is not in the column list, so no ID value is sent on insert; Meet is sent although it has
    /// no grid column, so it must already be set in the row.
    /// </summary>
    protected override OleDbCommand InsertCommand {
      get {
        OleDbCommand insert = database.CreateCommand();
        insert.CommandText = "insert into " + TableName 
          + " (Meet,Name,Length,Laps,SubSecond,Lockout,Class,Font,FontSize"
          + ",FontWeight,FontItalic,FontUnderline)"
          + " values(?,?,?,?,?,?,?,?,?,?,?,?)";
        // OLE DB matches ? markers by position, not by name, so these parameters must stay in the
        // same order as the column list above; the last argument is the DataRow column each value
        // is read from.
        insert.Parameters.Add("Meet"         ,OleDbType.Integer   ,0,"Meet"      );       
        insert.Parameters.Add("Name"         ,OleDbType.VarChar   ,40,"Name"  );       
        insert.Parameters.Add("Length"       ,OleDbType.Integer   ,0,"Length"      );
        insert.Parameters.Add("Laps"         ,OleDbType.Integer   ,0,"Laps"        );
        insert.Parameters.Add("SubSecond"    ,OleDbType.Boolean   ,0,"SubSecond"   );
        insert.Parameters.Add("Lockout"      ,OleDbType.Integer   ,0,"Lockout"     );
        insert.Parameters.Add("Class"        ,OleDbType.VarChar   ,40,"Class"      );
        insert.Parameters.Add("Font"         ,OleDbType.VarChar   ,40,"Font"       );
        insert.Parameters.Add("FontSize"    ,OleDbType.Integer   ,0,"FontSize"  );
        insert.Parameters.Add("FontWeight"   ,OleDbType.Integer   ,0,"FontWeight"  ); 
        insert.Parameters.Add("FontItalic"   ,OleDbType.Boolean   ,0,"FontItalic"  ); 
        insert.Parameters.Add("FontUnderline",OleDbType.Boolean   ,0,"FontUnderline");             
        return insert;
      }
    }
    /// <summary>
    /// Every column but Meet is rewritten, so an event keeps the Meet it was inserted with.
    /// </summary>
    protected override OleDbCommand UpdateCommand {
      get {
        OleDbCommand update = database.CreateCommand();
        update.CommandText = "update " + TableName
            + " set Name = ?,Length = ?,Laps = ?,"
            + "  SubSecond = ?,Lockout = ?,Class = ?,Font = ?,FontSize = ?,FontWeight = ?,"
            + "  FontItalic = ?, FontUnderline = ? where ID = ?";
        update.Parameters.Add("Name"         ,OleDbType.VarChar   ,40,"Name"  );       
        update.Parameters.Add("Length"       ,OleDbType.Integer   ,0,"Length"      );
        update.Parameters.Add("Laps"         ,OleDbType.Integer   ,0,"Laps"        );
        update.Parameters.Add("SubSecond"    ,OleDbType.Boolean   ,0,"SubSecond"   );
        update.Parameters.Add("Lockout"      ,OleDbType.Integer   ,0,"Lockout"     );
        update.Parameters.Add("Class"        ,OleDbType.VarChar   ,40,"Class"      );
        update.Parameters.Add("Font"         ,OleDbType.VarChar   ,40,"Font"       );
        update.Parameters.Add("FontSize"    ,OleDbType.Integer   ,0,"FontSize"  );
        update.Parameters.Add("FontWeight"   ,OleDbType.Integer   ,0,"FontWeight"  ); 
        update.Parameters.Add("FontItalic"   ,OleDbType.Boolean   ,0,"FontItalic"  ); 
        update.Parameters.Add("FontUnderline",OleDbType.Boolean   ,0,"FontUnderline");             
        // ID fills the final ? in "where ID = ?", so it must stay the last parameter added.
        update.Parameters.Add("ID",OleDbType.Integer,0,"ID");             
        return update;
      }
    }
    protected override OleDbCommand DeleteCommand {
      get {
        OleDbCommand delete = database.CreateCommand();
        // Deletes the single row whose ID matches the row being removed.
        delete.CommandText = "delete from " + TableName + " where ID = ?";
        delete.Parameters.Add("ID",OleDbType.Integer,0,"ID");
        return delete;
      }
    }
    public override string TableName { 
      // Used both in every SQL statement above and as the grid style's MappingName.
      get { return "PTT_EVENT"; }
    }
  }
}
