/*
 * Base for every decoding descriptor, holding read-only text metadata and an Id. The metadata is a
 * display name, summary, description, category and editor resource key. Strings are stored exactly
 * as passed, null or empty included.
 */
using System;

namespace WPFComponents.DecodingTool.Logic.Decoding.Descriptors
{
    public abstract class DecodingDescriptor : IDecodingDescriptor
    {
        private readonly string _displayName;
        private readonly string _summary;
        private readonly string _description;
        private readonly string _category;
        private readonly string _editorResourceKey;

        protected DecodingDescriptor(string displayName, string summary, string description, string category, string editorResourceKey)
        {
            _displayName = displayName;
            _summary = summary;
            _description = description;
            _category = category;
            _editorResourceKey = editorResourceKey;
            // Each construction draws a fresh Guid, so two descriptors built with identical text
            // still differ by Id.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// The internal setter lets code in this assembly replace the generated Id.
        /// </summary>
        public Guid Id { get; internal set; }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        public string Summary
        {
            get
            {
                return _summary;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        public string EditorResourceKey
        {
            get
            {
                return _editorResourceKey;
            }
        }

        public string Category
        {
            get
            {
                return _category;
            }
        }
    }
}
