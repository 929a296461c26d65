/*
 * Turns parsed reference tokens into reference objects and formula expressions that point into one
 * worksheet. Row and column indexes from the tokens are looked up in that sheet's Rows and
 * Columns. The caller worksheet goes to the base class and is passed as Caller to each expression
 * built here. Cell tokens become dynamic or static cell references according to the mode given at
 * construction. Column and row tokens become full-column or full-row ranges between their two
 * indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office.Spreadsheet.Expressions;
using Office.Spreadsheet.Functions;

namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// FormulaReference instances for anything but a range of cross-sheet references
	/// </summary>
	internal class SingleWorksheetRangeFactory :RangeFactory
	{
		/// <summary>
		/// This is the sheet references point into, and it may be a different sheet from the caller
		/// given to the base constructor; Rows and Columns both read from it.
		/// </summary>
		private readonly Worksheet _worksheet;
		private readonly CellReferenceMode _cellReferenceMode;

		public SingleWorksheetRangeFactory(Worksheet worksheet,Worksheet caller, CellReferenceMode cellReferenceMode)
			:base(caller)
		{
			_worksheet=worksheet;
			_cellReferenceMode=cellReferenceMode;
		}

		/// <summary>
		/// Gets the reference mode.
		/// </summary>
		/// <value>The reference mode.</value>
		private CellReferenceMode CellReferenceMode
		{
			get
			{
				return _cellReferenceMode;
			}
		}

		/// <summary>
		/// Gets the rows of the worksheet.
		/// </summary>
		/// <value>The rows.</value>
		private DimensionCollection<Row> Rows
		{
			get
			{
				return Worksheet.Rows;
			}
		}

		private DimensionCollection<Column> Columns
		{
			get
			{
				return Worksheet.Columns;
			}
		}

		public override Worksheet Worksheet
		{
			get
			{
				return _worksheet;
			}
		}

		/// <summary>
		/// Gets the cell reference based on the reference mode
		/// </summary>
		/// <param name="cInfo">The c info.</param>
		/// <returns></returns>
		CellReference getCellReferenceImp(CellReferenceToken cInfo)
		{
			if (cInfo==null)
			{
				return null;
			}
			// Both modes anchor the row and the column in the same way, each keeping its lock flag
			// from the token; only the cell reference class differs. Any other mode value throws
			// NotSupportedException.
			switch (CellReferenceMode)
			{
				case CellReferenceMode.Dynamic:
					return new DynamicCellReference(new AnchoredRowReference(Rows[cInfo.Row],cInfo.LockRow),new AnchoredColumnReference(Columns[cInfo.Column],cInfo.LockColumn));
				case CellReferenceMode.Static:
					return new StaticCellReference(new AnchoredRowReference(Rows[cInfo.Row],cInfo.LockRow),new AnchoredColumnReference(Columns[cInfo.Column],cInfo.LockColumn));
				default:
					throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// Dispatch is by token type, checked as column, then row, then cell, and a cell token is
		/// wrapped as a one-cell range; any other ReferenceToken type throws.
		/// </summary>
		internal override RangeReference GetRangeReference(ReferenceToken token)
		{
			if (token is ColumnReferenceToken)
			{
				var colToken=(ColumnReferenceToken)token;
				// For a column token with indexes 2 and 4, the range runs from Columns[2] to
				// Columns[4], and each end keeps its own lock flag.
				return new FullColumnRangeReference(new AnchoredColumnReference(Columns[colToken.FirstIndex],colToken.FirstlLocked),new AnchoredColumnReference(Columns[colToken.SecondIndex],colToken.SecondLocked));
			}
			if (token is RowReferenceToken)
			{
				var rowToken=(RowReferenceToken)token;
				return new FullRowRangeReference(new AnchoredRowReference(Rows[rowToken.FirstIndex],rowToken.FirstlLocked),new AnchoredRowReference(Rows[rowToken.SecondIndex],rowToken.SecondLocked));
			}
			if (token is CellReferenceToken)
			{
				return new SingleCellRangeReference(GetCellReference((CellReferenceToken)token));
			}
			throw new NotImplementedException();
		}

		/// <summary>
		/// Uses the same dispatch as GetRangeReference, but a cell token yields the bare
		/// CellReference rather than a single-cell range.
		/// </summary>
		internal IRangeReferenceItem GetRangeReferenceItem(ReferenceToken token)
		{
			if (token is ColumnReferenceToken)
			{
				var colToken=(ColumnReferenceToken)token;
				return new FullColumnRangeReference(new AnchoredColumnReference(Columns[colToken.FirstIndex],colToken.FirstlLocked),new AnchoredColumnReference(Columns[colToken.SecondIndex],colToken.SecondLocked));
			}
			if (token is RowReferenceToken)
			{
				var rowToken=(RowReferenceToken)token;
				return new FullRowRangeReference(new AnchoredRowReference(Rows[rowToken.FirstIndex],rowToken.FirstlLocked),new AnchoredRowReference(Rows[rowToken.SecondIndex],rowToken.SecondLocked));
			}
			if (token is CellReferenceToken)
			{
				return GetCellReference((CellReferenceToken)token);
			}
			throw new NotImplementedException();
		}


		/// <summary>
		/// Range information is resolved by projecting it onto this factory's worksheet, not the
		/// caller's.
		/// </summary>
		protected override RangeReference GetRangeReferenceImp(RangeReferenceInfo rInfo)
		{
			return rInfo.Project(Worksheet);
		}

		public override Expression GetCellReferenceExpression(CellReferenceToken token)
		{
			return GetCellReferenceExpressionImp(token);
		}

		/// <summary>
		/// A null token gives an expression around a null cell reference rather than an exception
		/// here.
		/// </summary>
		private CellEnumeratorExpression GetCellReferenceExpressionImp(CellReferenceToken token)
		{
			CellReference r=GetCellReference(token);
			return new CellReferenceExpression(r,Caller);
		}

		/// <summary>
		/// Every token other than a cell token goes through GetRangeReference, so unsupported token
		/// types throw there.
		/// </summary>
		public override CellEnumeratorExpression GetAnyReferenceExpression(ReferenceToken token)
		{
			if (token is CellReferenceToken)
			{
				return GetCellReferenceExpressionImp((CellReferenceToken)token);
			}
			return new RangeReferenceExpression(GetRangeReference(token),Caller);
		}

		/// <summary>
		/// Two tokens are accepted only when both are cell tokens, which give a range expression
		/// between the two cells; a cell token paired with a column token, an empty list and a
		/// three-token list all throw NotSupportedException.
		/// </summary>
		public override Expression GetRangeReferenceExpression(List<ReferenceToken> tokens)
		{
			if (tokens.Count==1)
			{
				ReferenceToken st=tokens[0];
				if (st is CellReferenceToken)
				{
					return new CellReferenceExpression(GetCellReference((CellReferenceToken)st),Caller);
				}
				else
				{
					return new RangeReferenceExpression(GetRangeReference(st),Caller);
				}
			}
			else if (tokens.Count(tt=>tt is CellReferenceToken)==2 && tokens.Count==2)
			{
				CellReferenceToken first=(CellReferenceToken)tokens[0];
				CellReferenceToken second=(CellReferenceToken)tokens[1];
				return new RangeReferenceExpression(GetCellReference(first),GetCellReference(second),Caller);
			}
			throw new NotSupportedException();
		}

		/// <summary>
		/// A null token gives a null reference; getCellReferenceImp repeats this check for its own
		/// callers.
		/// </summary>
		public CellReference GetCellReference(CellReferenceToken cInfo)
		{
			if (cInfo==null)
			{
				return null;
			}
			return getCellReferenceImp(cInfo);
		}
	}
}
