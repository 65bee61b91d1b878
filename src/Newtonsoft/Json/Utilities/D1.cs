namespace Newtonsoft.Json.Utilities
{
    /// <summary>
    /// Generic delegate with zero arguments.
    /// </summary>
    public delegate object D1();
}
