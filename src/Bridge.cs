using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obrorel.Revit
{
    // Web sayfası ile eklenti arasındaki ileti biçimi: istek, yanıt ve kendiliğinden olay.
    public static class Bridge
    {
        // Never throws: every failure becomes an error reply, so the page is never left waiting.
        public static string Dispatch(string json, Func<string, JToken, object> run)
        {
            JToken id = null;
            try
            {
                var request = JObject.Parse(json);
                id = request["id"];
                var result = run((string)request["action"], request["payload"]);
                return JsonConvert.SerializeObject(new { id, ok = true, result });
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(new { id, ok = false, error = ex.Message });
            }
        }

        public static string Event(string name, object data) =>
            JsonConvert.SerializeObject(new { @event = name, data });

        // Without a receiver on the page yet, the message is dropped.
        public static string DeliverScript(string json) =>
            "window.obrorelReceive && window.obrorelReceive(" + json + ");";
    }
}
