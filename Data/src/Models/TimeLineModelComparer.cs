/*
 * Orders timeline models by the field each one names as its timestamp, looking that field up by
 * key in GetFields and comparing the two fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils.Types;
using Data.Fields;


namespace Data.Models
{
    public class TimeLineModelComparer : IComparer<Model>
    {
       
        public int Compare(Model x, Model y)
        {
            TimeLineModel xT = x as TimeLineModel;
            TimeLineModel yT = y as TimeLineModel;

            // If either operand is not a timeline model, the pair compares as equal.
            if (xT == null || yT == null)
            {
                return 0;
            }


            IField xField = x.GetFields().First(f => f.Key == xT.GetTimeLineField(TimeLineFields.TimeStamp)).Value;
            IField yField = y.GetFields().First(f => f.Key == yT.GetTimeLineField(TimeLineFields.TimeStamp)).Value;

            return xField.CompareTo(yField);
        }
    }
}
