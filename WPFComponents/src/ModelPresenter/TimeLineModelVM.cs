/*
 * Presents one timeline event as a grid row, adding timeline-specific values on top of the generic
 * model view model. The constructor reads the timestamp and graphic description straight from the
 * model. Direction, parties, position, address and attachments are filled in by the
 * field-initialisation override. Their getters call Load before returning the stored value. Two
 * extra field keys give fixed column names to the model's own timestamp and description field
 * views, and Search uses the description key. A model that is not a TimeLineModel leaves all
 * timeline values unset.
 */
using System;
using System.Collections.Generic;
using Data.Models;
using Common.Resources;
using Data.Files;
using Data.Core;
using Services.JumpService;
using System.Linq;
using Data;
using Data.Fields;
using Logic.Services.FileSave;
using Utils;
using Utils.Types;
using FactoryVM = WPFComponents.ModelPresenter.FactoryVM;


namespace WPFComponents.ModelPresenter
{
    [CustomSort(typeof (VMCustomSort.TimeLineModelVMCustomSort))]
    public class TimeLineModelVM : ModelVM
    {
        /// <summary>
        /// Of these keys, only the timestamp and description keys are added to Fields in this
        /// class.
        /// </summary>
        public const string TYPE_COLUMN = "TL_Type";
        public const string TIMESTAMP_COLUMN = "TL_TimeStamp";
        public const string DESCRIPTION_COLUMN = "TL_Description";
        public const string GOUPINGTIMESTAMP_COLUMN = "GroupingTimeStamp";
        public const string DIRECTION_COLUMN = "TL_Direction";
        public const string PARTY_COLUMN = "TL_Party";
        public const string ATTACHMENTS_COLUMN = "TL_Attachments";
        public const string POSITION_COLUMN = "TL_Position";

        private IList<String> _parties;
        private String _direction;
        private List<Attachment> _attachments;
        private String _position;
        private String _positionAddress;

        public TimeLineModelVM(Model model)
            : base(model)
        {
            TimeLineModel timeLineModel = model as TimeLineModel;
            if (timeLineModel == null)
                return;
            // This requires the model's timestamp value to be a non-null TimeStamp; otherwise the
            // constructor throws.
            TimeStamp ts = (TimeStamp)timeLineModel.GetTimeLineFieldValue(TimeLineFields.TimeStampType);
            TimeStamp = ts.Value;
            object graphDescription = timeLineModel.GetTimeLineFieldValue(TimeLineFields.GraphicDescription);
            GraphicDescription = graphDescription != null ? graphDescription.ToString() : string.Empty;
        }

        protected override void InitializeFields()
        {
            // Base fields are created first because the timeline keys below look up the model's
            // own field entries in Fields.
            base.InitializeFields();
            InitializeTimelineFields();
        }

        private void InitializeTimelineFields()
        {
            TimeLineModel timeLineModel = this.Data as TimeLineModel;
            if (timeLineModel == null)
                return;

            // The same field view object is registered under a second fixed key, so anything
            // asking for TL_TimeStamp or TL_Description reaches the model's own field.
            Fields.Add(TIMESTAMP_COLUMN, Fields[timeLineModel.GetTimeLineField(TimeLineFields.TimeStampType)]);
            Fields.Add(DESCRIPTION_COLUMN, Fields[timeLineModel.GetTimeLineField(TimeLineFields.Description)]);
            // A timeline model without a direction value leaves Direction null.
            object directionValue = timeLineModel.GetTimeLineFieldValue(TimeLineFields.Direction);
            Direction = directionValue != null ? directionValue.ToString() : null;
            // A value of an unexpected type becomes null through the as casts instead of throwing.
            Parties = timeLineModel.GetTimeLineFieldValue(TimeLineFields.Party) as List<string>;
            Position = timeLineModel.GetTimeLineFieldValue(TimeLineFields.Position) as string;
            PositionAddress = timeLineModel.GetTimeLineFieldValue(TimeLineFields.PositionAddress) as string;
            Attachments =
                timeLineModel.GetTimeLineFieldValue(TimeLineFields.Attachments) as List<Attachment>;
        }

        protected override void InitializeJumpTargets()
        {
            if (Data == null)
                return;
            // The list is cleared, then the model itself goes in as the first target, ahead of
            // whatever AddExistedJumpTargets appends.
            _jumpTargets.Clear();
            _jumpTargets.Add(new JumpTarget(this.Data, JumpTargetType.Model, false));
            AddExistedJumpTargets();
        }

        public String Direction
        {
            get
            {
                Load();
                return _direction;
            }
            set { _direction = value; }
        }

        public List<Attachment> Attachments
        {
            get
            {
                Load();
                return _attachments;
            }
            set { _attachments = value; }
        }

        public String Position
        {
            get
            {
                Load();
                return _position;
            }
            set { _position = value; }
        }

        public String PositionAddress
        {
            get
            {
                Load();
                return _positionAddress;
            }
            set { _positionAddress = value; }
        }


        public String LocalizedDirection
        {
            get
            {
                TimeLineModel timeLineModel = this.Data as TimeLineModel;
                if (timeLineModel != null)
                {
                    // This reads the model directly without calling Load. Only the exact strings
                    // Incoming and Outgoing are mapped; anything else, including null, empty or
                    // other casing, gives the unknown text.
                    var directionValue = timeLineModel.GetTimeLineFieldValue(TimeLineFields.Direction) as string;
                    if (!String.IsNullOrEmpty(directionValue))
                    {
                        switch (directionValue)
                        {
                            case "Incoming":
                                return ResourceService.GetString("CallTypeEnumIncoming");
                            case "Outgoing":
                                return ResourceService.GetString("CallTypeEnumOutgoing");
                        }
                    }
                }
                return ResourceService.GetString("CallTypeEnumUnknown");
            }
        }

        public IList<String> Parties
        {
            get
            {
                Load();
                return _parties;
            }
            set
            {
                // The change notification fires only when a different list reference is assigned;
                // edits inside the same list raise nothing.
                if (_parties != value)
                {
                    _parties = value;
                    OnPropertyChanged("Parties");
                }
            }
        }

        public override bool Search(string fieldName, string term)
        {
            // Description search is a case-insensitive substring match on the field's instance
            // value; for example, the term "call" matches "Missed Call". A missing field or null
            // value never matches.
            if (fieldName == DESCRIPTION_COLUMN)
            {
                object value = null;
                if (this.Fields[DESCRIPTION_COLUMN] != null)
                {
                    value = this.Fields[DESCRIPTION_COLUMN].InstanceValue;
                }
                return (value != null && !(value.ToString().IndexOf(term, StringComparison.OrdinalIgnoreCase) == -1));
            }
            return base.Search(fieldName, term);
        }

        public override bool Filter(string filterTerm)
        {
            // Only the type name is lowercased, so this check can match only when filterTerm is
            // already lowercase. Otherwise the base filter decides.
            if (this.LocalizedTypeName.ToLower().Contains(filterTerm))
                return true;

            return base.Filter(filterTerm);
        }

        public string EventColor { get; set; }

        public DateTimeOffset TimeStamp { get; set; }

        public string Title
        {
            // The title is the localized type name, the same text Filter matches against.
            get { return LocalizedTypeName; }
        }

        public string GraphicDescription { get; set; }

    }
}
