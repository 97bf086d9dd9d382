using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Autodesk.Revit.DB;

namespace Obrorel.Revit
{
    // Obrorel grubuna bağlı paylaşılan parametreler: eklentinin kendi paylaşılan
    // parametre dosyası çalışma anında kurulur ve tanımlar belgeye bağlanır.
    public static class SharedParams
    {
        public const string Group = "Obrorel";

        private const BuiltInParameter CsbPozParameter = (BuiltInParameter)(-1140422);

        public static string Name(string key) => "MZ " + key;

        public static Guid GuidFor(string name)
        {
            using (var md5 = MD5.Create())
            {
                var h = md5.ComputeHash(Encoding.UTF8.GetBytes("obrorel:" + name));
                h[6] = (byte)((h[6] & 0x0F) | 0x30);
                h[8] = (byte)((h[8] & 0x3F) | 0x80);
                return new Guid(h);
            }
        }

        // Dosya ve bağlama işi paylaşılan haritaya dokunduğu için Revit'in kendi
        // iş parçacığını gerektirir. Döner: Obrorel grubundaki Definition'lar.
        public static Dictionary<string, Definition> Ensure(Document doc, Category category,
            IEnumerable<KeyValuePair<string, string>> names, bool typeBinding)
        {
            var app = doc.Application;
            var previous = app.SharedParametersFilename;
            var file = Path.Combine(Config.DataDir(), "Obrorel.shared.txt");
            if (!File.Exists(file))
                File.WriteAllText(file, "# This is a Revit shared parameter file.\r\n# Do not edit manually.\r\n" +
                                        "*META\tVERSION\tMINVERSION\r\nMETA\t2\t1\r\n*GROUP\tID\tNAME\r\n" +
                                        "*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\tHIDEWHENNOVALUE\r\n",
                    Encoding.Unicode);

            var result = new Dictionary<string, Definition>();
            try
            {
                app.SharedParametersFilename = file;
                var sharedFile = app.OpenSharedParameterFile()
                                 ?? throw new InvalidOperationException("Paylaşılan parametre dosyası açılamadı: " + file);
                var group = sharedFile.Groups[Group] ?? sharedFile.Groups.Create(Group);

                var map = doc.ParameterBindings;
                var categories = app.Create.NewCategorySet();
                categories.Insert(category);

                foreach (var item in names)
                {
                    var def = group.Definitions[item.Key] as ExternalDefinition;
                    if (def == null)
                    {
                        var options = new ExternalDefinitionCreationOptions(item.Key, SpecTypeId.String.Text)
                        {
                            GUID = GuidFor(item.Key),
                            Description = item.Value,
                            UserModifiable = true,
                            Visible = true,
                        };
                        def = group.Definitions.Create(options) as ExternalDefinition
                              ?? throw new InvalidOperationException("Parametre oluşturulamadı: " + item.Key);
                    }

                    var existing = map[def] as ElementBinding;
                    if (existing == null)
                    {
                        Binding binding = typeBinding ? app.Create.NewTypeBinding(categories)
                                                      : (Binding)app.Create.NewInstanceBinding(categories);
                        map.Insert(def, binding, GroupTypeId.General);
                    }
                    else if (!existing.Categories.Contains(category))
                    {
                        existing.Categories.Insert(category);
                        map.ReInsert(def, existing, GroupTypeId.General);
                    }

                    result[item.Key] = def;
                }
            }
            finally
            {
                app.SharedParametersFilename = previous;
            }
            return result;
        }

        // Yazılacak anahtar/değer çiftleri: spec zarfı + temel alanlar.
        public static List<KeyValuePair<string, string>> NamesFor(Product p)
        {
            var names = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(Name("Kimlik"), "Obrorel ürün kimliği"),
                new KeyValuePair<string, string>(Name("Ürün"), "Obrorel ürün adı"),
                new KeyValuePair<string, string>(Name("Üretici"), "Üretici"),
                new KeyValuePair<string, string>(Name("Kod"), "Üretici ürün kodu"),
                new KeyValuePair<string, string>(Name("Kategori"), "Obrorel kategorisi"),
                new KeyValuePair<string, string>(Name("IFC"), "IFC varlık türü"),
                new KeyValuePair<string, string>(Name("Katman"), "Katman rolü (MaterialFunctionAssignment)"),
                new KeyValuePair<string, string>(Name("URL"), "Ürün sayfası"),
                new KeyValuePair<string, string>(Name("Boyut"), "Genişlik × yükseklik × kalınlık, mm"),
            };
            foreach (var a in p.Attributes)
                names.Add(new KeyValuePair<string, string>(Name(a.DisplayKey), a.Hint.Length > 0 ? a.Hint : a.Label));
            return names;
        }

        // Boş değerler dokunulmadan geçer; bir parametre bazı aile türlerinde olmayabilir.
        public static int Write(Element element, Product p)
        {
            int n = 0;
            void Put(string name, string value)
            {
                if (string.IsNullOrEmpty(value)) return;
                var param = element.LookupParameter(name);
                if (param == null || param.IsReadOnly || param.StorageType != StorageType.String) return;
                if (param.Set(value)) n++;
            }

            Put(Name("Kimlik"), p.Id);
            Put(Name("Ürün"), p.Name);
            Put(Name("Üretici"), p.Producer);
            Put(Name("Kod"), p.Code);
            Put(Name("Kategori"), p.CategoryLabel);
            Put(Name("IFC"), p.IfcEntity);
            Put(Name("Katman"), p.LayerRole);
            Put(Name("URL"), p.Url);
            Put(Name("Boyut"), p.WidthMm + " × " + p.HeightMm + (p.ThicknessMm == null ? "" : " × " + p.ThicknessMm) + " mm");

            foreach (var a in p.Attributes)
                Put(Name(a.DisplayKey), a.ValueText);
            return n;
        }

        // Üretici / Model / URL / Açıklama / Yorumlar / İşaret — Revit'in kendi yerleşik alanları.
        // Her aile türü bunları yazmaz: yoksa ya da salt okunursa sessizce geçilir.
        public static void WriteBuiltIns(Element element, Product p)
        {
            void Put(BuiltInParameter bip, string value)
            {
                if (string.IsNullOrEmpty(value)) return;
                try
                {
                    var param = element.get_Parameter(bip);
                    if (param != null && !param.IsReadOnly && param.StorageType == StorageType.String) param.Set(value);
                }
                catch (Exception ex) { Config.Log("builtin " + bip + ": " + ex.Message); }
            }

            Put(BuiltInParameter.ALL_MODEL_MANUFACTURER, p.Producer);
            Put(BuiltInParameter.ALL_MODEL_MODEL, p.Code);
            Put(BuiltInParameter.ALL_MODEL_URL, p.Url);
            Put(BuiltInParameter.ALL_MODEL_DESCRIPTION,
                string.Join(" · ", new[] { p.CategoryLabel, p.IfcEntity, p.KeyParams }.Where(s => s.Length > 0)));
            Put(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, p.KeyParams);
            Put(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, p.KeyParams);
            Put(BuiltInParameter.ALL_MODEL_MARK, p.Id);
            Put(CsbPozParameter, p.CsbPoz);
        }
    }
}
