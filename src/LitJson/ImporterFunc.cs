#region Header
/**
 * ImporterFunc.cs
 *   Delegate definition for custom importer functions.
 **/
#endregion


namespace LitJson
{
    internal delegate object ImporterFunc (object input);
    /// <summary>
    /// Converts a JSON-side TJson value into the TValue the importer produces.
    /// </summary>
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
