using UnityEngine;
using System.Text;

public static class ExtensionMethods
{
    /*
     * Clears the contents of a string builder.
     */
    public static void Clear(this StringBuilder value)
    {
        // Setting the length to zero empties the builder in place, as .NET 3.5 StringBuilder has
        // no Clear.
        value.Length = 0;
    }
}
