namespace Assets.Scripts.General
{
    /// <summary>
    /// Called when a message box is closed
    /// </summary>
    /// <param name="dialogResult">The response given</param>
    public delegate void MessageBoxCallBack(DialogResult dialogResult);
}
