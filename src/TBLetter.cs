/*
 * A letter record the server sends, built from one decoded JSON row whose keys are the field names.
 */
using System.Collections.Generic;

public class TBLetter
{
    public int id;
    public int gift_point;
    public string message;
    public string remain;

    public TBLetter(IDictionary<string, object> row)
    {
        id = TBRow.Int(row, "id");
        gift_point = TBRow.Int(row, "gift_point");
        message = TBRow.Str(row, "message");
        remain = TBRow.Str(row, "remain");
    }
}
