/*
 * Holds per-application usage figures as typed fields and exposes them by name through two
 * enumerations: one that lists every field and one that lists a smaller unique subset. The Model
 * attribute marks the type as having no hit fields. Unlike the other models in this document, its
 * GetFields doesn't begin with the base class's fields.
 */
using System;
using System.Collections.Generic;

using Data.Fields;

using Utils.Types;

namespace Data.Models.ApplicationModels {
    [Model(hasHitFields: false)]
    public class ApplicationUsage : Model {
        public Field<string> Name { get; protected set; }
        public Field<int> LaunchCount { get; protected set; }
        public Field<int> ActivationCount { get; protected set; }
        public Field<TimeSpan?> ActiveTime { get; protected set; }
        public Field<TimeSpan?> BackgroundTime { get; protected set; }
        public Field<TimeStamp> Date { get; protected set; }
        public Field<TimeStamp> LastLaunch { get; protected set; }
        public Field<TimeSpan?> LastUsageDuration { get; protected set; }

        /// <summary>
        /// Date, ActiveTime, Name and LaunchCount form the unique subset; ActivationCount,
        /// BackgroundTime, LastLaunch and LastUsageDuration are left out, and the yield order
        /// differs from GetFields.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields() {
            yield return new KeyValuePair<string, IField>("Date", Date);
            yield return new KeyValuePair<string, IField>("ActiveTime", ActiveTime);
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("LaunchCount", LaunchCount);
        }

        /// <summary>
        /// Yields all eight fields in declaration order without calling base.GetFields(), so any
        /// fields the base Model contributes are not listed for this type.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields() {
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("LaunchCount", LaunchCount);
            yield return new KeyValuePair<string, IField>("ActivationCount", ActivationCount);
            yield return new KeyValuePair<string, IField>("ActiveTime", ActiveTime);
            yield return new KeyValuePair<string, IField>("BackgroundTime", BackgroundTime);
            yield return new KeyValuePair<string, IField>("Date", Date);
            yield return new KeyValuePair<string, IField>("LastLaunch", LastLaunch);
            yield return new KeyValuePair<string, IField>("LastUsageDuration", LastUsageDuration);
        }

        /// <summary>
        /// Delegates to the inherited ToString, since this class doesn't override it.
        /// </summary>
        public override string __repr__() {
            return this.ToString();
        }
    }
}
