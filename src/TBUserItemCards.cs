/*
 * An item card record the server sends (see TBUserCards).
 */
using System;
using System.Collections.Generic;

public class TBUserItemCards : TBUserCards
{
    public TBUserItemCards(IDictionary<string, object> row) : base(row) { }
    public TBUserItemCards(int unused1, int unused2, int card_id, int card_count, DateTime timelimit, bool is_default_card) : base(unused1, unused2, card_id, card_count, timelimit, is_default_card) { }
}
