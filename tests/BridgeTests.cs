/*
 * Checks that Dispatch answers a throwing action and unparseable JSON with ok set to false.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Obrorel.Revit.Tests
{
    // Köprünün hata yolları: her istek bir yanıt alır.
    public class BridgeTests
    {
        [Fact]
        public void FailuresBecomeErrorReplies()
        {
            var reply = JObject.Parse(Bridge.Dispatch("{\"id\":7}", (action, payload) => throw new Exception("Hata")));
            Assert.Equal(7, (int)reply["id"]);
            Assert.False((bool)reply["ok"]);
            Assert.Equal("Hata", (string)reply["error"]);

            // Parsing fails before id is read, so id stays null and is written as JSON null.
            reply = JObject.Parse(Bridge.Dispatch("{bozuk", (action, payload) => 1));
            Assert.Equal(JTokenType.Null, reply["id"].Type);
            Assert.False((bool)reply["ok"]);
        }
    }
}
