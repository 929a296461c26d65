/*
 * Orders ApplicationUsage items ascending by Name, using Name's own CompareTo; a null x throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Data.Models.ApplicationModels;

namespace Data.Store
{
    public class ApplicationUsageDefaultComparer : IComparer<ApplicationUsage>
    {
        public int Compare(ApplicationUsage x, ApplicationUsage y)
        {
            return x.Name.CompareTo(y.Name);
        }
    }
}
