// Stand-in for what UnityWeld's binding components do in a scene (not a UnityWeld type): a text
// screen over the live view models, for the start to drive with typed commands.
//
// UnityWeld.Binding.BoundScreen
// - View models: objects given with Add(vm), plus those returned by each AddSource(() => ...) at
//   every look (only objects that are view models are taken from sources), plus every view model
//   reachable from shown ones through [Binding] properties (a nested view model, or the items of a
//   collection such as ActiveViews or an ObservableList), as bound UI would reach them. A look
//   reads the properties of shown view models only, as only a shown view reads its bindings; of a
//   hidden one just its visibility flag (Show and Read still read the one they name). A view
//   model is an object whose class carries [Binding] or that has [Binding] members. Destroyed
//   Unity objects are left out.
// - Ids: "#N", given at first sight and kept for the object's life. Commands accept "#N", "N", or a
//   type name (short or full, any case; the shown one wins when several match).
// - Shown: a view model is shown when
//     (a) it is reached from a shown view model (through any [Binding] property), or, when nothing
//         reaches it, it is a component (MonoBehaviour) whose game object is active and enabled;
//         a plain object reached from nothing is not shown ("not reached"); and
//     (b) its own visibility flag, if it has one, is true: the first bool [Binding] property named
//         IsActive, ScreenIsActive, IsShowing, IsVisible, Visible or Active (the names the game's
//         view models use, e.g. LoadingScreenViewModel.IsActive,
//         InternetConnectivityViewModel.ScreenIsActive, EditArrowsViewModel.IsShowing); and
//     (c) for a component, its game object is active in the hierarchy.
//   So MainUIViewModel (an active MonoBehaviour) is shown, and so are the views in its ActiveViews.
// - Changes: each view model implementing INotifyPropertyChanged is watched from first sight (one
//   PropertyWatcher per [Binding] property; subscribing is also what bound UI does). A property
//   changed since it was last read is marked '*'; reading it (Show/Read) clears the mark.
// - Adapters: nothing in the code ties a property to an adapter (that tie lives in scene data), so
//   values are shown unadapted.
// - Calls and sets: arguments are strings converted to the parameter types (string, bool, the
//   integer and floating types, enums by name or number, DateTime, TimeSpan, nullables, "null",
//   and "#N" for a view model), as a button or an input field would pass them. Exceptions are
//   caught and returned as text, as Unity would log them and go on.
// Every method returns text lines; Execute(line) runs one command ("help" lists them).
using System;
using System.Collections;
using System.Collections.Generic;
using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityWeld.Binding.Internal;

namespace UnityWeld.Binding
{
    public class BoundScreen
    {
        private static readonly string[] VisibilityNames = { "IsActive", "ScreenIsActive", "IsShowing", "IsVisible", "Visible", "Active" };
        private static readonly Dictionary<Type, string> Keywords = new Dictionary<Type, string>
        {
            { typeof(bool), "bool" }, { typeof(byte), "byte" }, { typeof(sbyte), "sbyte" }, { typeof(short), "short" },
            { typeof(ushort), "ushort" }, { typeof(int), "int" }, { typeof(uint), "uint" }, { typeof(long), "long" },
            { typeof(ulong), "ulong" }, { typeof(float), "float" }, { typeof(double), "double" }, { typeof(decimal), "decimal" },
            { typeof(string), "string" }, { typeof(object), "object" }, { typeof(char), "char" }
        };
        private const int MaxViewModels = 10000;
        private const int MaxItemsShown = 10;

        private readonly List<object> _added = new List<object>();
        private readonly List<Func<IEnumerable<object>>> _sources = new List<Func<IEnumerable<object>>>();
        private readonly ConditionalWeakTable<object, StrongBox<int>> _ids = new ConditionalWeakTable<object, StrongBox<int>>();
        private readonly Dictionary<object, Watch> _watches = new Dictionary<object, Watch>(ReferenceEqualityComparer.Instance);
        private static readonly Dictionary<Type, BoundType> BoundTypes = new Dictionary<Type, BoundType>();
        private int _nextId = 1;
        private string _sourceError;
        private List<Node> _nodes = new List<Node>();

        public void Add(object viewModel)
        {
            if (viewModel != null && !_added.Contains(viewModel))
            {
                _added.Add(viewModel);
            }
        }

        public void Remove(object viewModel)
        {
            _added.Remove(viewModel);
        }

        /// <summary>A function giving live view models (e.g. the scene's MonoBehaviours), called at every look.</summary>
        public void AddSource(Func<IEnumerable<object>> source)
        {
            _sources.Add(source);
        }

        /// <summary>Looks at the view models again now (also done by every other call).</summary>
        public void Refresh()
        {
            Scan();
        }

        /// <summary>One line a view model: "#N shown|hidden TypeName (reason)", and "*k changed" if any.</summary>
        public IList<string> List(bool shownOnly = false)
        {
            Scan();
            var lines = _nodes.Where(n => n.Shown || !shownOnly).OrderBy(n => n.Id).Select(n =>
            {
                var changed = _watches.TryGetValue(n.ViewModel, out var watch) ? watch.Changed.Count : 0;
                return string.Format("#{0} {1} {2} ({3}){4}", n.Id, n.Shown ? "shown " : "hidden", TypeName(n.ViewModel.GetType()), n.Reason,
                    changed > 0 ? " *" + changed + " changed" : "");
            }).ToList();
            if (_sourceError != null)
            {
                lines.Insert(0, _sourceError);
            }
            return lines;
        }

        /// <summary>The view model a reference names, or null.</summary>
        public object Find(string viewModel)
        {
            Scan();
            return Resolve(viewModel, out _)?.ViewModel;
        }

        /// <summary>The view model's [Binding] properties (read now) and methods.</summary>
        public IList<string> Show(string viewModel)
        {
            Scan();
            var node = Resolve(viewModel, out var error);
            if (node == null)
            {
                return new List<string> { error };
            }
            var type = node.ViewModel.GetType();
            var bound = GetBoundType(type);
            var lines = new List<string> { string.Format("#{0} {1} [{2}] {3} ({4})", node.Id, TypeName(type), type.FullName, node.Shown ? "shown" : "hidden", node.Reason) };
            lines.Add("properties ('*' changed since last read):");
            lines.AddRange(bound.Properties.Select(p => "  " + ReadLine(node.ViewModel, p)));
            lines.Add("methods:");
            lines.AddRange(bound.Methods.Select(m => string.Format("  {0}({1})", m.Name,
                string.Join(", ", m.GetParameters().Select(p => TypeName(p.ParameterType) + " " + p.Name + (p.IsOptional ? " = " + Format(p.DefaultValue, false) : ""))))));
            return lines;
        }

        /// <summary>One [Binding] property: "*Name : Type = value".</summary>
        public string Read(string viewModel, string property)
        {
            Scan();
            var node = Resolve(viewModel, out var error);
            if (node == null)
            {
                return error;
            }
            var p = FindProperty(node.ViewModel.GetType(), property);
            return p == null ? string.Format("no [Binding] property '{0}' on #{1} {2}", property, node.Id, TypeName(node.ViewModel.GetType())) : ReadLine(node.ViewModel, p);
        }

        /// <summary>Sets a [Binding] property that has a public setter, as an input field would.</summary>
        public string Set(string viewModel, string property, string value)
        {
            Scan();
            var node = Resolve(viewModel, out var error);
            if (node == null)
            {
                return error;
            }
            var p = FindProperty(node.ViewModel.GetType(), property);
            if (p == null || p.GetSetMethod() == null)
            {
                return string.Format("no settable [Binding] property '{0}' on #{1} {2}", property, node.Id, TypeName(node.ViewModel.GetType()));
            }
            if (!TryConvert(value, p.PropertyType, out var converted))
            {
                return string.Format("cannot read '{0}' as {1}", value, TypeName(p.PropertyType));
            }
            try
            {
                p.SetValue(node.ViewModel, converted);
            }
            catch (Exception e)
            {
                return ErrorText(e);
            }
            return ReadLine(node.ViewModel, p);
        }

        /// <summary>Calls a [Binding] method with the arguments converted to its parameter types, as a button would.</summary>
        public string Call(string viewModel, string method, params string[] args)
        {
            Scan();
            var node = Resolve(viewModel, out var error);
            if (node == null)
            {
                return error;
            }
            args = args ?? new string[0];
            var candidates = GetBoundType(node.ViewModel.GetType()).Methods.Where(m => m.Name == method).ToList();
            if (candidates.Count == 0)
            {
                candidates = GetBoundType(node.ViewModel.GetType()).Methods.Where(m => string.Equals(m.Name, method, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            if (candidates.Count == 0)
            {
                return string.Format("no [Binding] method '{0}' on #{1} {2}", method, node.Id, TypeName(node.ViewModel.GetType()));
            }
            foreach (var m in candidates)
            {
                var parameters = m.GetParameters();
                if (args.Length > parameters.Length || args.Length < parameters.Count(p => !p.IsOptional))
                {
                    continue;
                }
                var values = new object[parameters.Length];
                var ok = true;
                for (var i = 0; i < parameters.Length && ok; i++)
                {
                    if (i < args.Length)
                    {
                        ok = TryConvert(args[i], parameters[i].ParameterType, out values[i]);
                    }
                    else
                    {
                        values[i] = parameters[i].DefaultValue;
                    }
                }
                if (!ok)
                {
                    continue;
                }
                var call = string.Format("#{0} {1}.{2}({3})", node.Id, TypeName(node.ViewModel.GetType()), m.Name, string.Join(", ", values.Select(v => Format(v, false))));
                try
                {
                    var result = m.Invoke(node.ViewModel, values);
                    return m.ReturnType == typeof(void) ? "called " + call : "called " + call + " -> " + Format(result, true);
                }
                catch (Exception e)
                {
                    return call + " threw " + ErrorText(e);
                }
            }
            return string.Format("no overload of {0} takes ({1}); it takes: {2}", method, string.Join(", ", args),
                string.Join(" | ", candidates.Select(m => "(" + string.Join(", ", m.GetParameters().Select(p => TypeName(p.ParameterType))) + ")")));
        }

        /// <summary>
        /// Runs one command: list [shown] | show VM | get VM PROP | set VM PROP VALUE |
        /// call VM METHOD [ARG...] | help. Arguments may be quoted with "".
        /// </summary>
        public IList<string> Execute(string commandLine)
        {
            var words = Split(commandLine);
            if (words.Count == 0)
            {
                return new List<string>();
            }
            var command = words[0].ToLowerInvariant();
            if (command == "list")
            {
                return List(words.Count > 1 && words[1].Equals("shown", StringComparison.OrdinalIgnoreCase));
            }
            if (command == "show" && words.Count == 2)
            {
                return Show(words[1]);
            }
            if (command == "get" && words.Count == 3)
            {
                return new List<string> { Read(words[1], words[2]) };
            }
            if (command == "set" && words.Count == 4)
            {
                return new List<string> { Set(words[1], words[2], words[3]) };
            }
            if (command == "call" && words.Count >= 3)
            {
                return new List<string> { Call(words[1], words[2], words.Skip(3).ToArray()) };
            }
            return new List<string>
            {
                "list [shown]               view models (#id, shown/hidden, type, why)",
                "show VM                    bound properties and methods of VM (#id, id or type name)",
                "get VM PROPERTY            one bound property",
                "set VM PROPERTY VALUE      set a bound property, as an input field would",
                "call VM METHOD [ARG...]    call a bound method, as a button would"
            };
        }

        private sealed class Node
        {
            public object ViewModel;
            public int Id;
            public bool IsRoot;
            public bool? Flag;
            public string FlagName;
            public readonly List<(Node Parent, string Property)> Parents = new List<(Node, string)>();
            public bool Shown;
            public bool Read;
            public string Reason;
        }

        private sealed class BoundType
        {
            public bool IsViewModel;
            public PropertyInfo[] Properties;
            public MethodInfo[] Methods;
        }

        private sealed class Watch
        {
            public readonly List<PropertyWatcher> Watchers = new List<PropertyWatcher>();
            public readonly HashSet<string> Changed = new HashSet<string>();
        }

        private void Scan()
        {
            var nodes = new Dictionary<object, Node>(ReferenceEqualityComparer.Instance);
            var order = new List<Node>();
            var queue = new Queue<Node>();

            Node Visit(object vm, bool isRoot)
            {
                if (!nodes.TryGetValue(vm, out var node))
                {
                    if (nodes.Count >= MaxViewModels)
                    {
                        return null;
                    }
                    node = new Node { ViewModel = vm, Id = GetId(vm) };
                    nodes.Add(vm, node);
                    order.Add(node);
                    queue.Enqueue(node);
                }
                node.IsRoot |= isRoot;
                return node;
            }

            // A view model reached from a shown one is looked at again.
            void Reached(Node child, Node parent, string property)
            {
                if (child != null)
                {
                    child.Parents.Add((parent, property));
                    queue.Enqueue(child);
                }
            }

            _sourceError = null;
            var roots = new List<object>(_added);
            foreach (var source in _sources)
            {
                try
                {
                    roots.AddRange((source() ?? Enumerable.Empty<object>()).Where(IsViewModel));
                }
                catch (Exception e)
                {
                    _sourceError = "a view model source failed: " + ErrorText(e);
                }
            }
            foreach (var root in roots.Where(r => r != null && !IsDestroyed(r)))
            {
                Visit(root, true);
            }

            // As in Unity, only a shown view reads its bindings: a hidden view model gives its
            // visibility flag alone, and what it holds is not reached through it.
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                if (node.Read)
                {
                    continue;
                }
                var flag = GetBoundType(node.ViewModel.GetType()).Properties.FirstOrDefault(p => p.PropertyType == typeof(bool) && VisibilityNames.Contains(p.Name));
                if (node.Flag == null && flag != null)
                {
                    try
                    {
                        node.Flag = (bool)flag.GetValue(node.ViewModel);
                        node.FlagName = flag.Name;
                    }
                    catch
                    {
                    }
                }
                node.Shown = Reach(node) && node.Flag != false && ComponentActive(node.ViewModel);
                if (!node.Shown)
                {
                    continue;
                }
                node.Read = true;
                foreach (var p in GetBoundType(node.ViewModel.GetType()).Properties)
                {
                    object value;
                    try
                    {
                        value = p.GetValue(node.ViewModel);
                    }
                    catch
                    {
                        continue;
                    }
                    if (value == null || IsDestroyed(value))
                    {
                        continue;
                    }
                    if (IsViewModel(value))
                    {
                        Reached(Visit(value, false), node, p.Name);
                    }
                    else if (value is IEnumerable items && !(value is string))
                    {
                        foreach (var item in items.Cast<object>().Take(1000).Where(i => i != null && !IsDestroyed(i) && IsViewModel(i)))
                        {
                            Reached(Visit(item, false), node, p.Name);
                        }
                    }
                }
            }
            foreach (var node in order)
            {
                node.Reason = Explain(node);
            }

            // Watch the newly seen view models; stop watching those no longer seen.
            foreach (var gone in _watches.Keys.Where(vm => !nodes.ContainsKey(vm)).ToList())
            {
                _watches[gone].Watchers.ForEach(w => w.Dispose());
                _watches.Remove(gone);
            }
            foreach (var node in order.Where(n => n.ViewModel is INotifyPropertyChanged && !_watches.ContainsKey(n.ViewModel)))
            {
                var watch = new Watch();
                foreach (var p in GetBoundType(node.ViewModel.GetType()).Properties)
                {
                    var name = p.Name;
                    watch.Watchers.Add(new PropertyWatcher(node.ViewModel, name, () => watch.Changed.Add(name)));
                }
                _watches.Add(node.ViewModel, watch);
            }
            _nodes = order;
        }

        private static bool Reach(Node node)
        {
            if (node.Parents.Count > 0)
            {
                return node.Parents.Any(p => p.Parent.Shown);
            }
            return node.ViewModel is Component || node.Flag != null;
        }

        private static bool ComponentActive(object vm)
        {
            if (vm is Component component)
            {
                return component.gameObject.activeInHierarchy && (!(component is Behaviour behaviour) || behaviour.enabled);
            }
            return true;
        }

        private static string Explain(Node node)
        {
            var parts = new List<string>();
            if (node.Parents.Count > 0)
            {
                var via = node.Parents.FirstOrDefault(p => p.Parent.Shown);
                if (via.Parent == null)
                {
                    via = node.Parents[0];
                }
                parts.Add(string.Format("in #{0}.{1}{2}", via.Parent.Id, via.Property, via.Parent.Shown ? "" : " (hidden)"));
            }
            else if (!(node.ViewModel is Component) && node.Flag == null)
            {
                parts.Add("not reached");
            }
            if (node.Flag != null)
            {
                parts.Add(node.FlagName + "=" + (node.Flag.Value ? "true" : "false"));
            }
            if (node.ViewModel is Component component)
            {
                parts.Add(string.Format("on '{0}'{1}", component.gameObject.name, ComponentActive(component) ? "" : " (inactive)"));
            }
            return string.Join(", ", parts);
        }

        private Node Resolve(string reference, out string error)
        {
            error = null;
            var text = (reference ?? "").Trim();
            var idText = text.StartsWith("#") ? text.Substring(1) : text;
            if (int.TryParse(idText, NumberStyles.None, CultureInfo.InvariantCulture, out var id))
            {
                var byId = _nodes.FirstOrDefault(n => n.Id == id);
                if (byId == null)
                {
                    error = "no view model #" + id + " (try 'list')";
                }
                return byId;
            }
            var matches = _nodes.Where(n => NameMatches(n.ViewModel.GetType(), text)).ToList();
            var shown = matches.Where(n => n.Shown).ToList();
            if (shown.Count == 1 || (shown.Count == 0 && matches.Count == 1))
            {
                return shown.Count == 1 ? shown[0] : matches[0];
            }
            error = matches.Count == 0
                ? "no view model '" + text + "' (try 'list')"
                : "'" + text + "' is ambiguous: " + string.Join(", ", (shown.Count > 0 ? shown : matches).Select(n => "#" + n.Id));
            return null;
        }

        private static bool NameMatches(Type type, string name)
        {
            return string.Equals(type.Name, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(type.FullName, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(TypeName(type), name, StringComparison.OrdinalIgnoreCase);
        }

        private string ReadLine(object vm, PropertyInfo p)
        {
            var changed = false;
            if (_watches.TryGetValue(vm, out var watch))
            {
                changed = watch.Changed.Remove(p.Name);
            }
            string value;
            try
            {
                value = Format(p.GetValue(vm), true);
            }
            catch (Exception e)
            {
                value = "<" + ErrorText(e) + ">";
            }
            return string.Format("{0}{1} : {2} = {3}{4}", changed ? "*" : " ", p.Name, TypeName(p.PropertyType), value, p.GetSetMethod() != null ? "   (settable)" : "");
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            var properties = GetBoundType(type).Properties;
            return properties.FirstOrDefault(p => p.Name == name)
                ?? properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static BoundType GetBoundType(Type type)
        {
            lock (BoundTypes)
            {
                if (!BoundTypes.TryGetValue(type, out var bound))
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
                    bound = new BoundType
                    {
                        // Attribute.IsDefined also sees [Binding] on an overridden property's base.
                        Properties = type.GetProperties(flags)
                            .Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && Attribute.IsDefined(p, typeof(BindingAttribute), true))
                            .GroupBy(p => p.Name).Select(g => g.First()).ToArray(),
                        Methods = type.GetMethods(flags)
                            .Where(m => !m.IsSpecialName && !m.IsGenericMethodDefinition && Attribute.IsDefined(m, typeof(BindingAttribute), true))
                            .ToArray()
                    };
                    bound.IsViewModel = Attribute.IsDefined(type, typeof(BindingAttribute), true) || bound.Properties.Length > 0 || bound.Methods.Length > 0;
                    BoundTypes.Add(type, bound);
                }
                return bound;
            }
        }

        private static bool IsViewModel(object value)
        {
            return value != null && !(value is string) && !value.GetType().IsPrimitive && GetBoundType(value.GetType()).IsViewModel;
        }

        private static bool IsDestroyed(object value)
        {
            return value is UnityEngine.Object unityObject && unityObject == null;
        }

        private int GetId(object vm)
        {
            return _ids.GetValue(vm, _ => new StrongBox<int>(_nextId++)).Value;
        }

        private string Format(object value, bool expand)
        {
            switch (value)
            {
                case null:
                    return "null";
                case string s:
                    return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
                case bool b:
                    return b ? "true" : "false";
                case Enum e:
                    return e.ToString();
                case IFormattable f:
                    return f.ToString(null, CultureInfo.InvariantCulture);
            }
            if (IsDestroyed(value))
            {
                return "null (destroyed " + TypeName(value.GetType()) + ")";
            }
            if (IsViewModel(value))
            {
                return "#" + GetId(value) + " " + TypeName(value.GetType());
            }
            if (value is UnityEngine.Object unityObject)
            {
                return string.IsNullOrEmpty(unityObject.name) ? TypeName(value.GetType()) : TypeName(value.GetType()) + " '" + unityObject.name + "'";
            }
            if (value is IEnumerable enumerable)
            {
                var items = enumerable.Cast<object>().ToList();
                if (!expand)
                {
                    return TypeName(value.GetType()) + " (" + items.Count + ")";
                }
                var text = new StringBuilder().Append(items.Count).Append(items.Count == 1 ? " item" : " items");
                if (items.Count > 0)
                {
                    text.Append(": ").Append(string.Join(", ", items.Take(MaxItemsShown).Select(i => Format(i, false))));
                    if (items.Count > MaxItemsShown)
                    {
                        text.Append(", … (+").Append(items.Count - MaxItemsShown).Append(')');
                    }
                }
                return text.ToString();
            }
            var toString = value.GetType().GetMethod("ToString", Type.EmptyTypes);
            return toString != null && toString.DeclaringType != typeof(object) ? value.ToString() : TypeName(value.GetType());
        }

        private bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            var underlying = Nullable.GetUnderlyingType(type);
            if (text == "null" && (!type.IsValueType || underlying != null))
            {
                return true;
            }
            type = underlying ?? type;
            var culture = CultureInfo.InvariantCulture;
            try
            {
                if (type == typeof(string) || (type == typeof(object) && !text.StartsWith("#")))
                {
                    value = text;
                }
                else if (type == typeof(bool))
                {
                    var t = text.ToLowerInvariant();
                    if (t == "true" || t == "1" || t == "yes" || t == "on")
                    {
                        value = true;
                    }
                    else if (t == "false" || t == "0" || t == "no" || t == "off")
                    {
                        value = false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (type.IsEnum)
                {
                    if (!Enum.TryParse(type, text, true, out value))
                    {
                        return false;
                    }
                }
                else if (type == typeof(DateTime))
                {
                    value = DateTime.Parse(text, culture, DateTimeStyles.RoundtripKind);
                }
                else if (type == typeof(TimeSpan))
                {
                    value = TimeSpan.Parse(text, culture);
                }
                else if (type.IsPrimitive || type == typeof(decimal))
                {
                    value = Convert.ChangeType(text, type, culture);
                }
                else if (text.StartsWith("#"))
                {
                    var node = Resolve(text, out _);
                    if (node == null || !type.IsInstanceOfType(node.ViewModel))
                    {
                        return false;
                    }
                    value = node.ViewModel;
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                return false;
            }
        }

        private static string ErrorText(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            var at = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
            return e.GetType().Name + ": " + e.Message + (at == null ? "" : " (" + at + ")");
        }

        private static string TypeName(Type type)
        {
            if (Keywords.TryGetValue(type, out var keyword))
            {
                return keyword;
            }
            if (type.IsArray)
            {
                return TypeName(type.GetElementType()) + "[]";
            }
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return TypeName(underlying) + "?";
            }
            if (type.IsGenericType)
            {
                var name = type.Name;
                var tick = name.IndexOf('`');
                return (tick < 0 ? name : name.Substring(0, tick)) + "<" + string.Join(", ", type.GetGenericArguments().Select(TypeName)) + ">";
            }
            return type.Name;
        }

        private static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            var quoted = false;
            var any = false;
            foreach (var c in line ?? "")
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any)
                    {
                        words.Add(word.ToString());
                        word.Clear();
                        any = false;
                    }
                }
                else
                {
                    word.Append(c);
                    any = true;
                }
            }
            if (any)
            {
                words.Add(word.ToString());
            }
            return words;
        }
    }
}
