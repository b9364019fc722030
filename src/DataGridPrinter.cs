/*
 * Prints a list of DataGrid controls through one PrintDocument, drawing one page per PrintPage
 * event and keeping its place in fields between events. Callers set DataGrids, Title, HeaderFont
 * and SectionFont, may call PrintSetup, then call Print or PrintPreview; each grid's DataSource
 * must be a DataView. Each page gets a right-aligned page number and a centred title. Each grid
 * that starts on the page also gets a caption and a header row, with column widths copied from the
 * on-screen cells. When the last grid is done, the place is rewound so the document can be printed
 * again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using System.Text;
using System.Data;
using System.Drawing.Text;

namespace Team_Timer_Office
{
	/// <summary>
	/// Prints a list of data grids page by page, with a page number, a title and a section per grid
	/// </summary>
	public class DataGridPrinter
	{
		private  System.Collections.ArrayList dataGrids;
		private  string title;
		private  System.Drawing.Printing.PrintDocument document;
		private System.Drawing.Font font;
		private System.Drawing.Font headerFont;
		private System.Drawing.Font sectionFont;
		private bool pageIsSetup = false;
		/// <summary>
		/// currentGrid and currentRow carry over between PrintPage calls, so a grid cut off at the
		/// page end resumes at its next row.
		/// </summary>
		private int currentGrid = 0;
		private int currentRow = 0;
		private int pageNumber = 0;
		private int totalRows = 0;
		System.Drawing.SolidBrush myDrawBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

		#region Constructors
		/// Default constructor
		public DataGridPrinter()
		{
			document = new PrintDocument();
			document.PrintPage += new PrintPageEventHandler(document_PrintPage);
		}

		/// <summary>
		/// Body text uses the first grid's font, so the list must hold at least one grid. totalRows
		/// only grows here; Reset sets it back to zero.
		/// </summary>
		public  ArrayList DataGrids
		{
			set
			{
				dataGrids = value;
				font = (dataGrids[0] as DataGrid).Font;
				foreach(DataGrid grid in dataGrids)
				{
					totalRows += (grid.DataSource as DataView).Table.Rows.Count;
				}
			}
		}
		#endregion

		#region Properties
		public System.Drawing.Font SectionFont
		{
			set
			{
				sectionFont = value;
			}
		}
		public System.Drawing.Font HeaderFont
		{
			set
			{
				headerFont = value;
			}
		}
		public void Reset()
		{
			dataGrids = null;
			title = "";
			currentGrid = 0;
			currentRow = 0;
			pageNumber = 0;
			totalRows = 0;
			font = null;
			headerFont = null;
			sectionFont = null;
		}

		public void Print()
		{
			PrintDialog printDlg = new PrintDialog();
			printDlg.Document = document;
			if (printDlg.ShowDialog() == DialogResult.OK)
			{
				document.PrintController = new StandardPrintController();
				printDlg.Document.Print();
			}
		}

		public void PrintPreview()
		{
			PrintPreviewDialog previewDlg = new PrintPreviewDialog();
			previewDlg.Document = document;
			previewDlg.Size = new Size(600,400);
			document.PrintController = new PreviewPrintController();
			previewDlg.ShowDialog();
			previewDlg.Dispose();
		}


		public string Title
		{
			set
			{
				title = value;
			}
		}
		#endregion

		private void document_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			int lines =0;
			

			int x = e.MarginBounds.Left;
			int lineheight = (int)font.GetHeight(e.Graphics);
			int calcheight = lineheight;
			int xstart = x;

			int y = e.MarginBounds.Top;
			int linesSoFar = 0;


			if (currentGrid < dataGrids.Count)
			{
				// Lines are counted in body-font lines: a 900-unit margin height with a 15-unit
				// line gives 60. Titles, captions and headers may use a larger font, so a grid
				// also starts only where its caption, header and first row fit above the bottom
				// margin, and a row only where it fits.
				lines = e.MarginBounds.Height/lineheight ;
		

				pageNumber++;
				StringFormat format = new StringFormat(StringFormatFlags.NoClip);
				format.Alignment = StringAlignment.Far;
				format.Trimming = StringTrimming.EllipsisCharacter;
				

				lineheight = (int)font.GetHeight(e.Graphics);
				// PrintTitle reports two lines, so each title advances y by two line heights.
				int pageLines = PrintTitle("Page " + pageNumber.ToString(), font , x, y, format, e);

				y+= pageLines * lineheight;
				linesSoFar += pageLines;

				lineheight = (int)headerFont.GetHeight(e.Graphics);
				format.Alignment = StringAlignment.Center;
				pageLines = PrintTitle(title + " ", headerFont, x, y , format, e);
				y+= pageLines * lineheight;
				linesSoFar += pageLines;
				

				format.Alignment = StringAlignment.Near;
				
				while (linesSoFar < lines && currentGrid < dataGrids.Count
					&& y + calcheight + (currentRow == 0 ? 3 * (int)sectionFont.GetHeight(e.Graphics) : 0) <= e.MarginBounds.Bottom)
				{
					DataGrid workingGrid = (DataGrid)dataGrids[currentGrid];
					System.Data.DataView workingView = workingGrid.DataSource as System.Data.DataView;
					System.Data.DataTable workingTable = workingView.Table;

					// The caption and header are drawn only when a grid starts, so a grid
					// continued on a new page resumes without them. Headers come from the first
					// table style when one exists, otherwise from the DataTable column names.
					if (currentRow == 0)
					{
						x = xstart;
						string text = workingGrid.CaptionText;


						lineheight = (int)sectionFont.GetHeight(e.Graphics);
						format.Alignment = StringAlignment.Near;
						pageLines = PrintTitle(text, sectionFont, x, y , format,  e);					
						y+= pageLines * lineheight;
						linesSoFar += pageLines;

						int cols = workingTable.Columns.Count;
						if (workingGrid.TableStyles.Count > 0)
						{
							cols = workingGrid.TableStyles[0].GridColumnStyles.Count;
						}

						for (int Col=0; Col<cols; Col++)
						{
							
							Rectangle headerRect = workingGrid.GetCellBounds(0,Col);	
							Rectangle drawRect = new Rectangle(x,y , headerRect.Width, headerRect.Height);
							
							format.Alignment = StringAlignment.Center;
							if (workingGrid.TableStyles.Count > 0)
							{
								e.Graphics.DrawString(workingGrid.TableStyles[0].GridColumnStyles[Col].HeaderText, sectionFont, myDrawBrush, drawRect, format);
							}
							else
							{
								e.Graphics.DrawString(workingTable.Columns[Col].ToString(), sectionFont, myDrawBrush, drawRect, format);
							}
							x+=headerRect.Width;
						}
						linesSoFar ++;
						y += lineheight;
						x = xstart;
					}
					// Reached after the last row, or at once for an empty table: moves on to the
					// next grid and leaves a blank line.
					if (currentRow == workingView.Count)
					{
						currentRow = 0;
						currentGrid ++;
						x=xstart;
						y+= lineheight;
						linesSoFar ++;
					}
					else
					{
						lineheight = (int)font.GetHeight(e.Graphics);

						int cols = workingTable.Columns.Count;
						if (workingGrid.TableStyles.Count > 0)
						{
							cols = workingGrid.TableStyles[0].GridColumnStyles.Count;
						}

						for (int Col=0; Col<cols; Col++)
						{
							
							Rectangle cellRect = workingGrid.GetCellBounds(currentRow,Col);	
							Rectangle drawRect = new Rectangle(x,y,cellRect.Width, cellRect.Height);
							
							format.Alignment = StringAlignment.Center;
							if (workingGrid.TableStyles.Count > 0)
							{
								// Rows are read by index from the view, in its sort order and
								// filter; with a table style, each column is looked up by its
								// MappingName.
								e.Graphics.DrawString(workingView[currentRow][workingGrid.TableStyles[0].GridColumnStyles[Col].MappingName].ToString(), font, myDrawBrush, drawRect, format);
							}
							else
							{
								e.Graphics.DrawString(workingView[currentRow][Col].ToString(), font, myDrawBrush, drawRect, format);
							}
							x+=cellRect.Width;
						}
						


						linesSoFar ++;
						y += lineheight;
						x = xstart;
						currentRow++;
					}



				}
			}
			// Once everything is printed, the grid and page counters rewind; currentRow is already
			// zero, so a later print or preview starts again at page 1.
			e.HasMorePages = (currentGrid < dataGrids.Count);
			if (!e.HasMorePages)
			{
				currentGrid = 0;
				pageNumber = 0;
			}
		}

		/// <summary>
		/// Draws the text in one line of fnt within the margin width less 20, and always reports 2
		/// lines of advance.
		/// </summary>
		private int PrintTitle(string title, Font fnt, int aXPos, int aYPos, StringFormat format,  PrintPageEventArgs e)
		{
			RectangleF r = new RectangleF(aXPos, aYPos, e.MarginBounds.Width - 20, fnt.GetHeight(e.Graphics));
			e.Graphics.DrawString(title, fnt, myDrawBrush, r, format);
			return 2;
		}

		/// <summary>
		/// Margins are in hundredths of an inch, so 50 gives half-inch margins in portrait; they
		/// are applied only on the first call, so later calls keep the user's choices.
		/// </summary>
		public void PrintSetup()
		{
			PageSetupDialog printSetup = new PageSetupDialog();
			printSetup.Document = document;
			if (!pageIsSetup)
			{
				pageIsSetup = true;
				printSetup.Document.DefaultPageSettings.Margins.Top = 50;
				printSetup.Document.DefaultPageSettings.Margins.Left = 50;
				printSetup.Document.DefaultPageSettings.Margins.Right = 50;
				printSetup.Document.DefaultPageSettings.Margins.Bottom = 50;
				printSetup.Document.DefaultPageSettings.Landscape = false;
			}
			printSetup.ShowDialog();
		}


	}
}
