/*
 * Abstract base for models shown on a timeline: subclasses name the field behind each timeline
 * slot and supply its value, with defaults for the slots a model may lack.
 */
using System;
using System.Collections.Generic;

namespace Data.Models
{
    public abstract class TimeLineModel : Model
    {
        /// <summary>
        /// Throws unless the subclass maps TimeLineFields.TimeStamp, since the base switch does not
        /// cover it.
        /// </summary>
        public bool IsTimeModel
        {
            get
            {
                return GetFieldByName(GetTimeLineField(TimeLineFields.TimeStamp)).HasContent;
            }
        }


        public virtual string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TableDescription:
                case TimeLineFields.Attachments:
                case TimeLineFields.Position:
                case TimeLineFields.PositionAddress:
                    return String.Empty;
            }
            throw new Exception(String.Format("The field '{0}' is not a TimeLine field on type {1}", field.ToString(), GetType().Name));
        }

        public virtual object GetTimeLineFieldValue(TimeLineFields field)
        {
            if (field == TimeLineFields.Attachments)
            {
                // A new empty list is returned on each call.
                return new List<Attachment>();
            }
            if (field == TimeLineFields.Position || field == TimeLineFields.PositionAddress)
            {
                return String.Empty;
            }
            // Unlike in GetTimeLineField, TableDescription is not defaulted here and reaches this
            // throw.
            throw new Exception(String.Format("The field '{0}' is not a TimeLine field value on type {1}", field.ToString(), GetType().Name));
        }
    }
}
