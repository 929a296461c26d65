/*
 * Maps the children of a Properties element to one typed field each. Text goes to strings, counts
 * go through Int32.Parse, flags through Boolean.Parse, and HeadingPairs, TitlesOfParts and HLinks
 * become Vector objects read from inside their wrapper elements. ReadXml accepts children in any
 * order but throws NotSupportedException on any name outside its list, so one unknown element ends
 * the whole read. WriteXml writes the fields in a fixed order of its own and skips each nullable
 * or Vector field that has no value. A read followed by a write can therefore reorder the
 * elements.
 */
using System;
using Office.Core.Serialization;

namespace Office.Core
{
   public class ExtendedProperties : IOfficeXmlSerializable
   {
      //=================
      // Instance Methods
      //=================

      public void ReadXml ( ReadContext context )
      {
         using ( var r = context.Read( "Properties" ) )
         {
            // Each branch consumes one child, either through ReadElementString or a nested Read
            // context, and the loop ends once ReaderLocalName is null.
            while ( r.ReaderLocalName != null )
            {
               switch ( r.ReaderLocalName )
               {
                  case "Template":
                  {
                     // Each case simply assigns its field, so if an element appears twice the
                     // later one wins.
                     _template = r.ReadElementString( "Template" );
                  }
                     break;
                  case "Manager":
                  {
                     _manager = r.ReadElementString( "Manager" );
                  }
                     break;
                  case "Company":
                  {
                     _Company = r.ReadElementString( "Company" );
                  }
                     break;
                  case "Pages":
                  {
                     // Int32.Parse throws FormatException on text that is not an integer. It
                     // throws OverflowException past Int32's range, for example on "2147483648".
                     _Pages = Int32.Parse( r.ReadElementString( "Pages" ) );
                  }
                     break;
                  case "Words":
                  {
                     _Words = Int32.Parse( r.ReadElementString( "Words" ) );
                  }
                     break;
                  case "Characters":
                  {
                     _Characters = Int32.Parse( r.ReadElementString( "Characters" ) );
                  }
                     break;
                  case "PresentationFormat":
                  {
                     _PresentationFormat = r.ReadElementString( "PresentationFormat" );
                  }
                     break;
                  case "Lines":
                  {
                     _Lines = Int32.Parse( r.ReadElementString( "Lines" ) );
                  }
                     break;
                  case "Paragraphs":
                  {
                     _Paragraphs = Int32.Parse( r.ReadElementString( "Paragraphs" ) );
                  }
                     break;
                  case "Slides":
                  {
                     _Slides = Int32.Parse( r.ReadElementString( "Slides" ) );
                  }
                     break;
                  case "Notes":
                  {
                     _Notes = Int32.Parse( r.ReadElementString( "Notes" ) );
                  }
                     break;
                  case "TotalTime":
                  {
                     _TotalTime = Int32.Parse( r.ReadElementString( "TotalTime" ) );
                  }
                     break;
                  case "HiddenSlides":
                  {
                     _HiddenSlides = Int32.Parse( r.ReadElementString( "HiddenSlides" ) );
                  }
                     break;
                  case "MMClips":
                  {
                     _MMClips = Int32.Parse( r.ReadElementString( "MMClips" ) );
                  }
                     break;
                  case "ScaleCrop":
                  {
                     // Boolean.Parse accepts only "true" or "false", in any letter case and with
                     // surrounding whitespace. Text such as "1" or "0" throws FormatException.
                     _ScaleCrop = Boolean.Parse( r.ReadElementString( "ScaleCrop" ) );
                  }
                     break;
                  case "HeadingPairs":
                  {
                     // A nested context is opened on the wrapper element, and ReadElement<Vector>
                     // reads the vector inside it within that using block.
                     using ( ReadContext c = r.Read( "HeadingPairs" ) )
                     {
                        _HeadingPairs = c.ReadElement <Vector>();
                     }
                  }
                     break;
                  case "TitlesOfParts":
                  {
                     using ( ReadContext c = r.Read( "TitlesOfParts" ) )
                     {
                        _TitlesOfParts = c.ReadElement<Vector>();
                     }
                  }
                     break;
                  case "LinksUpToDate":
                  {
                     _LinksUpToDate = Boolean.Parse( r.ReadElementString( "LinksUpToDate" ) );
                  }
                     break;
                  case "CharactersWithSpaces":
                  {
                     _CharactersWithSpaces = Int32.Parse( r.ReadElementString( "CharactersWithSpaces" ) );
                  }
                     break;
                  case "SharedDoc":
                  {
                     _SharedDoc = Boolean.Parse( r.ReadElementString( "SharedDoc" ) );
                  }
                     break;
                  case "HyperlinkBase":
                  {
                     _HyperlinkBase = r.ReadElementString( "HyperlinkBase" );
                  }
                     break;
                  case "HLinks":
                  {
                     using ( ReadContext c = r.Read( "HLinks" ) )
                     {
                        _HLinks = c.ReadElement <Vector>();
                     }
                  }
                     break;
                  case "HyperlinksChanged":
                  {
                     _HyperlinksChanged = Boolean.Parse( r.ReadElementString( "HyperlinksChanged" ) );
                  }
                     break;
                  case "DigSig":
                  {
                     _digSig = r.ReadElementString( "DigSig" );
                  }
                     break;
                  case "Application":
                  {
                     _Application = r.ReadElementString( "Application" );
                  }
                     break;
                  case "AppVersion":
                  {
                     _AppVersion = r.ReadElementString( "AppVersion" );
                  }
                     break;
                  case "DocSecurity":
                  {
                     _DocSecurity = Int32.Parse( r.ReadElementString( "DocSecurity" ) );
                  }
                     break;
                  default:
                  {
                     // Stops the read at the first unlisted name; fields assigned before it keep
                     // their values.
                     throw new NotSupportedException();
                  }
               }
            }
         }
      }

      public void WriteXml ( WriteContext context )
      {
         // Elements are written in this fixed order, whatever order they were read in. For
         // example, Template is written after AppVersion.
         using ( var c = context.Write( "Properties" ) )
         {
            // Declared on the root before any child, so it is in scope for the Vector content
            // written inside HeadingPairs, TitlesOfParts and HLinks.
            c.DeclareNamespace( OfficeConstants.VariantNamespace );

            // String fields go straight to WriteOptionalElementString with no null test here.
            // Nullable numbers and flags are tested first, because ToString on an empty Nullable
            // returns an empty string, not null.
            c.WriteOptionalElementString( "Application", _Application );

            if ( _DocSecurity != null )
            {
               c.WriteOptionalElementString( "DocSecurity", _DocSecurity.ToString() );
            }

            if ( _ScaleCrop != null )
            {
               c.WriteOptionalElementString( "ScaleCrop", Variant.GetXmlBooleanString( (Boolean) _ScaleCrop ) );
            }

            if ( _HeadingPairs != null )
            {
               // Mirrors ReadXml: each Vector sits inside its own named wrapper element, which is
               // opened here only when the field is set.
               using ( WriteContext c1 = c.Write( "HeadingPairs" ) )
               {
                  c1.WriteOptionalElement( _HeadingPairs );
               }
            }

            if ( _TitlesOfParts != null )
            {
               using ( WriteContext c1 = c.Write( "TitlesOfParts" ) )
               {
                  c1.WriteOptionalElement( _TitlesOfParts );
               }
            }

            c.WriteOptionalElementString( "Company", _Company );

            if ( _LinksUpToDate != null )
            {
               c.WriteOptionalElementString( "LinksUpToDate", Variant.GetXmlBooleanString( (Boolean) _LinksUpToDate ) );
            }

            if ( _SharedDoc != null )
            {
               c.WriteOptionalElementString( "SharedDoc", Variant.GetXmlBooleanString( (Boolean) _SharedDoc ) );
            }

            if ( _HyperlinksChanged != null )
            {
               c.WriteOptionalElementString( "HyperlinksChanged", Variant.GetXmlBooleanString( (Boolean) _HyperlinksChanged ) );
            }

            c.WriteOptionalElementString( "AppVersion", _AppVersion );

            c.WriteOptionalElementString( "Template", _template );

            c.WriteOptionalElementString( "Manager", _manager );

            if ( _Pages != null )
            {
               c.WriteOptionalElementString( "Pages", _Pages.ToString() );
            }

            if ( _Words != null )
            {
               c.WriteOptionalElementString( "Words", _Words.ToString() );
            }

            if ( _Characters != null )
            {
               c.WriteOptionalElementString( "Characters", _Characters.ToString() );
            }

            c.WriteOptionalElementString( "PresentationFormat", _PresentationFormat );

            if ( _Lines != null )
            {
               c.WriteOptionalElementString( "Lines", _Lines.ToString() );
            }

            if ( _Paragraphs != null )
            {
               c.WriteOptionalElementString( "Paragraphs", _Paragraphs.ToString() );
            }

            if ( _Slides != null )
            {
               c.WriteOptionalElementString( "Slides", _Slides.ToString() );
            }

            if ( _Notes != null )
            {
               c.WriteOptionalElementString( "Notes", _Notes.ToString() );
            }

            if ( _TotalTime != null )
            {
               c.WriteOptionalElementString( "TotalTime", _TotalTime.ToString() );
            }

            if ( _HiddenSlides != null )
            {
               c.WriteOptionalElementString( "HiddenSlides", _HiddenSlides.ToString() );
            }

            if ( _MMClips != null )
            {
               c.WriteOptionalElementString( "MMClips", _MMClips.ToString() );
            }

            if ( _CharactersWithSpaces != null )
            {
               c.WriteOptionalElementString( "CharactersWithSpaces", _CharactersWithSpaces.ToString() );
            }

            c.WriteOptionalElementString( "HyperlinkBase", _HyperlinkBase );

            if ( _HLinks != null )
            {
               using ( WriteContext c1 = c.Write( "HLinks" ) )
               {
                  c1.WriteOptionalElement( _HLinks );
               }
            }

            c.WriteOptionalElementString( "DigSig", _digSig );
         }
      }

      //=========
      // Instance
      //=========

      //---------
      // Template
      //---------		      
      private String _template;

      //---------
      // Manager
      //---------		      
      private String _manager;

      //---------
      // Company
      //---------		      
      private String _Company;

      //---------
      // Pages
      //---------		      
      private Nullable <Int32> _Pages;

      //---------
      // Words
      //---------		      
      private Nullable <Int32> _Words;

      //--------------
      // Characters:
      //--------------		      
      private Nullable <Int32> _Characters;

      //-----------------------
      // PresentationFormat:
      //-----------------------		      
      private String _PresentationFormat;

      //--------------
      // Lines:
      //--------------		      
      private Nullable <Int32> _Lines;

      //--------------
      // Paragraphs:
      //--------------
      private Nullable <Int32> _Paragraphs;

      //-----------
      // Slides:
      //-----------		      
      private Nullable <Int32> _Slides;

      //-----------
      // Notes:
      //-----------		      
      private Nullable <Int32> _Notes;

      //-----------------
      // TotalTime:
      //-----------------		      
      private Nullable <Int32> _TotalTime;

      //-------------------
      // HiddenSlides:
      //-------------------		      
      private Nullable <Int32> _HiddenSlides;

      //----------
      // MMClips
      //----------		      
      private Nullable <Int32> _MMClips;

      //----------
      // ScaleCrop
      //----------	       
      private Nullable <Boolean> _ScaleCrop;

      //----------------------
      // LinksUpToDate:
      //----------------------	       
      private Nullable <Boolean> _LinksUpToDate;

      //---------------------------
      // CharactersWithSpaces:
      //---------------------------		      
      private Nullable <Int32> _CharactersWithSpaces;

      //---------
      // SharedDoc
      //---------		      
      private Nullable <Boolean> _SharedDoc;

      //---------------------------
      // HyperlinksChanged:
      //---------------------------	       
      private Nullable <Boolean> _HyperlinksChanged;

      //-----------------
      // HyperlinkBase:
      //-----------------		      
      private String _HyperlinkBase;

      //-------------
      // Application
      //-------------	       
      private String _Application;

      //-------------
      // AppVersion:
      //-------------	       
      private String _AppVersion;

      //-------------
      // DocSecurity
      //-------------		      
      private Nullable <Int32> _DocSecurity;

      /// <summary>
      /// Only ReadXml assigns these three fields. Null means the wrapper element was absent, and
      /// WriteXml then omits it.
      /// </summary>
      private Vector _TitlesOfParts;
      private Vector _HeadingPairs;

      private Vector _HLinks;
      /// <summary>
      /// Kept as the element's text and written back unchanged as a string.
      /// </summary>
      private String _digSig;
   }
}
