namespace Services.Configuration
{
    /// <summary>
    /// Known types of additional fields.
    /// </summary>
    public enum AdditionalFieldType
    {
        /// <summary>
        /// None stands for no field; the other values name the known field kinds.
        /// </summary>
        None,
        CaseNumber,
        CaseName,
        EvidenceNumber,
        Notes,
        ExaminerName,
        Department,
        Location,

        /// <summary>
        /// A free-text field the user added; several may exist in one project.
        /// </summary>
        String,
    }
}
