/*
 * Styles numeric cells that lie strictly above, or strictly below, the mean of a range's numeric
 * cells. ApplyRange computes and stores the mean, and Apply's test compares against it, so
 * ApplyRange has to run over the range first.
 */
using System;
using System.Linq;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	public class AboveAverageFormattingRule : StandardConditionalFormattingRule
	{
		private bool _aboveAverage = true;
		private double _average;

		internal override ConditionalFormattingType Type
		{
			get { return ConditionalFormattingType.AboveAverage; }
		}


		internal override bool Apply(Cell cell)
		{
			return ApplyStyle(cell, appliesTo(cell));
		}


		protected override void ReadInner2(ReadContext context)
		{
			AboveAverage = context.GetOptionalBoolean("aboveAverage", true);
		}


		internal override void WriteInner2(WriteContext context)
		{
			context.SetOptionalBoolean("aboveAverage", AboveAverage, true);
		}


		public bool AboveAverage
		{
			get { return _aboveAverage; }
			set
			{
				_aboveAverage = value;
				NotifyPropertyChanged("AboveAverage");
			}
		}


		/// <summary>
		/// Non-numeric values never match, and a value equal to the mean matches in neither
		/// direction: with mean 5, the value 5 is false both ways.
		/// </summary>
		private bool appliesTo(Cell cell)
		{
			object value = cell.Value;

			if (!(value is double))
			{
				return false;
			}

			double d = (double)value;

			if (AboveAverage)
			{
				return d > _average;
			}
			else
			{
				return d < _average;
			}
		}
		
		
		internal override void ApplyRange(Range range)
		{
			double sum = 0;
			int count = 0;

			foreach (Cell cell in range.GetNonEmptyCells().Where(c => c.Value is double))
			{
				count++;
				sum += (double)cell.Value;
			}

			// With no numeric cells this is 0/0, which is NaN, so every comparison in appliesTo is
			// false.
			_average = sum / count;
		}
	}
}
