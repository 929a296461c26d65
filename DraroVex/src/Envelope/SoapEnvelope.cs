using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;

namespace DraroVex.Envelope
{
    using System;
    
    #line 1 "SoapEnvelope.tt"
    
    #line default
    #line hidden
    using System.Collections.Generic;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "10.0.0.0")]
    public class SoapEnvelope : SoapEnvelopeBase
    {
        private readonly Options _options = new Options();

        public SoapEnvelope()
        {
            UILanguage = "en";
            SourceLanguage = "";
            TargetLanguage = "";
        }

        public SoapEnvelope(string text) : this()
        {
            SourceText = WebUtility.HtmlEncode(text).Replace("\0", string.Empty);
        }

        public SoapEnvelope(IEnumerable<string> batch) : this()
        {
            _options.Batch = 1;
            SourceTextBatch = batch
                .Select(s => WebUtility.HtmlEncode(s).Replace("\0", string.Empty));
        }

        public string SourceLanguage { get; set; }

        public string TargetLanguage { get; set; }

        public string UILanguage { get; private set; }
        
        public IEnumerable<string> SourceTextBatch { get; set; } 

        public string SourceText { get; set; }

        public Options OptionsDef { get { return _options; } }
        public virtual string TransformText()
        {
            this.Write("<SOAP:Envelope xmlns:SOAP=\"http://schemas.xmlsoap.org/soap/envelope/\" SOAP:enc" +
                    "odingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">\r\n<SOAP:Body xmlns:t=\'ur" +
                    "n:LogoMedia.net-TranslationServer\'>\r\n<Translate>\r\n\t<t:sourceLang>");
            
            #line 41 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(SourceLanguage));
            
            #line default
            #line hidden
            this.Write("</t:sourceLang>\t\r\n\t<t:targetLang>");
            
            #line 42 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(TargetLanguage));
            
            #line default
            #line hidden
            this.Write("</t:targetLang>\r\n\t<t:uiLang>");
            
            #line 43 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(UILanguage));
            
            #line default
            #line hidden
            this.Write("</t:uiLang>\r\n\t<t:Options>\r\n\t\t<t:Option Name=\"HTML\">");
            
            #line 45 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.HTML));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"RTF\">");
            
            #line 46 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.RTF));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"DOC\">");
            
            #line 47 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.DOC));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"PDF\">");
            
            #line 48 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.PDF));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"XML\">");
            
            #line 49 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.XML));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"DetectSourceLanguage\">");
            
            #line 50 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.DetectSourceLanguage));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"HandleInputEMailPrefixes\">");
            
            #line 51 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.HandleInputEMailPrefixes));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"UseHybridEngines\">");
            
            #line 52 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.UseHybridEngines));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"TransVersion\">");
            
            #line 53 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.TransVersion));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"CorrespondingWord\">");
            
            #line 54 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.CorrespondingWord));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"Batch\">");
            
            #line 55 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.Batch));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t<t:Option Name=\"UseSimplifiedChineseLanguage\">");
            
            #line 56 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(OptionsDef.UseSimplifiedChineseLanguage));
            
            #line default
            #line hidden
            this.Write("</t:Option>\r\n\t\t");
            
            #line 57 "SoapEnvelope.tt"

            this.Write("\t</t:Options>\r\n\t<sourceText xml:space=\"preserve\">\r\n\t\t");
            
            #line 61 "SoapEnvelope.tt"
            if (OptionsDef.Batch == 1)
            {
            
            #line default
            #line hidden
            this.Write("\t\t");
            
            #line 62 "SoapEnvelope.tt"
                foreach (var sourceText in SourceTextBatch)
                {
            
            #line default
            #line hidden
            this.Write("<S>");
            
            #line 63 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(sourceText));
            
            #line default
            #line hidden
            this.Write("</S>");
            
            #line 63 "SoapEnvelope.tt"
            }
                
            
            #line default
            #line hidden
            this.Write("\t\t");
            
            #line 64 "SoapEnvelope.tt"
            } 
            else
            {
            
            #line default
            #line hidden
            this.Write("\t\t");
            
            #line 66 "SoapEnvelope.tt"
            this.Write(this.ToStringHelper.ToStringWithCulture(SourceText));
            
            #line default
            #line hidden
            this.Write("\r\n\t\t");
            
            #line 67 "SoapEnvelope.tt"
            } 
            
            #line default
            #line hidden
            this.Write("\t</sourceText>\r\n</Translate>\r\n</SOAP:Body>\r\n</SOAP:Envelope>");
            return this.GenerationEnvironment.ToString();
        }

        public class Options
        {
            public Options()
            {
                CorrespondingWord = 0;
                UseHybridEngines = 0;
                HandleInputEMailPrefixes = 1;
                TransVersion = 1;
            }
            public int HTML { get; set; }

            public int DOC { get; set; }

            public int XML { get; set; }

            public int RTF { get; set; }

            public int PDF { get; set; }

            public int Batch { get; set; }
            
            public int UseSimplifiedChineseLanguage { get; set; }
            private int _correspondingWord;
            public int CorrespondingWord
            {
                get
                {
                    return _correspondingWord;
                }
                set
                {
                    _correspondingWord = value;
                    if (_correspondingWord == 1)
                    {
                        TransVersion = 1;
                    }
                }
            }

            private int _detectSourceLanguage;
            public int DetectSourceLanguage {
                get
                {
                    return _detectSourceLanguage;
                }
                set
                {
                    _detectSourceLanguage = value;
                    if (_detectSourceLanguage == 1)
                    {
                        TransVersion = 1;
                    }
                }
            }

            public int HandleInputEMailPrefixes { get; set; }

            public int UseHybridEngines { get; set; }

            public int TransVersion { get; set; }
        }
    }
}
