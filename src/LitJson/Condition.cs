#region Header
/**
 * Condition.cs
 *   Simple enum containing the conditions for reading data.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Reader states tell whether data sits in an array, an object or a property.
    /// </summary>
    enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
