using Newtonsoft.Json;
using Sovd.Types;
using Xunit;

namespace Tests.SovdTypes;

public class SovdDataConverterTests
{
    [Fact]
    public void DataIsReadByJsonKindAndWrittenBackUnchanged()
    {
        // The expected output is this input, so it is written the way Newtonsoft writes: 1.0 and
        // 2.0 for the doubles, and nulls kept.
        const string json = "{\"Id\":\"p1\",\"Name\":\"n\",\"Data\":{\"speed\":12.5,\"on\":true,\"text\":\"a\",\"list\":[1.0,2.0],\"none\":null},\"Errors\":null}";

        var payload = JsonConvert.DeserializeObject<CyclicSubscriptionEventPayload>(json)!;

        var data = Assert.IsType<SovdStruct>(payload.Data.Value);
        Assert.Equal(12.5, Assert.IsType<SovdScalar>(data["speed"].Value).Value);
        Assert.True(Assert.IsType<SovdBoolean>(data["on"].Value).Value);
        Assert.Equal("a", Assert.IsType<SovdString>(data["text"].Value).Value);
        Assert.Equal(2, Assert.IsType<SovdArray>(data["list"].Value).Value.Count);
        // A JSON null gives a value of type Unknown, which writes back as null.
        Assert.Equal(SovdDataType.Unknown, data["none"].Type);
        Assert.Equal(json, JsonConvert.SerializeObject(payload));
    }

    [Fact]
    public void EnumerationsAndBitfieldsAreWrittenAsTheirNumbers()
    {
        var bits = new SovdData(new SovdBitField(new Dictionary<string, SovdEnumeration> { ["b0"] = new("b0", 1) }));

        // A bit field is written as an object of name to number, and an enumeration as its number
        // alone.
        Assert.Equal("{\"b0\":1}", JsonConvert.SerializeObject(bits));
        Assert.Equal("3", JsonConvert.SerializeObject(new SovdData(new SovdEnumeration("three", 3))));
    }
}
