/*
 * The number format the web agent sets.
 */
public static class BigDouble
{
    public static string convString;
}
