/*
 * Base for a WinForms list-view row showing one search result: five fixed columns for id, offset,
 * length, value and source, then aditionalColumns extra columns that subclasses fill through
 * SetColumnText. The constructor copies the result's fields, but cell text is written only when
 * UpdateResult runs MakeSubItems. Id must therefore be set before UpdateResult for the row to show
 * it.
 */
using System;
using Data.Memory;
using Data.Models;
using Data.Store;
using Infrastructure;
using Services.Configuration;
using Components.FilterableVirtualListView;
using System.Windows.Forms;
using Components.HexView;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
	internal abstract class ResultsListItem : ListViewItem, IResultListItem
	{
		protected ResultsListItem(ResultsItem resultsItem, int aditionalColumns) : base(new string[5 + aditionalColumns])
		{
			ResultsItem = resultsItem;
			Offset = resultsItem.Offset;
			Length = resultsItem.Length;
			Value = resultsItem.Value;
			Source = resultsItem.Source;
			ValueType = resultsItem.ValueType;
		}

		public int Id { get; set; }

		internal ResultsItem ResultsItem { get; private set; }

		public long Offset { get; protected set; }

		public long Length { get; protected set; }

		public string Value { get; protected set; }

		public object Source { get; protected set; }

		public Type ValueType { get; set; }

		internal object LinkSource { get; private set; }

		public void UpdateResult()
		{
			MakeSubItems();
		}

		#region Protected methods



		protected virtual void MakeSubItems()
		{
			SubItems[0].Text = this.Id.ToString();
			// Offset and length use the base read from HexDataDisplayerController.InfoBase at each
			// update.
			SubItems[1].Text = CreateDisplayString(Offset, HexDataDisplayerController.InfoBase);
			SubItems[2].Text = CreateDisplayString(Length, HexDataDisplayerController.InfoBase);
			// NUL characters are stripped so embedded zeros do not end up in the cell text.
			SubItems[3].Text = Value == null ? null : Value.Replace("\0", String.Empty);
			SubItems[4].Text = HighlightsUtil.GetSourceText(Source);
			SetColumnHyperLink(4, Source);
		}

		
		private void SetColumnHyperLink(int index, object linkSource)
		{
			// Turned off so the blue fore color on this one subitem is applied instead of the
			// item's shared style.
			UseItemStyleForSubItems = false;
			SubItems[index].ForeColor = System.Drawing.Color.Blue;
			LinkSource = linkSource;
		}

		/// <summary>
		/// index counts from the first extra column, so index 0 writes subitem 5.
		/// </summary>
		protected void SetColumnText(int index, string text)
		{
			SubItems[5 + index].Text = text;
		}

		/// <summary>
		/// E.g. 255 gives "255" for Decimal, "0xFF" for Hex and "255 / 0xFF" for Both; any other
		/// base leaves the result null.
		/// </summary>
		private static string CreateDisplayString(long value, HexInfoBase numeralSystem)
		{
			string result = null;
			switch(numeralSystem)
			{
				case HexInfoBase.Decimal:
					result = value.ToString();
					break;
				case HexInfoBase.Hex:
					result = String.Format("0x{0:X}", value);
					break;
				case HexInfoBase.Both:
					result = String.Format("{0} / 0x{0:X}", value);
					break;
			}
			return result;
		}

		#endregion
	}


}
