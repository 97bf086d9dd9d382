// Revit API'nin yerine geçen düzmece (stand-in), Revit'in kendisi değil: bellekte küçük bir model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        internal readonly List<Element> Elements = new List<Element>();
        public ApplicationServices.Application Application { get; } = new ApplicationServices.Application();
        public BindingMap ParameterBindings { get; } = new BindingMap();
        public Element GetElement(ElementId id) => Elements.Find(e => e.Id.Value == id.Value);
    }

    // Öğe, yapıldığı yerleşik parametreleri taşır; paylaşılan bir parametre, tanımı öğenin
    // kategorisine bağlıysa görünür: örnek bağlamada örneklerde, tür bağlamada türlerde.
    public class Element
    {
        private readonly Document doc;
        private readonly ElementId typeId;
        private readonly Dictionary<BuiltInParameter, Parameter> builtIns;
        private readonly Dictionary<string, Parameter> shared = new Dictionary<string, Parameter>();

        public Element(Document doc, Category category, string name, ElementType type = null,
            params BuiltInParameter[] builtIns)
        {
            this.doc = doc;
            Category = category;
            Name = name;
            Id = new ElementId(doc.Elements.Count + 1);
            typeId = type?.Id ?? new ElementId(-1);
            this.builtIns = builtIns.ToDictionary(b => b, b => new Parameter(b.ToString()));
            doc.Elements.Add(this);
        }

        public ElementId Id { get; }
        public string Name { get; }
        public Category Category { get; }
        public IEnumerable<Parameter> Parameters => builtIns.Values.Concat(shared.Values);
        public ElementId GetTypeId() => typeId;
        public Parameter get_Parameter(BuiltInParameter bip) => builtIns.TryGetValue(bip, out var p) ? p : null;

        public Parameter LookupParameter(string name)
        {
            var binding = doc.ParameterBindings[name] as ElementBinding;
            if (binding == null || !binding.Categories.Contains(Category) ||
                (binding is TypeBinding) != (this is ElementType)) return null;
            if (!shared.TryGetValue(name, out var p)) shared[name] = p = new Parameter(name);
            return p;
        }
    }

    public class ElementType : Element
    {
        public ElementType(Document doc, Category category, string name, params BuiltInParameter[] builtIns)
            : base(doc, category, name, null, builtIns) { }
    }

    public class ElementId
    {
        public readonly long Value;
        public ElementId(long value) { Value = value; }
    }

    public class Category
    {
        public readonly string Name;
        public Category(string name) { Name = name; }
    }

    public class CategorySet : List<Category>
    {
        public void Insert(Category category) => Add(category);
    }

    public class Parameter
    {
        private string value;
        public readonly Definition Definition;
        /// <summary>
        /// A writable field here, so tests can mark a parameter read-only; in Revit IsReadOnly is a
        /// get-only property.
        /// </summary>
        public bool IsReadOnly;
        internal Parameter(string name) { Definition = new Definition { Name = name }; }
        /// <summary>
        /// Always String here; in Revit the storage type follows the parameter's definition
        /// (integer, double, element id and so on).
        /// </summary>
        public StorageType StorageType => StorageType.String;
        public string AsString() => value;

        public bool Set(string text)
        {
            if (IsReadOnly) throw new InvalidOperationException("Parametre salt okunur");
            value = text;
            return true;
        }
    }

    public enum StorageType { String }

    // Değerler düzmeceye özgü.
    public enum BuiltInParameter
    {
        ALL_MODEL_MANUFACTURER = 1, ALL_MODEL_MODEL, ALL_MODEL_URL, ALL_MODEL_DESCRIPTION,
        ALL_MODEL_TYPE_COMMENTS, ALL_MODEL_INSTANCE_COMMENTS, ALL_MODEL_MARK,
    }

    public class Definition
    {
        public string Name;
    }

    public class ExternalDefinition : Definition { }

    public class ExternalDefinitionCreationOptions
    {
        public readonly string Name;
        public Guid GUID;
        public string Description;
        public bool UserModifiable, Visible;
        /// <summary>
        /// The type argument is ignored, and Definitions.Create keeps only the name, dropping GUID,
        /// Description, UserModifiable and Visible, which Revit applies to the new definition.
        /// </summary>
        public ExternalDefinitionCreationOptions(string name, ForgeTypeId type) { Name = name; }
    }

    // A missing name gives null: TryGetValue leaves the default.
    public class Named<T>
    {
        protected readonly Dictionary<string, T> items = new Dictionary<string, T>();
        public T this[string name] { get { items.TryGetValue(name, out var item); return item; } }
    }

    public class DefinitionFile
    {
        public readonly DefinitionGroups Groups = new DefinitionGroups();
    }

    public class DefinitionGroups : Named<DefinitionGroup>
    {
        public DefinitionGroup Create(string name) => items[name] = new DefinitionGroup();
    }

    public class DefinitionGroup
    {
        public readonly Definitions Definitions = new Definitions();
    }

    public class Definitions : Named<Definition>
    {
        public Definition Create(ExternalDefinitionCreationOptions options) =>
            items[options.Name] = new ExternalDefinition { Name = options.Name };
    }

    public abstract class Binding { }

    public abstract class ElementBinding : Binding
    {
        public CategorySet Categories;
    }

    public class TypeBinding : ElementBinding { }

    public class InstanceBinding : ElementBinding { }

    public class BindingMap : Named<Binding>
    {
        public Binding this[Definition definition] => this[definition.Name];
        /// <summary>
        /// Returns nothing, ignores the group and overwrites any earlier binding; Revit's Insert
        /// returns a bool.
        /// </summary>
        public void Insert(Definition definition, Binding binding, ForgeTypeId group) => items[definition.Name] = binding;
        public void ReInsert(Definition definition, Binding binding, ForgeTypeId group) => Insert(definition, binding, group);
    }

    public class ForgeTypeId { }

    public static class SpecTypeId
    {
        public static class String
        {
            public static readonly ForgeTypeId Text = new ForgeTypeId();
        }
    }

    public static class GroupTypeId
    {
        public static readonly ForgeTypeId General = new ForgeTypeId();
    }

    // Değişiklikler hemen yazılır.
    public class Transaction : IDisposable
    {
        public Transaction(Document doc, string name) { }
        public void Start() { }
        public void Commit() { }
        /// <summary>
        /// Dispose without Commit keeps every change here, while Revit rolls back a started
        /// transaction that was not committed.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    // Dosyanın tanımları dosyaya yazılmaz, yol başına bellekte tutulur.
    public class Application
    {
        private static readonly Dictionary<string, DB.DefinitionFile> files = new Dictionary<string, DB.DefinitionFile>();
        public string SharedParametersFilename = "";
        public readonly Creation.Application Create = new Creation.Application();

        public DB.DefinitionFile OpenSharedParameterFile()
        {
            var path = SharedParametersFilename;
            if (!File.Exists(path)) return null;
            if (!files.TryGetValue(path, out var file)) files[path] = file = new DB.DefinitionFile();
            return file;
        }
    }
}

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        public DB.CategorySet NewCategorySet() => new DB.CategorySet();
        public DB.TypeBinding NewTypeBinding(DB.CategorySet set) => new DB.TypeBinding { Categories = set };
        public DB.InstanceBinding NewInstanceBinding(DB.CategorySet set) => new DB.InstanceBinding { Categories = set };
    }
}
