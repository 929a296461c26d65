/*
 * Orders instant message view models by the TimeStamp of their InstantMessage data. Null view
 * models, and view models whose Data is not an InstantMessage, sort first.
 */
using System;
using System.Collections.Generic;
using Data.Models;
using WPFComponents.ModelPresenter;

namespace WPFComponents.ModelPresenter.Chat
{
    internal class InstantMessageModelVMTimeComparer : IComparer<InstantMessageModelVM>
    {
        public int Compare(InstantMessageModelVM x, InstantMessageModelVM y)
        {
            // Two null arguments return -1 rather than 0, because x is checked first.
            if (object.ReferenceEquals(x, null))
            {
                return -1;
            }

            if (object.ReferenceEquals(y, null))
            {
                return 1;
            }

            InstantMessage message1 = x.Data as InstantMessage;
            InstantMessage message2 = y.Data as InstantMessage;

            // This also covers two items whose Data is not an InstantMessage: both casts give
            // null, so the result is 0.
            if (object.ReferenceEquals(message1, message2))
            {
                return 0;
            }

            if (object.ReferenceEquals(message1, null))
            {
                return -1;
            }

            if (object.ReferenceEquals(message2, null))
            {
                return 1;
            }
            
            return message1.TimeStamp.CompareTo(message2.TimeStamp);
        }
    }
}
