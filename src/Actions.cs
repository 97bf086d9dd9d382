/*
 * Serves the panel's two actions on the current selection. "selection" lists each selected element
 * with its product id. "apply" reads a product from the payload and, inside one transaction,
 * passes each categorized selected element to SharedParams, writing to the element or, with
 * typeBinding, also to its type. Unknown actions, a missing document and an empty selection all
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;

namespace Obrorel.Revit
{
    // Panelin istediği işler; RevitEventHandler bunları Revit'in iş parçacığında çalıştırır.
    public static class Actions
    {
        public static object Run(UIApplication app, string action, JToken payload)
        {
            if (action == "selection") return SelectionSummary(app);
            if (action != "apply") throw new InvalidOperationException("Bilinmeyen işlem: " + action);

            var product = payload["product"].ToObject<Product>();
            var typeBinding = (bool?)payload["typeBinding"] ?? false;
            var doc = app.ActiveUIDocument?.Document ?? throw new InvalidOperationException("Açık belge yok");
            // Elements without a category are dropped before the count check, so a selection of
            // only such elements also fails.
            var elements = Selected(app).Where(e => e.Category != null).ToList();
            if (elements.Count == 0) throw new InvalidOperationException("Seçili öğe yok");

            var names = SharedParams.NamesFor(product);
            int written = 0;
            using (var t = new Transaction(doc, "Obrorel ürün verisi"))
            {
                t.Start();
                foreach (var element in elements)
                {
                    // Ensure runs once per element, even when several elements share a category.
                    SharedParams.Ensure(doc, element.Category, names, typeBinding);
                    SharedParams.WriteBuiltIns(element, product);
                    // A type binding puts the values on the type.
                    var target = typeBinding ? doc.GetElement(element.GetTypeId()) : element;
                    // An element whose type id finds no element gets no shared values, though its
                    // built-ins were already written above.
                    if (target == null) continue;
                    // Counts add up per target, so with typeBinding two walls of one type count
                    // that type twice.
                    written += SharedParams.Write(target, product);
                    if (target != element) SharedParams.WriteBuiltIns(target, product);
                }
                t.Commit();
            }
            return new { elements = elements.Count, parameters = written };
        }

        // Seçili öğeler ve üzerlerine yazılmış ürün kimliği; belge yoksa boş liste.
        public static object SelectionSummary(UIApplication app) =>
            Selected(app).Select(e => new
            {
                id = e.Id.Value,
                name = e.Name,
                category = e.Category?.Name,
                productId = e.LookupParameter(SharedParams.Name("Kimlik"))?.AsString(),
            }).ToList();

        private static IEnumerable<Element> Selected(UIApplication app)
        {
            var ui = app.ActiveUIDocument;
            if (ui == null) return new Element[0];
            // Lazy query: ids are resolved again each time the result is enumerated, and ids with
            // no element are dropped.
            return ui.Selection.GetElementIds().Select(id => ui.Document.GetElement(id)).Where(e => e != null);
        }
    }
}
