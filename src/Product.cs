using System.Collections.Generic;

namespace Obrorel.Revit
{
    // Panelin istekle gönderdiği ürün kaydı; JSON'da eksik metinler boş kalır, null olmaz.
    public class Product
    {
        public string Id = "", Name = "", Producer = "", Code = "", CategoryLabel = "", IfcEntity = "",
            LayerRole = "", Url = "", KeyParams = "", CsbPoz = "";
        public double WidthMm, HeightMm;
        public double? ThicknessMm;
        public List<ProductAttribute> Attributes = new List<ProductAttribute>();
    }

    // Ürünün spec zarfındaki bir özellik.
    public class ProductAttribute
    {
        public string DisplayKey = "", Label = "", Hint = "", ValueText = "";
    }
}
