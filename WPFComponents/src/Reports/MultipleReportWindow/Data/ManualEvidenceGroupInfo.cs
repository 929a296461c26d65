/*
 * Group entry tied at construction to one manual evidence type and a model Type; neither can be
 * changed from outside afterwards.
 */
using System;
using Data.Store;

namespace WPFComponents.Reports.MultipleReportWindow.Data
{
    public class ManualEvidenceGroupInfo : SetGroupInfo
    {
        public ManualEvidenceGroupInfo(ManualEvidenceType evidenceType, Type modelType)
        {
            EvidenceType = evidenceType;
            ModelType = modelType;
        }

        public ManualEvidenceType EvidenceType { get; private set; }

        public Type ModelType { get; private set; }
    }
}
