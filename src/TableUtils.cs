/*
 * The lookup of an Igras row in a list.
 */
using CYVATIX.TBL;

public static class TableUtils
{
    public static Table_Igras.Data.Values FindIgrasByKey(Table_Igras.Data.Values[] list, int key)
    {
        foreach (Table_Igras.Data.Values row in list)
        {
            if (row._key == key)
            {
                return row;
            }
        }
        return null;
    }
}
