/*
 * Drives the apply and selection actions end to end. xUnit builds a fresh in-memory model for each
 * test, with one wall type and two selected walls, and each request passes through a new
 * RevitEventHandler as JSON. The tests check the reply and the parameter values left on the
 * elements; the shared parameter file lives in the real data folder.
 */
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static Autodesk.Revit.DB.BuiltInParameter;

namespace Obrorel.Revit.Tests
{
    // Panelin istekleri, eklentideki gibi RevitEventHandler üzerinden, düzmece bir modelde.
    public class ActionsTests
    {
        /// <summary>
        /// Camel-case keys still fill Product's fields, since Json.NET matches names
        /// case-insensitively; fields left out keep their empty-string defaults.
        /// </summary>
        private static readonly object Product = new
        {
            id = "OB-1", producer = "Üretici", widthMm = 600, heightMm = 1200, thicknessMm = 50,
            attributes = new[] { new { displayKey = "Yoğunluk", valueText = "100 kg/m³" } },
        };

        private readonly Document doc = new Document();
        private readonly ElementType type;
        private readonly Element wall;
        private readonly UIDocument ui;

        public ActionsTests()
        {
            var walls = new Category("Duvarlar");
            type = new ElementType(doc, walls, "Tip", ALL_MODEL_MANUFACTURER);
            wall = new Element(doc, walls, "Duvar", type, ALL_MODEL_MARK);
            ui = new UIDocument(doc);
            // Only the first wall has a Mark parameter; both walls are selected.
            ui.Selection.SetElementIds(new[] { wall.Id, new Element(doc, walls, "Duvar 2", type).Id });
        }

        /// <summary>
        /// reply is set only by the callback, so JObject.Parse gets null unless Execute has
        /// answered before returning.
        /// </summary>
        private JToken Send(string action, bool typeBinding = false)
        {
            string reply = null;
            var handler = new RevitEventHandler();
            handler.Enqueue(JsonConvert.SerializeObject(new { id = 1, action, payload = new { product = Product, typeBinding } }),
                r => reply = r);
            handler.Execute(new UIApplication(ui));
            return JObject.Parse(reply);
        }

        [Fact]
        public void ApplyWritesInstances()
        {
            var file = Path.Combine(Config.DataDir(), "Obrorel.shared.txt");
            // Deleted first, so the assertion below shows that apply created it.
            File.Delete(file);
            var result = Send("apply")["result"];

            Assert.Equal("{\"elements\":2,\"parameters\":8}", result.ToString(Formatting.None));
            Assert.True(File.Exists(file));
            Assert.Equal("600 × 1200 × 50 mm", wall.LookupParameter("MZ Boyut").AsString());
            Assert.Equal("100 kg/m³", wall.LookupParameter("MZ Yoğunluk").AsString());
            Assert.Equal("OB-1", wall.get_Parameter(ALL_MODEL_MARK).AsString());
            // The parameter is bound, so lookup gives an object, but the product has no code and
            // its value stays null.
            Assert.Null(wall.LookupParameter("MZ Kod").AsString());
        }

        [Fact]
        public void ApplyWithTypeBindingWritesTheType()
        {
            Send("apply", typeBinding: true);

            Assert.Equal("OB-1", type.LookupParameter("MZ Kimlik").AsString());
            Assert.Equal("Üretici", type.get_Parameter(ALL_MODEL_MANUFACTURER).AsString());
            // In this model a type-bound parameter is found only on types, so the wall has none.
            Assert.Null(wall.LookupParameter("MZ Kimlik"));
        }

        [Fact]
        public void EnsureExtendsBindingsAndSkipsReadOnlyBuiltIns()
        {
            Send("apply");
            var door = new Element(doc, new Category("Kapılar"), "Kapı", null, ALL_MODEL_MARK);
            // Setting a read-only parameter throws; the assertion below expects apply to skip Mark
            // for the door rather than fail.
            door.get_Parameter(ALL_MODEL_MARK).IsReadOnly = true;
            ui.Selection.SetElementIds(new[] { door.Id });
            // The door's new category must join the existing bindings without losing the wall's,
            // as the next two assertions check.
            Send("apply");

            Assert.Equal("OB-1", door.LookupParameter("MZ Kimlik").AsString());
            Assert.Equal("OB-1", wall.LookupParameter("MZ Kimlik").AsString());
            Assert.Null(door.get_Parameter(ALL_MODEL_MARK).AsString());
        }

        [Fact]
        public void SelectionShowsProductAndEmptySelectionFails()
        {
            Send("apply");
            Assert.Equal("OB-1", (string)Send("selection")["result"][0]["productId"]);

            ui.Selection.SetElementIds(new ElementId[0]);
            Assert.False((bool)Send("apply")["ok"]);
        }
    }
}
