/*
 * Provides IntelliPrompt completion for an IronPython shell editor. RequestSession reads backward
 * from the caret and splits the text into an expression and the text after its last dot. With no
 * dot it lists the script scope's globals. Otherwise it evaluates the expression in the shared
 * ScriptWrapper scope and lists the result's members. Python objects are enumerated through the
 * engine's Operations, with their docs held in a static cache; CLR objects, types and enums are
 * enumerated by reflection. Every result is an ICompletionResult that supplies a name, description
 * and icon, and RequestSession wraps each one in a CompletionItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using IronPython.Runtime;
using IronPython.Runtime.Binding;
using IronPython.Runtime.Types;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Services.Python;
using Utils;

namespace WPFComponents.PythonShell.Language
{
    public partial class PythonCompletionProvider : CompletionProviderBase
    {
        private readonly ScriptWrapper _scriptWrapper;
        private readonly PythonContext _context;
        private readonly ScriptEngine _engine;        
        /// <summary>
        /// Keyed by (owner, member runtime type, member name). The dictionary is static, so every
        /// provider instance shares it, and nothing in this class ever removes entries.
        /// </summary>
        private static Dictionary<Tuple<object, Type, string>, string> _memberDocs = new Dictionary<Tuple<object, Type, string>, string>();

        public PythonCompletionProvider(ScriptWrapper scope, PythonContext context) : base("PythonCompletionProvider")
        {
            _scriptWrapper = scope;
            _context = context;
            _engine = _scriptWrapper.Engine;
        }

        public override bool RequestSession(IEditorView view, bool canCommitWithoutPopup)
        {
            var reader = view.GetReader();
            var completion = GetCompletionList(reader);
            // When members are listed, the results are built lazily. Any starts one enumeration
            // and the foreach below starts another, so each member is looked up twice.
            if (!completion.Any())
                return false;

            var session = new CompletionSession
                {
                    CanCommitWithoutPopup = canCommitWithoutPopup,
                    CanFilterUnmatchedItems = true,
                    CanHighlightMatchedText = true,
                    MatchOptions = CompletionMatchOptions.UseAcronyms | CompletionMatchOptions.UseShorthand,
                    ControlKeyDownOpacity = 0.6
                };

            foreach (var item in completion)
            {
                // An empty or null description gets no content provider, so the item shows no
                // tooltip.
                var descriptionProvider = string.IsNullOrEmpty(item.Description)? null: new PlainTextContentProvider(item.Description);
                session.Items.Add(new CompletionItem(item.Name, new CommonImageSourceProvider(item.Image), descriptionProvider));
            }
            // Items may arrive in dictionary order or scope order, so they are sorted before the
            // popup opens.
            session.SortItems();
            session.Open(view);
            return true;
        }

        private IEnumerable<ICompletionResult> GetCompletionList(ITextSnapshotReader reader)
        {
            var completionCode = GetCompletionStruct(reader);

            if (completionCode.IsGlobalFiltering)
                return GetGlobals();
            
            return GetMemberNames(completionCode);
        }

        /// <summary>
        /// Example: for "os.pa" before the caret, the last character is 'a', so five characters are
        /// counted and the text becomes Attribute "pa", Code "os". For "x." the last character is
        /// '.', so counting switches to stop only at whitespace, and the text becomes Attribute
        /// ".", Code "x". For "foo" there is no dot, so Attribute is "" and the caret triggers
        /// global completion.
        /// </summary>
        private static CompletionCode GetCompletionStruct(ITextSnapshotReader reader)
        {
            var startOffset = reader.Offset;
            var currentChar = reader.ReadCharacterReverse();
            var length = GetCodeOffset(reader, currentChar,  currentChar == '.');
            // GetCodeOffset moved the reader, so it is rewound before the counted span is read.
            reader.Offset = startOffset;
            var code = reader.ReadTextReverse(length);
            var codeSplit = code.LastIndexOf(".");
            if (codeSplit == -1)
                return new CompletionCode("", code);

            // TrimEnd strips every trailing dot, so "a.." also yields Code "a".
            if (codeSplit == code.Length - 1)
                return new CompletionCode(".", code.TrimEnd(new char[] { '.' }));

            return new CompletionCode(code.Substring(codeSplit + 1), code.Substring(0, codeSplit));
        }

        /// <summary>
        /// Walks backward, counting characters while the condition holds. In whitespace mode the
        /// current character is ignored, so parentheses and operators are counted too;
        /// GetMemberNames then rejects any code that contains ')'.
        /// </summary>
        private static int GetCodeOffset(ITextSnapshotReader reader, char c, bool onlyWhiteSpace)
        {
            var result = 0;
            while (onlyWhiteSpace ? !reader.IsCharacterWhitespace : char.IsLetterOrDigit(c) || c == '.' || c == '_')
            {
                result++;
                c = reader.ReadCharacterReverse();
            }
            return result;
        }

        /// <summary>
        /// The Attribute text is not used to narrow the list. Matching the typed prefix is left to
        /// the session, which has filtering enabled.
        /// </summary>
        public IEnumerable<ICompletionResult> GetMemberNames(CompletionCode completionCode)
        {
            // Code containing ')' is never evaluated, so text such as "f()." yields no completions
            // instead of running a call.
            if (string.IsNullOrEmpty(completionCode.Code) || completionCode.Code.Contains(")"))
                return Enumerable.Empty<ICompletionResult>();
            try
            {
                // Runs the text as a Python expression against the shell's live scope. Any side
                // effects of evaluating it, such as property getters, really happen.
                var targetObj = _engine.CreateScriptSourceFromString(completionCode.Code, SourceCodeKind.Expression)
                                       .Execute(_scriptWrapper.Scope);
                if (targetObj == null)
                    return Enumerable.Empty<ICompletionResult>();

                var type = targetObj.GetType();
                return CreateCompletionItems(targetObj, type);
            }
            catch (Exception)
            {
                //might be just eval exception so don't report anything
                return Enumerable.Empty<ICompletionResult>();
            }
        }

        private IEnumerable<ICompletionResult> CreateCompletionItems(object value, Type type)
        {
            // The result is an iterator, so the try block above only covers the evaluation. Member
            // lookups run later, when the caller enumerates the result.
            if (IsPythonType(value, type))
                return GetPythonCompletionInfo(value);

            return GetClrObjectCompletion(value, type);
        }

        /// <summary>
        /// A PythonType is judged by the CLR type behind it. Runtime types whose full name starts
        /// with "IronPython.NewTypes" count as Python types without asking the binder.
        /// </summary>
        private static bool IsPythonType(object target, Type type)
        {
            if (target is PythonType)
                return PythonBinder.IsPythonType(((PythonType)target).__clrtype__());
            if (type.FullName.StartsWith("IronPython.NewTypes"))
                return true;
            return PythonBinder.IsPythonType(type);
        }

        /// <summary>
        /// A PythonType backed by a plain CLR type, or a Type object, offers static members. Enums
        /// offer their names instead. Any other object offers the instance members of its runtime
        /// type.
        /// </summary>
        private IEnumerable<ICompletionResult> GetClrObjectCompletion(object obj, Type type)
        {
            if (obj is PythonType)
            {
                obj = ((PythonType)obj).__clrtype__();
                return GetClrTypeCompletion((Type)obj);
            }
            if (obj is Type)
                return GetClrTypeCompletion((Type)obj);
            return GetClrCompletion(type, BindingFlags.Instance);
        }

        private IEnumerable<ICompletionResult> GetClrTypeCompletion(Type type)
        {
            if (type.IsEnum)
                return GetEnumCompletionItems(type);
            return GetClrStaticCompletion(type);
        }

        private IEnumerable<ICompletionResult> GetClrStaticCompletion(Type type)
        {
            return GetClrCompletion(type, BindingFlags.Static);
        }

        private IEnumerable<ICompletionResult> GetClrCompletion(Type type, BindingFlags flags)
        {
            const BindingFlags flag = BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.GetField | BindingFlags.GetProperty;
            // IsSpecialName drops property accessors, event add/remove methods and operator
            // methods, and the "__" check drops dunder-named methods.
            var methods = type.GetMethods(flag.AddFlag(flags)).Where(m => !m.IsSpecialName && !m.Name.StartsWith("__"));
            var fields = type.GetFields(flag.AddFlag(flags));
            var properties = type.GetProperties(flag.AddFlag(flags));
            var events = type.GetEvents(flag.AddFlag(flags));
            // Methods come first, then fields, properties and events. This order matters because
            // RemoveDuplicates keeps the last member seen for each name.
            var members = FilterPythonHide(methods.Concat<MemberInfo>(fields.Concat<MemberInfo>(properties).Concat<MemberInfo>(events)));
            var uniqueMethods = RemoveDuplicates(members);            
            foreach (var member in uniqueMethods)
            {
                var description = GetClrDescription(member);
                yield return new MemberCompletionResult(member, description);
            }
        }

        private IEnumerable<MemberInfo> FilterPythonHide(IEnumerable<MemberInfo> items)
        {
            // Only attributes declared directly on the member are checked, because inherit is
            // false.
            return items.Where(i => i.GetCustomAttributes(typeof (PythonHideAttribute), false).Length == 0);
        }
        
        private IEnumerable<ICompletionResult> GetPythonCompletionInfo(object targetObj)
        {
            // This body runs on enumeration, so an exception from listing the names reaches the
            // enumerating caller. Exceptions from individual GetMember calls below are caught, and
            // that member is skipped.
            var memberNames = _engine.Operations.GetMemberNames(targetObj);

            foreach (var member in memberNames)
            {                
                // Skips every name with a leading underscore, which covers private names and
                // dunders.
                if (member.StartsWith("_"))
                    continue;

                ItemCompletionResult item;
                try
                {
                    var memberObj = _engine.Operations.GetMember(targetObj, member);
                    if (memberObj == null)
                        continue;
                    item = new ItemCompletionResult(member, GetMemberDoc(targetObj, memberObj, member), memberObj);
                }
                catch
                {
                    continue;
                }

                if (item != null)
                    yield return item;
            }
        }

        /// <summary>
        /// Docs are cached by owner (the Python type of an instance, or the class or module itself),
        /// the member's runtime type and the member name, and the cache is static, so it is shared
        /// by every provider instance. A null doc is cached as well.
        /// </summary>
        private string GetMemberDoc(object owner, object target, string member)
        {
            // Instances are keyed by their Python type, so all instances of one class share a
            // cached doc. Classes and modules are keyed by themselves. A null doc is cached too,
            // so it is not looked up again.
            var ownerKey = owner is PythonType || owner is PythonModule ? owner : DynamicHelpers.GetPythonType(owner);
            var key = Tuple.Create(ownerKey, target.GetType(), member);
            string doc;
            if (_memberDocs.TryGetValue(key, out doc))
                return doc;
            return (_memberDocs[key] = _engine.Operations.GetDocumentation(target));
        }


        /// <summary>
        /// Later members overwrite earlier ones with the same name. As a result, overloads collapse
        /// to one entry, and a property or event beats a method of the same name.
        /// </summary>
        private IEnumerable<MemberInfo> RemoveDuplicates(IEnumerable<MemberInfo> methods)
        {
            var dic = new Dictionary<string, MemberInfo>();
            foreach (var method in methods)
                dic[method.Name] = method;
            return dic.Values;
        }

        private IEnumerable<ICompletionResult> GetEnumCompletionItems(Type type)
        {
            var names = Enum.GetNames(type);
            // Yields one item per enum constant name; these items have a null description.
            return (from n in names select new EnumCompletionResult(n)).Cast<ICompletionResult>();
        }

        /// <summary>
        /// Eager, unlike the member listings. Names starting with "__" and variables whose value is
        /// null are skipped.
        /// </summary>
        public virtual IList<ICompletionResult> GetGlobals()
        {
            var result = new List<ICompletionResult>();
            var variableNames = _scriptWrapper.Scope.GetVariableNames();
            foreach (var item in variableNames)
            {
                if (item.StartsWith("__"))
                    continue;
                var variable = _scriptWrapper.Scope.GetVariable(item);
                if (variable == null)
                    continue;
                var description = _engine.Operations.GetDocumentation(variable);
                result.Add(new ItemCompletionResult(item, description, variable));
            }
            return result;
        }
        
        public struct CompletionCode
        {
            /// <summary>
            /// The text after the last dot, or "." when the code ended in a dot, or "" when there
            /// was no dot.
            /// </summary>
            public string Attribute { get; private set; }
            /// <summary>
            /// The expression to evaluate, with trailing dots removed.
            /// </summary>
            public string Code { get; private set; }

            public CompletionCode(string attribute, string code) : this()
            {
                Attribute = attribute;
                Code = code;
            }

            public bool IsGlobalFiltering
            {
                get { return string.IsNullOrEmpty(Attribute); }
            }

            public bool IsMemberAll
            {
                get { return Attribute == "."; }
            }
        }

        public class MemberCompletionResult : ICompletionResult
        {
            public string Name
            {
                get { return Info.Name; }
            }

            public string Description { get; private set; }
            
            private MemberInfo Info { get; set; }            

            public MemberCompletionResult(MemberInfo info, string description)
            {
                Description = description;
                Info = info;
            }

            public Type Type
            {
                get { return Info.DeclaringType; }
            }

            /// <summary>
            /// The members produced here are methods, fields, properties or events. Any MemberType
            /// not listed in the switch throws.
            /// </summary>
            public CommonImage Image
            {
                get
                {
                    switch (Info.MemberType)
                    {
                        case MemberTypes.Constructor:
                            return CommonImage.MethodPublic;
                        case MemberTypes.Event:
                            return CommonImage.EventPublic;
                        case MemberTypes.Field:
                            return CommonImage.FieldPublic;
                        case MemberTypes.Method:
                            return CommonImage.MethodPublic;
                        case MemberTypes.Property:
                            return CommonImage.PropertyPublic;
                        case MemberTypes.TypeInfo:
                            return CommonImage.StructurePublic;
                        case MemberTypes.Custom:
                            return CommonImage.CodeSnippet;
                        case MemberTypes.NestedType:
                            return CommonImage.ClassPublic;
                        case MemberTypes.All:
                            return CommonImage.CodeSnippet;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }

        public class ItemCompletionResult : ICompletionResult
        {
            public ItemCompletionResult(string name, string description, object target)
            {
                Name = name;
                Description = description;
                Type = ExtractType(target);
            }

            /// <summary>
            /// A PythonType wrapping a CLR enum reports the enum type, so Image shows the enum
            /// icon. Every other object reports its own runtime type.
            /// </summary>
            private Type ExtractType(object target)
            {
                var type = target.GetType();
                
                if (type != typeof(PythonType))
                    return type;

                var reflType = ((PythonType)target).__clrtype__();
                if (reflType.IsEnum)
                    return reflType;

                return type;
            }

            public string Name { get; private set; }
            public string Description { get; private set; }
            public Type Type { get; private set; }

            /// <summary>
            /// Comparisons are by exact type, so subclasses and anything unlisted fall through.
            /// Enums get the enum icon and the rest get the field icon.
            /// </summary>
            public CommonImage Image
            {
                get
                {
                    if (Type == typeof(PythonFunction))
                        return CommonImage.MethodPublic;
                    if (Type == typeof(PythonType))
                        return CommonImage.ClassPublic;
                    if (Type == typeof(PythonModule))
                        return CommonImage.NamespacePublic;
                    if (Type == typeof(PythonProperty))
                        return CommonImage.PropertyPublic;
                    if (Type == typeof(Microsoft.Scripting.Actions.NamespaceTracker))
                        return CommonImage.NamespacePublic;
                    if (Type == typeof(ReflectedProperty))
                        return CommonImage.PropertyPublic;
                    if (Type == typeof(ReflectedEvent))
                        return CommonImage.EventPublic;
                    if (Type == typeof(ReflectedField))
                        return CommonImage.FieldPublic;
                    if (Type == typeof(BuiltinFunction))
                        return CommonImage.MethodPublic;
                    if (Type.IsEnum)
                        return CommonImage.EnumPublic;

                    return CommonImage.FieldPublic;
                }
            }
        }

        public class EnumCompletionResult : ICompletionResult
        {
            public EnumCompletionResult(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }
            public string Description { get; private set; }

            public Type Type
            {
                // Fixed to string for every enum item, and Description is never set.
                get { return typeof(string); }
            }

            public CommonImage Image
            {
                get { return CommonImage.EnumItemPublic; }
            }
        }

        public interface ICompletionResult
        {
            string Name { get; }
            string Description { get; }
            Type Type { get; }
            CommonImage Image { get; }
        }
    }
}
