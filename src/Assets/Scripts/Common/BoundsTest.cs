namespace Assets.Scripts.Common
{
    /// <summary>
    /// Which part of a renderer must lie within the bounds for the test to pass.
    /// </summary>
    public enum BoundsTest
    {
        center,    //Is the center of the renderer within the bounds.
        onScreen,  //Is any part of the renderer within the bounds.
        offScreen, //Is no part of the renderer within the bounds.
    };
}
