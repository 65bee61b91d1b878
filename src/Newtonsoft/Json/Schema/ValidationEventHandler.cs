namespace Newtonsoft.Json.Schema
{
    /// <summary>
    /// Represents the method that will handle a <see cref="JsonValidatingReader"/> validation event. 
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="ValidationEventArgs"/> instance containing the event data.</param>
    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
