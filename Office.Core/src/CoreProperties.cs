/*
 * Holds a package's core document properties in one dictionary keyed by element name and namespace
 * URI. Each value is a string, or a DateTime for created, modified and lastPrinted. ReadXml fills
 * the dictionary from a coreProperties element and keeps every child, including names it does not
 * list. WriteXml writes each entry back as a child element under the prefix stored with it. The
 * public properties read and write the same dictionary through getValue, getStructValue and
 * setValue, so values set in code and values loaded from XML share one store.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Office.Core.Serialization;

namespace Office.Core
{
   public class CoreProperties : IOfficeXmlSerializable
   {
      #region Nested Types

      /// <summary>
      /// Dictionary key for one property element. Equality and the hash use only the name and the
      /// namespace URI, and the prefix is carried along so WriteXml can reuse it. So ("title",
      /// "dc", dc URI) and ("title", null, dc URI) are the same key. That is how the getters, which
      /// pass a null prefix, find entries that were read from XML with any prefix.
      /// </summary>
      private class NameAndNamespaceUri
      {
         public NameAndNamespaceUri ( String name
                                    , String prefix
                                    , String namespaceUri )
         {
            _name         = name;
            _namespaceUri = namespaceUri;
            _prefix       = prefix;
         }

         public String Name
         {
            get
            {
               return _name;
            }
         }

         public String Prefix
         {
            get
            {
               return _prefix;
            }
         }

         public String NamespaceUri
         {
            get
            {
               return _namespaceUri;
            }
         }

         //==========
         // Overrides
         //==========

         public override Int32 GetHashCode ()
         {
            return _name.GetHashCode() + _namespaceUri.GetHashCode();
         }

         public override Boolean Equals ( Object obj )
         {
            // "as" yields null for an object of any other type, so that comparison returns false.
            return Equals( obj as NameAndNamespaceUri );
         }

         //==============
         // Implementation
         //==============

         public Boolean Equals ( NameAndNamespaceUri other )
         {
            if ( (Object) other == (Object) this )
            {
               return true;
            }

            if ( other == null )
            {
               return false;
            }

            return _name == other._name && _namespaceUri == other._namespaceUri;
         }

         private readonly String _name;
         private readonly String _namespaceUri;
         private readonly String _prefix;
      }

      //==============
      // Read Methods
      //==============

      void IOfficeXmlSerializable.ReadXml ( ReadContext context )
      {
         using ( var r = context.Read( "coreProperties" ) )
         {
            // Each branch consumes one whole element through ReadElementString before
            // ReaderLocalName is tested again, and the loop stops once it is null.
            while ( r.ReaderLocalName != null )
            {
               switch ( r.ReaderLocalName )
               {
                  // Known names differ from the default branch only in that the three date
                  // elements are parsed. Every other known name is stored as text, just like an
                  // unlisted element.
                  case "category":
                  case "contentStatus":
                  case "title":
                  case "contentType":
                  case "created":
                  case "creator":
                  case "description":
                  case "identifier":
                  case "keywords":
                  case "language":
                  case "lastPrinted":
                  case "modified":
                  case "revision":
                  case "subject":
                  case "version":
                  case "lastModifiedBy":
                  {
                     var name      = r.ReaderLocalName;
                     // The prefix and URI are captured before ReadElementString consumes the
                     // element, so the key records the prefix this element was written with.
                     var nameSpace = new NameAndNamespaceUri( name,
                                                              r.Reader.Prefix,
                                                              r.Reader.NamespaceURI );
                     var value = r.ReadElementString( name, r.Reader.NamespaceURI );

                     switch ( name )
                     {
                        case "lastPrinted":
                        case "created":
                        case "modified":
                        {
                           // XmlConvert.ToDateTime throws FormatException on text that is not a
                           // valid XML date-time. Dictionary.Add throws ArgumentException if the
                           // same name and namespace URI appear twice. It also throws if ReadXml
                           // runs on an instance that already holds that key.
                           _elements.Add( nameSpace, XmlConvert.ToDateTime( value, XmlDateTimeSerializationMode.Utc ) );
                        }
                           break;
                        default:
                        {
                           _elements.Add( nameSpace, value );
                        }
                           break;
                     }

                     break;
                  }
                  default:
                  {
                     var name      = r.ReaderLocalName;
                     var nameSpace = new NameAndNamespaceUri( name,
                                                              r.Reader.Prefix,
                                                              r.Reader.NamespaceURI );
                     var value = r.ReadElementString( name,
                                                      r.Reader.NamespaceURI );

                     // Unlisted elements are kept as strings, so they survive a read followed by a
                     // write.
                     _elements.Add( nameSpace, value );
                  }
                     break;
               }
            }
         }
      }

      void IOfficeXmlSerializable.WriteXml ( WriteContext context )
      {
         // The dc, dcterms and dcmitype prefixes are declared on the root before any child is
         // written, so every child can use them.
         using ( var c = context.Write( CorePropertiesNamespace + "coreProperties" ) )
         {
            c.DeclareNamespace( "dc", dcNamespaceUri );
            c.DeclareNamespace( "dcterms", dctermsNamespaceUri );
            c.DeclareNamespace( "dcmitype", "http://purl.org/dc/dcmitype/" );

            // xsi is declared only when some value is not a string, that is a date, because only
            // dates can carry the xsi:type attribute written below.
            var hasDates = false;

            foreach ( var item in _elements )
            {
               if ( !( item.Value is String ) )
               {
                  hasDates = true;
                  break;
               }
            }

            if ( hasDates )
            {
               c.DeclareNamespace( OfficeConstants.XsiNamespace );
            }

            foreach ( var item in _elements )
            {
               // Entries set through the properties carry "dc", "dcterms" or null as prefix.
               // Entries read from XML carry whatever prefix the source used.
               var ns = new XmlNamespace( item.Key.Prefix,
                                          item.Key.NamespaceUri,
                                          false );

               using ( var i = c.Write( ns + item.Key.Name ) )
               {
                  if ( item.Value is String )
                  {
                     i.WriteString( (String) item.Value );
                  }
                  else
                  {
                     var value = (DateTime) item.Value;
                     // Rebuilding the value from its parts drops fractional seconds, so a time of
                     // 09:15:30.750 is written as 09:15:30.
                     value = new DateTime( value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second );
                     var str = XmlConvert.ToString( value, XmlDateTimeSerializationMode.Utc );

                     // Only dcterms dates (created and modified) get xsi:type="dcterms:W3CDTF".
                     // lastPrinted lives in the core-properties namespace and is written as bare
                     // text.
                     if ( item.Key.NamespaceUri == dctermsNamespaceUri )
                     {
                        i.SetString( OfficeConstants.XsiNamespace + "type", "dcterms:W3CDTF" );
                     }

                     i.WriteString( str );
                  }
               }
            }
         }
      }

      //==============
      // Implementation
      //==============

      private T getValue <T> ( String name
                             , String namespaceUri ) where T : class
      {
         // The prefix is null because key equality ignores it. The (T) cast expects the stored
         // type: text and unlisted elements hold strings, and the three date elements hold
         // DateTime.
         var item = new NameAndNamespaceUri( name, null, namespaceUri );

         Object result;
         if ( !_elements.TryGetValue( item, out result ) )
         {
            return null;
         }

         return (T) result;
      }

      private Nullable <T> getStructValue <T> ( String name
                                              , String namespaceUri ) where T : struct
      {
         // Same lookup as getValue, for value types; a missing key gives a Nullable with no value.
         var item = new NameAndNamespaceUri( name, null, namespaceUri );

         Object result;
         if ( !_elements.TryGetValue( item, out result ) )
         {
            return null;
         }

         return (T) result;
      }

      private void setValue ( String name
                            , String prefix
                            , String namespaceUri
                            , Object value )
      {
         var nameSpace = new NameAndNamespaceUri( name,
                                                  prefix,
                                                  namespaceUri );

         // Removing first lets a set replace the old key as well as the value, so the prefix
         // passed here replaces one recorded by ReadXml.
         if ( _elements.ContainsKey( nameSpace ) )
         {
            _elements.Remove( nameSpace );
         }

         // A null value leaves the entry removed, so it is no longer written. This includes a
         // Nullable<DateTime> with no value, which boxes to null.
         if ( value != null )
         {
            _elements.Add( nameSpace, value );
         }
      }

      //==============
      // Instance Data
      //==============

      private const String corePropertiesNamespaceUri = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
      private const String dcNamespaceUri             = "http://purl.org/dc/elements/1.1/";
      private const String dctermsNamespaceUri        = "http://purl.org/dc/terms/";

      /// <summary>
      /// Uses the same URI as corePropertiesNamespaceUri, paired with the "cp" prefix for the root
      /// element.
      /// </summary>
      private static readonly XmlNamespace CorePropertiesNamespace = new XmlNamespace( "cp",
                                                                                       "http://schemas.openxmlformats.org/package/2006/metadata/core-properties",
                                                                                       false );

      /// <summary>
      /// Values are String or boxed DateTime, and WriteXml emits one element per entry in the
      /// dictionary's enumeration order.
      /// </summary>
      private readonly Dictionary <NameAndNamespaceUri, Object> _elements = new Dictionary <NameAndNamespaceUri, Object>();

      #endregion Nested Types

      #region Properties

      /// <summary>
      /// Counts every stored entry, including unlisted elements kept by ReadXml.
      /// </summary>
      internal Int32 PropertyCount
      {
         get
         {
            return _elements.Count;
         }
      }

      /// <summary>
      /// Dublin Core properties store the prefix "dc", while core-properties ones store a null
      /// prefix.
      /// </summary>
      public String Creator
      {
         get
         {
            return getValue <String>( "creator", dcNamespaceUri );
         }
         set
         {
            setValue( "creator", "dc", dcNamespaceUri, value );
         }
      }

      public String ContentStatus
      {
         get
         {
            return getValue <String>( "contentStatus", corePropertiesNamespaceUri );
         }
         set
         {
            setValue( "contentStatus", null, corePropertiesNamespaceUri, value );
         }
      }

      public String ContentType
      {
         get
         {
            return getValue <String>( "contentType", corePropertiesNamespaceUri );
         }
         set
         {
            setValue( "contentType", null, corePropertiesNamespaceUri, value );
         }
      }

      public String Title
      {
         get
         {
            return getValue <String>( "title", dcNamespaceUri );
         }
         set
         {
            setValue( "title", "dc", dcNamespaceUri, value );
         }
      }

      public String Category
      {
         get
         {
            return getValue <String>( "category", corePropertiesNamespaceUri );
         }
         set
         {
            setValue( "category", null, corePropertiesNamespaceUri, value );
         }
      }

      /// <summary>
      /// Stored as a boxed DateTime in the dcterms namespace, so WriteXml adds xsi:type to it.
      /// </summary>
      public Nullable <DateTime> Created
      {
         get
         {
            return getStructValue <DateTime>( "created", dctermsNamespaceUri );
         }
         set
         {
            setValue( "created", "dcterms", dctermsNamespaceUri, value );
         }
      }

      public String Description
      {
         get
         {
            return getValue <String>( "description", dcNamespaceUri );
         }
         set
         {
            setValue( "description", "dc", dcNamespaceUri, value );
         }
      }

      public String Identifier
      {
         get
         {
            return getValue <String>( "identifier", dcNamespaceUri );
         }
         set
         {
            setValue( "identifier", "dc", dcNamespaceUri, value );
         }
      }

      public String Keywords
      {
         get
         {
            return getValue <String>( "keywords", corePropertiesNamespaceUri );
         }
         set
         {
            setValue( "keywords", null, corePropertiesNamespaceUri, value );
         }
      }

      public String Language
      {
         get
         {
            return getValue <String>( "language", dcNamespaceUri );
         }
         set
         {
            setValue( "language", "dc", dcNamespaceUri, value );
         }
      }

      public Nullable <DateTime> LastPrinted
      {
         get
         {
            return getStructValue <DateTime>( "lastPrinted", corePropertiesNamespaceUri );
         }
         set
         {
            // Stored with a null prefix, like the other core-properties elements.
            setValue( "lastPrinted", null, corePropertiesNamespaceUri, value );
         }
      }

      public String Modified
      {
         get
         {
            // ReadXml stores a parsed dcterms "modified" element as a DateTime, so it is
            // converted back to its string form here.
            var date = getStructValue <DateTime>( "modified", dctermsNamespaceUri );
            // The text comes from XmlConvert in UTC form. A value assigned with a +02:00 offset
            // therefore comes back shifted two hours to UTC, with a Z suffix.
            return date.HasValue ? XmlConvert.ToString( date.Value, XmlDateTimeSerializationMode.Utc ) : null;
         }
         set
         {
            // A string that is not a valid XML date-time makes XmlConvert.ToDateTime throw
            // FormatException. Null removes the entry.
            setValue( "modified", "dcterms", dctermsNamespaceUri, value == null ? null : (Object) XmlConvert.ToDateTime( value, XmlDateTimeSerializationMode.Utc ) );
         }
      }

      public String Revision
      {
         get
         {
            return getValue <String>( "revision", corePropertiesNamespaceUri );
         }
         set
         {
            setValue( "revision", null, corePropertiesNamespaceUri, value );
         }
      }

      public String Subject
      {
         get
         {
            return getValue <String>( "subject", dcNamespaceUri );
         }
         set
         {
            setValue( "subject", "dc", dcNamespaceUri, value );
         }
      }

      public String Version
      {
         get
         {
            return getValue <String>( "version", corePropertiesNamespaceUri );
         }
         set
         {
            setValue( "version", null, corePropertiesNamespaceUri, value );
         }
      }

      public String LastModifiedBy
      {
         get
         {
            return getValue <String>( "lastModifiedBy", corePropertiesNamespaceUri );
         }
         set
         {
            setValue( "lastModifiedBy", null, corePropertiesNamespaceUri, value );
         }
      }

      #endregion
   }
}
