/*
 * Builds an HTML table string from a comma-separated data file and a style template file.
 * ReadDataFile parses the sectioned data file into the size fields and the header and data lists,
 * checks the counts, and then calls MakeHtmlTable. MakeHtmlTable loads the template block for the
 * current table type through ReadStyleFile, fills each cell template with SetData and DrawCell,
 * and stores the finished markup in m_sTableContent. The style strings cut from the template are
 * shared state, so ReadStyleFile must run before any cell is built, and MakeHtmlTable calls it
 * itself.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;

namespace Team_Timer_Office
{
	#region  HtmlTable
	public class HtmlTable
	{
		/// <summary>
		/// The values match the integer read from the data file's [TYPE] section (0 for gray
		/// through 5 for bitmap), and each name also selects the style file block of the same name
		/// in brackets.
		/// </summary>
		public enum Type
		{
			HTML_TABLE_GRAY,
			HTML_TABLE_WHITE,
			HTML_TABLE_GRAYBAND,
			HTML_TABLE_GRAY2BAND,
			HTML_TABLE_DARKGRAYBAND,
			HTML_TABLE_BITMAP,
		};
	  
		public Type m_iTableType;
		/// <summary>
		/// m_iRow counts all rows including the m_iFixedRow header rows, so there are m_iRow -
		/// m_iFixedRow data rows.
		/// </summary>
		public int m_iRow, m_iColumn;
		public int m_iFixedRow, m_iFixedColumn;
		public int m_iWidth, m_iHeight;
		public string	m_sStyleFileName;
		public string	m_sTitle;
		/// <summary>
		/// Only the bitmap type reads the addresses, and their count must equal both the data count
		/// and m_iColumn or no row is built.
		/// </summary>
		public ArrayList m_sAddressArray;
		/// <summary>
		/// Header and data values are kept in row-major order: cell (r, c) of either list is at
		/// index r * m_iColumn + c.
		/// </summary>
		public ArrayList m_sDataArray;
		public ArrayList m_sHeaderArray;
		public string	m_sTableContent;
		/// <summary>
		/// These are template pieces cut from the style file: the whole table, a header cell, a
		/// data cell, and optional styles for the first and second fixed columns.
		/// </summary>
		protected string  m_sStyTable;
		protected string  m_sStyHeader;
		protected string  m_sStyDataHeader1;
		protected string  m_sStyDataHeader2;
		protected string  m_sStyData;
		/// <summary>
		/// Starts empty with the gray type; the style file name is relative, so it resolves against
		/// the current working directory.
		/// </summary>
		public  HtmlTable()
		{
			m_iTableType = Type.HTML_TABLE_GRAY;
			m_iRow	= m_iColumn	= m_iFixedRow = m_iFixedColumn = 0;
			m_iWidth = m_iColumn = 0;
			m_sTitle	= "";
			m_sStyTable = m_sStyHeader = m_sStyData ="";
			m_sStyDataHeader1 = m_sStyDataHeader2 = "";
			
			m_sDataArray = new ArrayList();
			m_sHeaderArray = new ArrayList();
			m_sAddressArray = new ArrayList();
			m_sStyleFileName = "HtmlFile.dat";
		}
		
		/// <summary>
		/// Uses the same defaults as the empty constructor, but with a caller-given title.
		/// </summary>
		public  HtmlTable(string title)
		{
			m_iTableType = Type.HTML_TABLE_GRAY;
			m_iRow	= m_iColumn	= m_iFixedRow = m_iFixedColumn = 0;
			m_iWidth = m_iColumn = 0;
			m_sTitle	= title;
			m_sStyTable = m_sStyHeader = m_sStyData ="";
			m_sStyDataHeader1 = m_sStyDataHeader2 = "";
			
			m_sDataArray = new ArrayList();
			m_sHeaderArray = new ArrayList();
			m_sAddressArray = new ArrayList();
			m_sStyleFileName = "HtmlFile.dat";
		}


		// Read data File 
		public bool ReadDataFile(string filename)
		{
			int pos,findpos,i,j;
			string file,data,res;
			// The reader is opened outside the try, so a missing file throws to the caller, and
			// the finally only releases a reader that was opened.
			StreamReader sr = new StreamReader(filename);


			try	{
				file =  sr.ReadToEnd();
				// get table title
				m_sTitle = GetMidData(file , "[TITLE]", "[");
			
				// get type specifier
				m_iTableType = (Type)GetMidIntData(file , "[TYPE]" , "[");

				// get column count
				m_iColumn = GetMidIntData(file , "[COLUMN]" , "[");
				
				// get row count
				m_iRow = GetMidIntData(file,"[ROW]","[");

				// get fixed row count
				m_iFixedRow = GetMidIntData(file, "[FIXEDROW]" , "[");

				// get  fixed column count
				m_iFixedColumn = GetMidIntData(file , "[FIXEDCOLUMN]" , "[");
				
				// get  witdth
				m_iWidth = GetMidIntData(file, "[WIDTH]" , "[");

				// get data list
				data = GetMidData(file , "[DATA]" ,"[END]");
			
				// Each value must end with a comma, and text after the last comma is dropped. The
				// first m_iColumn * m_iFixedRow values are headers and the rest are data. Example:
				// COLUMN 2, ROW 3, FIXEDROW 1 and DATA 'Lane,Time,1,52.3,2,53.1,' give the headers
				// Lane and Time plus four data values, which pass both checks.
				pos = 0;
				i=j=0;
				// divide data per 1 record
				do {
					findpos = data.IndexOf(',',pos);
					if ( findpos == -1 ) break;
					res = data.Substring(pos , findpos - pos);
					if ( i < m_iColumn*m_iFixedRow ){
						// Both lists are appended to and never cleared here, so a second read into
						// the same instance leaves the earlier values in front of the new ones.
						m_sHeaderArray.Add(res);
						i++;
					}
					else
					{
						m_sDataArray.Add(res);
						j++;
					}
					pos = findpos +1;
				}while( findpos != -1);
				// A count mismatch reports the file name and returns false before any HTML is
				// built.
				if ( i != m_iColumn*m_iFixedRow ) {
					string msg;
					msg = filename + "file's Header data count is not equal to table header size.";
					MessageBox.Show(msg,"Team Timer Office");
					return false;
				}

				if ( j != (m_iRow -m_iFixedRow)*m_iColumn) {
					string msg;
					msg = filename + "%s file's data count is not equal to table size.";
					MessageBox.Show(msg,"Team Timer Office");
					return false;
				}

				MakeHtmlTable();
				return true;
			}
			finally
			{
				if ( sr != null) sr.Dispose();
			}
		}

		// Make Html Table file
		// make table from m_sDataArray & saved position per style table
		// you have to insert Address & Title directly
		public void MakeHtmlTable()
		{
			string mod,msg;
			mod = msg = "";

			// Read style table
			ReadStyleFile(m_iTableType);

			// The bitmap type renders a single row with one cell per column, and each cell links
			// to its address.
			if ( m_iTableType == Type.HTML_TABLE_BITMAP) 
			{
				int pos,pos2,i;
				//show histogram
				if ( m_sAddressArray.Count == m_sDataArray.Count && m_sAddressArray.Count == m_iColumn)
				{
					msg = "<TR>";
					// make one row
					for(i=0 ; i < m_iColumn ; i++){
						msg += "<TD>";
						mod = m_sStyData;
						// An empty, 'none' or '&nbsp;' address strips the link: the text from '<a
						// href' up to two characters past the 'S^' marker is cut, and then the
						// first '</a>' is removed.
						if ((string)m_sAddressArray[i] == "" || (string)m_sAddressArray[i] == "none" || (string)m_sAddressArray[i] == "&nbsp;")
						{
							pos = mod.IndexOf("<a href");
							pos2 = mod.IndexOf("S^");
							pos2 += 4;
							mod = mod.Remove(pos,pos2 - pos);
							pos = mod.IndexOf("</a>");
							mod = mod.Remove(pos,4);
						}
						else
						{
							mod = SetData(ref mod , "^ADDRESS^",(string)m_sAddressArray[i]);
						}
						mod = SetData(ref mod ,"^DATA^" , (string)m_sDataArray[i]);
						msg += mod;
						msg += "</TD>";
					}
					msg+="</TR>";
				}

				//Make Table
				m_sTableContent = m_sStyTable;
				//set width
				m_sTableContent = SetData(ref m_sTableContent , "^WIDTH^" , m_iWidth);
				//setbody = histogram
				m_sTableContent = SetData(ref m_sTableContent , "^BODY^" , msg);
			
			}else
			{
				int i,j,pos,pos2;
				//Make Header
				if ( m_sHeaderArray.Count > 0 ){
					// Fixed rows use the header cell style, and DrawCell is passed row 0 for each
					// of them, so every header cell gets a solid top border.
					for( i=0 ; i < m_iFixedRow ; i++){
						msg += "<TR>";
						for( j=0 ; j < m_iColumn ; j ++) {
							mod = m_sStyHeader;
							mod = SetData( ref mod , "^DATA^" , (string)m_sHeaderArray[i*m_iColumn + j]);
							//make Boarder 
							mod = DrawCell(mod , 0 , j);
							msg += mod;
						}
						msg += "</TR>";
					}
				}
				//Make Data
				if ( m_sDataArray.Count > 0 && m_sDataArray.Count == (m_iRow- m_iFixedRow)*m_iColumn) {
					for( i= 0; i< m_iRow-m_iFixedRow ; i ++ ){
						msg += "<TR>";
						// set Fixed style
						switch(m_iFixedColumn )
						{
							case 1: // one fixed column
								if ( m_sStyDataHeader1 != "" ) mod = m_sStyDataHeader1;
								else mod = m_sStyData;
								mod = SetData(ref mod , "^DATA^" , (string)m_sDataArray[i*m_iColumn]);
								// The row number is offset by m_iFixedRow so that DrawCell sees
								// the cell's row in the whole table; with no fixed rows, the first
								// data row counts as row 0 and gets a top border.
								mod = DrawCell(mod , m_iFixedRow + i , 0);
								msg += mod;
								break;
							case 2: // two fixed column
								if ( m_sStyDataHeader1 != "" ) mod = m_sStyDataHeader1;
								else mod = m_sStyData;
								mod = SetData(ref mod , "^DATA^" , (string)m_sDataArray[i*m_iColumn]);
								mod = DrawCell(mod , m_iFixedRow + i , 0);
								msg += mod;
								// 2. column
								if ( m_sStyDataHeader2 != "") mod = m_sStyDataHeader2;
								else mod = m_sStyData;
								mod = SetData(ref mod , "^DATA^" , (string)m_sDataArray[i*m_iColumn + 1]);
								mod = DrawCell(mod , m_iFixedRow + i, 1);
								msg += mod;
								break;
						}// switch

						// draw remaining columns
						for(j=m_iFixedColumn ; j < m_iColumn ; j++){		
							mod = m_sStyData;
							mod = SetData( ref mod , "^DATA^" , (string)m_sDataArray[i*m_iColumn + j]);
							//make Boarder 
							mod = DrawCell(mod , m_iFixedRow +i , j);
							msg += mod;
						}
						msg += "</TR>";
					}
				} else if ( m_sDataArray.Count != m_iColumn*(m_iRow- m_iFixedRow) )
				{
					MessageBox.Show("data is lack to fill all table cells.","Team Timer Office");
				}


				//Make Table
				m_sTableContent = m_sStyTable;
				//set width 
				m_sTableContent = SetData(ref m_sTableContent , "^WIDTH^" , m_iWidth);
				//set title
				if (m_sTitle == "" || m_sTitle == "&nbsp;" ) // remove unvisible title
				{
					pos = m_sTableContent.IndexOf("<tr>");
					pos2 = m_sTableContent.IndexOf("</tr>");
					pos2 += 5;
					m_sTableContent = m_sTableContent.Remove( pos , pos2- pos );
				}
				else
				{
					m_sTableContent = SetData(ref m_sTableContent,"^TABLETITLE^" , m_sTitle);
				}
				//setbody 
				m_sTableContent = SetData(ref m_sTableContent , "^BODY^" , msg);
			}
		}

		//  Read Style table per TABLE_STYLE type
		public bool ReadStyleFile(Type TABLE_STYLE)
		{
			string buf,file,Spec;
			int bufpos;
			int startpos,findpos;
		
			StreamReader sr = new StreamReader(m_sStyleFileName);
			try {
				buf=  sr.ReadToEnd();
				// Enum names print as text, so HTML_TABLE_GRAY looks for '[HTML_TABLE_GRAY]'. The
				// first [TABLE] after it starts the block and the first [END] after that ends it,
				// and the added 5 takes the [END] marker in. A file without the block gives false.
				Spec = "[" + TABLE_STYLE + "]";

				// find specific StyleTable
				bufpos = buf.IndexOf(Spec);
				if ( bufpos == -1) return false;
				// find table style
				bufpos = buf.IndexOf("[TABLE]" , bufpos);
				if ( bufpos == -1) return false;
				startpos = bufpos;

				// get end position
				findpos = buf.IndexOf("[END]" , bufpos);
				findpos += 5;
				// get one style table
				file = buf.Substring(startpos , findpos - startpos);
				// Each offset skips a marker by its length: 7 for [TABLE], 8 for [HEADER], 6 for
				// [DATA] and 13 for either DATAHEADER marker. The sections must come in the order
				// TABLE, HEADER, DATA, DATAHEADER1, DATAHEADER2, END.
				startpos = 7;
				// get style per table header , data , datahdaer1, datahdaer2
				findpos = file.IndexOf("[HEADER]",startpos);
				m_sStyTable = file.Substring(startpos , findpos - startpos);
				startpos = findpos;
				startpos +=8;

				findpos = file.IndexOf("[DATA]",startpos);
				m_sStyHeader = file.Substring(startpos , findpos - startpos );
				startpos = findpos;
				startpos += 6;

				// The optional sections that are present decide where the data style ends; a
				// data-header style missing from this block keeps the value it had before the
				// call.
				if ( file.IndexOf("[DATAHEADER2]",startpos) != -1 ) // has datahedaer?
				{
					findpos = file.IndexOf("[DATAHEADER1]",startpos);
					m_sStyData = file.Substring(startpos , findpos - startpos );
					startpos = findpos;
					startpos += 13;

					findpos = file.IndexOf("[DATAHEADER2]" , startpos);
					m_sStyDataHeader1 = file.Substring(startpos , findpos - startpos );
					startpos = findpos;
					startpos += 13;

					findpos = file.IndexOf("[END]", startpos);
					m_sStyDataHeader2 = file.Substring(startpos , findpos - startpos );
					startpos = findpos;
					startpos += 5;
				}else
				{
					if ( file.IndexOf("[DATAHEADER1]",startpos) != -1) // has datahedaer?
					
					{
						findpos = file.IndexOf("[DATAHEADER1]" , startpos);
						m_sStyData = file.Substring(startpos , findpos - startpos );
						startpos = findpos;
						startpos += 13;

						findpos = file.IndexOf("[END]", startpos);
						m_sStyDataHeader1 = file.Substring(startpos , findpos - startpos );
						startpos = findpos;
						startpos += 5;
					}else
					{
						findpos = file.IndexOf("[END]", startpos);
						m_sStyData = file.Substring(startpos , findpos - startpos );
						startpos = findpos;
						startpos += 5;
					}
				}
				return true;
			}
			finally
			{
				if ( sr != null) sr.Dispose();
			}
		}

	
		/// <summary>
		/// Sets the border placeholders by position. Every cell gets solid left and bottom borders,
		/// only row 0 gets a solid top and only the last column gets a solid right, so each shared
		/// edge is drawn by one cell only. In a 3-column table, cell (0,2) is solid on all four
		/// sides and cell (1,0) has no top or right border.
		/// </summary>
		protected string DrawCell(string cell , int row , int col)
		{
			if ( row == 0 && col == m_iColumn-1)
			{
				cell = SetData(ref cell , "^LEFT_SOLID^" , "solid");
				cell = SetData(ref cell , "^RIGHT_SOLID^" , "solid");
				cell = SetData(ref cell , "^TOP_SOLID^" , "solid");
				cell = SetData(ref cell , "^BOTTOM_SOLID^" , "solid");
			}
			else if ( row == 0 )
			{
				cell = SetData(ref cell , "^LEFT_SOLID^" , "solid");
				cell = SetData(ref cell , "^RIGHT_SOLID^" , "none");
				cell = SetData(ref cell , "^TOP_SOLID^" , "solid");
				cell = SetData(ref cell , "^BOTTOM_SOLID^" , "solid");
			}
			else if ( col == m_iColumn-1)
			{
				cell = SetData(ref cell , "^LEFT_SOLID^" , "solid");
				cell = SetData(ref cell , "^RIGHT_SOLID^" , "solid");
				cell = SetData(ref cell , "^TOP_SOLID^" , "none");
				cell = SetData(ref cell , "^BOTTOM_SOLID^" , "solid");
			}else 
			{
				cell = SetData(ref cell , "^LEFT_SOLID^" , "solid");
				cell = SetData(ref cell , "^RIGHT_SOLID^" , "none");
				cell = SetData(ref cell , "^TOP_SOLID^" , "none");
				cell = SetData(ref cell , "^BOTTOM_SOLID^" , "solid");
			}
			return cell;
		}

		/// <summary>
		/// Replaces every occurrence of the key. Empty text becomes '&amp;nbsp;' so the cell stays
		/// visible, and 'none' becomes empty, so a 'none' border from DrawCell is written as empty
		/// text.
		/// </summary>
		protected string SetData(ref string msg , string sKey , string text)
		{
			// neither string empty nor return ""
			if ( text == "") text = "&nbsp;";
			if ( text == "none") text ="";
			int pos;

			// A missing key returns the input unchanged.
			pos = msg.IndexOf(sKey);
			if ( pos == -1 )
				return msg;
			return msg.Replace(sKey , text);
		}

		protected string SetData(ref string msg , string sKey , int value)
		{
			string temp = "";
			temp += value;
			temp += "%";
			int pos;

			pos = msg.IndexOf(sKey);
			if ( pos == -1 )
				return msg;
			return msg.Replace(sKey , temp);
		}

		/// <summary>
		/// Returns the text between the first opening marker and the next closing marker, and an
		/// empty result becomes '&amp;nbsp;'. For example, '[TITLE]Heat 1[TYPE]0' with '[TITLE]'
		/// and '[' gives 'Heat 1'. If either marker is not found, the whole input comes back.
		/// </summary>
		protected string GetMidData(string msg , string first , string second)
		{
			string res;
			int first_pos =0;

			first_pos = msg.IndexOf(first);
			if ( first_pos == -1)
				return msg;
			first_pos += first.Length;
			int second_pos  = msg.IndexOf(second,first_pos);
			if ( second_pos == -1)
				return msg;
			res = msg.Substring(first_pos , second_pos - first_pos);
			res = res.Trim();
			if ( res == "") res = "&nbsp;";
			return res;
		}

		/// <summary>
		/// Works like the overload above, but starts looking for the opening marker at startpoint.
		/// </summary>
		protected string GetMidData(string msg , string first , string second , int startpoint)
		{
			string res;
			int first_pos =0;

			first_pos = msg.IndexOf(first , startpoint);
			if ( first_pos == -1)
				return msg;
			first_pos += first.Length;
			int second_pos  = msg.IndexOf(second,first_pos);
			if ( second_pos == -1)
				return msg;
			res = msg.Substring(first_pos , second_pos - first_pos);
			res = res.Trim();
			if ( res == "") res = "&nbsp;";
			return res;
		}
		/// <summary>
		/// Returns -1 when either marker is missing; text that int.Parse cannot read throws a
		/// FormatException to the caller.
		/// </summary>
		protected int GetMidIntData(string msg , string first , string second)
		{
			string res;
			int first_pos =0;
			int num;

			first_pos = msg.IndexOf(first);
			if ( first_pos == -1) return -1;
			first_pos += first.Length;
			int second_pos  = msg.IndexOf(second,first_pos);
			if ( second_pos == -1) return -1;
			res = msg.Substring(first_pos , second_pos - first_pos);
			res = res.Trim();
			num = int.Parse(res);
			return num;
		}




	};

	#endregion
}
