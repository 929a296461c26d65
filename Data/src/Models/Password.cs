/*
 * Model of a stored credential record with eight fields. Account, Server, Service and Data make up
 * the unique set, and GetFields yields the base fields first and then all eight. __repr__ returns
 * ToString.
 */
using System;
using System.Collections.Generic;
using Data.ModelAttributes;
using Data.Fields;

namespace Data.Models
{
    [Model(false)]
    public class Password : Model
    {
        public Field<string> AccessGroup { get; protected set; }
        public Field<string> Account { get; protected set; }
        public Field<string> Data { get; protected set; }
        public Field<string> GenericAttribute { get; protected set; }
        public Field<string> Label { get; protected set; }
        public Field<string> Server { get; protected set; }
        public Field<string> Service { get; protected set; }
        /// <summary>
        /// The field is named Type, so inside this class this.Type is this PasswordType field and
        /// not System.Type.
        /// </summary>
        public Field<PasswordType> Type { get; protected set; }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // AccessGroup, GenericAttribute, Label and Type are left out, so two records that
            // differ only in Label have identical unique fields.
            yield return new KeyValuePair<string, IField>("Account", Account);
            yield return new KeyValuePair<string, IField>("Server", Server);
            yield return new KeyValuePair<string, IField>("Service", Service);
            // this.Data is the Data field declared above.
            yield return new KeyValuePair<string, IField>("Data", this.Data);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
                yield return f;

            yield return new KeyValuePair<string, IField>("AccessGroup", AccessGroup);
            yield return new KeyValuePair<string, IField>("Account", Account);
            yield return new KeyValuePair<string, IField>("Data", this.Data);
            yield return new KeyValuePair<string, IField>("GenericAttribute", GenericAttribute);
            yield return new KeyValuePair<string, IField>("Label", Label);
            yield return new KeyValuePair<string, IField>("Server", Server);
            yield return new KeyValuePair<string, IField>("Service", Service);
            yield return new KeyValuePair<string, IField>("Type", this.Type);
        }			


        public override string __repr__()
        {
            return this.ToString();
        }
    }
}
