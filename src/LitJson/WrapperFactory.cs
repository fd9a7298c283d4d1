#region Header
/**
 * WrapperFactory.cs
 *   Delegate for wrapper factories.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Each call returns a new IJsonWrapper for building values.
    /// </summary>
    public delegate IJsonWrapper WrapperFactory ();
}
