/*
 * Describes a file entry by file system, path, size and MD5. It exposes these four fields after
 * the base fields as its full field list, and alone as its unique field set.
 */
using System.Collections.Generic;
using Data.Fields;

namespace Data.Models
{
    public class RegressionNode : Model
    {
        public Field<string> FileSystem { get; protected set; }
        public Field<string> Path { get; protected set; }
        public Field<long> Size { get; protected set; }
        public Field<string> Md5 { get; protected set; }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var field in base.GetFields())
            {
                yield return field;
            }
            yield return new KeyValuePair<string, IField>("FileSystem", FileSystem);
            yield return new KeyValuePair<string, IField>("Path", Path);
            yield return new KeyValuePair<string, IField>("Size", Size);
            yield return new KeyValuePair<string, IField>("Md5", Md5);
        }

        /// <summary>
        /// Same four fields as GetFields, in the same order, but without the base-class fields.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("FileSystem", FileSystem);
            yield return new KeyValuePair<string, IField>("Path", Path);
            yield return new KeyValuePair<string, IField>("Size", Size);
            yield return new KeyValuePair<string, IField>("Md5", Md5);
        }
    }
}
