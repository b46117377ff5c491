/*
 * Sizes every column of a DataGrid bound to a DataTable: it adds a new table style mapped to the
 * table name and gives it one text-box column per data column. Each width is the larger of the
 * measured header and the widest measured cell, where cell widths are capped at 350, plus 5.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace SqlBuddy.GUI.Util
{
	public class DataGridColumnSizer
	{
		public void ResizeColumns( DataGrid inGrid )
		{
			#region variables
			float	nColumnWidth	= 0;
			int		nMaxColumnWidth	= 350;
			int		nMinColumnWidth	= 50;
			// DataSource must be a DataTable; the cast throws for any other source.
			int		nColumns		= ((DataTable)inGrid.DataSource).Columns.Count;
			int		nRows			= ((DataTable)inGrid.DataSource).Rows.Count;
			int		nData;
			int		nMaxData;
			int		nRow;
			#endregion

			#region create table style
			DataGridTableStyle tableStyle		= new DataGridTableStyle();
			tableStyle.MappingName				= ((DataTable)inGrid.DataSource).TableName;
			inGrid.TableStyles.Add ( tableStyle );
			#endregion

			#region get DataGrid Font info
			Graphics	gr					= Graphics.FromHwnd ( inGrid.Handle );
			StringFormat	strFormat		= new StringFormat ( StringFormat.GenericTypographic );
			SizeF		sizef				= new SizeF ( );
			#endregion

			#region reset GridColumnStyles
			// Clears the column styles of the style found by the table name, which is the one just
			// added.
			inGrid.TableStyles[((DataTable)inGrid.DataSource).TableName].GridColumnStyles.Clear ( );
			#endregion

			for ( nData = 0; nData < nColumns; nData++ )
			{
				#region reset width variables
				sizef.Width		= 0;
				nColumnWidth    = 0;
				#endregion

				#region find max width of all rows in this column of data (because number of rows can be large we will quit looking at width for any column that has already exceeded our limit (nMaxColumnWidth)
				// The scan stops at the first cell at or over 350 and pins the width there; for
				// cells of 120, 400 and 80 the width becomes 350 and the third row is never
				// measured.
				for ( nRow=0, nMaxData=0; nRow < nRows; nRow++ )
				{
					sizef			= gr.MeasureString ( ((DataTable)inGrid.DataSource).Rows[nRow][nData].ToString () , inGrid.Font );
					if ( sizef.Width > nColumnWidth )
						nColumnWidth		= sizef.Width;
					if ( sizef.Width >= nMaxColumnWidth ) 
					{
						nColumnWidth	= nMaxColumnWidth;
						break;
					}
				}
				#endregion

				#region create new Column and add to TableStyle
				DataGridColumnStyle		colStyle	= new DataGridTextBoxColumn();
				colStyle.MappingName				= ((DataTable)inGrid.DataSource).Columns[nData].ColumnName;
				colStyle.HeaderText					= ((DataTable)inGrid.DataSource).Columns[nData].ColumnName;
				sizef								= gr.MeasureString ( colStyle.HeaderText , inGrid.Font );

				#region adjust colomn to same width as header if the header width is greater than the column width
				// A wider header wins: a header measuring 90 over cells of at most 60 gives a
				// width of 95.
				if ( sizef.Width > nColumnWidth ) 
				{
					colStyle.Width					= (int)(sizef.Width+5);
				}
				else
				{
					colStyle.Width					= (int)(nColumnWidth+5);
				}
				#endregion

				#region add colStyle to inGrids buffered TableStyle
				inGrid.TableStyles[((DataTable)inGrid.DataSource).TableName].GridColumnStyles.Add ( colStyle );
				#endregion
			#endregion
			}
			// The Graphics from the grid's handle and the StringFormat are disposed once all
			// columns are sized.
			gr.Dispose();
			strFormat.Dispose();
		}
	}
}
