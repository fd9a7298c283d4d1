#region Header
/**
 * ExporterFunc.cs
 *   Delegate definition for custom exporter functions.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// The non-generic form is internal; the generic public form takes a typed object.
    /// </summary>
    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void
    ExporterFunc<T> (T obj, JsonWriter writer);
}
