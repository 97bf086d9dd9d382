/*
 * Drives the add-in's request path with no Revit running. It builds a wall type and two walls in
 * an in-memory model, selects both walls, and answers each line of standard input as a request.
 * After the input ends, it prints every non-empty parameter value of the three elements.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static Autodesk.Revit.DB.BuiltInParameter;

namespace Obrorel.Revit.Example
{
    // Revit'in rolünü oynayan örnek: düzmece API'de küçük bir model kurar, standart girdinin her
    // satırını panelin isteği gibi eklentiye verir ve dış olayı Revit gibi çalıştırır.
    public static class Program
    {
        public static void Main()
        {
            var doc = new Document();
            var walls = new Category("Duvarlar");
            var type = new ElementType(doc, walls, "Temel Duvar 200 mm", ALL_MODEL_MANUFACTURER, ALL_MODEL_MODEL,
                ALL_MODEL_URL, ALL_MODEL_DESCRIPTION, ALL_MODEL_TYPE_COMMENTS);
            var wall1 = new Element(doc, walls, "Duvar 1", type, ALL_MODEL_MARK, ALL_MODEL_INSTANCE_COMMENTS);
            var wall2 = new Element(doc, walls, "Duvar 2", type, ALL_MODEL_MARK, ALL_MODEL_INSTANCE_COMMENTS);
            var ui = new UIDocument(doc);
            // Only the walls are selected; the type is reached through their type id when a
            // request asks for type binding.
            ui.Selection.SetElementIds(new[] { wall1.Id, wall2.Id });
            var app = new UIApplication(ui);

            var handler = new RevitEventHandler();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                handler.Enqueue(line, Console.WriteLine);
                // Execute follows each Enqueue at once, so every request is answered before the
                // next line is read.
                handler.Execute(app);
            }

            foreach (var e in new[] { type, wall1, wall2 })
            {
                Console.WriteLine(e.Name + ":");
                foreach (var p in e.Parameters)
                    if (!string.IsNullOrEmpty(p.AsString())) Console.WriteLine("  " + p.Definition.Name + " = " + p.AsString());
            }
        }
    }
}
